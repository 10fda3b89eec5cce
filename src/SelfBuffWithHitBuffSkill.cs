/*
 * Adds a second buff prefab field; behaviour stays that of SelfBuffSkill.
 */
using UnityEngine;

public class SelfBuffWithHitBuffSkill : SelfBuffSkill {
	
	
	public GameObject m_buffPrefabByHit;
		
	

}
