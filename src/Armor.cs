/*
 * Armor piece of equipment tagged with a character class, a Category (hat, upper or pants), a
 * style and a name; its per-frame hook EquipmentUpdate is empty, so it adds only data to
 * Equipment.
 */
using UnityEngine;

public class Armor : Equipment
{
	//------------------------------attribute--------------------------//

	#region Filed
	public Global.CharIndex m_class;
	public enum Category
	{
		Hat,
		Upper,
		Pants,
		NumCategories,
	};

	public static string[] categoryStr = { "hat", "upper", "pants" };

	public Category m_category;								///< Category
	public string m_style;										///< style
	public string m_name;										///< name
	#endregion

	//--------------------------Interface funtion----------------------//
	//------------------------------Common-----------------------------//
	#region	Common interface funtion
	// Use this for initialization
	void Start()
	{

	}
 
	public override void EquipmentUpdate()
	{

	}
	
	#endregion

}
