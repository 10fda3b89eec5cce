/*
 * Applies m_bufferPrefab to the user's current AI target when that target's tag matches the wanted
 * side.
 */
using UnityEngine;

public class TargetSkill : Skill {

	public Skill.TargetType m_tagetType;
	
	public GameObject m_bufferPrefab;
	
	protected GameObject m_targetObject;
	
	protected override void Using(){
		if(m_targetObject){
			Buff.AddBuff(m_bufferPrefab,m_skillUser,m_targetObject);
		}
		base.Using();
	}
	
	/// <summary>
	/// On a match, the target is stored for Using and the state moves straight to CASTING. Any
	/// other case shows a message and refuses.
	/// </summary>
	protected override bool IsCanUse(){
		if(m_skillUser)
		{
			BaseCharacterAi myAi = m_skillUser.GetComponent(typeof(BaseCharacterAi)) as BaseCharacterAi;
			if(myAi)
			{
				GameObject target = myAi.GetBaseAITarget();
				if(target)
				{
					if((m_tagetType == TargetType.Friend && target.tag == Global.CHARACTER_TAG) ||(m_tagetType == TargetType.Enemy && target.tag == Global.ENEMY_TAG))
					{
						m_targetObject = target;
						State = SKILL_STATE.CASTING;
						return true;
					}
				}
			}
			
		}
		ScreenInfo.AddInfo("You Need Select a right target!!");
		return false;
	}

}
