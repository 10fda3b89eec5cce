/*
 * Passive regeneration: every m_timeBetweenTicks seconds it heals the Actor on its parent object
 * by a fraction of that actor's max HP, and it can spawn an effect on that actor. The inherited
 * update first calls PassiveUpdate, which heals when the timer is out and rearms it. SkillUpdate
 * then counts the timer down.
 */
using UnityEngine;

public class CurePassiveSkill : PassiveSkill {

	public float m_timeBetweenTicks = 3f;
	public float curePercentageValue = 0.01f;
	private float m_tickTimer; // how much time has remaining until next 'tick'

	public override void PassiveUpdate ()
	{
		Actor myActor = transform.parent.GetComponent(typeof(Actor)) as Actor;
		if(myActor == null){
			return;
		}

		// The timer starts at 0, so the first heal comes at once. Max HP 500 at 0.01 heals 5 every
		// 3 s.
		if (IsTickOver ())
		{
			float maxHp = myActor.GetActorAttr(Attribute.AttributeEnum.MaxHP);

			float curePoint = maxHp * curePercentageValue;
			if(curePoint > 0f)
			{
				myActor.SendMessage("OnApplyHeal",curePoint);
				if(m_effectPerfab)
				{
					GameObject showEffect = (GameObject)Instantiate(m_effectPerfab,
					                                                myActor.gameObject.collider.bounds.center,myActor.gameObject.transform.rotation) ;
					showEffect.transform.parent = myActor.gameObject.transform;

				}
				// The timer is rearmed only after a heal, so with no cure it stays expired.
				ResetTickTime();
			}
		}		
	}

	public override void SkillUpdate ()
	{
		base.SkillUpdate ();
		UpdateTickTime();

	}
	protected void ResetTickTime(){
		m_tickTimer = m_timeBetweenTicks;
	}
	public void UpdateTickTime(){
		float oldValue = m_tickTimer;
		m_tickTimer -= Time.deltaTime;
		if(oldValue > 0f && m_timeBetweenTicks <= 0f)
		{
			if(m_skillUser && m_skillUser.tag == Global.CHARACTER_TAG)
			{
				Actor myActor = m_skillUser.GetComponent(typeof(Actor)) as Actor;
				if(myActor)
				{
					for (int i=0;i<Actor.GetSkillSize();i++)
					{
						Skill skill = myActor.GetSkill(i);
						if(skill && skill.gameObject.GetInstanceID() == gameObject.GetInstanceID())
						{
							break;
						}
					}
				}
			}
		}

	}
	public bool IsTickOver(){
		if (m_tickTimer <= 0f) {
			return true;		
		}	
		return false;
	}

}
