/*
 * Keeps hit points that OnApplyDamage lowers, destroying its GameObject once they run out.
 */
using UnityEngine;

/// <summary>
/// 刷怪点产生的固定物体（不会移动也不会攻击），可以被角色选为目标攻击，生命值耗尽后消失。
/// </summary>
public class StationaryActor : MonoBehaviour
{
	public float m_hp = 100.0f;		// 生命值

	[HideInInspector]
	public Spawner EnemySpawner;	// 产生它的刷怪点

	void PlayHurtEffect(Vector3 position)
	{
	}

	void SetAttacker(GameObject attacker)
	{
	}

	void OnApplyDamage(float damage)
	{
		m_hp -= damage;
		// The check is inclusive: 100 hp taking 100 damage leaves 0 and destroys it.
		if (m_hp <= 0)
		{
			Destroy(gameObject);
		}
	}
}
