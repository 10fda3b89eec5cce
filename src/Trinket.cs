/*
 * Equipment holding a passive skill object; its per-frame hook is empty.
 */
using UnityEngine;

public class Trinket : Equipment {

	#region Field

	public GameObject m_passiveSkill;

	#endregion

	// Use this for initialization
	void Start () {
	
	}
 
	public override void EquipmentUpdate()
	{
	}
}
