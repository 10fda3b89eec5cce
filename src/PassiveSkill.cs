/*
 * Base for always-on skills: it starts in the PASSIVE state and refuses manual use. Each frame it
 * runs PassiveUpdate and counts down its cooldown, and it answers care queries from the owning
 * actor.
 */
using UnityEngine;

public class PassiveSkill : Skill {

	public override void Start ()
	{
		base.Start ();
		State = Skill.SKILL_STATE.PASSIVE;
	}
	



	SkillData m_data;
	
	public override bool UseSkill (GameObject mySelf)
	{
		ScreenInfo.AddInfo("Error! THIS IS A PASSIVE SKILL !!!");
		return false;
		
	}
	
	
	public override void SkillUpdate(){
		PassiveUpdate();
		UpdateCoolDown(Time.deltaTime);
	}
	
	
	/// <summary>
	/// Fills param[0] for two queries: STRENGTHEN answers SKILL_CD with -m_skillCd, and VACUUM
	/// answers AUTO_PICKUP with the pickup radius. The table row for the user's level is fetched
	/// once and then reused.
	/// </summary>
	public override bool SkillCare (Skill.SkillCareEnum careType, ref float [] param)
	{
		if(param == null){
			param = new float[Global.CARE_PARAM_NUM];
		}
		
		if(m_skillType == Skill.SKILL_TYPE.STRENGTHEN  && careType == Skill.SkillCareEnum.SKILL_CD)
		{
			if(m_data == null){
				int level = Global.GetActorSkillLevel((int)m_skillType, m_skillUser.GetComponent<Actor>());
				m_data = DataTables.GetSkillData((int)m_skillType,level);
			}
			if(m_data != null) 
			{
				param[0] = -m_data.m_skillCd;
				return true;		
			}
		}
		
		
		if(m_skillType == Skill.SKILL_TYPE.VACUUM && careType == Skill.SkillCareEnum.AUTO_PICKUP)
		{
			if(m_data == null){
				int level = Global.GetActorSkillLevel((int)m_skillType, m_skillUser.GetComponent<Actor>());
				m_data = DataTables.GetSkillData((int)m_skillType,level);
			}
			if(m_data != null) 
			{
				param[0] = m_data.m_radius;
				return true;		
			}
		}
		
		
		return false;
	}
	

}
