/*
 * Adds a cooldown percentage field to PassiveSkill; all behaviour is inherited.
 */
using UnityEngine;

public class ReduceCdPassiveSkill : PassiveSkill {

	public float m_coolDownPercentAdjust;




}
