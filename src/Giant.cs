/*
 * Extends Enemy with a defence shield prefab, its spawned instance, frontal damage scaling and
 * attack-effect hooks.
 */
using UnityEngine;

public class Giant : Enemy
{
	public GameObject m_defenceShield;
	protected GameObject m_defenceShieldObject;
	public float m_shieldTime = 0;
	public float m_faceDamageProportion = 0.25f;
	
	public void HideAttackEffect()
	{
	}
	
	public void ShowAttackEffect()
	{
	}
	
}
