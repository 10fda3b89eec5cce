/*
 * Resets the cooldowns of every non-passive skill on each member of the user's side, with the side
 * found through the user's AI type.
 */
using UnityEngine;

public class Motivate : Skill {

	protected override void Using(){
		
		BaseCharacterAi myAi = m_skillUser.GetComponent<BaseCharacterAi>();
		if(myAi && LevelInfo.Active){
			if(myAi is CharacterAi)
			{
				//Hero
				foreach(GameObject character in LevelInfo.Active.m_currentCharObjects.ToArray()){
					ResetAllActiveSkill(character);
				}
			}else if(myAi is Enemy){

				foreach(GameObject enemy in LevelInfo.Active.m_currentEnemyObjects){
					ResetAllActiveSkill(enemy);
				}
			}
		}
		// This runs after the reset, so this skill's own cooldown is started again rather than
		// cleared.
		base.Using();
	}
	
	void ResetAllActiveSkill(GameObject go){
		if(go){
			Skill [] mySkills = go.GetComponentsInChildren<Skill>();
			foreach(Skill skill in mySkills)
			{
				if(skill is PassiveSkill){
					continue;
				}
				skill.UpdateCoolDown(skill.m_coolDownTime);
			}
		}

	}
	
}
