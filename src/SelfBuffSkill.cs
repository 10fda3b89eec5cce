/*
 * Buffs the user itself. For some skill types, Using first reads the row for the user's skill
 * level from the skill table and writes its duration and strength onto the buff component of
 * m_buffPrefab. It then applies that prefab to the user and keeps the resulting buff object, which
 * BuffExist reports on.
 */
using UnityEngine;

public class SelfBuffSkill : Skill {

	public GameObject m_buffPrefab;
	public string m_attackAnimation;
	public string m_attackEndAnimation;
	
	protected GameObject m_buffObject;
	
	/// <summary>
	/// Unity's null comparison treats a destroyed object as null, so this turns false once the buff
	/// object is destroyed.
	/// </summary>
	public bool BuffExist{
		get{
			if(m_buffObject != null)
				return true;
			
			return false;
		}
		
	}
	
	
	public override void SkillUpdate(){
		base.SkillUpdate();
	}
	
	
	protected override void Using ()
	{
		// Each branch acts only when the table has a row and the prefab carries the expected buff
		// component; otherwise the prefab is applied unchanged.
		if(m_skillType == SKILL_TYPE.FASTRELOAD){
			int level = Global.GetActorSkillLevel((int)m_skillType, m_skillUser.GetComponent<Actor>());
			SkillData data = DataTables.GetSkillData((int)m_skillType,level);
			if(data != null)
			{
				AttributeBuff  buff = m_buffPrefab.GetComponent<AttributeBuff>();
				if(buff){
					// The table value is negated, so 0.3 becomes -0.3 for the attack interval.
					buff.m_AttackIntervalPercentFix = -data.m_attack_interval;
					buff.m_buffTime = data.m_duration;
		
				}
			}
		}
		
		if(m_skillType == SKILL_TYPE.ENERGYORB){
			int level = Global.GetActorSkillLevel((int)m_skillType, m_skillUser.GetComponent<Actor>());
			SkillData data = DataTables.GetSkillData((int)m_skillType,level);
			if(data != null)
			{
				FakeGunBuff  buff = m_buffPrefab.GetComponent<FakeGunBuff>();
				if(buff){
					buff.m_buffTime = data.m_duration;
					buff.FakeGunNum = data.m_energy_orb_number;
					buff.AttackPow = data.m_attack_power;
				
				}
			}
		}
		
		

		if(m_skillType == SKILL_TYPE.ADRENALINE){
			int level = Global.GetActorSkillLevel((int)m_skillType, m_skillUser.GetComponent<Actor>());
			SkillData data = DataTables.GetSkillData((int)m_skillType,level);
			if(data != null)
			{
				AttributeABSBuff  buff = m_buffPrefab.GetComponent<AttributeABSBuff>();
				if(buff)
				{
					buff.m_buffTime = data.m_duration;
					
					Actor _actor = m_skillUser.GetComponent<Actor>();
					// Users of the Explode character type get the table attack power multiplied by
					// Global.ExploaderFixAttack.
					if(_actor && _actor.m_characterType == Global.CharIndex.Explode)
					{
						buff.m_AttackFix = data.m_attack_power * Global.ExploaderFixAttack;

					}else{
						buff.m_AttackFix = data.m_attack_power;	
					}
					
				}
			}
		}
		
		if(m_skillType == SKILL_TYPE.DEFLECTION_SHIELD){
			int level = Global.GetActorSkillLevel((int)m_skillType, m_skillUser.GetComponent<Actor>());
			SkillData data = DataTables.GetSkillData((int)m_skillType,level);
			if(data != null)
			{
				AbsorbDamageBuff  buff = m_buffPrefab.GetComponent<AbsorbDamageBuff>();
				if(buff)
				{
					buff.SetMaxAbsorbDamage(data.m_shieldHp);
					buff.m_buffTime = data.m_duration;
				}
			}
		}
		
		if(m_skillType == SKILL_TYPE.TIME_FREEZE){
			int level = Global.GetActorSkillLevel((int)m_skillType, m_skillUser.GetComponent<Actor>());
			SkillData data = DataTables.GetSkillData((int)m_skillType,level);
			if(data != null)
			{
				AttributeBuff  buff = m_buffPrefab.GetComponent<AttributeBuff>();
				if(buff)
				{
					buff.m_MoveSpeedPercentFix = data.m_slowTime;
					buff.m_buffTime = data.m_duration;
				}
			}
		}
		
		// The returned buff's game object is stored for BuffExist.
		m_buffObject = Buff.AddBuff(m_buffPrefab,m_skillUser,m_skillUser).gameObject;
		
		base.Using ();
	}

}
