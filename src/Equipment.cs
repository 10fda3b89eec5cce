/*
 * Base for equipment and items: holds prices, unlock level and UI ids, and each frame, unless the
 * game is paused, calls the virtual EquipmentUpdate hook that subclasses fill in. Attribute
 * bonuses come from two sources. The first is the item's own values inherited from EquipAttribute,
 * which CalculationAttr turns into an added amount. The second is a fitted EquipComponent at level
 * ComLevel, read from the component table by CalculateComponentAttr. The component and its buff
 * prefab are looked up by the item's object name through DataCache for the currently selected
 * character.
 */
using UnityEngine;

/// <summary>
/// 装备基类，所有装备与道具的基类都是由改类派生
/// </summary>
public class Equipment : EquipAttribute
{
    #region Field

    public int m_softCurrency;
    public int m_hardCurrency;
    public int m_unlockLevel;
    public int m_PaidSoftCurrency;
    public int m_PaidHardCurrency;
    public int m_nameTextId;
    public string m_IconName;
    public int m_describeId;
    public int m_Order;

    /// <summary>
    /// Comp and ComLevel are only stored here; CalculateComponentAttr and GetComponentBuffPrefab
    /// read them and treat a null Comp as no component.
    /// </summary>
    private EquipComponent m_component;
    private int m_comLevel;

    public int m_InitDataId = -1;

    #endregion

    public EquipComponent Comp
    {
        get { return m_component; }
        set { m_component = value; }
    }

    public int ComLevel
    {
        get { return m_comLevel; }
        set { m_comLevel = value; }
    }

    #region units internal functions

	void Update()
	{
		// Paused frames skip the hook entirely, so subclass timers such as Weapon's fire-effect
		// timer do not advance.
		if (LevelInfo.GAME_PAUSE)
		{
			return;
		}
		
		EquipmentUpdate();
	}
    //------------------------------Function---------------------------//
    //------------------------Interface function-----------------------//
	public virtual void EquipmentUpdate()
	{

	}
    /// <summary>
    /// 计算直接加成装备对属性的影响
    /// </summary>
    /// <param name="baseValue">属性初始值</param>
    /// <param name="attrEnum">影响的属性</param>
    /// <returns>增加的属性值</returns>
	public virtual float CalculationAttr(float baseValue, Attribute.AttributeEnum attrEnum)
	{
		// Attributes missing from the switch keep value 0 and return 0.
		float peltetoAttrValue = 0;
		EquipAttribute.AttributeFixMode peltetoFixMode = EquipAttribute.AttributeFixMode.ASM_VALUE;
		switch (attrEnum)
		{
			case Attribute.AttributeEnum.MaxHP:
				peltetoAttrValue = MaxHitpoint;
				peltetoFixMode = HpFixMod;
				break;
			case Attribute.AttributeEnum.DEFENCE:
				peltetoAttrValue = Defence;
				peltetoFixMode = DefenceFixMod;
				break;
			case Attribute.AttributeEnum.ATTACK_POW:
				peltetoAttrValue = AttackPower;
				peltetoFixMode = AttackPowerFixMod;
				break;
			case Attribute.AttributeEnum.MOVE_SPEED:
				peltetoAttrValue = MoveSpeed;
				peltetoFixMode = MoveSpeedFixMod;
				break;
			case Attribute.AttributeEnum.ROTAT_SPEED:
				peltetoAttrValue = RotationSpeed;
				peltetoFixMode = RotationSpeedFixMod;
				break;

			case Attribute.AttributeEnum.ATTACK_TAB:
				peltetoAttrValue = AttackInterval;
				peltetoFixMode = AttackIntervalFixMod;

				break;
			case Attribute.AttributeEnum.ATTACK_RADIUS:
				peltetoAttrValue = AttackRadius;
				peltetoFixMode = AttackRadiusFixMod;

				break;
			case Attribute.AttributeEnum.AC:
				peltetoAttrValue = AC;
				peltetoFixMode = ACFixMod;
				break;
			case Attribute.AttributeEnum.ALARMRADIUS:
				peltetoAttrValue = AlarmRadius;
				
				peltetoFixMode = AlarmRadiusFixMod;
				break;
		}
		// Values under 0.01 in magnitude count as no bonus. Otherwise ASM_VALUE adds the value as
		// is and ASM_PERCENTAGE scales the base, e.g. Defence 0.2 on base 50 adds 10.
		if (Mathf.Abs(peltetoAttrValue) < 0.01)
		{
			return 0;
		}

		switch (peltetoFixMode)
		{
			case AttributeFixMode.ASM_VALUE:
				return peltetoAttrValue;
			case AttributeFixMode.ASM_PERCENTAGE:
				float attrValue = peltetoAttrValue * baseValue;
				return attrValue;
			default:
				return 0;
		}
	}

	public virtual float CalculateComponentAttr(float baseValue, Attribute.AttributeEnum attrEnum)
	{
		float attrValueAdd = 0;
		if(Comp == null)
		{
			return attrValueAdd;
		}
		// A missing table row for this type and level means no bonus.
		ComponentData componentData = DataTables.GetComponentData((int)Comp.m_componentType,ComLevel);
		if(componentData == null)
		{
			return attrValueAdd;
		}
		// Only the four attributes below give a bonus, even when the component names another one.
		if (Comp.affectAttribute == attrEnum || Comp.affectAttributeExtra == attrEnum)
		{
			switch(attrEnum)
			{
				case Attribute.AttributeEnum.MaxHP:
					if(componentData.m_hpPercent > 0)
					{
						attrValueAdd = (baseValue * componentData.m_hpPercent / 100);
					}
					break;
				case Attribute.AttributeEnum.ATTACK_POW:
					if(componentData.m_atkPercent > 0)
					{
						// e.g. base 120 with 15 percent adds Ceil(18) = 18; if m_atkValue is also
						// positive, the flat value replaces that result instead of adding to it.
						attrValueAdd = Mathf.Ceil(baseValue * componentData.m_atkPercent / 100);
					}
					if(componentData.m_atkValue > 0)
					{
						attrValueAdd = componentData.m_atkValue;
					}
					break;
				case Attribute.AttributeEnum.MOVE_SPEED:
					if(componentData.m_speedPercent > 0)
					{
						attrValueAdd = baseValue * componentData.m_speedPercent / 100;
					}
					break;
				case Attribute.AttributeEnum.ATTACK_RADIUS:
					if(componentData.m_radiusPercent > 0)
					{
						attrValueAdd = baseValue * componentData.m_radiusPercent / 100;
					}
					break;
			}
		}

		return attrValueAdd;
	}
    /// <summary>
    /// 开始防御
    /// </summary>
	public virtual void BeginDefence()
	{
	}

    public virtual void SendAura()
    {
    }



    /// <summary>
    /// 销毁装备对象
    /// </summary>
    public virtual void Destroy()
    {
        Object.Destroy(this.gameObject);
    }

    public int GetHardCurrency()
    {
        return m_hardCurrency;
    }

    public int GetSoftCurrency()
    {
        return m_softCurrency;
    }

	private Armor.Category GetArmorCategoryByName(string outfitsName)
	{
		// Substrings are tested in the order hat, upper, pants; a name with none of them falls
		// back to Hat.
		Armor.Category outfitCate = Armor.Category.Hat;
		if(outfitsName.Contains("hat"))
		{
			outfitCate = Armor.Category.Hat;
		}
		else if(outfitsName.Contains("upper"))
		{
			outfitCate = Armor.Category.Upper;
		}
		else if (outfitsName.Contains("pants"))
		{
			outfitCate = Armor.Category.Pants;
		}
		return outfitCate;
	}
	/// <summary>
	/// 通过装备的名字获取所携带的零件预制体
	/// </summary>
	/// <returns>预制体</returns>
	public GameObject GetComponentPrefab()
	{
		//装备的名字如果是hat_3(Clone)的形式得改得没有(Clone)字符串
		string equipName = this.gameObject.name.Replace("(Clone)",string.Empty);
		//获取名字
		string weaponCompName = DataCache.CurrentPlayerInfo.GetWeaponComponentName(UICharacterSelect.SelectCharacterType, equipName);
		// Both lookups run for every item; the weapon result wins when it resolves to a prefab,
		// then the armor one, else null.
		string armorCompName = DataCache.CurrentPlayerInfo.GetArmorComponentName(UICharacterSelect.SelectCharacterType, GetArmorCategoryByName(equipName), equipName);
		//通过装备名字来获取武器零件
		if(!string.IsNullOrEmpty(weaponCompName))
		{
			GameObject objComp = Actor.GetComponentPerfabObject(weaponCompName);
			if(objComp)
			{
				return objComp;
			}
		}
		//通过装备名字获取防具零件
		if(!string.IsNullOrEmpty(armorCompName))
		{
			GameObject objComp = Actor.GetComponentPerfabObject(armorCompName);
			if(objComp)
			{
				return objComp;
			}
		}
		return null;
	}
	/// <summary>
	/// 获取零件附带的Buff预制体
	/// </summary>
	/// <returns>Buff预制体</returns>
	public GameObject GetComponentBuffPrefab()
	{
		EquipComponent comp = this.Comp;
		if(comp)
		{
			if(comp.affectBuff)
			{
				Buff script = comp.affectBuff.GetComponent<Buff>();
				// The owner's current attack power is written onto the Buff script of the
				// affectBuff object itself before that object is returned; this needs m_owner to
				// be set and to carry an Actor.
				if(script is ChangeAttrIntervalPoisonBuff && m_owner)
				{
					Actor actor = m_owner.GetComponent<Actor>();
					if(actor)
					{
						((ChangeAttrIntervalPoisonBuff)script).m_actorAtkPow = actor.GetActorAttr(Attribute.AttributeEnum.ATTACK_POW);
					}
				}
			}
			// Returned even when affectBuff is null, so callers get null for a component without a
			// buff.
			return comp.affectBuff;
		}
		return null;
	}
    //------------------------------Attribute--------------------------//
    #endregion
}
