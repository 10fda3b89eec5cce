/*
 * Self-sacrificing blast: the user takes damage scaled by its attack power. Then each object on
 * the opposing side whose collider bounds reach within m_radius of this skill's position takes
 * scaled damage.
 */
using UnityEngine;
using System;

public class Explode : Skill {

	

	public float m_selfDamage = 2f;
	public float m_damage = 5f;
	public float m_radius = 3f;
	
	protected override void Using ()
	{

		float attack = m_skillUser.GetComponent<Actor>().GetActorAttr(Attribute.AttributeEnum.ATTACK_POW);
		// Attack 10 gives 20 self damage and 50 per target hit.
		m_skillUser.SendMessage("OnApplyDamage",m_selfDamage*attack);

		GameObject[] targets = null;
		
		if(m_skillUser.tag == Global.ENEMY_TAG)
		{
			targets = LevelInfo.Active.m_currentCharObjects.ToArray();
		}
		else if(m_skillUser.tag == Global.CHARACTER_TAG)
		{
			targets = LevelInfo.Active.m_currentEnemyObjects.ToArray();
		}
		foreach(GameObject target in targets)
		{
			if(IsInExplodeRadius(target))
			{
				if(target.collider)
				{
					target.SendMessage("PlayHurtEffect", target.collider.bounds.center);
				}
				else{
					target.SendMessage("PlayHurtEffect", target.transform.position);
				}

				target.SendMessage("SetAttacker",m_skillUser);
				target.SendMessage("OnApplyDamage",m_damage*attack);

			}
		}

		base.Using();
	}

	bool IsInExplodeRadius(GameObject target){
		if(target && target.collider)
		{
			Vector3 myExplodeCenter = transform.position;
			// Distance runs to the nearest point of the target's bounds, so a large target counts
			// once any part of its box is in range. Targets without a collider are never hit.
			Vector3 closestPoint = target.collider.ClosestPointOnBounds(myExplodeCenter);
			float distanceSqr = (closestPoint - myExplodeCenter).sqrMagnitude;

			if (distanceSqr <= m_radius * m_radius)
				return true;		
		}
		return false;
	}

}
