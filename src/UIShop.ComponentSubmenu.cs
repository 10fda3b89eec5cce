/*
 * Drives the shop's component sub-menu, where the player previews an add-on for a weapon or
 * outfit, compares current and next-level stats, and pays coins or gems to equip or upgrade it. It
 * also runs the panel transitions and gamepad cursor set-up for the shop, skill, facilities and
 * map stages. EquipComponentQuicklyNo rebuilds the whole sub-menu from the previewed component's
 * level and the player's money, and the equip and level-up actions call it or HideComponentUpgrade
 * afterwards so the screen matches the saved data. The preview fields m_curPreviewComponentName,
 * m_curPreviewWeaponName and m_curPreviewOutfitsName are shared by these methods and are cleared
 * only by HideComponentUpgrade. When a gamepad controller is on, each screen change hides the
 * cursor arrow, rebuilds the relevant button group from the buttons currently active, and picks
 * the starting button; stage changes delay that rebuild by one second through Invoke.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class UIShop : MonoBehaviour
{
    /// <summary>
    /// Rebuilds the component sub-menu for m_curPreviewComponentName. It returns the menu to its
    /// default layout, fills the cost and stat rows from the data tables, and chooses which of the
    /// equip, level-up and top-up buttons appear. It does nothing when the sub-menu is inactive. It
    /// closes the yes/no confirmation and also serves as the refresh after
    /// EquipComponentQuicklyYes, so every element it touches is set explicitly rather than carried
    /// over from an earlier state.
    /// </summary>
    private void EquipComponentQuicklyNo()
    {
        if (m_componentSubMenu.active)
        {
            // Both preview objects are destroyed when present, but the fields are not set to null
            // here, so later checks rely on Unity's destroyed-object test.
            if (m_outfitsCollect)
            {
                Destroy(m_outfitsCollect);
            }

            if (m_weaponCollect)
            {
                Destroy(m_weaponCollect);
            }

            // 恢复默认的子菜单界面状态
            GameObject menu1 = m_componentSubMenu.transform.FindChild("BGBlack/ScrollList").gameObject;
            // The list is shown again and the chosen-item highlight hidden, whatever state the
            // previous step left them in.
            menu1.SetActiveRecursively(true);
            PackedSprite chosenBG = m_componentSubMenu.transform.FindChild("BGBlack/ICON/ChosenBG").GetComponent<PackedSprite>();
            chosenBG.Hide(true);

            EZScreenPlacement menu1Place = m_componentSubMenu.transform.FindChild("BGBlack/ICON").GetComponent<EZScreenPlacement>();
            // The icon block is pinned back to x = -265 in screen space, keeping its current y and
            // z, so repeated refreshes always put it in the same place.
            menu1Place.PositionOnScreen(new Vector3(-265f, menu1Place.screenPos.y, menu1Place.screenPos.z));

            // These two rows under BGBlack are separate objects from the Recoder1 to Recoder4 stat
            // rows directly under the sub-menu, which are filled further down.
            GameObject menu2 = m_componentSubMenu.transform.FindChild("BGBlack/Recoder1").gameObject;
            GameObject menu3 = m_componentSubMenu.transform.FindChild("BGBlack/Recoder2").gameObject;
            menu2.SetActiveRecursively(false);
            menu3.SetActiveRecursively(false);

            // All four character-and-slot icon sprites and the target background are hidden, and
            // nothing later in this method shows them again.
            PackedSprite menuBG = m_componentSubMenu.transform.FindChild("BGBlack/ICON_Gunner_Outfits").GetComponent<PackedSprite>();
            PackedSprite menuBG2 = m_componentSubMenu.transform.FindChild("BGBlack/ICON_Gunner_Weapon").GetComponent<PackedSprite>();
            PackedSprite menuBG3 = m_componentSubMenu.transform.FindChild("BGBlack/ICON_Explode_Outfits").GetComponent<PackedSprite>();
            PackedSprite menuBG4 = m_componentSubMenu.transform.FindChild("BGBlack/ICON_Explode_Weapon").GetComponent<PackedSprite>();
            PackedSprite targetBG = m_componentSubMenu.transform.FindChild("BGBlack/ICON_TargetBG").GetComponent<PackedSprite>();
            menuBG.Hide(true);
            menuBG2.Hide(true);
            menuBG3.Hide(true);
            menuBG4.Hide(true);
            targetBG.Hide(true);

            SpriteText confirmText = m_componentSubMenu.transform.FindChild("ConfirmText").GetComponent<SpriteText>();
            confirmText.Hide(true);

            GameObject confirmMoney = m_componentSubMenu.transform.FindChild("Money").gameObject;
            PackedSprite moneyIcon = m_componentSubMenu.transform.FindChild("Money/MoneyIcon").GetComponent<PackedSprite>();
            PackedSprite hardMoneyIcon = m_componentSubMenu.transform.FindChild("Money/HardMoneyIcon").GetComponent<PackedSprite>();
            SpriteText moneyNumText = m_componentSubMenu.transform.FindChild("Money/MoneyNumText").GetComponent<SpriteText>();

            // These four flags record the cost case worked out below and drive the button choice
            // after the stats are drawn. If the component prefab or its EquipComponent is missing,
            // all four stay false, which leads to the not-enough-money branch later.
            bool isEnoughMoney = false;
            bool isHardMoney = false;
            bool isNullCost = false;
            bool maxLevel = false;

            // The prefab is looked up by the previewed component name; without it or its
            // EquipComponent, the cost and stat sections are skipped entirely.
            GameObject componentPerfab = Actor.GetComponentPerfabObject(m_curPreviewComponentName);
            if (componentPerfab)
            {
                EquipComponent ec = componentPerfab.GetComponent<EquipComponent>();
                if (ec)
                {
                    // The level is stored per component type and per selected character, so
                    // switching characters changes every cost and stat shown here. Next-level data
                    // comes from the row at curLevel + 1, and a null row means no further level
                    // exists.
                    int curLevel = DataCache.CurrentPlayerInfo.GetComponentLevel((int)ec.m_componentType, (int)SelectCharacterType);
                    ComponentData curData = DataTables.GetComponentData((int)ec.m_componentType, curLevel);
                    ComponentData nextData = DataTables.GetComponentData((int)ec.m_componentType, curLevel + 1);
                    if (nextData != null)
                    {
                        // Coins are checked before gems, so a row with both costs above zero is
                        // priced in coins only. For example, a coin cost of 500 with 300 gold
                        // owned shows 500 and leaves isEnoughMoney false.
                        if (nextData.m_upgradeCoinCost > 0)
                        {
                            moneyIcon.Hide(false);
                            hardMoneyIcon.Hide(true);
                            moneyNumText.Hide(false);
                            moneyNumText.Text = nextData.m_upgradeCoinCost.ToString();

                            int ownMoney = DataCache.CurrentPlayerInfo.GetRealGold();
                            // The comparison is inclusive: owning exactly the cost counts as
                            // enough.
                            if (ownMoney >= nextData.m_upgradeCoinCost)
                            {
                                isEnoughMoney = true;
                            }
                        }
                        else if (nextData.m_upgradeGemCost > 0)
                        {
                            moneyIcon.Hide(true);
                            hardMoneyIcon.Hide(false);
                            moneyNumText.Hide(false);
                            moneyNumText.Text = nextData.m_upgradeGemCost.ToString();

                            int ownMoney = DataCache.CurrentPlayerInfo.GetRealSilicon();
                            if (ownMoney >= nextData.m_upgradeGemCost)
                            {
                                isEnoughMoney = true;
                            }

                            // isHardMoney is set only here; later it makes the gem top-up button,
                            // not the coin one, the one offered.
                            isHardMoney = true;
                        }
                        else
                        {
                            // A next level with neither cost above zero is free. Both icons and
                            // the number are hidden, and isNullCost later shows the level-up
                            // button without any money check.
                            moneyIcon.Hide(true);
                            hardMoneyIcon.Hide(true);
                            moneyNumText.Hide(true);

                            isNullCost = true;
                        }
                    }
                    else
                    {
                        // No next row means the component is at its top level, so the next-level
                        // values below stay equal to the current ones.
                        maxLevel = true;						
                    }

                    GameObject recoderGameObj1 = m_componentSubMenu.transform.FindChild("Recoder1").gameObject;
                    GameObject recoderGameObj2 = m_componentSubMenu.transform.FindChild("Recoder2").gameObject;
                    GameObject recoderGameObj3 = m_componentSubMenu.transform.FindChild("Recoder3").gameObject;
                    GameObject recoderGameObj4 = m_componentSubMenu.transform.FindChild("Recoder4").gameObject;

                    // The four stat rows are kept in display order so that the first recorderCount
                    // of them can be switched on and the rest off after the switch.
                    List<GameObject> gameObjList = new List<GameObject>();
                    gameObjList.Add(recoderGameObj1);
                    gameObjList.Add(recoderGameObj2);
                    gameObjList.Add(recoderGameObj3);
                    gameObjList.Add(recoderGameObj4);

                    int recorderCount = 0;
                    // Current values are read out once so each stat row can take a
                    // current-and-next pair. Below max level every next value is overwritten from
                    // nextData; at max level each pair shows the same number twice.
                    float curAtkValue = curData.m_atkValue;
                    float curAtkPercent = curData.m_atkPercent;
                    float curHpPercent = curData.m_hpPercent;
                    float curDizzyPossibility = curData.m_dizzyPossibility;
                    float curDizzyTime = curData.m_dizzyTime;
                    float curDamagePossibility = curData.m_damagePossibility;
                    float curDamagePercent = curData.m_damagePercent;
                    float curDamageTime = curData.m_damageTime;
                    float curDamageIntervel = curData.m_damageIntervel;
                    float curImmunityPossibility = curData.m_immunityPossibility;
                    float curImmunityPercent = curData.m_immunityPercent;
                    float curSpeedPercent = curData.m_speedPercent;
                    float curRadiusPercent = curData.m_radiusPercent;

                    float nextAtkValue = curAtkValue;
                    float nextAtkPercent = curAtkPercent;
                    float nextHpPercent = curHpPercent;
                    float nextDizzyPossibility = curDizzyPossibility;
                    float nextDizzyTime = curDizzyTime;
                    float nextDamagePossibility = curDamagePossibility;
                    float nextDamagePercent = curDamagePercent;
                    float nextDamageTime = curDamageTime;
                    float nextDamageIntervel = curDamageIntervel;
                    float nextImmunityPossibility = curImmunityPossibility;
                    float nextImmunityPercent = curImmunityPercent;
                    float nextSpeedPercent = curSpeedPercent;
                    float nextRadiusPercent = curRadiusPercent;

                    if (!maxLevel)
                    {
                        nextAtkValue = nextData.m_atkValue;
                        nextAtkPercent = nextData.m_atkPercent;
                        nextHpPercent = nextData.m_hpPercent;
                        nextDizzyPossibility = nextData.m_dizzyPossibility;
                        nextDizzyTime = nextData.m_dizzyTime;
                        nextDamagePossibility = nextData.m_damagePossibility;
                        nextDamagePercent = nextData.m_damagePercent;
                        nextDamageTime = nextData.m_damageTime;
                        nextDamageIntervel = nextData.m_damageIntervel;
                        nextImmunityPossibility = nextData.m_immunityPossibility;
                        nextImmunityPercent = nextData.m_immunityPercent;
                        nextSpeedPercent = nextData.m_speedPercent;
                        nextRadiusPercent = nextData.m_radiusPercent;
                    }

                    // Each case fills rows from the top and increments recorderCount once per row,
                    // so the count always equals the number of leading rows holding data. The
                    // fifth argument, true for some rows and false for others, is passed straight
                    // through to processRecodeShow. Types outside these cases fill no rows,
                    // leaving all four hidden.
                    switch (ec.m_componentType)
                    {
                        case EquipComponent.ComponentType.ADDON_FROSTCLIP:
                            {
                                processRecodeShow(recoderGameObj1, DataTables.GetTextDataByID(594, LanguageType),
                                                 curAtkPercent, nextAtkPercent, true, "EquipComponentQuicklyNo");
                                ++recorderCount;

                                processRecodeShow(recoderGameObj2, DataTables.GetTextDataByID(608, LanguageType),
                                      curDizzyPossibility, nextDizzyPossibility, true, "EquipComponentQuicklyNo");
                                ++recorderCount;

                                processRecodeShow(recoderGameObj3, DataTables.GetTextDataByID(609, LanguageType),
                                      curDizzyTime, nextDizzyTime, false, "EquipComponentQuicklyNo");
                                ++recorderCount;
                            }
                            break;
                        // POISON reads the same dizzy fields as DAMAGE but labels its second and
                        // third rows with different text IDs.
                        case EquipComponent.ComponentType.ADDON_STUNBULLET:
                            {
                                processRecodeShow(recoderGameObj1, DataTables.GetTextDataByID(594, LanguageType),
                                                 curAtkPercent, nextAtkPercent, true, "EquipComponentQuicklyNo");
                                ++recorderCount;

                                processRecodeShow(recoderGameObj2, DataTables.GetTextDataByID(596, LanguageType),
                                      curDizzyPossibility, nextDizzyPossibility, true, "EquipComponentQuicklyNo");
                                ++recorderCount;

                                processRecodeShow(recoderGameObj3, DataTables.GetTextDataByID(597, LanguageType),
                                      curDizzyTime, nextDizzyTime, false, "EquipComponentQuicklyNo");
                                ++recorderCount;
                            }
                            break;
                        // ADDON_CURSECLIP and ADDON_CURSEBULLET share one layout and are the only types that use the
                        // fourth row.
                        case EquipComponent.ComponentType.ADDON_CURSECLIP:
                        case EquipComponent.ComponentType.ADDON_CURSEBULLET:
                            {
                                processRecodeShow(recoderGameObj1, DataTables.GetTextDataByID(594, LanguageType),
                                                 curAtkPercent, nextAtkPercent, true, "EquipComponentQuicklyNo");
                                ++recorderCount;

                                processRecodeShow(recoderGameObj2, DataTables.GetTextDataByID(598, LanguageType),
                                      curDamagePossibility, nextDamagePossibility, true, "EquipComponentQuicklyNo");
                                ++recorderCount;

                                // The third row shows a tick count rather than a raw field:
                                // damagePercent divided by damageIntervel, truncated to int, plus
                                // one. For example, 3 / 0.5 = 6 gives 7, and 2.9 / 1 = 2.9
                                // truncates to 2, giving 3.
                                processRecodeShow(recoderGameObj3, DataTables.GetTextDataByID(599, LanguageType),
                                              (int)(curDamagePercent / curDamageIntervel) + 1, (int)(nextDamagePercent / nextDamageIntervel) + 1, true, "EquipComponentQuicklyNo");
                                ++recorderCount;

                                processRecodeShow(recoderGameObj4, DataTables.GetTextDataByID(600, LanguageType),
                                      curDamageTime, nextDamageTime, false, "EquipComponentQuicklyNo");
                                ++recorderCount;
                            }
                            break;
                        // DEFENSE is the only case that shows the flat atkValue instead of a
                        // percent field.
                        case EquipComponent.ComponentType.ADDON_HECLIP:
                            {
                                processRecodeShow(recoderGameObj1, DataTables.GetTextDataByID(594, LanguageType),
                                                 curAtkValue, nextAtkValue, false, "EquipComponentQuicklyNo");
                                ++recorderCount;
                            }
                            break;
                        case EquipComponent.ComponentType.ADDON_GLASSES:
                            {
                                processRecodeShow(recoderGameObj1, DataTables.GetTextDataByID(595, LanguageType),
                                                 curHpPercent, nextHpPercent, true, "EquipComponentQuicklyNo");
                                ++recorderCount;


                                processRecodeShow(recoderGameObj2, DataTables.GetTextDataByID(605, LanguageType),
                                      curRadiusPercent, nextRadiusPercent, true, "EquipComponentQuicklyNo");
                                ++recorderCount;
                            }
                            break;
                        case EquipComponent.ComponentType.ADDON_SHIELD:
                            {
                                processRecodeShow(recoderGameObj1, DataTables.GetTextDataByID(595, LanguageType),
                                                 curHpPercent, nextHpPercent, true, "EquipComponentQuicklyNo");
                                ++recorderCount;

                                processRecodeShow(recoderGameObj2, DataTables.GetTextDataByID(602, LanguageType),
                                      curImmunityPossibility, nextImmunityPossibility, true, "EquipComponentQuicklyNo");
                                ++recorderCount;

                                processRecodeShow(recoderGameObj3, DataTables.GetTextDataByID(603, LanguageType),
                                      curImmunityPercent, nextImmunityPercent, true, "EquipComponentQuicklyNo");
                                ++recorderCount;
                            }
                            break;
                        case EquipComponent.ComponentType.ADDON_SPEED:
                            {
                                processRecodeShow(recoderGameObj1, DataTables.GetTextDataByID(595, LanguageType),
                                    curHpPercent, nextHpPercent, true, "EquipComponentQuicklyNo");
                                ++recorderCount;

                                processRecodeShow(recoderGameObj2, DataTables.GetTextDataByID(604, LanguageType),
                                      curSpeedPercent, nextSpeedPercent, true, "EquipComponentQuicklyNo");
                                ++recorderCount;
                            }
                            break;
                        default:
                            break;
                    }

                    // With recorderCount 2, as for ADDON_GLASSES or ADDON_SPEED, rows 1 and 2 are turned on
                    // and rows 3 and 4 off. This loop runs only when the prefab and its
                    // EquipComponent exist; otherwise the rows keep whatever state they already
                    // had.
                    for (int i = 0; i < gameObjList.Count; ++i)
                    {
                        if (i < recorderCount)
                        {
                            gameObjList[i].SetActiveRecursively(true);
                        }
                        else
                        {
                            gameObjList[i].SetActiveRecursively(false);
                        }
                    }
                }
            }

            GameObject equipButton = m_componentSubMenu.transform.FindChild("ButtonEquip").gameObject;
            SpriteText equipText = m_componentSubMenu.transform.FindChild("EquipedText").GetComponent<SpriteText>();
            string weaponName = string.Empty;
            // weaponName is filled by this call, and the two preview fields are also passed by
            // ref, so the call can rewrite the weapon and outfit names that
            // EquipComponentQuicklyYes later reads.
            GetEquipmentByComponent(m_curPreviewComponentName, ref weaponName, ref m_curPreviewWeaponName, ref m_curPreviewOutfitsName);
            // When the previewed component's name equals the returned name, the equip button is
            // removed and the equipped label shown. Otherwise the button returns at 0.9 scale and
            // the label is hidden.
            if (m_curPreviewComponentName.Equals(weaponName))
            {
                equipButton.SetActiveRecursively(false);
                equipText.Hide(false);
            }
            else
            {
                equipButton.SetActiveRecursively(true);
                equipButton.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
                equipText.Hide(true);
            }

            GameObject yesButton = m_componentSubMenu.transform.FindChild("ButtonYes").gameObject;
            GameObject noButton = m_componentSubMenu.transform.FindChild("ButtonNo").gameObject;
            // Yes and No are always turned off, so no confirmation is left pending after a
            // refresh.
            yesButton.SetActiveRecursively(false);
            noButton.SetActiveRecursively(false);

            GameObject levelupButton = m_componentSubMenu.transform.FindChild("ButtonLevelUp").gameObject;
            levelupButton.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
            GameObject moreCoinButton = m_componentSubMenu.transform.FindChild("ButtonMoreCoins").gameObject;
            GameObject moreRockButton = m_componentSubMenu.transform.FindChild("ButtonMoreRocks").gameObject;
            // Both top-up buttons are moved to x = 120 in screen space, keeping y and z; at most
            // one of them is made visible below.
            EZScreenPlacement ezMoneyPlace = moreCoinButton.GetComponent<EZScreenPlacement>();
            ezMoneyPlace.PositionOnScreen(new Vector3(120f, ezMoneyPlace.screenPos.y, ezMoneyPlace.screenPos.z));
            EZScreenPlacement ezMoneyPlace2 = moreRockButton.GetComponent<EZScreenPlacement>();
            ezMoneyPlace2.PositionOnScreen(new Vector3(120f, ezMoneyPlace2.screenPos.y, ezMoneyPlace2.screenPos.z));
            SpriteText maxText = m_componentSubMenu.transform.FindChild("MaxText").GetComponent<SpriteText>();
            // Buttons are chosen in priority order. At max level, the max label shows and level-up
            // and both top-ups are hidden. A free next level shows level-up. An affordable cost
            // shows level-up with a white, static price. Otherwise level-up is hidden, the top-up
            // for the cost's currency appears, and the price turns red and blinks.
            if (maxLevel)
            {
                // The price animation is stopped first, so a blink started by an earlier refresh
                // does not keep playing on the hidden text.
                moneyNumText.gameObject.animation.Stop();

                moneyIcon.Hide(true);
                hardMoneyIcon.Hide(true);
                moneyNumText.Hide(true);
                maxText.Hide(false);
                levelupButton.SetActiveRecursively(false);
                moreCoinButton.SetActiveRecursively(false);
                moreRockButton.SetActiveRecursively(false);
            }
            else
            {
                maxText.Hide(true);
                if (isNullCost)
                {
                    moneyNumText.gameObject.animation.Stop();
                    levelupButton.SetActiveRecursively(true);
                    moreCoinButton.SetActiveRecursively(false);
                    moreRockButton.SetActiveRecursively(false);
                }
                else if (isEnoughMoney)
                {
                    levelupButton.SetActiveRecursively(true);
                    moreCoinButton.SetActiveRecursively(false);
                    moreRockButton.SetActiveRecursively(false);
                    moneyNumText.SetColor(MenuColorWhite);
                    // PlayMode.StopAll stops any running blink before the static animation starts
                    // on the price text.
                    moneyNumText.gameObject.animation.Play(Global.Animation_Static, PlayMode.StopAll);
                }
                else
                {
                    levelupButton.SetActiveRecursively(false);
                    if (isHardMoney)
                    {
                        moreCoinButton.SetActiveRecursively(false);
                        moreRockButton.SetActiveRecursively(true);
                    }
                    else
                    {
                        moreCoinButton.SetActiveRecursively(true);
                        moreRockButton.SetActiveRecursively(false);
                    }

                    moneyNumText.SetColor(MenuColorRed);
                    moneyNumText.gameObject.animation.Play(Global.Animation_Blink, PlayMode.StopAll);
                }
            }

            //////////////////////指挥光标定位/////////////////////
            if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
            {
                // The menu group is cleared and rebuilt from scratch, and only buttons active in
                // the hierarchy are added, so it matches whichever branch was taken above.
                JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);

                // The buttons are looked up again by the same paths. The checks below add them to
                // menuBG in this order before SetButtonSequence is applied.
                GameObject moreCoinButton3 = m_componentSubMenu.transform.FindChild("ButtonMoreCoins").gameObject;
                GameObject moreRockButton3 = m_componentSubMenu.transform.FindChild("ButtonMoreRocks").gameObject;
                GameObject levelupButton3 = m_componentSubMenu.transform.FindChild("ButtonLevelUp").gameObject;
                GameObject equipButton3 = m_componentSubMenu.transform.FindChild("ButtonEquip").gameObject;

                if (moreCoinButton3 && moreCoinButton3.activeInHierarchy)
                {
                    JoystickCtrl.Active.AddToButtonGroup(moreCoinButton3, "TapBank", null, JoystickCtrl.Active.menuBG);
                }

                if (moreRockButton3 && moreRockButton3.activeInHierarchy)
                {
                    JoystickCtrl.Active.AddToButtonGroup(moreRockButton3, "TapBank", null, JoystickCtrl.Active.menuBG);
                }

                if (levelupButton3 && levelupButton3.activeInHierarchy)
                {
                    // The level-up entry carries the button's ButtonStrParam as its parameter;
                    // ComponentLevelUp takes a single component name string.
                    object buttonOpentParam = levelupButton3.transform.GetComponent<UIButton>().ButtonStrParam;

                    JoystickCtrl.Active.AddToButtonGroup(levelupButton3, "ComponentLevelUp", buttonOpentParam, JoystickCtrl.Active.menuBG);
                }

                if (equipButton3 && equipButton3.activeInHierarchy)
                {
                    JoystickCtrl.Active.AddToButtonGroup(equipButton3, "EquipComponentQuickly", null, JoystickCtrl.Active.menuBG);
                }

                JoystickCtrl.Active.SetButtonSequence(JoystickCtrl.Active.menuBG);

                // The cursor starts on menuBG[0] as it stands after SetButtonSequence. The group
                // is empty, and curButton null, when the component is at max level and already
                // equipped, since neither level-up, top-up nor equip is then active.
                if (JoystickCtrl.Active.menuBG.Count > 0)
                {
                    JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.menuBG[0];
                }
                else
                {
                    JoystickCtrl.Active.curButton = null;
                }

                JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.MenuGroup;
                // HideComponentUpgrade later restores the controller's prevButton, prevButtonGroup
                // and prevWindowState when the sub-menu closes.
                JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.ComponentUpgrade;
                JoystickCtrl.Active.ShowArrow();
            }
        }
    }

    /// <summary>
    /// Charges the previewed component's equip cost at its current level. If payment succeeds, it
    /// attaches the component to the previewed weapon or, failing that, the previewed outfit. Gems
    /// are tried before coins here, the reverse of the upgrade cost order, and zero cost in both
    /// currencies counts as paid. EquipComponentQuicklyNo runs at the end whether or not anything
    /// was bought, so the sub-menu is always rebuilt.
    /// </summary>
    private void EquipComponentQuicklyYes()
    {
        GameObject componentPerfab = Actor.GetComponentPerfabObject(m_curPreviewComponentName);
        if (componentPerfab)
        {
            EquipComponent ec = componentPerfab.GetComponent<EquipComponent>();
            if (ec)
            {
                int curLevel = DataCache.CurrentPlayerInfo.GetComponentLevel((int)ec.m_componentType, (int)SelectCharacterType);
                ComponentData curData = DataTables.GetComponentData((int)ec.m_componentType, curLevel);
                if (curData != null)
                {
                    bool isSubSuccess = false;
                    if (curData.m_equipGemCost > 0)
                    {
                        // SubSilicon and SubGold report success as a bool; when they return false,
                        // isSubSuccess stays false and nothing is equipped.
                        if (DataCache.CurrentPlayerInfo.SubSilicon(curData.m_equipGemCost))
                        {
                            isSubSuccess = true;
                        }
                    }
                    else if (curData.m_equipCoinCost > 0)
                    {
                        if (DataCache.CurrentPlayerInfo.SubGold(curData.m_equipCoinCost))
                        {
                            isSubSuccess = true;
                        }
                    }
                    else
                    {
                        isSubSuccess = true;
                    }                    

                    if (isSubSuccess)
                    {
                        // The weapon name takes precedence over the outfit name. ShowCheckMark
                        // runs before the new component is stored, so it still reads the
                        // previously attached component and can hide that entry's mark while
                        // showing the new one's.
                        if (!string.IsNullOrEmpty(m_curPreviewWeaponName))
                        {
                            ShowCheckMark();
                           DataCache.CurrentPlayerInfo.SetWeaponComponent(SelectCharacterType, m_curPreviewWeaponName, m_curPreviewComponentName, true);
                        }
                        else if (!string.IsNullOrEmpty(m_curPreviewOutfitsName))
                        {
                            ShowCheckMark();
                            Armor.Category category = GetArmorCategoryByName(m_curPreviewOutfitsName);
                           DataCache.CurrentPlayerInfo.SetArmorComponent(SelectCharacterType, category, m_curPreviewOutfitsName, m_curPreviewComponentName, true);
                        }
                        // UpdateText is called only after a successful payment.
                        UpdateText();
                    }
                }
            }
        }

        EquipComponentQuicklyNo();
    }

    /// <summary>
    /// Updates the check marks in the component scroll list. The entry whose button parameter
    /// equals m_curPreviewComponentName gets its mark shown, and the entry matching the component
    /// currently stored on the previewed weapon or outfit gets its mark hidden. The weapon is read
    /// when both preview names are set. Each scroll item can hold several child entries, so every
    /// child of every item is checked.
    /// </summary>
    private void ShowCheckMark()
    {
        bool isEquiped = false;
        string equipedName = string.Empty;
        if (!string.IsNullOrEmpty(m_curPreviewWeaponName))
        {
            equipedName = DataCache.CurrentPlayerInfo.GetWeaponComponentName(SelectCharacterType, m_curPreviewWeaponName);
        }
        else if (!string.IsNullOrEmpty(m_curPreviewOutfitsName))
        {
            Armor.Category category = GetArmorCategoryByName(m_curPreviewOutfitsName);
            equipedName = DataCache.CurrentPlayerInfo.GetArmorComponentName(SelectCharacterType, category, m_curPreviewOutfitsName);
        }

        if (!string.IsNullOrEmpty(equipedName))
        {
            isEquiped = true;
        }

        //刷新列表标记信息
        for (int i = 0; i < m_componentScroll.Count; ++i)
        {
            GameObject menuContent = m_componentScroll.GetItem(i).gameObject;
            for (int j = 0; j < menuContent.transform.GetChildCount(); ++j)
            {
                GameObject go = menuContent.transform.GetChild(j).gameObject;
                // Every entry needs a Button child with a UIButton, whose ButtonStrParam is the
                // component name used in both comparisons below.
                string componentName = go.transform.FindChild("Button").GetComponent<UIButton>().ButtonStrParam;
                if (componentName.Equals(m_curPreviewComponentName))//选中
                {
                    PackedSprite checkMark = go.transform.FindChild("BG/CheckMark").GetComponent<PackedSprite>();
                    checkMark.SetHideForScroll(false);
                }

                // When the stored name matches the entry just marked, this hide runs second and
                // that entry's mark ends up hidden.
                if (isEquiped && componentName.Equals(equipedName))//之前装备过的
                {
                    PackedSprite checkMark = go.transform.FindChild("BG/CheckMark").GetComponent<PackedSprite>();
                    checkMark.SetHideForScroll(true);
                }
            }
        }
    }

    /// <summary>
    /// Pays for the next level of the named component. On success it stores the new level,
    /// refreshes text, and redraws that component's entry in the scroll list. It first closes the
    /// sub-menu through HideComponentUpgrade, which clears the preview fields, so from then on it
    /// works only from its componentName argument. Coins are tried before gems; when neither cost
    /// is above zero the level is raised free, and when there is no next level it stays the same.
    /// </summary>
    private void ComponentLevelUp(string componentName)
    {
        // Hiding runs before any payment, so the sub-menu closes even when the purchase fails.
        HideComponentUpgrade();

        GameObject componentPerfab = Actor.GetComponentPerfabObject(componentName);
        if (componentPerfab)
        {
            EquipComponent ec = componentPerfab.GetComponent<EquipComponent>();
            if (ec)
            {
                int curLevel = DataCache.CurrentPlayerInfo.GetComponentLevel((int)ec.m_componentType, (int)SelectCharacterType);
                int nextLevel = curLevel + 1;
                ComponentData nextData = DataTables.GetComponentData((int)ec.m_componentType, nextLevel);
                if (nextData != null)
                {
                    bool subSucess = false;

                    if (nextData.m_upgradeCoinCost > 0)
                    {
                        if (DataCache.CurrentPlayerInfo.SubGold(nextData.m_upgradeCoinCost))
                        {
                            subSucess = true;
                        }
                    }
                    else if (nextData.m_upgradeGemCost > 0)
                    {
                        if (DataCache.CurrentPlayerInfo.SubSilicon(nextData.m_upgradeGemCost))
                        {
                            subSucess = true;
                        }
                    }
                    else
                    {
                        subSucess = true;
                    }

                    if (subSucess)
                    {
                        // The level is saved per component type and selected character. For
                        // example, level 2 becomes 3, and the next EquipComponentQuicklyNo reads
                        // the level 4 row as the next step.
                        DataCache.CurrentPlayerInfo.SetComponentLevel((int)ec.m_componentType, (int)SelectCharacterType, nextLevel);

                        UpdateText();

                        // The search stops at the first entry whose button parameter matches. That
                        // entry is redrawn with UpdateComponentButton and the list is re-laid out
                        // with PositionItems before returning; if no entry matches, the list is
                        // left as it is.
                        for (int i = 0; i < m_componentScroll.Count; ++i)
                        {
                            GameObject menuContent = m_componentScroll.GetItem(i).gameObject;
                            for (int j = 0; j < menuContent.transform.GetChildCount(); ++j)
                            {
                                GameObject go = menuContent.transform.GetChild(j).gameObject;
                                string menuContent_tmp = go.transform.FindChild("Button").GetComponent<UIButton>().ButtonStrParam;
                                if (menuContent_tmp == componentName)
                                {
                                    UpdateComponentButton(componentName, go);

                                    //强制刷新滑动列表
                                    m_componentScroll.PositionItems();
                                    return;
                                }
                            }
                        }

                    }
                }
            }
        }
    }

    // 隐藏 界面和恢复 界面 复位状态
    private void HideComponentUpgrade()
    {
        // The hide animation plays only when the sub-menu is active, but the cleanup below always
        // runs.
        if (m_componentSubMenu.active)
        {
            PlayHideSubMenuAnimation(m_componentSubMenu);
        }

        if (m_outfitsCollect)
        {
            Destroy(m_outfitsCollect);
        }

        if (m_weaponCollect)
        {
            Destroy(m_weaponCollect);
        }

        // With all three preview names cleared, a later EquipComponentQuicklyNo or
        // EquipComponentQuicklyYes needs the preview set again first.
        m_curPreviewWeaponName = string.Empty;
        m_curPreviewOutfitsName = string.Empty;
        m_curPreviewComponentName = string.Empty;
        m_subMenuStatus = SubMenuStatus.NONE;

        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            // The menu group is emptied so its sub-menu buttons can no longer be selected, and the
            // cursor returns to the button, group and window state saved in the controller's prev
            // fields.
            JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);

            JoystickCtrl.Active.curButton = JoystickCtrl.Active.prevButton;
            JoystickCtrl.Active.curButtonGroup = JoystickCtrl.Active.prevButtonGroup;
            JoystickCtrl.Active.curWindowState = JoystickCtrl.Active.prevWindowState;
            JoystickCtrl.Active.ShowArrow();
        }
    }

    /// <summary>
    /// Brings in the first stage of panels: the tab panel matching m_curTap (neither tab panel for
    /// other tab values), the shop, level-up and button list panels, and the character switch panel
    /// only when IsCanSelectExpload returns true.
    /// </summary>
    private void PlayFirstPanelGroundShow()
    {
        if (m_curTap == TapState.WEAPON)
        {
            m_WeaponPanel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
        }
        else if (m_curTap == TapState.OUTFITS)
        {
            m_OutfitsPanel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
        }

        m_ShopPanel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
        if (DataCache.CurrentPlayerInfo.IsCanSelectExpload())
        {
            m_CharacterSwitchPanel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
        }
        m_CharacterLevelUpPanel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);

        m_buttonListPanel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
    }

    /// <summary>
    /// Dismisses every first-stage panel, including both tab panels and the character switch panel,
    /// regardless of which ones were shown.
    /// </summary>
    private void PlayFirstPanelGroundHide()
    {
        m_WeaponPanel.StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
        m_OutfitsPanel.StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
        m_ShopPanel.StartTransition(UIPanelManager.SHOW_MODE.DismissForward);

        m_CharacterSwitchPanel.StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
        m_CharacterLevelUpPanel.StartTransition(UIPanelManager.SHOW_MODE.DismissForward);

        m_buttonListPanel.StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
    }

    /// <summary>
    /// Brings in the skill panel together with the wave text and equipment name panels; both text
    /// objects must carry a UIPanel.
    /// </summary>
    private void PlaySelectSkillShow()
    {
        m_selectSkillPanel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
        m_WaveText.GetComponent<UIPanel>().StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
        m_EquipNameText.GetComponent<UIPanel>().StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
    }

    /// <summary>
    /// Leaves the skill stage toward the first stage by dismissing the same three panels forward.
    /// </summary>
    private void PlaySelectSkill2TO1()
    {
        m_selectSkillPanel.StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
        m_WaveText.GetComponent<UIPanel>().StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
        m_EquipNameText.GetComponent<UIPanel>().StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
    }

    /// <summary>
    /// Leaves the skill stage toward the map stage. Only the skill panel is dismissed, using
    /// DismissBack, so the wave and equipment name panels are not touched.
    /// </summary>
    private void PlaySelectSkill2TO3()
    {
        m_selectSkillPanel.StartTransition(UIPanelManager.SHOW_MODE.DismissBack);
    }

    /// <summary>
    /// Returns false while m_characterPanel is still transitioning and true otherwise; no other
    /// panel is checked.
    /// </summary>
    private bool IsPlayFirstPanelAnimIsOK()
    {
        bool tmpResult = true;
        if (m_characterPanel.IsTransitioning)
        {
            tmpResult = false;
        }

        return tmpResult;
    }
    /// <summary>
    /// Brings in the facilities panel; PlaySelectFacilitiesHide below dismisses it forward.
    /// </summary>
    private void PlaySelectFacilitiesShow()
    {
        m_selectFacilitiesPanel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
    }

    private void PlaySelectFacilitiesHide()
    {
        m_selectFacilitiesPanel.StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
    }
    /// <summary>
    /// Moves from the shop stage to the skill stage. It hides the cursor arrow, prepares the skill
    /// selection, records GROUP_SHOP_TO_SKILL in m_panelGroupState, and starts the hide and group
    /// animations. With a gamepad on, the skill cursor set-up is scheduled one second later through
    /// Invoke.
    /// </summary>
    private void StarGroupShopToSkill()
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.HideArrow();
        }

        InitSelectSkill();

        m_panelGroupState = PanelGroupState.GROUP_SHOP_TO_SKILL;
        PlayCurSelectPanelHide();
        playGroup1To2Anim();

        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            // Invoke names the method as a string, so renaming InitSkillButtonParams requires
            // changing this string too.
            Invoke("InitSkillButtonParams", 1f);
        }
    }

    /// <summary>
    /// Runs only from the delayed Invoke above, so it assumes JoystickCtrl.Active is still set. It
    /// scrolls the skill equip panel, puts the cursor on the last entry of skillBG (or null when
    /// the group is empty), and selects the skill group in the ShopScene window state.
    /// </summary>
    private void InitSkillButtonParams()
    {
        ScrollSkillEquipPanelAuto();

        int count = JoystickCtrl.Active.skillBG.Count;
        if (count > 0)
        {
            JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.skillBG[count - 1];
        }
        else
        {
            JoystickCtrl.Active.curButton = null;
        }
        
        JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.SkillGroup;
        JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.ShopScene;
        JoystickCtrl.Active.ShowArrow();
    }

    /// <summary>
    /// Moves from the skill stage to the map stage. It prepares the facilities selection and map
    /// bring-in animation, records GROUP_SKILL_TO_MAP, dismisses the skill panel backward, shows
    /// the facilities panel, and removes the skill selection. The map cursor set-up is again
    /// delayed one second when a gamepad is on.
    /// </summary>
    private void StarGroupSkillToMap()
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.HideArrow();
        }

        InitSelectFacilities();
        HideSelectmTurretSomething();
        PlayMapSelectAnimBringIn();

        m_panelGroupState = PanelGroupState.GROUP_SKILL_TO_MAP;
        PlaySelectSkill2TO3();
        PlaySelectFacilitiesShow();
        DelSelectSkill();


        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            // As with the skill stage, the method is named by string, so InitMapSelectButtonParams
            // must keep this exact name.
            Invoke("InitMapSelectButtonParams", 1f);
        }
    }

    /// <summary>
    /// Rebuilds the map button group for the current m_MapSelectState, adding only buttons that
    /// exist and are active, and puts the cursor on mapBG[0] after SetButtonSequence. States other
    /// than the three handled leave the group empty and the cursor unchanged.
    /// </summary>
    private void InitMapSelectButtonParams()
    {
        // mapBG is cleared first so buttons from an earlier map state never stay in the group.
        JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.mapBG);

        // The three mode buttons are found under Buttons in m_SelectMap and are used only in the
        // multiplayer and mission case.
        GameObject singlePlayButton = m_SelectMap.transform.FindChild("Buttons/Button_SinglePlayer").gameObject;
        GameObject multiPlayerLanButton = m_SelectMap.transform.FindChild("Buttons/Button_MultiPlayer_Lan").gameObject;
        GameObject multiPlayerWanButton = m_SelectMap.transform.FindChild("Buttons/Button_MultiPlayer_Wan").gameObject;

        switch (m_MapSelectState)
        {
            case MapSelectState.SINGLE_MAP_1:
                {
                    // In single-player, the forward button depends on isFacilitiesUnlock:
                    // nextGroupButton when true, startGroupButton when false. The return button is
                    // added after it.
                    if (isFacilitiesUnlock)
                    {
                        if (nextGroupButton && nextGroupButton.activeInHierarchy)
                        {
                            JoystickCtrl.Active.AddToButtonGroup(nextGroupButton, "NextGroup", null, JoystickCtrl.Active.mapBG);
                        }
                    }
                    else
                    {
                        if (startGroupButton && startGroupButton.activeInHierarchy)
                        {
                            JoystickCtrl.Active.AddToButtonGroup(startGroupButton, "PressStartButton", null, JoystickCtrl.Active.mapBG);
                        }
                    }

                    if (returnGroupButton && returnGroupButton.activeInHierarchy)
                    {
                        JoystickCtrl.Active.AddToButtonGroup(returnGroupButton, "ReturnGroup", null, JoystickCtrl.Active.mapBG);
                    }

                    JoystickCtrl.Active.SetButtonSequence(JoystickCtrl.Active.mapBG);

                    if (JoystickCtrl.Active.mapBG.Count > 0)
                    {
                        JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.mapBG[0];
                    }
                    else
                    {
                        JoystickCtrl.Active.curButton = null;
                    }

                    JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.MapGroup;
                    JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.ShopScene;

                    JoystickCtrl.Active.ShowArrow();
                }
                break;
            // Multiplayer and mission maps share one layout: the single, LAN and WAN buttons, then
            // return and next, each added only when active.
            case MapSelectState.MULTI_MAP_1:
            case MapSelectState.MISSION_MAP_1:
                {
                    if (singlePlayButton && singlePlayButton.activeInHierarchy)
                    {
                        JoystickCtrl.Active.AddToButtonGroup(singlePlayButton, "GoToSinglePlayUI", null, JoystickCtrl.Active.mapBG);
                    }

                    if (multiPlayerLanButton && multiPlayerLanButton.activeInHierarchy)
                    {
                        JoystickCtrl.Active.AddToButtonGroup(multiPlayerLanButton, "PressLanButton", null, JoystickCtrl.Active.mapBG);
                    }

                    if (multiPlayerWanButton && multiPlayerWanButton.activeInHierarchy)
                    {
                        JoystickCtrl.Active.AddToButtonGroup(multiPlayerWanButton, "PressWanButton", null, JoystickCtrl.Active.mapBG);
                    }

                    if (returnGroupButton && returnGroupButton.activeInHierarchy)
                    {
                        JoystickCtrl.Active.AddToButtonGroup(returnGroupButton, "ReturnGroup", null, JoystickCtrl.Active.mapBG);
                    }

                    if (nextGroupButton && nextGroupButton.activeInHierarchy)
                    {
                        JoystickCtrl.Active.AddToButtonGroup(nextGroupButton, "NextGroup", null, JoystickCtrl.Active.mapBG);
                    }

                    JoystickCtrl.Active.SetButtonSequence(JoystickCtrl.Active.mapBG);

                    if (JoystickCtrl.Active.mapBG.Count > 0)
                    {
                        JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.mapBG[0];
                    }
                    else
                    {
                        JoystickCtrl.Active.curButton = null;
                    }

                    JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.MapGroup;
                    JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.ShopScene;

                    JoystickCtrl.Active.ShowArrow();
                }
                break;
        }
    }
}
