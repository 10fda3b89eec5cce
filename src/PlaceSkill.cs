/*
 * Spawns a prefab at the user's position and facing, then sets it up by component. A MineAi gets
 * the user, plus its radius and attack power from the skill table for the user's level. A Robot
 * gets the skill type and user.
 */
using UnityEngine;

public class PlaceSkill : Skill {

	
	public GameObject m_SomethingPerfab;


	protected override void Using ()
	{

		if(m_skillUser && m_SomethingPerfab)
		{
			GameObject something = (GameObject)Instantiate(m_SomethingPerfab, m_skillUser.transform.position, m_skillUser.transform.rotation) ;
			MineAi myMine = something.GetComponent<MineAi>();
			Robot myDeflectionShield = something.GetComponent<Robot>();
			if(myMine){
				myMine.SetUser(m_skillUser);

				int level = Global.GetActorSkillLevel((int)m_skillType, m_skillUser.GetComponent<Actor>());
				SkillData data = DataTables.GetSkillData((int)m_skillType,level);

				if(data != null)
				{
					myMine.Init(data.m_radius, 2f, data.m_attack_power);
				}
			}
			if(myDeflectionShield)
			{
				myDeflectionShield.SetSkillType(this.m_skillType, m_skillUser);
			}
		}

		base.Using();
	}
}
