/*
 * Drives the shop screen's per-frame updates and its tab switching, as one part of the partial
 * UIShop class. A tab button handler first moves gamepad focus onto that tab's button, then calls
 * SetCurActiveTap. SetCurActiveTap tears down the old tab, plays the tab-title intro clip and
 * raises m_IsNeedPlayPanelAnim. UpdatePanelAniamtion later sees the intro end, builds the new
 * tab's panel and plays the outro. UpdateShopGuide waits for that hand-off, and for
 * m_curSelectPanels to stop transitioning, before it starts a tab's tutorial hint. UpdateText
 * rebuilds the currency, character and weapon readouts from DataCache and DataTables, and the Get
 * helpers find which equipped item feeds those figures.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class UIShop:MonoBehaviour
{
#region 新手指引
	/// <summary>
	/// Returns true while a guide blocks the shop: when one is already running, when flag 0 of
	/// m_shopGuideStatus is still false, or when this call starts the guide for the current tab.
	/// Returns false when there is no guide manager, while a tab change is still animating, or when
	/// the current tab's guide flag is already set. A tab guide starts only after
	/// m_IsNeedPlayPanelAnim is cleared and every panel in m_curSelectPanels has finished its
	/// transition, so a hint never starts over a panel that is still being built.
	/// </summary>
	private bool UpdateShopGuide()
    {
        // Unity's overloaded null check, so a destroyed manager also counts as absent and no guide
        // logic runs.
        if( ShopGuideManager.Active == null )
        {
			return false;
        }
		else if( (ShopGuideManager.Active) && (ShopGuideManager.Active.IsActive()) )
		{
			return true;
		}
		else
		{
			// While flag 0 is false the method reports a blocking guide without starting one, so
			// no tab hint can begin before it.
			if( !DataCache.CurrentPlayerInfo.m_shopGuideStatus[0] )
			{
				return true;
			}
			else if( m_IsNeedPlayPanelAnim )
			{
				// The new tab's panel is still waiting for UpdatePanelAniamtion; returning false
				// lets a later call retry once the panel is built.
				return false;
			}
			else if( !IsCurSelectPanelAnimOk() )
			{
				return false;
			}
			else
			{
				// 半价指引
				if( DataCache.CurrentPlayerInfo.m_shopGuideStatus[10] )
				{
					// Starts whenever flag 10 is set and does not return, so the tab check below
					// still runs on the same call.
					ShopGuideManager.Active.StartShopGuide( ShopGuideManager.ShopGuideIndex.ShopGuide_BlueprintHalfPrice );
				}
				
				// 引导界面切换
				switch( m_curTap )
				{
				// Each tab maps to its own status flag: bank 5, weapon 3, outfits 6, components
				// 11, skills 7, facilities 8. A false flag starts that tab's guide and returns
				// true; the flag itself is not changed here.
				case UIShop.TapState.BANK:
					if( !DataCache.CurrentPlayerInfo.m_shopGuideStatus[5] )
					{
						ShopGuideManager.Active.StartShopGuide( ShopGuideManager.ShopGuideIndex.ShopGuide_Bank );
						return true;
					}
					break;
					
				case UIShop.TapState.WEAPON:
					if( !DataCache.CurrentPlayerInfo.m_shopGuideStatus[3] )
					{
						ShopGuideManager.Active.StartShopGuide( ShopGuideManager.ShopGuideIndex.ShopGuide_WeaponSystem );
						return true;
					}
					break;
					
				case UIShop.TapState.OUTFITS:
					if( !DataCache.CurrentPlayerInfo.m_shopGuideStatus[6] )
					{
						ShopGuideManager.Active.StartShopGuide( ShopGuideManager.ShopGuideIndex.ShopGuide_Outfit );
						return true;
					}
					break;
					
				case UIShop.TapState.COMPONENTS:
					if( !DataCache.CurrentPlayerInfo.m_shopGuideStatus[11] )
					{
						ShopGuideManager.Active.StartShopGuide( ShopGuideManager.ShopGuideIndex.ShopGuide_Component );
						return true;
					}
					break;
					
				case UIShop.TapState.SKILLS:
					if( !DataCache.CurrentPlayerInfo.m_shopGuideStatus[7] )
					{
						ShopGuideManager.Active.StartShopGuide( ShopGuideManager.ShopGuideIndex.ShopGuide_Skill );
						return true;
					}
					break;
					
				case UIShop.TapState.FACILITIES:
					if( !DataCache.CurrentPlayerInfo.m_shopGuideStatus[8] )
					{
						ShopGuideManager.Active.StartShopGuide( ShopGuideManager.ShopGuideIndex.ShopGuide_Facilities );
						return true;
					}
					break;
				}
				
				// Reached when the current tab's guide flag is already set, or when the tab has no
				// case above.
				return false;
			}
		}
	}
#endregion

	/// <summary>
	/// 更新面板的位移動畫
	/// </summary>
    private void UpdatePanelAniamtion()
    {
        // Second half of a tab change begun in SetCurActiveTap. It runs only once the intro clip
        // m_TapNameAniIn has stopped, so the new panel is built after the title has fully played
        // in.
        if (m_IsNeedPlayPanelAnim && !m_TapNameText.animation.IsPlaying(m_TapNameAniIn))
        {
            // 释放内存
            Resources.UnloadUnusedAssets();
            // The previous tab was already torn down in SetCurActiveTap before this point. Only
            // the outfits and weapon panels get an explicit UIPanelManager transition; the other
            // tabs just call their Init method.
            switch (m_curTap)
            {
                case UIShop.TapState.BANK:
                    InitBankPanel();
                    break;
                case UIShop.TapState.FACILITIES:
                    InitFacilities();
                    break;
                case UIShop.TapState.OUTFITS:
                    InitOutfits();
                    m_OutfitsPanel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
                    break;
                case UIShop.TapState.SKILLS:
                    InitSkill();
                    break;
                case UIShop.TapState.WEAPON:
                    InitWeaponPanel();
                    m_WeaponPanel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
                    break;
                case UIShop.TapState.COMPONENTS:
                    InitComponent();
                    break;
            }
            // Clearing the flag makes this block run once per tab change, and the loading object
            // that SetCurActiveTap showed is hidden at the same time.
            m_LoadingObj.SetActiveRecursively(false);
            m_IsNeedPlayPanelAnim = false;

            m_TapNameText.animation.Play(m_TapNameAniOut);
            m_TapNameBg.animation.Play(m_TapNameBgAniOut);
            // Hands over to the block below, which waits for the outro clip to finish.
            m_IsNeedCheckTapAnim = true;
        }
        if (m_IsNeedCheckTapAnim)
        {
            // Once the outro clip has stopped, the whole title banner is deactivated;
            // SetCurActiveTap reactivates it on the next tab change.
            if (!m_TapNameText.animation.IsPlaying(m_TapNameAniOut))
            {
                if (m_TapNameText.transform.parent.gameObject.active)
                {
                    m_TapNameText.transform.parent.gameObject.SetActiveRecursively(false);
                }
                m_IsNeedCheckTapAnim = false;
            }
        }
    }
	
	/// <summary>
	/// 是否当前选择面板动画结束
	/// </summary>
	/// <returns>当前选择面板动画结束标志</returns>
	private bool IsCurSelectPanelAnimOk()
	{
		// Starts as true, so an empty m_curSelectPanels counts as finished. The loop stops at the
		// first panel that is still transitioning.
		bool flag = true;
		
		foreach(UIPanel panel in m_curSelectPanels)
		{
			if( panel.IsTransitioning )
			{
				flag = false;
				break;
			}
		}
		
		return flag;
	}

	/// <summary>
	/// 播放当前选择面板隐藏动画
	/// </summary>
	private void PlayCurSelectPanelHide()
	{
		// Dismiss here and BringIn below each start a transition, and IsCurSelectPanelAnimOk
		// reports false until every one of them has settled.
		foreach(UIPanel panel in m_curSelectPanels)
		{
			panel.Dismiss();
		}
	}
	
	/// <summary>
	/// 播放当前选择面板显示动画
	/// </summary>
	private void PlayCurSelectPanelShow()
	{
		foreach(UIPanel panel in m_curSelectPanels)
		{
			panel.BringIn();
		}
	}

    /// <summary>
    /// 更新冷却时间
    /// </summary>
    private void UpdateCoolDown()
    {
        // Both timers drop by the frame time on every call and are not clamped, so they keep
        // falling below zero once expired.
        m_equipOutfitsTime = m_equipOutfitsTime - Time.deltaTime;
        m_equipWeaponfitsTime = m_equipWeaponfitsTime - Time.deltaTime;
    }

    /// <summary>
    /// On every call while m_isNeedAttack is set, asks the BaseCharacterAi on m_selectCharacterCopy
    /// to attack m_dummy; nothing happens if that object has no such component.
    /// </summary>
    private void UpdateAttack()
    {
        if (m_isNeedAttack)
        {
            BaseCharacterAi ai = m_selectCharacterCopy.GetComponent<BaseCharacterAi>();
            if (ai)
            {
                ai.Attack(m_dummy);
            }
        }
    }

    private void UpdateDebug()
    {
    }

    /// <summary>
    /// 更新连接网络时间
    /// </summary>
    private void UpdateNetworkSearch()
    {
        // A timer at zero or below is idle. A positive timer counts down and fires once, on the
        // frame it crosses zero. Example: 0.5 with frames of 0.3 s gives 0.2, then -0.1, and
        // CheckSearchReslut runs on that second frame.
        if (m_networkSearchTimer > 0)
        {
            m_networkSearchTimer = m_networkSearchTimer - Time.deltaTime;
            if (m_networkSearchTimer <= 0)
            {
                CheckSearchReslut();
            }
        }
        if (m_connectingTimer > 0)
        {
            m_connectingTimer = m_connectingTimer - Time.deltaTime;
            if (m_connectingTimer <= 0)
            {
                // The connect timeout acts only if the screen is still in the
                // searching-to-connecting state; if the state has moved on, expiry does nothing.
                // Otherwise it shows text 332 and calls ReturnGroup.
                if (NextState == PanelGroupState.GROUP_SEARCH_LIST_TO_CONNECTING)
                {
                    ShowNetworkMessageMenu(DataTables.GetTextDataByID(332, LanguageType));
                    ReturnGroup();
                }
            }
        }

    }

    /// <summary>
    /// 更新文字
    /// </summary>
    public void UpdateText()
    {
        // Recomputes every readout from DataCache and DataTables on each call. A label is written
        // only when its text differs, which skips redundant assignments to the EZ GUI text fields.
        int VP = DataCache.CurrentPlayerInfo.GetRealGold();
        int Real = DataCache.CurrentPlayerInfo.GetRealSilicon();
        int CharacterLevel = DataCache.CurrentPlayerInfo.GetCharacterLevel((int)SelectCharacterType);
        // Max HP is read from the Actor attributes of m_selectCharacter and truncated to int.
        int CharacterHp = (int)m_selectCharacter.GetComponent<Actor>().GetActorAttr(Attribute.AttributeEnum.MaxHP);
        int CharacterLevelUpMoney = 0;
        int WeaponALevel = DataCache.CurrentPlayerInfo.GetWeaponLevel(SelectCharacterType, global::Global.WeaponType.Weapon_1);
        int WeaponBLevel = DataCache.CurrentPlayerInfo.GetWeaponLevel(SelectCharacterType, global::Global.WeaponType.Weapon_2);
        // Base attack of each weapon slot at its current level, taken from the weapon table. The
        // lines below add the attack power of the Equipped or Prepared weapon prefab for that
        // slot.
        int WeaponALevelAtk = (int)DataTables.GetWeaponData(SelectCharacterType, global::Global.WeaponType.Weapon_1, WeaponALevel).m_atkPow;
        int WeaponBLevelAtk = (int)DataTables.GetWeaponData(SelectCharacterType, global::Global.WeaponType.Weapon_2, WeaponBLevel).m_atkPow;
        int WeaponLevelUpMoney = 0;
        int WeaponLevel = 0;
        int WeaponAtk = 0;
        
        WeaponALevelAtk += GetCharacterWeaponAtk(global::Global.WeaponType.Weapon_1);
        WeaponBLevelAtk += GetCharacterWeaponAtk(global::Global.WeaponType.Weapon_2);

        // wd becomes the table row for the next level of the selected weapon. It stays null when
        // no weapon slot is selected or when no next-level row exists. If neither weapon slot is
        // selected, WeaponLevel and WeaponAtk also stay 0.
        WeaponData wd = null;
        
        // 武器升级价格
        if (m_SelectEquipType == UIShop.SelectEquipType.Weapon_A)
        {
            wd = DataTables.GetWeaponData(SelectCharacterType, global::Global.WeaponType.Weapon_1, WeaponALevel + 1);
            WeaponLevel = WeaponALevel;
            WeaponAtk = WeaponALevelAtk;
        }
        else if (m_SelectEquipType == UIShop.SelectEquipType.Weapon_B)
        {
            wd = DataTables.GetWeaponData(SelectCharacterType, global::Global.WeaponType.Weapon_2, WeaponBLevel + 1);
            WeaponLevel = WeaponBLevel;
            WeaponAtk = WeaponBLevelAtk;
        }
        
        // The component fitted to the character's current weapon scales the attack shown for
        // whichever slot is selected: percent first, then a flat bonus. Example: WeaponAtk 120
        // with m_atkPercent 25 gives (int)(120 * 125 / 100) = 150, and m_atkValue 10 then makes
        // 160. Zero or negative values are skipped.
        string curName = DataCache.CurrentPlayerInfo.GetCurrentWeapon(SelectCharacterType);
        string componetName = DataCache.CurrentPlayerInfo.GetWeaponComponentName(SelectCharacterType, curName);
        if( !string.IsNullOrEmpty(componetName) )
        {
            GameObject go = Actor.GetComponentPerfabObject(componetName);
            
            if( go )
            {
                EquipComponent ec = go.GetComponent<EquipComponent>();
                
                // 攻击力增加
                if( ec )
                {
                    // Component level is stored per component type and character, and that level
                    // picks the ComponentData row.
                    int componetLevel = DataCache.CurrentPlayerInfo.GetComponentLevel((int)ec.m_componentType, (int)SelectCharacterType);
                    ComponentData cd = DataTables.GetComponentData((int)ec.m_componentType, componetLevel);
                    
                    if( cd.m_atkPercent > 0 )
                    {
                        WeaponAtk = (int)(WeaponAtk * (cd.m_atkPercent + 100.0f) / 100.0f);
                    }
                    if( cd.m_atkValue > 0 )
                    {
                        WeaponAtk = WeaponAtk + (int)(cd.m_atkValue);
                    }
                }
            }
        }
        
        // A null wd means there is no next level: the cost stays 0, and the arrow, money icon,
        // cost and upgrade labels are hidden in favour of the max label.
        if (wd != null)
        {
            WeaponLevelUpMoney = wd.m_cost;
            m_weaponArrow.Hide(false);
            m_weaponIconMoney.Hide(false);
            m_weaponMaxText.Hide(true);
            m_weaponMoneyText.Hide(false);
            m_weaponUpgradText.Hide(false);
        }
        else
        {
            m_weaponArrow.Hide(true);
            m_weaponIconMoney.Hide(true);
            m_weaponMaxText.Hide(false);
            m_weaponMoneyText.Hide(true);
            m_weaponUpgradText.Hide(true);
        }

        // Same next-level lookup for the character. When no row exists, the level-up button is
        // disabled, the max label is shown and the cost stays 0. When a row exists, only the cost
        // is taken.
        CharacterData cd2 = DataTables.GetCharacterData(SelectCharacterType, CharacterLevel + 1);

        if (cd2 != null)
        {
            CharacterLevelUpMoney = cd2.m_cost;
        }
        else
        {
            m_CharacterLevelUpButton.controlIsEnabled = false;
            m_CharacterLevelUpMaxText.Hide(false);
            m_CharacterLevelUpMoneyIcon.Hide(true);
            m_CharacterLevelUpMoneyText.Hide(true);
            m_CharacterLevelUpUpgradText.Hide(true);
        }

        if (m_Money_num_1.Text != VP.ToString())
        {
            m_Money_num_1.Text = VP.ToString();
        }
        if (m_Money_num_2.Text != Real.ToString())
        {
            m_Money_num_2.Text = Real.ToString();
        }
        // The level and HP labels prepend table texts 46 and 8 to the number, and the full built
        // string is compared so that an unchanged label is not rewritten.
        if (m_CharacterLevelText.Text != DataTables.GetTextDataByID(46, LanguageType) + CharacterLevel.ToString())
        {
            m_CharacterLevelText.Text = DataTables.GetTextDataByID(46, LanguageType) + CharacterLevel.ToString();
        }
        if (m_CharacterHpText.Text != DataTables.GetTextDataByID(8, LanguageType) + " " + CharacterHp.ToString())
        {
            m_CharacterHpText.Text = DataTables.GetTextDataByID(8, LanguageType) + " " + CharacterHp.ToString();
        }
        if (m_CharacterLevelUpMoneyText.Text != CharacterLevelUpMoney.ToString())
        {
            m_CharacterLevelUpMoneyText.Text = CharacterLevelUpMoney.ToString();
        }
        if (m_weaponLevelText.Text != DataTables.GetTextDataByID(46, LanguageType) + WeaponLevel.ToString())
        {
            m_weaponLevelText.Text = DataTables.GetTextDataByID(46, LanguageType) + WeaponLevel.ToString();
        }
        if (m_weaponAtkText.Text != WeaponAtk.ToString())
        {
            m_weaponAtkText.Text = WeaponAtk.ToString();
        }
        if (m_weaponMoneyText.Text != WeaponLevelUpMoney.ToString())
        {
            m_weaponMoneyText.Text = WeaponLevelUpMoney.ToString();
        }
    }
    
    /// <summary>
    /// Scans the character's weapon names in order and returns the attack power, truncated to int,
    /// of the first Equipped or Prepared weapon whose name holds "_A_" for Weapon_1 or "_B_" for
    /// Weapon_2. A name that matches neither slot, or that lacks a prefab or an Equipment
    /// component, is skipped and the scan goes on. Returns 0 when nothing matches.
    /// </summary>
    private int GetCharacterWeaponAtk(Global.WeaponType type)
    {
        List<string> pStringWeapon = DataCache.m_stringWeapon[(int)SelectCharacterType];
        for (int i = 0; i < pStringWeapon.Count; ++i)
        {
            string equipName = pStringWeapon[i];
            PlayerInfo.EquipmentStatus pStatus = DataCache.CurrentPlayerInfo.GetEquipStatus(equipName);
            if (pStatus == PlayerInfo.EquipmentStatus.Equipped || pStatus == PlayerInfo.EquipmentStatus.Prepared)
            {
                GameObject pObject = Actor.GetEquipPerfabObject(equipName, Actor.EquipEnum.Weapon, SelectCharacterType);
 
                if (pObject)
                {
                    Equipment pEquipmen = pObject.GetComponent<Equipment>();
                    if (pEquipmen)
                    {
                        if (equipName.Contains("_A_") && type == global::Global.WeaponType.Weapon_1)
                        {
                            return (int)pEquipmen.m_attackPower;
                        }
                        if (equipName.Contains("_B_") && type == global::Global.WeaponType.Weapon_2)
                        {
                            return (int)pEquipmen.m_attackPower;
                        }
                    }
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns the m_hp of the first Equipped item in the chosen armor list; unlike the weapon
    /// lookups, Prepared items do not count. The second index of m_stringArmor is 0 for hat, 1 for
    /// upper and 2 for pants. Any other EquipEnum leaves the list null and yields 0.
    /// </summary>
    private float GetCharacterOutfitesHp(Actor.EquipEnum type)
    {
        List<string> pStringOutfites = null;
        switch (type)
        {
        case Actor.EquipEnum.Hat:
            pStringOutfites = DataCache.m_stringArmor[(int)SelectCharacterType, 0];
            break;
        case Actor.EquipEnum.Pants:
            pStringOutfites = DataCache.m_stringArmor[(int)SelectCharacterType, 2];
            break;
        case Actor.EquipEnum.Upper:
            pStringOutfites = DataCache.m_stringArmor[(int)SelectCharacterType, 1];
            break;
        }
				
	    if( pStringOutfites != null )
	    {
	        for (int i = 0; i < pStringOutfites.Count; ++i)
	        {
	            string equipName = pStringOutfites[i];
	            PlayerInfo.EquipmentStatus pStatus = DataCache.CurrentPlayerInfo.GetEquipStatus(equipName);
	            if (pStatus == PlayerInfo.EquipmentStatus.Equipped)
	            {
	                GameObject pObject = Actor.GetEquipPerfabObject(equipName, type, SelectCharacterType);
	                if (pObject)
	                {
	                    Equipment pEquipmen = pObject.GetComponent<Equipment>();
	                    if (pEquipmen)
	                    {
	                        return pEquipmen.m_hp;
	                    }
	                }
	            }
	        }
	    }
        return 0;
    }

    /// <summary>
    /// Returns the name of the first Equipped or Prepared item of the given kind. For weapons the
    /// name must also hold "_A_" or "_B_" to match type, which other kinds ignore. Trinkets come
    /// from one list shared by all characters. An unhandled kind returns an empty string, while a
    /// search that finds nothing returns null, so callers must handle both.
    /// </summary>
    private string GetCharacterDatacasheCurEquipName( Actor.EquipEnum equipEnum, Global.WeaponType type )
    {
        List<string> pStringEquip = null;
        switch (equipEnum)
        {
            case Actor.EquipEnum.Hat:
                pStringEquip = DataCache.m_stringArmor[(int)SelectCharacterType, 0];
                break;
            case Actor.EquipEnum.Trinket:
                pStringEquip = DataCache.m_stringTrinket;
                break;
            case Actor.EquipEnum.Pants:
                pStringEquip = DataCache.m_stringArmor[(int)SelectCharacterType, 2];
                break;
            case Actor.EquipEnum.Upper:
                pStringEquip = DataCache.m_stringArmor[(int)SelectCharacterType, 1];
                break;
            case Actor.EquipEnum.Weapon:
                pStringEquip = DataCache.m_stringWeapon[(int)SelectCharacterType];
                break;
            default:
                return string.Empty;
        }

        for (int i = 0; i < pStringEquip.Count; ++i)
        {
            string equipName = pStringEquip[i];
            PlayerInfo.EquipmentStatus pStatus = DataCache.CurrentPlayerInfo.GetEquipStatus(equipName);
            if (pStatus == PlayerInfo.EquipmentStatus.Equipped || pStatus == PlayerInfo.EquipmentStatus.Prepared)
            {
                // 单独武器处理
                if (equipEnum == Actor.EquipEnum.Weapon)
                {
                    if (equipName.Contains("_A_") && type == global::Global.WeaponType.Weapon_1)
                    {
                        return equipName;
                    }
                    if (equipName.Contains("_B_") && type == global::Global.WeaponType.Weapon_2)
                    {
                        return equipName;
                    }
                }
                else
                {
                    return equipName;
                }
            }
        }
        return null;
    }
    
    /// <summary>
    /// Starts a tab change; the new panel itself is built later by UpdatePanelAniamtion once the
    /// title intro clip ends. All six tab highlights are hidden first, and only the new tab's
    /// highlight is shown again. The old tab is torn down before the new one is set up, and the
    /// outfits and weapon panels get a dismiss transition. The text IDs pick the localized tab
    /// title.
    /// </summary>
    public void SetCurActiveTap(UIShop.TapState lastActiveState, UIShop.TapState activeState)
    {
        SpriteText pTabName = m_TapNameText.GetComponent<SpriteText>();
        PackedSprite pBank = m_BankButton.transform.FindChild("Light").GetComponent<PackedSprite>();
        PackedSprite pWeapen = m_WeaponButton.transform.FindChild("Light").GetComponent<PackedSprite>();
        PackedSprite pOutfit = m_OutfitButton.transform.FindChild("Light").GetComponent<PackedSprite>();
        PackedSprite pSkill = m_SkillButton.transform.FindChild("Light").GetComponent<PackedSprite>();
        PackedSprite pTurret = m_TurretButton.transform.FindChild("Light").GetComponent<PackedSprite>();
        PackedSprite pComponetn = m_ComponentButton.transform.FindChild("Light").GetComponent<PackedSprite>();

        pBank.SetHideForScroll(true);
        pWeapen.SetHideForScroll(true);
        pOutfit.SetHideForScroll(true);
        pSkill.SetHideForScroll(true);
        pTurret.SetHideForScroll(true);
        pComponetn.SetHideForScroll(true);

        switch (lastActiveState)
        {
            case UIShop.TapState.BANK:
                DelBank();
                break;
            case UIShop.TapState.FACILITIES:
                DelFacilities();
                break;
            case UIShop.TapState.OUTFITS:
                DelOutfits();
                m_OutfitsPanel.StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
                break;
            case UIShop.TapState.SKILLS:
                DelSkill();
                break;
            case UIShop.TapState.WEAPON:
                DelWeapon();
                m_WeaponPanel.StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
                break;
            case UIShop.TapState.COMPONENTS:
                DelComponent();
                break;
        }
        switch (activeState)
        {
            case UIShop.TapState.BANK:
                pTabName.Text = DataTables.GetTextDataByID(1, LanguageType);
                pBank.SetHideForScroll(false);
                break;
            case UIShop.TapState.FACILITIES:
                pTabName.Text = DataTables.GetTextDataByID(5, LanguageType);
                pTurret.SetHideForScroll(false);
                break;
            case UIShop.TapState.OUTFITS:
                pTabName.Text = DataTables.GetTextDataByID(3, LanguageType);
                pOutfit.SetHideForScroll(false);
                // Entering the outfits tab always resets the selection to the hat slot.
                m_SelectEquipType = UIShop.SelectEquipType.Outfits_Hat;
                break;
            case UIShop.TapState.SKILLS:
                pTabName.Text = DataTables.GetTextDataByID(4, LanguageType);
                pSkill.SetHideForScroll(false);
                break;
            case UIShop.TapState.WEAPON:
                pTabName.Text = DataTables.GetTextDataByID(2, LanguageType);
                pWeapen.SetHideForScroll(false);
                // On the very first start, the weapon panel is built here at once and the current
                // selection is stored in m_LastSelectWeaponType. UpdatePanelAniamtion also calls
                // InitWeaponPanel when the intro clip ends.
                if (m_firstStar)
                {
                    InitWeaponPanel();
                    m_WeaponPanel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
                    m_LastSelectWeaponType = m_SelectEquipType;
                }
                break;
            case UIShop.TapState.COMPONENTS:
                pTabName.Text = DataTables.GetTextDataByID(567, LanguageType);
                pComponetn.SetHideForScroll(false);
                break;
        }

        if (!m_TapNameText.transform.parent.gameObject.active)
        {
            m_TapNameText.transform.parent.gameObject.SetActiveRecursively(true);
        }

        m_TapNameText.animation.Play(m_TapNameAniIn);
        m_TapNameBg.animation.Play(m_TapNameBgAniIn);

        // m_firstStar is cleared on the first tab change, so the direct weapon build above happens
        // only once; m_IsNeedPlayPanelAnim is raised either way.
        if (m_firstStar)
        {
            m_IsNeedPlayPanelAnim = true;
            m_firstStar = false;
        }
        else
        {
            m_IsNeedPlayPanelAnim = true;
        }
        // Recorded last. The Tap handlers compare m_curTap with their own tab to skip reselecting
        // it, and both UpdatePanelAniamtion and UpdateShopGuide switch on it.
        m_lastTap = lastActiveState;
        m_curTap = activeState;
        m_LoadingObj.SetActiveRecursively(true);
    }

    /// <summary>
    /// TapBankPromote passes true, which forces the gamepad reset below even when focus is not in
    /// the menu group.
    /// </summary>
    private void TapBankPromote()
    {
        TapBank(true);
    }

    private void TapBank()
    {
        TapBank(false);
    }

    private void TapBank(bool flag)
    {
        // Gamepad focus sync runs only when the pad is on and focus is outside the menu group. The
        // button bound to "TapBank" is looked up in leftBG, and a -1 index clears the focus.
        // LeftScrollIndex follows the tab order the handlers use: bank 0, weapon 1, outfits 2,
        // components 3, skills 4, facilities 5.
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn && JoystickCtrl.Active.curButtonGroup != JoystickCtrl.ButtonGroup.MenuGroup)
        {
            int index = JoystickCtrl.Active.GetPosition("TapBank", null, JoystickCtrl.Active.leftBG);
            if (index > -1)
            {
                JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.leftBG[index];
            }
            else
            {
                JoystickCtrl.Active.curButton = null;
            }
            JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.LeftGroup;
            JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.ShopScene;

            JoystickCtrl.Active.ShowArrow();

            JoystickCtrl.Active.prevButtonLeft = JoystickCtrl.Active.curButton;
            JoystickCtrl.Active.LeftScrollIndex = 0;
        }
        
		// Tab switching and the pad reset happen only while the screen is in GROUP_SHOP. With the
		// pad on, when focus comes from the menu group or through TapBankPromote, the left list
		// scrolls to its first item and focus moves to leftBG[0], which must exist; the prev
		// fields are set to match. Sub-menus are hidden only when focus came from the menu group,
		// or on every tab change when the pad is off.
		if (NextState == UIShop.PanelGroupState.GROUP_SHOP)
        {
            if (m_curTap != UIShop.TapState.BANK)
            {
                FlurryManager.LogEventWithPara("EnterShopTab", "Bank", "TabName");
                SetCurActiveTap(m_curTap, UIShop.TapState.BANK);
                if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
                {
                    if (JoystickCtrl.Active.curButtonGroup == JoystickCtrl.ButtonGroup.MenuGroup || flag)
                    {
                        bool hideFlag = false;
                        if (JoystickCtrl.Active.curButtonGroup == JoystickCtrl.ButtonGroup.MenuGroup)
                        {
                            hideFlag = true;
                        }
                        UIScrollList pList = Active.m_buttonListGameObjct.transform.FindChild("ScrollList").GetComponent<UIScrollList>();
                        pList.ScrollToItem(0, 0);
                        pList.ScrollListTo(pList.AutoScrollPos);
                        
                        ScrollButtonListPanelAuto();
                        
                        JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.leftBG[0];
                        JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.LeftGroup;
                        JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.ShopScene;
                        JoystickCtrl.Active.ShowArrow();
                        JoystickCtrl.Active.LeftScrollIndex = 0;
                        
                        JoystickCtrl.Active.prevButtonLeft = JoystickCtrl.Active.curButton;
                        
                        JoystickCtrl.Active.prevButton = JoystickCtrl.Active.curButton;
                        JoystickCtrl.Active.prevButtonGroup = JoystickCtrl.Active.curButtonGroup;
                        JoystickCtrl.Active.prevWindowState = JoystickCtrl.Active.curWindowState;

                        if (hideFlag)
                        {
                            HideSubMenu(UIShop.SubMenuType.ALL);
                        }
                    }
                }
                else
                {
                    HideSubMenu(UIShop.SubMenuType.ALL);
                }
            }
            else
            {
                // Already on the bank tab: no tab change happens, but the same gamepad reset still
                // applies.
                if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
                {
                    if (JoystickCtrl.Active.curButtonGroup == JoystickCtrl.ButtonGroup.MenuGroup || flag)
                    {
                        bool hideFlag = false;
                        if (JoystickCtrl.Active.curButtonGroup == JoystickCtrl.ButtonGroup.MenuGroup)
                        {
                            hideFlag = true;
                        }
                        UIScrollList pList = Active.m_buttonListGameObjct.transform.FindChild("ScrollList").GetComponent<UIScrollList>();
                        pList.ScrollToItem(0, 0);
                        pList.ScrollListTo(pList.AutoScrollPos);
                        
                        ScrollButtonListPanelAuto();
                        
                        JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.leftBG[0];
                        JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.LeftGroup;
                        JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.ShopScene;
                        JoystickCtrl.Active.ShowArrow();
                        JoystickCtrl.Active.LeftScrollIndex = 0;
                        
                        JoystickCtrl.Active.prevButtonLeft = JoystickCtrl.Active.curButton;
                        
                        JoystickCtrl.Active.prevButton = JoystickCtrl.Active.curButton;
                        JoystickCtrl.Active.prevButtonGroup = JoystickCtrl.Active.curButtonGroup;
                        JoystickCtrl.Active.prevWindowState = JoystickCtrl.Active.curWindowState;

                        if (hideFlag)
                        {
                            HideSubMenu(UIShop.SubMenuType.ALL);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Unlike TapBank, focus moves here even when the pad is in the menu group.
    /// </summary>
    private void TapWeapon()
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            int index = JoystickCtrl.Active.GetPosition("TapWeapon", null, JoystickCtrl.Active.leftBG);
            if (index > -1)
            {
                JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.leftBG[index];
            }
            else
            {
                JoystickCtrl.Active.curButton = null;
            }
            JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.LeftGroup;
            JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.ShopScene;
            
            JoystickCtrl.Active.ShowArrow();

            JoystickCtrl.Active.prevButtonLeft = JoystickCtrl.Active.curButton;
            JoystickCtrl.Active.LeftScrollIndex = 1;
        }

        if (m_curTap != UIShop.TapState.WEAPON)
        {
            FlurryManager.LogEventWithPara("EnterShopTab", "Weapon", "TabName");
            SetCurActiveTap(m_curTap, UIShop.TapState.WEAPON);
            if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
            {
                // Deferred by one second because the weapon panel is only rebuilt once
                // UpdatePanelAniamtion sees the intro clip end; the top-row buttons are then
                // registered against that panel.
                Invoke("InitWeaponTopButtonParams", 1.0f);
            }
        }
    }

    /// <summary>
    /// Adds the weapon panel's system and level-up buttons to topBG, in that order, then fixes the
    /// sequence. The pad is checked again because this runs one second after TapWeapon.
    /// </summary>
    private void InitWeaponTopButtonParams()
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.AddToButtonGroup(m_WeaponPanel.transform.FindChild("ButtonSystem").gameObject, "ChangeSelectEquipWeapon", null, JoystickCtrl.Active.topBG);
            JoystickCtrl.Active.AddToButtonGroup(m_WeaponPanel.transform.FindChild("ButtonLevelUp").gameObject, "ShowWeaponLlevelUp", null, JoystickCtrl.Active.topBG);
            JoystickCtrl.Active.SetButtonSequence(JoystickCtrl.Active.topBG);
        }	
    }
    
    private void TapOutFits()
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            int index = JoystickCtrl.Active.GetPosition("TapOutFits", null, JoystickCtrl.Active.leftBG);
            if (index > -1)
            {
                JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.leftBG[index];
            }
            else
            {
                JoystickCtrl.Active.curButton = null;
            }
            JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.LeftGroup;
            JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.ShopScene;
            
            JoystickCtrl.Active.ShowArrow();

            JoystickCtrl.Active.prevButtonLeft = JoystickCtrl.Active.curButton;
            JoystickCtrl.Active.LeftScrollIndex = 2;
        }

        if (m_curTap != UIShop.TapState.OUTFITS)
        {
            FlurryManager.LogEventWithPara("EnterShopTab", "Outfit", "TabName");
            SetCurActiveTap(m_curTap, UIShop.TapState.OUTFITS);
            if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
            {
                Invoke("InitOutfitTopButtonParams", 1.0f);
            }
        }
    }

    /// <summary>
    /// Only slots whose object is active in the hierarchy join topBG, in hat, torso, pants order,
    /// so a hidden slot is left out of pad navigation.
    /// </summary>
    private void InitOutfitTopButtonParams()
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            GameObject hat = m_OutfitsPanel.transform.FindChild("Hat").gameObject;
            GameObject torso = m_OutfitsPanel.transform.FindChild("Torso").gameObject;
            GameObject pants = m_OutfitsPanel.transform.FindChild("Pants").gameObject;
            if (hat && hat.activeInHierarchy)
            {
                JoystickCtrl.Active.AddToButtonGroup(hat, "ChangeSelectEquipForHat", null, JoystickCtrl.Active.topBG);
            }
            if (torso && torso.activeInHierarchy)
            {
                JoystickCtrl.Active.AddToButtonGroup(torso, "ChangeSelectEquipForTorso", null, JoystickCtrl.Active.topBG);
            }
            if (pants && pants.activeInHierarchy)
            {
                JoystickCtrl.Active.AddToButtonGroup(pants, "ChangeSelectEquipForPants", null, JoystickCtrl.Active.topBG);
            }
            JoystickCtrl.Active.SetButtonSequence(JoystickCtrl.Active.topBG);
        }
    }

    /// <summary>
    /// Same focus sync as TapWeapon, using LeftScrollIndex 4; no top-row buttons are registered for
    /// this tab.
    /// </summary>
    private void TapSkill()
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            int index = JoystickCtrl.Active.GetPosition("TapSkill", null, JoystickCtrl.Active.leftBG);
            if (index > -1)
            {
                JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.leftBG[index];
            }
            else
            {
                JoystickCtrl.Active.curButton = null;
            }
            JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.LeftGroup;
            JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.ShopScene;
            
            JoystickCtrl.Active.ShowArrow();

            JoystickCtrl.Active.prevButtonLeft = JoystickCtrl.Active.curButton;
            JoystickCtrl.Active.LeftScrollIndex = 4;
        }

        if (m_curTap != UIShop.TapState.SKILLS)
        {
            FlurryManager.LogEventWithPara("EnterShopTab", "Skill", "TabName");
            SetCurActiveTap(m_curTap, UIShop.TapState.SKILLS);
        }
    
    }

    /// <summary>
    /// Same pattern, using the "TapComponent" button and LeftScrollIndex 3; the switch goes
    /// straight to SetCurActiveTap.
    /// </summary>
    private void TapComponent()
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            int index = JoystickCtrl.Active.GetPosition("TapComponent", null, JoystickCtrl.Active.leftBG);
            if (index > -1)
            {
                JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.leftBG[index];
            }
            else
            {
                JoystickCtrl.Active.curButton = null;
            }
            JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.LeftGroup;
            JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.ShopScene;
            
            JoystickCtrl.Active.ShowArrow();

            JoystickCtrl.Active.prevButtonLeft = JoystickCtrl.Active.curButton;
            JoystickCtrl.Active.LeftScrollIndex = 3;
        }

        if (m_curTap != UIShop.TapState.COMPONENTS)
        {
            SetCurActiveTap(m_curTap, UIShop.TapState.COMPONENTS);
        }
    }

    /// <summary>
    /// Same pattern, using LeftScrollIndex 5; it then logs the tab and switches only if facilities
    /// is not already current.
    /// </summary>
    private void TapFacilites()
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            int index = JoystickCtrl.Active.GetPosition("TapFacilites", null, JoystickCtrl.Active.leftBG);
            if (index > -1)
            {
                JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.leftBG[index];
            }
            else
            {
                JoystickCtrl.Active.curButton = null;
            }
            JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.LeftGroup;
            JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.ShopScene;
            
            JoystickCtrl.Active.ShowArrow();

            JoystickCtrl.Active.prevButtonLeft = JoystickCtrl.Active.curButton;
            JoystickCtrl.Active.LeftScrollIndex = 5;
        }
        if (m_curTap != UIShop.TapState.FACILITIES)
        {
            FlurryManager.LogEventWithPara("EnterShopTab", "Facilities", "TabName");
            SetCurActiveTap(m_curTap, UIShop.TapState.FACILITIES);
        }
    }

    private void changeTapButtonColor(GameObject selectText)
    {

    }

}
