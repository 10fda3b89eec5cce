/*
 * Heals the user by a share of max HP: 0.45 of 200 is 90.
 */
using UnityEngine;
using System;

public class SelfCure : Skill {

	public float m_cureProportion = 0.45f;

	protected override void Using ()
	{
		Actor actor = m_skillUser.GetComponent<Actor>();
		
		if(actor)
		{
			actor.OnApplyHeal(actor.GetActorAttr(Attribute.AttributeEnum.MaxHP) * m_cureProportion);
		}

		base.Using();
		
	}

}
