/*
 * Runs two shop sub-menus. The outfit preview dresses the selected character in the chosen outfit,
 * prices it in hard or soft currency (halved during an offer), applies wave and blueprint locks
 * and shows the MaxHP change. The turret panel shows current and next-level stats and the upgrade
 * cost. ShowOutfitesSubMenu stores the worn and previewed outfit names in fields that BuyOutfites
 * and HideOutfitesSubmenu read later, and HideOutfitesSubmenu puts the worn outfit back on. With
 * gamepad control on, each Show method schedules an Init...ButtonParams method 0.1 seconds later.
 * That method saves the current joystick focus into the prev fields and builds the menu group from
 * the buttons left active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class UIShop : MonoBehaviour
{
    /// <summary>
    /// Fills and opens the outfit preview for the named outfit. Button visibility is set in stages
    /// that overwrite each other: affordability, then the wave lock, then the equipped state, then
    /// the blueprint lock, so a later stage can hide a buy button an earlier stage showed. If the
    /// prefab, the on-screen character or the Equipment component is missing, nothing is shown, but
    /// m_subMenuStatus is still set to OUTFIT_PREVIEW.
    /// </summary>
    void ShowOutfitesSubMenu(string outfitesName)
    {
        //Send Data To Flurry
        FlurryManager.LogEventWithPara("PreviewOutfit", outfitesName, "OutfitName");

		Actor.EquipEnum equipType = GetEquipTypeWithName(outfitesName);
		// The prefab is found by outfit name, slot and selected character type; the slot itself is
		// derived from the name by GetEquipTypeWithName.
		GameObject outfit = Actor.GetEquipPerfabObject(outfitesName, equipType, SelectCharacterType);

		if(outfit != null && m_selectCharacter != null)
		{
			Equipment outfitInfo = outfit.GetComponent<Equipment>();

			if(outfitInfo != null)
			{
				// The whole sub-menu is switched on with all its children first, so every child
				// that must stay hidden is switched off explicitly afterwards. The equip button
				// and component icon start hidden, and only the Equipped branch turns them back
				// on.
				m_outfitesSubmenu.SetActiveRecursively(true);
				
				GameObject equipButton = m_outfitesSubmenu.transform.FindChild("ButtonComponent").gameObject;
				GameObject equipIcon = m_outfitesSubmenu.transform.FindChild("ComponentIcon").gameObject;
				equipButton.SetActiveRecursively(false);
				equipIcon.SetActiveRecursively(false);

				GameObject moreCoins = m_outfitesSubmenu.transform.FindChild("ButtonMoreCoins").gameObject;
				GameObject moreRocks = m_outfitesSubmenu.transform.FindChild("ButtonMoreRocks").gameObject;

				UIButton buyOutfites = m_outfitesSubmenu.transform.FindChild("ButtonBuy").GetComponent<UIButton>();
                PackedSprite m_HardMoneyIcon = m_outfitesSubmenu.transform.FindChild("Money/HardMoneyIcon").GetComponent<PackedSprite>();
                PackedSprite m_SotfMoneyIcon = m_outfitesSubmenu.transform.FindChild("Money/MoneyIcon").GetComponent<PackedSprite>();
				SpriteText price = m_outfitesSubmenu.transform.FindChild("Money/MoneyNumText").GetComponent<SpriteText>();
				GameObject moneyObj = m_outfitesSubmenu.transform.FindChild("Money").gameObject;

				Transform iconBG = m_outfitesSubmenu.transform.FindChild("IconBG");
				PackedSprite outfitsIcon = m_outfitsIconGameobject.GetComponent<PackedSprite>();
				EZScreenPlacement egoIcon = m_outfitsIconGameobject.GetComponent<EZScreenPlacement>();

				// The shared outfit icon object is re-parented under IconBG and placed at its
				// origin with a z offset of -2, so the same icon object serves every preview.
				egoIcon.relativeObject = iconBG;
				m_outfitsIconGameobject.transform.parent = iconBG;
				egoIcon.PositionOnScreen(0, 0, -2);

				// The Recoder child receives the MaxHP comparison row through processRecodeShow
				// further down.
				GameObject recoder = m_outfitesSubmenu.transform.FindChild("Recoder").gameObject;

                bool notEnoughMoney = false;
                int priceTag = 0;
                // The offer flag halves whichever price applies, using integer division, so an odd
                // price rounds down: 15 on offer costs 7.
                bool isInHaftPrice = DataCache.CurrentPlayerInfo.IsInHalfPriceTime(UICharacterSelect.SelectCharacterType, equipType, outfitesName);

                // The hard price, checked against GetRealSilicon, wins when an item has both
                // prices; the soft price, checked against GetRealGold, is used only when there is
                // no hard price. If neither is positive, priceTag stays 0, notEnoughMoney stays
                // false, and neither icon's visibility is touched here.
                if (outfitInfo.GetHardCurrency() > 0)
                {
                    priceTag = outfitInfo.GetHardCurrency();
                    if (isInHaftPrice == true)
                    {
                        priceTag = priceTag / 2;
                    }
                    if (DataCache.CurrentPlayerInfo.GetRealSilicon() < priceTag)
                    {
                        notEnoughMoney = true;
                    }
                    m_SotfMoneyIcon.Hide(true);
					m_HardMoneyIcon.Hide(false);
                }
                else if (outfitInfo.GetSoftCurrency() > 0)
                {
                    priceTag = outfitInfo.GetSoftCurrency();
                    if (isInHaftPrice == true)
                    {
                        priceTag = priceTag / 2;
                    }
                    if (DataCache.CurrentPlayerInfo.GetRealGold() < priceTag)
                    {
                        notEnoughMoney = true;
                    }
                    m_SotfMoneyIcon.Hide(false);
                    m_HardMoneyIcon.Hide(true);
                }

                price.Text = priceTag.ToString();
                // Both currency icons move left by half the scaled width of the price text so the
                // icon sits beside the number. For example, a text 60 units wide at scale 1 gives
                // -30, truncated toward zero by the int cast.
                float xPosition = price.GetScreenWidth(price.Text) * price.transform.localScale.x;
                m_HardMoneyIcon.GetComponent<EZScreenPlacement>().PositionOnScreen((int)(-xPosition / 2), 0, 0);
                m_SotfMoneyIcon.GetComponent<EZScreenPlacement>().PositionOnScreen((int)(-xPosition / 2), 0, 0);
    
                // When the player can't afford the item, the price blinks red and the buy button
                // is swapped for the matching top-up button: the hard-currency one for a hard
                // price, the soft-currency one otherwise.
                if(notEnoughMoney == true)
                {
                    price.SetColor(MenuColorRed);
                    price.gameObject.animation.Play(Global.Animation_Blink, PlayMode.StopAll);

					if(outfitInfo.GetHardCurrency() > 0)
					{
						moreRocks.SetActiveRecursively(true);
						moreCoins.SetActiveRecursively(false);
					}
					else
					{
						moreRocks.SetActiveRecursively(false);
						moreCoins.SetActiveRecursively(true);
					}
					buyOutfites.gameObject.SetActiveRecursively(false);
				}
                else
                {
                    price.SetColor(MenuColorWhite);
                    price.gameObject.animation.Play(Global.Animation_Static, PlayMode.StopAll);

					buyOutfites.gameObject.SetActiveRecursively(true);
					moreRocks.SetActiveRecursively(false);
					moreCoins.SetActiveRecursively(false);
				}

				// The preview icon copies the UVs of the child of m_outfitsCollect named by the
				// outfit's m_IconName, then is drawn at 1.5 times its image size, so 64x64 becomes
				// 96x96.
				outfitsIcon.SetUVs(m_outfitsCollect.transform.FindChild(outfitInfo.m_IconName).GetComponent<PackedSprite>().GetUVs());
				outfitsIcon.PixelSize = new Vector2(outfitsIcon.ImageSize.x * 1.5f, outfitsIcon.ImageSize.y * 1.5f);
				
				// MaxHP is read before the preview outfit goes on, so it reflects what the
				// character wears now; newHP is read after ChangeEquip, and the pair feeds the HP
				// comparison row.
				float oldHP = m_selectCharacter.GetComponent<Actor>().GetActorAttr(Attribute.AttributeEnum.MaxHP);
				
				// The equipped name for this slot is remembered so HideOutfitesSubmenu can dress
				// the character back; the previewed name is what BuyOutfites later buys.
				m_curEquipOutfitsName = GetCharacterDatacasheCurEquipName(equipType, Global.WeaponType.Weapon_1);
				m_curPreviewOutfitsName = outfitesName;
				
				Actor character = m_selectCharacter.GetComponent<Actor>();
				
				// The current weapon is applied again right after the outfit change; every
				// ChangeEquip pair in this class keeps the same order, outfit first, weapon
				// second.
				character.ChangeEquip(outfitesName, equipType, false);
				character.ChangeEquip(DataCache.CurrentPlayerInfo.GetCurrentWeapon(SelectCharacterType), Actor.EquipEnum.Weapon, false);

				PlayShowSubMenuAnimation(m_outfitesSubmenu);

				float newHP = m_selectCharacter.GetComponent<Actor>().GetActorAttr(Attribute.AttributeEnum.MaxHP);
				int waveNum = DataCache.CurrentPlayerInfo.GetWaveLevel((int)(UICharacterSelect.SelectCharacterType));

				// Unlocking needs the player's wave level for the selected character to reach
				// m_unlockLevel, and equal counts: unlock level 10 with wave 10 is unlocked.
				bool canEquip = false;
                if (outfitInfo.m_unlockLevel <= waveNum)
                {
                    canEquip = true;
                }
				
                SpriteText LockText = m_outfitesSubmenu.transform.FindChild("Text_Locked").GetComponent<SpriteText>();
                SpriteText WaveLevel = m_outfitesSubmenu.transform.FindChild("Text_Wave").GetComponent<SpriteText>();

				//lock state  "unlock to conquer wave"
				if (canEquip == false)
                {
                    // A wave-locked outfit hides every purchase button, overriding the
                    // affordability choice above, and shows the required wave number after a
                    // localised label.
                    LockText.Text = DataTables.GetTextDataByID(43, LanguageType);
                    WaveLevel.Text = DataTables.GetTextDataByID(42, LanguageType) + " " + outfitInfo.m_unlockLevel;
					LockText.Hide(false);
					WaveLevel.Hide(false);
					buyOutfites.gameObject.SetActiveRecursively(false);
					moreCoins.SetActiveRecursively(false);
					moreRocks.SetActiveRecursively(false);
				}
				else
				{
					LockText.Hide(true);
					WaveLevel.Hide(true);
				}
				
				// Ownership status decides the final button set. Only Equipped changes anything
				// here; any other status keeps the buttons chosen above.
				PlayerInfo.EquipmentStatus equipStatus = DataCache.CurrentPlayerInfo.GetEquipStatus(outfitesName);
				
				//buy or equip or deequip
				if(equipStatus == PlayerInfo.EquipmentStatus.Equipped)
				{
					// An equipped outfit needs no price, so the money row and all buy and top-up
					// buttons are hidden and the component button is shown instead.
					equipButton.SetActiveRecursively(true);
					equipIcon.SetActiveRecursively(false);
					moreRocks.SetActiveRecursively(false);
					moreCoins.SetActiveRecursively(false);
					buyOutfites.gameObject.SetActiveRecursively(false);
					moneyObj.SetActiveRecursively(false);

					SpriteText buttonTxt = equipButton.transform.FindChild("UpgradeText").GetComponent<SpriteText>();

                    // The armor category derived from the name picks which component, if any, the
                    // player has attached to this outfit; an empty or null name means none.
                    Armor.Category category = GetArmorCategoryByName(outfitesName);
					m_curPreviewComponentName = DataCache.CurrentPlayerInfo.GetArmorComponentName(SelectCharacterType, category, outfitesName);

					if(!string.IsNullOrEmpty(m_curPreviewComponentName))
					{
                        // Chinese texts are joined without a space between the two localised
                        // parts, other languages with one.
                        if (LanguageType == TextDataEnum.CHINESE || LanguageType == TextDataEnum.CHINESETRA)
                        {
                            buttonTxt.Text = DataTables.GetTextDataByID(612, LanguageType) + DataTables.GetTextDataByID(567, LanguageType);
                        }
                        else
                        {
                            buttonTxt.Text = DataTables.GetTextDataByID(612, LanguageType) + " " + DataTables.GetTextDataByID(567, LanguageType);
                        }
						// If the component prefab or its EquipComponent is missing, the component
						// icon stays hidden while the button text has already been set.
						GameObject comObj = Actor.GetComponentPerfabObject(m_curPreviewComponentName);

						if(comObj != null)
						{
							EquipComponent comInfo = comObj.GetComponent<EquipComponent>();

							if(comInfo != null)
							{
								// A fresh copy of the component icon collection is loaded from
								// Resources, instantiated and kept in m_componentCollectPreview,
								// which HideOutfitesSubmenu destroys. The preview icon then takes
								// the UVs of the child named by the component's UI_NAME.
								GameObject compIconOrigin = Resources.Load("UI/SHOP/Icon_Components") as GameObject;
								m_componentCollectPreview = (GameObject)Instantiate(compIconOrigin);
								PackedSprite comIcon = m_componentCollectPreview.transform.FindChild(comInfo.UI_NAME).GetComponent<PackedSprite>();
								PackedSprite previewComponentIcon = m_outfitesSubmenu.transform.FindChild("ComponentIcon").GetComponent<PackedSprite>();
                                previewComponentIcon.SetUVs(comIcon.GetUVs());
								
								equipIcon.SetActiveRecursively(true);
							}
						}
					}
					else
					{
                        // Same joining rule as above, with a different first text when no
                        // component is attached.
                        if (LanguageType == TextDataEnum.CHINESE || LanguageType == TextDataEnum.CHINESETRA)
                        {
                            buttonTxt.Text = DataTables.GetTextDataByID(568, LanguageType) + DataTables.GetTextDataByID(567, LanguageType);
                        }
                        else
                        {
                            buttonTxt.Text = DataTables.GetTextDataByID(568, LanguageType) + " " + DataTables.GetTextDataByID(567, LanguageType);
                        }
					}
					
					// For an outfit already worn, the HP row shows no change by passing the
					// current MaxHP as both the old and the new value.
					processRecodeShow(recoder, DataTables.GetTextDataByID(8, LanguageType), (int)oldHP, (int)oldHP, false, string.Empty);
				}
				else
				{
					// For any other status, the row compares MaxHP before and after the previewed
					// outfit was put on.
					processRecodeShow(recoder, DataTables.GetTextDataByID(8, LanguageType), (int)oldHP, (int)newHP, false, string.Empty);
				}

                // Blueprint state is applied last so it can override both the wave-lock texts and
                // the buy buttons. GetBlueprintLock's result is used as "open": when it is false,
                // the item can't be bought.
                bool isBlueprint = DataCache.CurrentPlayerInfo.IsBlueprint(SelectCharacterType, equipType, outfitesName);
                bool isBlueprintOpen = DataCache.CurrentPlayerInfo.GetBlueprintLock(SelectCharacterType, equipType, outfitesName);

                SpriteText descriptText = m_outfitesSubmenu.transform.FindChild("Text_Describe").GetComponent<SpriteText>();

                if (isBlueprint == true)
                {
                    LockText.Hide(true);
                    WaveLevel.Hide(true);
                    string txt = DataTables.GetTextDataByID(437, LanguageType);
                    // The blueprint text may hold a '#' placeholder. Only the first one is
                    // replaced, by the unlock level at the same index as the outfit name in
                    // Global.BlueprintString. For example, a name at index 2 takes
                    // Global.BlueprintUnlockLevel[2]. With no '#' or no matching name, the text
                    // stays unchanged.
                    int pos = txt.IndexOf("#");
                    if (pos > -1)
                    {
                        int blueNum = -1;
                        for (int i = 0; i < Global.BlueprintString.Length; ++i)
                        {
                            if (outfitesName.Equals(Global.BlueprintString[i]))
                            {
                                blueNum = i;
                                break;
                            }
                        }
                        if (blueNum > -1)
                        {
                            txt = (txt.Substring(0, pos) + Global.BlueprintUnlockLevel[blueNum] + txt.Substring(pos + 1));
                        }
                    }
                    descriptText.Text = txt;

                    // A closed blueprint hides every purchase button and passes false to
                    // SetHideForScroll on the description; an open one passes true and keeps
                    // whatever buttons the earlier stages left.
                    if (isBlueprintOpen == false)
                    {
                        buyOutfites.gameObject.SetActiveRecursively(false);
                        moreCoins.SetActiveRecursively(false);
                        moreRocks.SetActiveRecursively(false);
                        descriptText.SetHideForScroll(false);
                    }
                    else
                    {
                        descriptText.SetHideForScroll(true);
                    }
                }
                else
                {
                    // Items that are not blueprints never show the description text.
                    descriptText.Hide(true);
                }
            }
        }

        m_subMenuStatus = SubMenuStatus.OUTFIT_PREVIEW;

        // The joystick group is built 0.1 seconds later through Invoke by method name, after the
        // activations above. The group registers only buttons whose activeInHierarchy is true.
        if (JoystickCtrl.Active != null && JoystickCtrl.Active.TurnOn == true)
        {
            Invoke("InitOutfitsPreviewMenuButtonParams", 0.1f);
        }
    }

    /// <summary>
    /// Builds the gamepad menu group for the outfit preview from the buttons ShowOutfitesSubMenu
    /// left active. It first saves the current focus, group and window state into the prev fields
    /// for HideOutfitesSubmenu to restore. Each button is registered with the name of the method a
    /// press should call. Focus starts on the first entry of menuBG, or null when nothing is
    /// active, for example for a wave-locked outfit.
    /// </summary>
    void InitOutfitsPreviewMenuButtonParams()
    {
        if (JoystickCtrl.Active != null && JoystickCtrl.Active.TurnOn == true)
        {
            JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);
            JoystickCtrl.Active.prevButton = JoystickCtrl.Active.curButton;
            JoystickCtrl.Active.prevButtonGroup = JoystickCtrl.Active.curButtonGroup;
            JoystickCtrl.Active.prevWindowState = JoystickCtrl.Active.curWindowState;

            GameObject moreCoins = m_outfitesSubmenu.transform.FindChild("ButtonMoreCoins").gameObject;
            GameObject moreRocks = m_outfitesSubmenu.transform.FindChild("ButtonMoreRocks").gameObject;
            GameObject buyOutfites = m_outfitesSubmenu.transform.FindChild("ButtonBuy").gameObject;
            GameObject componet = m_outfitesSubmenu.transform.FindChild("ButtonComponent").gameObject;
            if (moreCoins != null && moreCoins.activeInHierarchy == true)
            {
                // Both top-up buttons register the same TapBank handler.
                JoystickCtrl.Active.AddToButtonGroup(moreCoins, "TapBank", null, JoystickCtrl.Active.menuBG);
            }
            if (moreRocks != null && moreRocks.activeInHierarchy == true)
            {
                JoystickCtrl.Active.AddToButtonGroup(moreRocks, "TapBank", null, JoystickCtrl.Active.menuBG);
            }
            if (buyOutfites != null && buyOutfites.activeInHierarchy == true)
            {
                JoystickCtrl.Active.AddToButtonGroup(buyOutfites, "BuyOutfites", null, JoystickCtrl.Active.menuBG);
            }
            if (componet != null && componet.activeInHierarchy == true)
            {
                JoystickCtrl.Active.AddToButtonGroup(componet, "ShowComponentPreview", null, JoystickCtrl.Active.menuBG);
            }

            JoystickCtrl.Active.SetButtonSequence(JoystickCtrl.Active.menuBG);
            if (JoystickCtrl.Active.menuBG.Count > 0)
            {
                JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.menuBG[0];
            }
            else
            {
                JoystickCtrl.Active.curButton = null;
            }
            JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.MenuGroup;
            JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.OutfitsPreview;
            JoystickCtrl.Active.ShowArrow();
        }
    }

    /// <summary>
    /// Closes the outfit preview, only when it is active. It reverts the character to
    /// m_curEquipOutfitsName and the current weapon, destroys the component icon copy and restores
    /// the joystick state saved by InitOutfitsPreviewMenuButtonParams. BuyOutfites calls it after
    /// setting m_curEquipOutfitsName to the bought outfit, so a purchase stays on the character.
    /// </summary>
    public void HideOutfitesSubmenu()
    {
        if(m_outfitesSubmenu.active == true)
        {
            if(m_selectCharacter != null)
            {
                Actor character = m_selectCharacter.GetComponent<Actor>();
                character.ChangeEquip(m_curEquipOutfitsName, GetEquipTypeWithName(m_curEquipOutfitsName), false);
                character.ChangeEquip(DataCache.CurrentPlayerInfo.GetCurrentWeapon(SelectCharacterType), Actor.EquipEnum.Weapon, false);
            }
			
            PlayHideSubMenuAnimation(m_outfitesSubmenu);

            Destroy(m_componentCollectPreview);
            m_subMenuStatus = SubMenuStatus.NONE;

            if (JoystickCtrl.Active != null && JoystickCtrl.Active.TurnOn == true)
            {
                // Clears the preview group and returns focus, group and window state to the values
                // saved when the group was built.
                JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);
                JoystickCtrl.Active.curButton = JoystickCtrl.Active.prevButton;
                JoystickCtrl.Active.curButtonGroup = JoystickCtrl.Active.prevButtonGroup;
                JoystickCtrl.Active.curWindowState = JoystickCtrl.Active.prevWindowState;
                JoystickCtrl.Active.ShowArrow();
            }
        }
    }

    /// <summary>
    /// Buys the previewed outfit using the same price rule as the preview: hard price first, soft
    /// price otherwise, halved by integer division during an offer. A successful deduction marks
    /// the armor Equipped, ends the offer for that item, records the outfit as worn, refreshes the
    /// list and dresses the character copy. When the deduction fails, none of that happens, but the
    /// preview is still closed and the texts refreshed whenever the prefab exists.
    /// </summary>
    void BuyOutfites()
    {
		Actor.EquipEnum equipType = GetEquipTypeWithName(m_curPreviewOutfitsName);
		// Hat stays as the category for any slot other than the three listed in the switch.
		Armor.Category category = Armor.Category.Hat;

		switch(equipType)
		{
		case Actor.EquipEnum.Hat:
			category = Armor.Category.Hat;
			break;
		case Actor.EquipEnum.Upper:
			category = Armor.Category.Upper;
			break;
		case Actor.EquipEnum.Pants:
			category = Armor.Category.Pants;
			break;
		}
		
		GameObject outfit = Actor.GetEquipPerfabObject(m_curPreviewOutfitsName, GetEquipTypeWithName(m_curPreviewOutfitsName), SelectCharacterType);

        if (outfit != null)
        {
            bool isInHaftPrice = DataCache.CurrentPlayerInfo.IsInHalfPriceTime(SelectCharacterType, equipType, m_curPreviewOutfitsName);
            Equipment outfitInfo = outfit.GetComponent<Equipment>();
            if (outfitInfo != null)
            {
                if (outfitInfo.GetHardCurrency() > 0)
                {
                    int priceTag = outfitInfo.GetHardCurrency();
                    if (isInHaftPrice == true)
                    {
                        priceTag = priceTag / 2;
                    }
                    // The item is granted only when SubSilicon returns true.
                    if (DataCache.CurrentPlayerInfo.SubSilicon(priceTag) == true)
                    {
                        DataCache.CurrentPlayerInfo.SetArmorStatus(SelectCharacterType, category,
                            m_curPreviewOutfitsName, PlayerInfo.EquipmentStatus.Equipped);
                        // The offer is ended under the name TransToRealName derives from the
                        // prefab name, not under the preview name.
                        DataCache.CurrentPlayerInfo.EndHalfPrice(SelectCharacterType, DataCache.CurrentPlayerInfo.TransToRealName(SelectCharacterType, equipType, outfit.name));

                        //Send Data To Flurry
                        FlurryManager.LogEventWithPara("SpendGems", string.Empty + outfitInfo.GetHardCurrency(), "BuyOutfits");
                        // The "50%:" or "100%:" label records whether the offer applied; the spend
                        // event above logs the unhalved price from GetHardCurrency.
                        if (isInHaftPrice == true)
                        {
                            FlurryManager.LogEventWithPara("BuyEquip", outfit.name, "50%:");
                        }
                        else
                        {
                            FlurryManager.LogEventWithPara("BuyEquip", outfit.name, "100%:");
                        }

                        // Setting m_curEquipOutfitsName before HideOutfitesSubmenu runs makes that
                        // method dress the character in the bought outfit instead of reverting it.
                        m_curEquipOutfitsName = m_curPreviewOutfitsName;
                        UpdateOutfitesList(m_curPreviewOutfitsName);

                        if (m_selectCharacterCopy != null)
                        {
                            Actor actor = m_selectCharacterCopy.GetComponent<Actor>();
							actor.ChangeEquip(m_curPreviewOutfitsName, equipType, false);
							actor.ChangeEquip(DataCache.CurrentPlayerInfo.GetCurrentWeapon(SelectCharacterType), Actor.EquipEnum.Weapon, false);
                        }
                    }
                }
                else if (outfitInfo.GetSoftCurrency() > 0)
                {
                    int priceTag = outfitInfo.GetSoftCurrency();
                    if (isInHaftPrice == true)
                    {
                        priceTag = priceTag / 2;
                    }
                    // The soft-currency purchase follows the same steps as the hard one; only the
                    // order of the character-copy update, the list refresh and the analytics
                    // events differs.
                    if (DataCache.CurrentPlayerInfo.SubGold(priceTag) == true)
                    {
                        DataCache.CurrentPlayerInfo.SetArmorStatus(SelectCharacterType, category,
                            m_curPreviewOutfitsName, PlayerInfo.EquipmentStatus.Equipped);
                        DataCache.CurrentPlayerInfo.EndHalfPrice(SelectCharacterType, DataCache.CurrentPlayerInfo.TransToRealName(SelectCharacterType, equipType, outfit.name));
                        if (m_selectCharacterCopy != null)
                        {
                            Actor actor = m_selectCharacterCopy.GetComponent<Actor>();
							actor.ChangeEquip(m_curPreviewOutfitsName, equipType, false);
							actor.ChangeEquip(DataCache.CurrentPlayerInfo.GetCurrentWeapon(SelectCharacterType), Actor.EquipEnum.Weapon, false);
                        }

                        m_curEquipOutfitsName = m_curPreviewOutfitsName;
                        UpdateOutfitesList(m_curPreviewOutfitsName);

                        //Send Data To Flurry
                        FlurryManager.LogEventWithPara("SpendCoins", string.Empty + outfitInfo.GetSoftCurrency(), "BuyOutfits");
                        if (isInHaftPrice == true)
                        {
                            FlurryManager.LogEventWithPara("BuyEquip", outfit.name, "50%:");
                        }
                        else
                        {
                            FlurryManager.LogEventWithPara("BuyEquip", outfit.name, "100%:");
                        }
                    }
                }
            }
			
            // Runs whether or not a purchase went through, closing the preview and dressing the
            // character in m_curEquipOutfitsName.
            HideOutfitesSubmenu();
            UpdateText();
        }
    }
	
    /// <summary>
    /// Equips an owned outfit on both the displayed character and its copy, then refreshes the list
    /// and texts. m_equipOutfitsTime acts as a cooldown: the call does nothing unless it is 0 or
    /// below, and each equip resets it to m_equipCoolDownTime. Null or empty names are ignored as
    /// well. The joystick arrow is shown again whether or not the equip happened.
    /// </summary>
    void EquipOutfites(string outfitesName)
    {
        if (outfitesName != null && outfitesName != string.Empty && m_equipOutfitsTime <= 0)
        {
			Actor.EquipEnum equipType = GetEquipTypeWithName(outfitesName);
			Actor actor = m_selectCharacter.GetComponent<Actor>();
			// Only the main character gets true as the third ChangeEquip argument; every other
			// call in this class passes false.
			actor.ChangeEquip(outfitesName, equipType, true);
			actor.ChangeEquip(DataCache.CurrentPlayerInfo.GetCurrentWeapon(SelectCharacterType), Actor.EquipEnum.Weapon, false);
			
			if (m_selectCharacterCopy != null)
			{
				actor = m_selectCharacterCopy.GetComponent<Actor>();
				actor.ChangeEquip(outfitesName, equipType, false);
				actor.ChangeEquip(DataCache.CurrentPlayerInfo.GetCurrentWeapon(SelectCharacterType), Actor.EquipEnum.Weapon, false);
			}

			UpdateOutfitesList(outfitesName);
			UpdateText();

            m_equipOutfitsTime = m_equipCoolDownTime;
        }

        if (JoystickCtrl.Active != null && JoystickCtrl.Active.TurnOn == true)
        {
            JoystickCtrl.Active.ShowArrow();
        }
    }

    /// <summary>
    /// Opens the turret upgrade panel for facility type `type`. With a gamepad, focus first moves
    /// to the scroll-list entry registered for ShowFacilitiesSubmenu with this type, and that entry
    /// is kept in prevButtonMiddle. A facility above the player's wave level makes the method
    /// return early. In that case the panel is not opened, m_subMenuStatus is not changed and no
    /// joystick group is scheduled.
    /// </summary>
    void ShowFacilitiesSubmenu(int type)
    {
        if (JoystickCtrl.Active != null && JoystickCtrl.Active.TurnOn == true)
        {
            JoystickCtrl.Active.HideArrow();
            int pos = JoystickCtrl.Active.GetPosition("ShowFacilitiesSubmenu", type, JoystickCtrl.Active.scrollBG);
            if (pos > -1)
            {
                JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.scrollBG[pos];
            }
            else
            {
                JoystickCtrl.Active.curButton = null;
            }
            JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.ScrollGroup;
            JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.ShopScene;
            JoystickCtrl.Active.prevButtonMiddle = JoystickCtrl.Active.curButton;
            // MiddleScrollIndex gets the scroll line that GetScrollLineNum returns for the same
            // entry position; pos is -1 when no entry matches.
            int scrollPos = JoystickCtrl.Active.GetPosition("ShowFacilitiesSubmenu", type, JoystickCtrl.Active.scrollBG);
            JoystickCtrl.Active.MiddleScrollIndex = JoystickCtrl.Active.GetScrollLineNum(scrollPos);
        }

        GameObject facilitie = FacilitiesManager.Active.GetFacilitiesPerfab(type);

        if (facilitie != null)
        {
            FacilitiesBase facilitiesInfo = facilitie.GetComponent<FacilitiesBase>();

            if (facilitiesInfo != null)
            {
                // The facility is locked while the wave level is below unlockLevel; equal levels
                // unlock it.
                if (DataCache.CurrentPlayerInfo.GetWaveLevel((int)UICharacterSelect.SelectCharacterType) < facilitiesInfo.unlockLevel)
                {
                    return;
                }

                //Send Data To Flurry
                FlurryManager.LogEventWithPara("PreviewFacilities", string.Empty + facilitie.name, "FacilitiesName");
				
                int level = DataCache.CurrentPlayerInfo.GetFacilitiesLevel(type, (int)(UICharacterSelect.SelectCharacterType));
                int upLevel = level + 1;
				
                // A null upData is treated as the top level: no cost is shown, the stats show no
                // change and the max-level text appears.
                FacilitiesData curData = DataTables.GetFacilitiesData(type, level);
                FacilitiesData upData = DataTables.GetFacilitiesData(type, upLevel);

                GameObject subMenu = m_facilitiesSubMenu;
                GameObject facilitiesIconAll = m_facilitiesIconCollect;

                subMenu.SetActiveRecursively(true);

                GameObject moreCoins = subMenu.transform.FindChild("ButtonMoreCoins").gameObject;
                GameObject moreRocks = subMenu.transform.FindChild("ButtonMoreRocks").gameObject;
                SpriteText desProps = subMenu.transform.FindChild("BGBlack/ScrollList/Mover/DescribeTxt").GetComponent<SpriteText>();
                UIScrollList desBlock = subMenu.transform.FindChild("BGBlack/ScrollList").GetComponent<UIScrollList>();
                SpriteText level_txt = subMenu.transform.FindChild("BGBlack/ICON/LevelTxt").GetComponent<SpriteText>();

                SpriteText curName = subMenu.transform.FindChild("NameTxt").GetComponent<SpriteText>();

                PackedSprite curIcon = subMenu.transform.FindChild("BGBlack/ICON").GetComponent<PackedSprite>();
                EZScreenPlacement curIconScrp = subMenu.transform.FindChild("BGBlack/ICON").GetComponent<EZScreenPlacement>();
                SpriteText maxLevelTxt = subMenu.transform.FindChild("MaxText").GetComponent<SpriteText>();
                UIButton levelup = subMenu.transform.FindChild("ButtonLevelUp").GetComponent<UIButton>();

                PackedSprite m_SotfMoneyIcon = subMenu.transform.FindChild("Money/MoneyIcon").GetComponent<PackedSprite>();
                EZScreenPlacement m_SotfMoneyIconScrp = subMenu.transform.FindChild("Money/MoneyIcon").GetComponent<EZScreenPlacement>();

                SpriteText moneyTxt = subMenu.transform.FindChild("Money/MoneyNumText").GetComponent<SpriteText>();
                SpriteText upgradeTxt = subMenu.transform.FindChild("ButtonLevelUp/UpgradeText").GetComponent<SpriteText>();

                PackedSprite icon = facilitiesIconAll.transform.FindChild(facilitiesInfo.iconName).GetComponent<PackedSprite>();
                EZScreenPlacement iconScrp = facilitiesIconAll.transform.FindChild(facilitiesInfo.iconName).GetComponent<EZScreenPlacement>();
                curIcon.SetUVs(icon.GetUVs());

                // After the description changes, the scroll list is laid out again and jumps to
                // its first item, so the new text starts at the top.
                desProps.Text = DataTables.GetTextDataByID(facilitiesInfo.DescribeTextId, LanguageType);
                desBlock.RepositionItems();
                desBlock.ScrollToItem(0, 0);
                curName.Text = DataTables.GetTextDataByID(facilitiesInfo.NameTextId, LanguageType);
                level_txt.Text = DataTables.GetTextDataByID(46, LanguageType) + level;
                maxLevelTxt.Text = DataTables.GetTextDataByID(7, LanguageType);
                // The facility type is stored on the level-up button so
                // InitFacilityUpgradeMenuButtonParams can pass it on as the FacilitiesUpgrade
                // argument.
                levelup.ButtonParam = type;

                if (upData != null)
                {
                    moneyTxt.Text = upData.m_upgradeCost.ToString();
                }
                else
                {
                    moneyTxt.Text = string.Empty;
                }
                // The coin icon is offset left by half the scaled width of the cost text, as in
                // the outfit panel.
                float xPosition = moneyTxt.GetScreenWidth(moneyTxt.Text) * moneyTxt.transform.localScale.x;
                m_SotfMoneyIconScrp.GetComponent<EZScreenPlacement>().PositionOnScreen((int)(-xPosition / 2), 0, 0);
                upgradeTxt.Text = DataTables.GetTextDataByID(6, LanguageType);

                GameObject recorder1 = subMenu.transform.FindChild("Recoder1").gameObject;
                GameObject recorder2 = subMenu.transform.FindChild("Recoder2").gameObject;
                // Only two stat rows exist, and Recoder2 is filled first. Stats are tried in a
                // fixed order (HP, attack count, attack power, interval, radius), skipping any
                // whose current value is 0 or less, and stop once both rows are used. For example,
                // a turret with HP 0, attack count 3 and power 20 shows count in Recoder2 and
                // power in Recoder1.
                List<GameObject> recorders = new List<GameObject>();
                recorders.Add(recorder2);
                recorders.Add(recorder1);

                int curValue1 = curData.m_hp;
                int curValue2 = curData.m_attackNum;
                int curValue3 = curData.m_attackPow;
                float curValue4 = curData.m_attackInterval;
                float curValue5 = curData.m_radius;
                // Next-level values default to the current ones, so at the top level each row
                // shows the same value twice.
                int upValue1 = curValue1;
                int upValue2 = curValue2;
                int upValue3 = curValue3;
                float upValue4 = curValue4;
                float upValue5 = curValue5;
                if (upData != null)
                {
                    upValue1 = upData.m_hp;
                    upValue2 = upData.m_attackNum;
                    upValue3 = upData.m_attackPow;
                    upValue4 = upData.m_attackInterval;
                    upValue5 = upData.m_radius;
                }
                int realIndex = 0;

                if (curValue1 > 0 && realIndex < recorders.Count)
                {
                    processRecodeShow(recorders[realIndex], DataTables.GetTextDataByID(8, LanguageType),
                        curValue1, upValue1, false, string.Empty);
                    realIndex++;
                }
                if (curValue2 > 0 && realIndex < recorders.Count)
                {
                    processRecodeShow(recorders[realIndex], DataTables.GetTextDataByID(54, LanguageType), 
                        curValue2, upValue2, false, string.Empty);
                    realIndex++;
                }
                if (curValue3 > 0 && realIndex < recorders.Count)
                {
                    processRecodeShow(recorders[realIndex], DataTables.GetTextDataByID(41, LanguageType), 
                        curValue3, upValue3, false, string.Empty);
                    realIndex++;
                }
                if (curValue4 > 0 && realIndex < recorders.Count)
                {
                    processRecodeShow(recorders[realIndex], DataTables.GetTextDataByID(55, LanguageType), 
                        curValue4, upValue4, false, string.Empty);
                    realIndex++;
                }
                if (curValue5 > 0 && realIndex < recorders.Count)
                {
                    processRecodeShow(recorders[realIndex], DataTables.GetTextDataByID(56, LanguageType), 
                        curValue5, upValue5, false, string.Empty);
                    realIndex++;
                }
                // realIndex counts the filled rows; those rows are switched on and any unused row
                // is hidden.
                for (int j = 0; j < recorders.Count; j++)
                {
                    if (j < realIndex)
                    {
                        recorders[j].SetActiveRecursively(true);
                    }
                    else
                    {
                        recorders[j].SetActiveRecursively(false);
                    }
                }

                // At the top level, the cost, coin icon and all purchase buttons are hidden and
                // the max text is shown; the blink animation is stopped before the cost text is
                // hidden.
                if (upData == null)
                {
                    maxLevelTxt.Hide(false);
                    moneyTxt.gameObject.animation.Stop();
                    moneyTxt.Hide(true);
                    m_SotfMoneyIcon.Hide(true);
                    moreCoins.SetActiveRecursively(false);
                    moreRocks.SetActiveRecursively(false);
                    levelup.gameObject.SetActiveRecursively(false);
                }
                else
                {
                    maxLevelTxt.Hide(true);
                    moneyTxt.Hide(false);
                    m_SotfMoneyIcon.Hide(false);
                    // Only the soft-currency balance is checked for upgrades, so the hard-currency
                    // top-up button stays hidden in both branches. When the player is short, the
                    // level-up button is disabled and hidden, the cost blinks red and the coin
                    // top-up is offered.
                    if (DataCache.CurrentPlayerInfo.GetRealGold() < upData.m_upgradeCost)
                    {
                        levelup.controlIsEnabled = false;
                        moneyTxt.SetColor(MenuColorRed);
                        moneyTxt.gameObject.animation.Play(Global.Animation_Blink, PlayMode.StopAll);
                        moreCoins.SetActiveRecursively(true);
                        moreRocks.SetActiveRecursively(false);
                        levelup.gameObject.SetActiveRecursively(false);
                    }
                    else
                    {
                        levelup.controlIsEnabled = true;
                        moneyTxt.SetColor(MenuColorWhite);
                        moneyTxt.gameObject.animation.Play(Global.Animation_Static, PlayMode.StopAll);
                        moreCoins.SetActiveRecursively(false);
                        moreRocks.SetActiveRecursively(false);
                        levelup.gameObject.SetActiveRecursively(true);
                    }
                }

                PlayShowSubMenuAnimation(subMenu);
            }
        }

        // Set even after the panel was skipped for a missing prefab or FacilitiesBase.
        m_subMenuStatus = SubMenuStatus.TURRET_UPGRADE;

        if (JoystickCtrl.Active != null && JoystickCtrl.Active.TurnOn == true)
        {
            Invoke("InitFacilityUpgradeMenuButtonParams", 0.1f);
        }
    }

    /// <summary>
    /// Gamepad counterpart for the upgrade panel. It saves the current focus, group and window
    /// state into the prev fields, then registers whichever of the coin top-up and level-up buttons
    /// are active. The level-up entry carries the facility type from the button's ButtonParam.
    /// Focus starts on the first registered entry, or null when neither is active, as at the top
    /// level.
    /// </summary>
    void InitFacilityUpgradeMenuButtonParams()
    {
        if (JoystickCtrl.Active != null && JoystickCtrl.Active.TurnOn == true)
        {
            JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);
            JoystickCtrl.Active.prevButton = JoystickCtrl.Active.curButton;
            JoystickCtrl.Active.prevButtonGroup = JoystickCtrl.Active.curButtonGroup;
            JoystickCtrl.Active.prevWindowState = JoystickCtrl.Active.curWindowState;

            GameObject moreCoins = m_facilitiesSubMenu.transform.FindChild("ButtonMoreCoins").gameObject;
            GameObject upGrade = m_facilitiesSubMenu.transform.FindChild("ButtonLevelUp").gameObject;
            if (moreCoins != null && moreCoins.activeInHierarchy == true)
            {
                JoystickCtrl.Active.AddToButtonGroup(moreCoins, "TapBank", null, JoystickCtrl.Active.menuBG);
            }
            if (upGrade != null && upGrade.activeInHierarchy == true)
            {
                UIButton buttonBtn = upGrade.transform.GetComponent<UIButton>();
                object obj = buttonBtn.ButtonParam;
                JoystickCtrl.Active.AddToButtonGroup(upGrade, "FacilitiesUpgrade", obj, JoystickCtrl.Active.menuBG);
            }

            if (JoystickCtrl.Active.menuBG.Count > 0)
            {
                JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.menuBG[0];
            }
            else
            {
                JoystickCtrl.Active.curButton = null;
            }
            JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.MenuGroup;
            JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.TurretUpgrade;
            JoystickCtrl.Active.ShowArrow();
        }
    }
}
