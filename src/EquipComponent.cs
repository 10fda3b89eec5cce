/*
 * Attachable part for an equipment item: the prefab carries its type, owning character, UI text
 * ids, the one or two attributes it boosts and an optional hit buff. GetMyComponentTypeAndLevel
 * finds the part fitted to a named equipment of the selected character, and that part's upgrade
 * level, through DataCache.
 */
using System;
using UnityEngine;

public class EquipComponent : MonoBehaviour {
	
	public enum ComponentType{
		NONE=-1,
		ADDON_FROSTCLIP			=0,
		ADDON_CURSECLIP			=1,
		ADDON_STUNBULLET		=2,
		ADDON_CURSEBULLET		=3,
		
		ADDON_HECLIP			=4,
		ADDON_GLASSES			=5,
		ADDON_SHIELD			=6,
		ADDON_SPEED				=7,
		/// <summary>
		/// 最大数
		/// </summary>
		MAX_NUM					=8
	}

	public ComponentType m_componentType		= ComponentType.NONE;
	public Global.CharIndex m_ComponentOwnerType;//该组件所属的角色
	//组件UI显示
	public string UI_NAME;
	public int m_nameTextId;///名字
	public int m_describeId_1;//描述Id
	public int m_describeId_2;//描述Id
	public Attribute.AttributeEnum affectAttribute;
	public Attribute.AttributeEnum affectAttributeExtra;


    /// <summary>
    /// 零件附带的Buff预制体，攻击命中时附加给目标
    /// </summary>
    public GameObject affectBuff = null;

	public static void GetMyComponentTypeAndLevel(string equipName, Actor.EquipEnum eEnum, ref EquipComponent comp, ref int level)
	{
		// Outputs are reset first, so any failed lookup leaves comp null and level 0.
		comp = null;
		level = 0;
		string compName = string.Empty;
		if (eEnum == Actor.EquipEnum.Weapon)
		{
			compName = DataCache.CurrentPlayerInfo.GetWeaponComponentName(UICharacterSelect.SelectCharacterType, equipName);
		}
		else
		{
			// Armor slots are mapped by subtracting one from the EquipEnum value, e.g. a value of
			// 1 becomes Category.Hat (0).
			compName = DataCache.CurrentPlayerInfo.GetArmorComponentName(UICharacterSelect.SelectCharacterType, (Armor.Category)eEnum - 1, equipName);
		}
		if(!string.IsNullOrEmpty(compName))
		{
			GameObject objComp = Actor.GetComponentPerfabObject(compName);
			if(objComp)
			{
				EquipComponent newComp = objComp.GetComponent<EquipComponent>();
				if(newComp)
				{
					comp = newComp;
					level = DataCache.CurrentPlayerInfo.GetComponentLevel((int)(newComp.m_componentType), (int)UICharacterSelect.SelectCharacterType);
				}
			}
		}
	}
	

}
