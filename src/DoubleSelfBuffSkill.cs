/*
 * Applies the usual self buff, then also puts m_secondBuffPrefab on the user.
 */
using UnityEngine;

public class DoubleSelfBuffSkill : SelfBuffSkill {

	public GameObject m_secondBuffPrefab;
	
	protected override void Using(){
		base.Using();
		Buff.AddBuff(m_secondBuffPrefab,m_skillUser,m_skillUser);
	}
	
	
}
