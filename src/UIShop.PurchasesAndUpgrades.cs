/*
 * Runs the shop's purchase and upgrade popups: in-app purchase prompts, progress and results, map
 * unlocks, weapon level-ups paid in gold, and the component preview list. A purchase goes through
 * ShowConnectingIAP, which locks input and shows the loading panel, to GooglePlay or
 * PurchaseManager, and comes back through ShowBuyResult or ShowUnlockMapResult, which hide the
 * loading panel, unlock input and show the shared result panel with its mask. Weapon upgrades
 * follow ShowWeaponLevelUp, then PorcessUpgrade, then processWeaponLevelUp, linked by the
 * m_curSelectUpgradeType field. When a joystick controller is on, most show and hide methods also
 * move JoystickCtrl.Active's current and previous button, group and window state so focus returns
 * to where it was.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class UIShop : MonoBehaviour {

    /// <summary>
    /// Fills the Title and Content sprite texts under the prompt submenu and animates it in; both
    /// child objects must exist, since their components are used without a null check.
    /// </summary>
    public void ShowPbpPrompt(string title, string content)
    {
        SpriteText titleSpritext = m_payPromptSubmenu.transform.FindChild("Title").GetComponent<SpriteText>();
        SpriteText contentSpritext = m_payPromptSubmenu.transform.FindChild("Content").GetComponent<SpriteText>();
        titleSpritext.Text = title;
        contentSpritext.Text = content;

        PlayShowSubMenuAnimation(m_payPromptSubmenu);
    }
    void HidePay()
    {
        PlayHideSubMenuAnimation(m_paySubmenu);
    }

    void HidePromptMenu()
    {
        PlayHideSubMenuAnimation(m_payPromptSubmenu);
    }
	
    public void showWiGameBuyItem(UIShop.BankButtonType type)
    {
    }

    /// <summary>
    /// Stores a store-reported price on every bank entry whose currency and amount match. Gem
    /// products update the HARD_1 to HARD_6 entries and coin products update SOFT_1 to SOFT_6. For
    /// example, ("Coin", 500, price) changes only SOFT entries whose m_num is 500. Other platforms
    /// ignore the call entirely.
    /// </summary>
    public void RefreshPrice(string producttype, int number, string price)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            // Marks the bank list as initialised as soon as any price report arrives, even if no
            // entry matches.
            m_hasInitBankList = true;
            foreach (UIShop.BankStruct b in m_bankList)
            {
                // Null entries are skipped, so the list may hold gaps.
                if (b != null)
                {
                    switch (b.m_type)
                    {
                        case UIShop.BankButtonType.HARD_1:
                        case UIShop.BankButtonType.HARD_2:
                        case UIShop.BankButtonType.HARD_3:
                        case UIShop.BankButtonType.HARD_4:
                        case UIShop.BankButtonType.HARD_5:
                        case UIShop.BankButtonType.HARD_6:
                            if (producttype == PurchaseManager.Gem && number == b.m_num)
                            {
                                b.m_price = price;
                            }
                            break;
                        case UIShop.BankButtonType.SOFT_1:
                        case UIShop.BankButtonType.SOFT_2:
                        case UIShop.BankButtonType.SOFT_3:
                        case UIShop.BankButtonType.SOFT_4:
                        case UIShop.BankButtonType.SOFT_5:
                        case UIShop.BankButtonType.SOFT_6:
                            if (producttype == PurchaseManager.Coin && number == b.m_num)
                            {
                                b.m_price = price;
                            }
                            break;
                    }
                }
            }
            // Runs once after the whole list is updated, so all matched prices are shown together.
            UpdateNewPrice();
        }
    }

    /// <summary>
    /// Locks UI input for the whole transaction; HideConnectingIAP is the matching unlock, and
    /// every result method calls it first.
    /// </summary>
    public void ShowConnectingIAP()
    {
        if (UIManager.instance)
        {
            UIManager.instance.LockInput();
        }
        PlayShowSubMenuAnimation(m_bankLoading);
        // Forces the loading panel and all its children active after the show animation starts, so
        // the panel is visible even if it was disabled.
        m_bankLoading.SetActiveRecursively(true);
    }

    public void HideConnectingIAP()
    {
        if (UIManager.instance)
        {
            UIManager.instance.UnlockInput();
        }
        m_bankLoading.SetActiveRecursively(false);
    }

    /// <summary>
    /// Shows a caller-supplied result message. UpdateText runs after the message is set, so
    /// balances changed by the purchase are redrawn while the result is on screen.
    /// </summary>
    public void ShowBuyResult(string text)
    {
        HideConnectingIAP();
        m_IapReslut.SetActiveRecursively(true);
        PlayShowSubMenuAnimation(m_IapReslut);
        SpriteText ss = m_IapReslut.transform.FindChild("ResultStr").GetComponent<SpriteText>();
		ss.Text = text;
        UpdateText();
        // The mask goes up with the result panel; HideBuyResult takes both down together.
        m_SubMenuMask.SetActiveRecursively(true);

        // In controller mode the result closes itself after two seconds, and focus returns to the
        // button saved in prevButton.
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            // Invoke finds HideBuyResult by its name string, so renaming that method would quietly
            // stop the timed close.
            Invoke("HideBuyResult", 2.0f);
            JoystickCtrl.Active.curButton = JoystickCtrl.Active.prevButton;
            JoystickCtrl.Active.ShowArrow();
        }
    }

    /// <summary>
    /// Same flow as the string overload, but the message comes from one of two text-table entries
    /// chosen by the success flag in the current LanguageType.
    /// </summary>
    public void ShowBuyResult(bool value, string text)
    {
        HideConnectingIAP();
        m_IapReslut.SetActiveRecursively(true);
        PlayShowSubMenuAnimation(m_IapReslut);
        string resultString = string.Empty;
        if (value)
        {
            resultString = DataTables.GetTextDataByID(194, LanguageType);
        }
        else
        {
            resultString = DataTables.GetTextDataByID(195, LanguageType);
        }
        SpriteText ss = m_IapReslut.transform.FindChild("ResultStr").GetComponent<SpriteText>();
        ss.Text = resultString;
        UpdateText();
        m_SubMenuMask.SetActiveRecursively(true);

        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            Invoke("HideBuyResult", 2.0f);
            JoystickCtrl.Active.curButton = JoystickCtrl.Active.prevButton;
            JoystickCtrl.Active.ShowArrow();
        }
    }

	/// <summary>
	/// Opens the Tapjoy offer wall; the string parameter is not read.
	/// </summary>
	void ShowTapjoyDirectly(string param)
	{
		TapjoyPlugin.ShowOffers();
	}

    /// <summary>
    /// Shows the map-unlock outcome on the shared result panel. Unlike ShowBuyResult, it calls
    /// neither UpdateText nor the controller auto-close.
    /// </summary>
    public void ShowUnlockMapResult(bool value)
    {
        HideConnectingIAP();
        m_IapReslut.SetActiveRecursively(true);
        PlayShowSubMenuAnimation(m_IapReslut);
        string resultString = string.Empty;
        if (value)
        {
            resultString = DataTables.GetTextDataByID(515, LanguageType);
        }
        else
        {
            resultString = DataTables.GetTextDataByID(516, LanguageType);
        }
        SpriteText ss = m_IapReslut.transform.FindChild("ResultStr").GetComponent<SpriteText>();
        ss.Text = resultString;

        // A successful unlock relabels the three play-mode buttons on the map selector, but only
        // while the selector is in the MULTI_MAP_1 state.
        if (value)
        {
            if (m_MapSelectState == MapSelectState.MULTI_MAP_1)
            {
                SpriteText srSingle = m_SelectMap.transform.FindChild("Buttons/Button_SinglePlayer/Text").GetComponent<SpriteText>();
                SpriteText srMultiLan = m_SelectMap.transform.FindChild("Buttons/Button_MultiPlayer_Lan/Text").GetComponent<SpriteText>();
                SpriteText srMultiWan = m_SelectMap.transform.FindChild("Buttons/Button_MultiPlayer_Wan/Text").GetComponent<SpriteText>();
                srSingle.Text = DataTables.GetTextDataByID(309, LanguageType);
                srMultiLan.Text = DataTables.GetTextDataByID(310, LanguageType);
                srMultiWan.Text = DataTables.GetTextDataByID(311, LanguageType);
            }
        }
        m_SubMenuMask.SetActiveRecursively(true);
    }
    
    /// <summary>
    /// Must run before the show and hide helpers below, which use m_unlockMapSubmenuObj without a
    /// null check; the submenu starts hidden.
    /// </summary>
    void InitUnlockMapSubMenu()
    {
        m_unlockMapSubmenuObj = m_unlockMapSubmenu;
        m_unlockMapSubmenuObj.SetActiveRecursively(false);
    }

    private void ShowUnlockMapSubmenu()
    {
        // The object is activated before the child text is looked up and filled, and before the
        // animation starts.
        m_unlockMapSubmenuObj.SetActiveRecursively(true);
        SpriteText srSubmenuText = m_unlockMapSubmenuObj.transform.FindChild("BG/Text").GetComponent<SpriteText>();
        srSubmenuText.Text = DataTables.GetTextDataByID(514, LanguageType);
        PlayShowSubMenuAnimation(m_unlockMapSubmenuObj);
    }

    /// <summary>
    /// The submenu is deactivated right after the hide animation is started, not when that
    /// animation ends.
    /// </summary>
    void HideUnlockMapSubmenu()
    {
        PlayHideSubMenuAnimation(m_unlockMapSubmenuObj);
        m_unlockMapSubmenuObj.SetActiveRecursively(false);
    }

    /// <summary>
    /// Closes the unlock offer and starts the map purchase. In the Unity editors it does nothing
    /// more. On devices, a billing-support result of 0 or 2 shows a failure prompt with its own
    /// wording, and any other value shows the connecting panel and hands the purchase to
    /// GooglePlay. The result returns through ShowUnlockMapResult.
    /// </summary>
    public void BuyUnlockMap()
    {
        HideUnlockMapSubmenu();
        if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor)
        {
            if (GooglePlay.Instance.GetIabSupported() == 0)
            {
                ShowPbpPrompt("PURCHASE FAIL", "YOUR DEVICE DOES NOT SUPPORT IN-APP BILLING OR YOU HAVE NO NETWORK CONNECTION.");
            }
            else if (GooglePlay.Instance.GetIabSupported() == 2)
            {
                ShowPbpPrompt("PURCHASE FAIL", "YOUR DEVICE DOES NOT SUPPORT IN-APP BILLING.");
            }
            else {
                ShowConnectingIAP();
                GooglePlay.Instance.BuyUnlockMap();
            }
        }
    }

    /// <summary>
    /// Sets m_subMenuStatus so other code can tell the facility equip submenu is open.
    /// </summary>
    public void ShowEquipFacilities()
    {
        PlayShowSubMenuAnimation(m_SM_EquipFacilities);
        m_subMenuStatus = SubMenuStatus.TURRET_EQUIP;
    }
    public void HideEquipFacilities()
    {
        PlayHideSubMenuAnimation(m_SM_EquipFacilities);
        m_subMenuStatus = SubMenuStatus.NONE;

        // Drops the menu-group buttons added for this submenu and restores the button, group and
        // window state saved in the prev fields.
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);
            JoystickCtrl.Active.curButton = JoystickCtrl.Active.prevButton;
            JoystickCtrl.Active.curButtonGroup = JoystickCtrl.Active.prevButtonGroup;
            JoystickCtrl.Active.curWindowState = JoystickCtrl.Active.prevWindowState;
            JoystickCtrl.Active.ShowArrow();
        }
    }
    /// <summary>
    /// Closes the result panel and its mask; the panel is deactivated right after the hide
    /// animation starts.
    /// </summary>
    public void HideBuyResult()
    {
        PlayHideSubMenuAnimation(m_IapReslut);
        m_IapReslut.SetActiveRecursively(false);
        m_SubMenuMask.SetActiveRecursively(false);
    }

    /// <summary>
    /// Calls every shop submenu hide method in turn, whatever type is passed in.
    /// </summary>
    public void HideSubMenu(SubMenuType type)
    {
        HideBankSubMenuBuy();
        HideSimpleLevelUpMenu();
        HideBankSubMenuExchange();
        HideWeaponPreview();
        HideOutfitesSubmenu();
        HideFacilitiesUpgrade();
        HideSkillUpdrade();
        HideComponentUpgrade();
        HideComponentPreview();
    }

    /// <summary>
    /// Opens the level-up panel for one weapon of the selected character. It compares attack at the
    /// current and next level, including the character's base attack and any equipped component
    /// bonus. It shows nothing when no character is selected or when either level has no weapon
    /// data, so a weapon at its last table level gets no panel. On success it sets
    /// m_curSelectUpgradeType, which PorcessUpgrade uses to decide what to buy.
    /// </summary>
    public void ShowWeaponLevelUp(Global.WeaponType weaponType)
    {
        if (m_selectCharacter == null)
        {
            return;
        }

        SpriteText srSelectLevelUp = null;
        // The child is looked up by the name "ScorllList" exactly as it appears, so the name must
        // stay in step with the prefab.
        UIScrollList scrollList = m_SimpleLevelUpSubmenu.transform.FindChild("ScorllList").GetComponent<UIScrollList>();
        IUIListObject item1 = scrollList.GetItem(0);
        if (item1 != null)
        {
            // The first list row holds the label that names the selected weapon; later code
            // changes it only when the row exists.
            srSelectLevelUp = item1.gameObject.transform.GetComponent<SpriteText>();
        }

        int weaponCurrentLv = DataCache.CurrentPlayerInfo.GetWeaponLevel(SelectCharacterType, weaponType);
        int weaponNextLvl = weaponCurrentLv + 1;
        int weaponCurrentAtk = 0;
        int weaponNextAtk = 0;
        WeaponData weaponCurrData = DataTables.GetWeaponData(SelectCharacterType, weaponType, weaponCurrentLv);
        WeaponData weaponNextData = DataTables.GetWeaponData(SelectCharacterType, weaponType, weaponNextLvl);
        if (weaponCurrData != null && weaponNextData != null)
        {
            PlayShowSubMenuAnimation(m_SimpleLevelUpSubmenu);
            weaponCurrentAtk = (int)weaponCurrData.m_atkPow;
            weaponNextAtk = (int)weaponNextData.m_atkPow;
            // Base attack is added to both levels before any component bonus, so a percentage
            // bonus scales the sum. Example: table attack 50 and base 20 give 70; a 10 percent
            // bonus gives 70 * 110 / 100 = 77; a flat bonus of 5 gives 82. Casting to int drops
            // fractions.
            int basicAtk = GetCharacterWeaponAtk(weaponType);
            weaponCurrentAtk += basicAtk;
            weaponNextAtk += basicAtk;
            //Damage affected by wearing the component
            string weaponName = DataCache.CurrentPlayerInfo.GetCurrentWeapon(SelectCharacterType);
            string compName = DataCache.CurrentPlayerInfo.GetWeaponComponentName(SelectCharacterType, weaponName);
            if (!string.IsNullOrEmpty(compName))
            {
                GameObject compObj = Actor.GetComponentPerfabObject(compName);
                if (compObj)
                {
                    EquipComponent comp = compObj.GetComponent<EquipComponent>();
                    if (comp)
                    {
                        int compLv = DataCache.CurrentPlayerInfo.GetComponentLevel((int)comp.m_componentType, (int)SelectCharacterType);
                        ComponentData compData = DataTables.GetComponentData((int)comp.m_componentType, compLv);
                        // The percentage bonus is applied before the flat value, and each applies
                        // only when greater than zero.
                        if (compData.m_atkPercent > 0)
                        {
                            weaponCurrentAtk = (int)((float)weaponCurrentAtk * ((float)compData.m_atkPercent + 100f) / 100f);
                            weaponNextAtk = (int)((float)weaponNextAtk * ((float)compData.m_atkPercent + 100f) / 100f);
                        }
                        if (compData.m_atkValue > 0)
                        {
                            weaponCurrentAtk += (int)(compData.m_atkValue);
                            weaponNextAtk += (int)(compData.m_atkValue);
                        }
                    }
                }
            }

            // The cost shown is the next level's m_cost, the same amount processWeaponLevelUp
            // later deducts.
            InitSimpleLevelUpSubmenu(weaponNextLvl, DataTables.GetTextDataByID(41, LanguageType), weaponCurrentAtk, weaponNextAtk, weaponNextData.m_cost);
            // Weapon_1 maps to UpgradeType.WEAPONA and any other weapon type to WEAPONB; the label
            // text also depends on whether the character is the Gunner.
            if (weaponType == Global.WeaponType.Weapon_1)
            {
                m_SimpleLevelUpSubmenuLvText.Text = DataTables.GetTextDataByID(251, LanguageType);
                m_curSelectUpgradeType = UpgradeType.WEAPONA;
                if (srSelectLevelUp != null)
                {
                    if (SelectCharacterType == Global.CharIndex.Gunner)
                    {
                        srSelectLevelUp.Text = DataTables.GetTextDataByID(185, LanguageType);
                    }
                    else
                    {
                        srSelectLevelUp.Text = DataTables.GetTextDataByID(187, LanguageType);
                    }
                }
            }
            else
            {
                m_SimpleLevelUpSubmenuLvText.Text = DataTables.GetTextDataByID(252, LanguageType);
                m_curSelectUpgradeType = UpgradeType.WEAPONB;
                if (srSelectLevelUp != null)
                {
                    if (SelectCharacterType == Global.CharIndex.Gunner)
                    {
                        srSelectLevelUp.Text = DataTables.GetTextDataByID(186, LanguageType);
                    }
                    else
                    {
                        srSelectLevelUp.Text = DataTables.GetTextDataByID(188, LanguageType);
                    }
                }
            }


            // Repositions the list after its label text changes, then scrolls back to the top.
            scrollList.RepositionItems();
            scrollList.ScrollToItem(0, 0f);

            m_subMenuStatus = SubMenuStatus.WEAPON_UPGRADE;

            if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
            {
                // The controller button setup runs 0.1 seconds later rather than now; it checks
                // activeInHierarchy on the panel's buttons, so it reads their state at that later
                // moment.
                Invoke("InitWeaponUpgradeMenuButtonParams", 0.1f);
            }
        }
    }

    /// <summary>
    /// Controller entry point that moves focus to the top-group button registered under the name
    /// "ShowWeaponLlevelUp", or to no button if it is not found. It then opens the level-up panel
    /// for weapon A or B based on m_SelectEquipType.
    /// </summary>
    public void ShowWeaponLlevelUp()
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            int tempPos = JoystickCtrl.Active.GetPosition("ShowWeaponLlevelUp", null, JoystickCtrl.Active.topBG);
            if (tempPos > -1)
            {
                JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.topBG[tempPos];
            }
            else
            {
                JoystickCtrl.Active.curButton = null;
            }
            JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.TopGroup;
        }
        if (m_SelectEquipType == SelectEquipType.Weapon_A)
        {
            ShowWeaponALevelUp();
        }
        else
        {
            ShowWeaponBLevelUp();
        }
    }

    /// <summary>
    /// Saves the current controller focus into the prev fields, which HideEquipFacilities and
    /// ShowBuyResult later restore. It then adds the panel's more-coins and level-up buttons, if
    /// active, to the menu group and focuses the first one. If neither is active, focus is cleared.
    /// </summary>
    void InitWeaponUpgradeMenuButtonParams()
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.prevButton = JoystickCtrl.Active.curButton;
            JoystickCtrl.Active.prevButtonGroup = JoystickCtrl.Active.curButtonGroup;
            JoystickCtrl.Active.prevWindowState = JoystickCtrl.Active.curWindowState;
            GameObject moreCoinButton = m_SimpleLevelUpSubmenu.transform.FindChild("ButtonMoreCoins").gameObject;
            GameObject levelUpButton = m_SimpleLevelUpSubmenu.transform.FindChild("ButtonLevelUp").gameObject;

            if (moreCoinButton && moreCoinButton.activeInHierarchy)
            {
                // AddToButtonGroup binds each button to a method name, "TapBank" or
                // "PorcessUpgrade", so those names must match methods that exist.
                JoystickCtrl.Active.AddToButtonGroup(moreCoinButton, "TapBank", null, JoystickCtrl.Active.menuBG);
            }
            if (levelUpButton && levelUpButton.activeInHierarchy)
            {
                JoystickCtrl.Active.AddToButtonGroup(levelUpButton, "PorcessUpgrade", null, JoystickCtrl.Active.menuBG);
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
            JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.WeaponUpgrade;
            JoystickCtrl.Active.ShowArrow();
        }
    }

    public void ShowWeaponALevelUp()
    {
        ShowWeaponLevelUp(global::Global.WeaponType.Weapon_1);
    }

    public void ShowWeaponBLevelUp()
    {
        ShowWeaponLevelUp(global::Global.WeaponType.Weapon_2);
    }

    /// <summary>
    /// Runs whichever upgrade ShowWeaponLevelUp last selected, then redraws the shop text whether
    /// or not the purchase went through.
    /// </summary>
    public void PorcessUpgrade()
    {
        switch (m_curSelectUpgradeType)
        {
            case UpgradeType.CHARACTER_LEVEL:
                procesCharacterLevelUp();
                break;
            case UpgradeType.WEAPONA:
                processWeaponLevelUp(global::Global.WeaponType.Weapon_1);
                break;
            case UpgradeType.WEAPONB:
                processWeaponLevelUp(global::Global.WeaponType.Weapon_2);
                break;
        }
        UpdateText();
    }

    /// <summary>
    /// Buys the next level of a weapon with gold. It reads the level again at purchase time instead
    /// of trusting the panel, and does nothing when either level has no data or the player cannot
    /// pay. The level rises only when SubGold reports success, so a failed deduction leaves the
    /// level unchanged. The spend is then logged to Flurry with the cost as a string.
    /// </summary>
    public void processWeaponLevelUp(Global.WeaponType weaponType)
    {
        int weaponCurrentLv = DataCache.CurrentPlayerInfo.GetWeaponLevel(SelectCharacterType, weaponType);
        int weaponNextLvl = weaponCurrentLv+1;
        WeaponData weaponCurrData = DataTables.GetWeaponData(SelectCharacterType, weaponType, weaponCurrentLv);
        WeaponData weaponNextData = DataTables.GetWeaponData(SelectCharacterType, weaponType, weaponNextLvl);
        if (weaponCurrData != null && weaponNextData != null)
        {
            if (DataCache.CurrentPlayerInfo.GetRealGold() >= weaponNextData.m_cost)
            {
                if (DataCache.CurrentPlayerInfo.SubGold(weaponNextData.m_cost))
                {
                    DataCache.CurrentPlayerInfo.LevelUpWeaponLevel(SelectCharacterType, weaponType);
                    HideSimpleLevelUpMenu();
                    UpdateText();
                    FlurryManager.LogEventWithPara("SpendCoins", "" + weaponNextData.m_cost, "WeaponLevelUp");
                }
            }
        }
    }

    /// <summary>
    /// Builds one scroll-list row: a new container with list-item and screen-placement components,
    /// filled with up to maxNum copies of resObj. leavingNum is a shared countdown passed by ref,
    /// so the rows together never create more items than it first held. For example, 3 items left
    /// with maxNum 1 gives one item per call, over three calls.
    /// </summary>
    void CreateItemObjectComponent(ref GameObject ItemContainer, ref List<GameObject> list, GameObject resObj, ref int leavingNum, int maxNum)
    {
        if (resObj == null)
        {
            Debug.LogError("GetItemObject:resObj == null");
            return;
        }
        ItemContainer = new GameObject("ItemContailner");
        ItemContainer.AddComponent("UIListItemContainer");
        ItemContainer.AddComponent("EZScreenPlacement");
        ItemContainer.GetComponent<EZScreenPlacement>().relativeTo.horizontal = EZScreenPlacement.HORIZONTAL_ALIGN.NONE;
        ItemContainer.GetComponent<EZScreenPlacement>().relativeTo.vertical = EZScreenPlacement.VERTICAL_ALIGN.NONE;
        UIListItemContainer container = ItemContainer.GetComponent<UIListItemContainer>();
        // Edge values of 70 and -70 are set on the container's edge control.
        container.IsNeedControlEdge = true;
        container.ControlEdgeTopY = 70;
        container.ControlEdgeBottomY = -70;

        // The caller's list is replaced with a new one on every call, so it holds only this row's
        // items.
        list = new List<GameObject>();
        for (int i = 0; i < maxNum; ++i)
        {
            if (leavingNum <= 0)
            {
                break;
            }

            GameObject itemObject = (GameObject)Instantiate(resObj);

            // A copy without EZScreenPlacement is neither parented to the container nor added to
            // the list, and it does not reduce leavingNum.
            if (itemObject)
            {
                EZScreenPlacement EZScreen = itemObject.GetComponent<EZScreenPlacement>();
                if (EZScreen)
                {
                    itemObject.transform.parent = ItemContainer.transform;
                    EZScreen.relativeObject = ItemContainer.transform;
                    EZScreen.relativeTo.horizontal = EZScreenPlacement.HORIZONTAL_ALIGN.OBJECT;
                    EZScreen.relativeTo.vertical = EZScreenPlacement.VERTICAL_ALIGN.OBJECT;

                    list.Add(itemObject);
                    leavingNum--;
                }
            }

        }
    }

    /// <summary>
    /// Fills one preview row for a component: its icon is copied from the shared icon sheet, the
    /// button carries the component name, and a level label is set. It returns true only when this
    /// component is the one named in m_curPreviewComponentName. If the prefab or its EquipComponent
    /// is missing, the row is left untouched and the result is false.
    /// </summary>
    bool UpdateComponentPreviewButton(string componentName, GameObject go)
    {
        bool result = false;
        GameObject componentObject = Actor.GetComponentPerfabObject(componentName);
        if (componentObject)
        {
            EquipComponent component = componentObject.GetComponent<EquipComponent>();
            if (component)
            {
                int lv = DataCache.CurrentPlayerInfo.GetComponentLevel((int)component.m_componentType, (int)SelectCharacterType);
                ComponentData data = DataTables.GetComponentData((int)component.m_componentType, lv);
                PackedSprite ps_componentIcon = go.transform.FindChild("Icon").GetComponent<PackedSprite>();
                // The icon sheet is looked up by the component's UI_NAME, so each component needs
                // a matching child in the Icon_Components prefab.
                PackedSprite ps_collectIcon = m_componentCollectPreview.transform.FindChild(component.UI_NAME).GetComponent<PackedSprite>();
                ps_componentIcon.SetUVs(ps_collectIcon.GetUVs());
                UIButton uiButton = go.transform.FindChild("Button").GetComponent<UIButton>();
                uiButton.ButtonStrParam = componentName;

                PackedSprite ps_checkMark = go.transform.FindChild("BG/CheckMark").GetComponent<PackedSprite>();
                PackedSprite ps_equippedMark = go.transform.FindChild("BG/EquippedBG").GetComponent<PackedSprite>();
                // The check and equipped marks are hidden here for every row; other code decides
                // which row to mark.
                ps_checkMark.SetHideForScroll(true);
                ps_equippedMark.SetHideForScroll(true);

                //Judge whether the item is the one being previewed
                if (!string.IsNullOrEmpty(m_curPreviewComponentName) && componentName.Equals(m_curPreviewComponentName))
                {
                    result = true;
                }

                SpriteText ss = go.transform.FindChild("LevelText").GetComponent<SpriteText>();
                ss.Text = DataTables.GetTextDataByID(46, LanguageType) + data.m_level;
            }
        }
        return result;
    }

    /// <summary>
    /// Rebuilds the component scroll list for the selected character, keeping only names that match
    /// the current tab and equip slot. It creates one row per component and scrolls to the first
    /// row that is not the previewed component.
    /// </summary>
    void InitComponentPreview()
    {
        // The icon sheet is loaded and created once, kept inactive, and reused on later calls only
        // as a UV source.
        if (m_componentCollectPreview == null)
        {
            GameObject perfabCollectItem = Resources.Load("UI/SHOP/Icon_Components") as GameObject;
            m_componentCollectPreview = (GameObject)Instantiate(perfabCollectItem);
            m_componentCollectPreview.SetActiveRecursively(false);
        }

        m_componentScroll = m_componentPreviewSubmenu.transform.FindChild("ScrollList").GetComponent<UIScrollList>();

        List<string> componentNameList = DataCache.m_stringComponent[(int)SelectCharacterType];
        List<string> componentNameListFiltered = new List<string>();
        componentNameListFiltered.Clear();

        // Filters by substring: "_A" or "B_" on the weapon tab, and "hat", "upper" or "pants" on
        // the outfits tab. Any other tab or slot combination leaves the list empty.
        if (m_curTap == UIShop.TapState.WEAPON)
        {
            for (int i = 0; i < componentNameList.Count; ++i)
            {
                switch (m_SelectEquipType)
                {
                    case SelectEquipType.Weapon_A:
                        if (componentNameList[i].Contains("_A"))
                        {
                            componentNameListFiltered.Add(componentNameList[i]);
                        }
                        break;
                    case SelectEquipType.Weapon_B:
                        if (componentNameList[i].Contains("B_"))
                        {
                            componentNameListFiltered.Add(componentNameList[i]);
                        }
                        break;
                }
            }
        }
        else if (m_curTap == UIShop.TapState.OUTFITS)
        {
            for (int i = 0; i < componentNameList.Count; ++i)
            {
                switch (m_SelectEquipType)
                {
                    case SelectEquipType.Outfits_Hat:
                        if (componentNameList[i].Contains("hat"))
                        {
                            componentNameListFiltered.Add(componentNameList[i]);
                        }
                        break;
                    case SelectEquipType.Outfits_Torso:
                        if (componentNameList[i].Contains("upper"))
                        {
                            componentNameListFiltered.Add(componentNameList[i]);
                        }
                        break;
                    case SelectEquipType.Outfits_Pants:
                        if (componentNameList[i].Contains("pants"))
                        {
                            componentNameListFiltered.Add(componentNameList[i]);
                        }
                        break;
                }
            }
        }

        GameObject perfab = Resources.Load("UI/SHOP/Item_ComponentPreview") as GameObject;
        bool isHasMarkCurrConpon = false;
        int blockAvoidScrollPos = 0;
        bool blockFlag1 = false;
        int totalItemCount = componentNameListFiltered.Count;
        GameObject itemContainer = null;
        List<GameObject> itemList = null;

        // With one column, the row count equals the item count; the remainder check would round up
        // if the column count were raised.
        int MAX_LIST_COL = 1;
        int MAX_LIST_ROW = componentNameListFiltered.Count / MAX_LIST_COL;
        if (componentNameListFiltered.Count % MAX_LIST_COL != 0)
        {
            MAX_LIST_ROW++;
        }
        int count = 0;
        for (int i = 0; i < MAX_LIST_ROW; ++i)
        {
            CreateItemObjectComponent(ref itemContainer, ref itemList, perfab, ref totalItemCount, MAX_LIST_COL);

            for (int j = 0; j < itemList.Count; ++j)
            {
                isHasMarkCurrConpon = UpdateComponentPreviewButton(componentNameListFiltered[count], itemList[j]);
                // blockFlag1 makes the first non-matching row win. For example, if the previewed
                // component is in row 0, the list scrolls to row 1; if every row matches, it stays
                // at row 0.
                if (!isHasMarkCurrConpon && !blockFlag1)
                {
                    blockFlag1 = true;
                    blockAvoidScrollPos = i;
                }
                count++;
            }
            m_componentScroll.AddItem(itemContainer);
        }
        m_componentScroll.ScrollToItem(blockAvoidScrollPos, 0.0f);
        m_componentScroll.PositionItems();
    }

    /// <summary>
    /// Replaces the weapon or outfit preview with the component list. It finds the component
    /// already fitted to the previewed weapon or outfit and marks it as equipped. It then selects
    /// the first other component of the same slot, keeping the equipped one, or an empty name, when
    /// no other exists. Finally it sets m_subMenuStatus to COMPONENT_EQUIP.
    /// </summary>
    public void ShowComponentPreview()
    {
        if (m_curTap == UIShop.TapState.WEAPON)
        {
            HideWeaponPreview();
        }
        else if (m_curTap == UIShop.TapState.OUTFITS)
        {
            HideOutfitesSubmenu();
        }

        PlayShowSubMenuAnimation(m_componentPreviewSubmenu);
        m_componentPreviewSubmenu.SetActiveRecursively(true);
        // Activation comes before InitComponentPreview, so the rows are built into a live submenu.
        InitComponentPreview();

        string currComponentName = string.Empty;
        if (m_curTap == UIShop.TapState.WEAPON)
        {
            currComponentName = DataCache.CurrentPlayerInfo.GetWeaponComponentName(SelectCharacterType, m_curPreviewWeaponName);
        }
        else if (m_curTap == UIShop.TapState.OUTFITS)
        {
            // Outfit components are looked up by the armor category derived from the previewed
            // outfit's name.
            Armor.Category category = GetArmorCategoryByName(m_curPreviewOutfitsName);
            currComponentName = DataCache.CurrentPlayerInfo.GetArmorComponentName(SelectCharacterType, category, m_curPreviewOutfitsName);
        }

        bool isHasEquippedComponent = false;
        if (!string.IsNullOrEmpty(currComponentName))
        {
            isHasEquippedComponent = true;
            // Only an equipped component has its background changed with these flag values; the
            // chosen component below gets the opposite pair.
            ChangeComponentPreviewBG(currComponentName, false, true);
        }

        // Uses the same substring rules as InitComponentPreview, but also leaves out the equipped
        // component. For example, names [A1, A2] with A1 equipped give [A2], so A2 becomes the
        // selection.
        List<string> componentNameList = DataCache.m_stringComponent[(int)SelectCharacterType];
        List<string> componentNameListFiltered = new List<string>();
        componentNameListFiltered.Clear();
        if (m_curTap == UIShop.TapState.WEAPON)
        {
            for (int i = 0; i < componentNameList.Count; ++i)
            {
                switch (m_SelectEquipType)
                {
                    case SelectEquipType.Weapon_A:
                        if (componentNameList[i].Contains("_A"))
                        {
                            if (isHasEquippedComponent)
                            {
                                if (!componentNameList[i].Equals(currComponentName))
                                {
                                    componentNameListFiltered.Add(componentNameList[i]);
                                }
                            }   
                            else
                            {
                                componentNameListFiltered.Add(componentNameList[i]);
                            }
                        }
                        break;
                    case SelectEquipType.Weapon_B:
                        if (componentNameList[i].Contains("B_"))
                        {
                            if (isHasEquippedComponent)
                            {
                                if (!componentNameList[i].Equals(currComponentName))
                                {
                                    componentNameListFiltered.Add(componentNameList[i]);
                                }
                            }
                            else
                            {
                                componentNameListFiltered.Add(componentNameList[i]);
                            }
                        }
                        break;
                }
            }
        }
        else if (m_curTap == UIShop.TapState.OUTFITS)
        {
            for (int i = 0; i < componentNameList.Count; ++i)
            {
                switch (m_SelectEquipType)
                {
                    case SelectEquipType.Outfits_Hat:
                        if (componentNameList[i].Contains("hat"))
                        {
                            if (isHasEquippedComponent)
                            {
                                if (!componentNameList[i].Equals(currComponentName))
                                {
                                    componentNameListFiltered.Add(componentNameList[i]);
                                }
                            }
                            else
                            {
                                componentNameListFiltered.Add(componentNameList[i]);
                            }
                        }
                        break;
                    case SelectEquipType.Outfits_Torso:
                        if (componentNameList[i].Contains("upper"))
                        {
                            if (isHasEquippedComponent)
                            {
                                if (!componentNameList[i].Equals(currComponentName))
                                {
                                    componentNameListFiltered.Add(componentNameList[i]);
                                }
                            }
                            else
                            {
                                componentNameListFiltered.Add(componentNameList[i]);
                            }
                        }
                        break;
                    case SelectEquipType.Outfits_Pants:
                        if (componentNameList[i].Contains("pants"))
                        {
                            if (isHasEquippedComponent)
                            {
                                if (!componentNameList[i].Equals(currComponentName))
                                {
                                    componentNameListFiltered.Add(componentNameList[i]);
                                }
                            }
                            else
                            {
                                componentNameListFiltered.Add(componentNameList[i]);
                            }
                        }
                        break;
                }
            }
        }

        if (componentNameListFiltered.Count > 0)
        {
            currComponentName = componentNameListFiltered[0];
        }

        // Runs even when the name is empty, which happens when the slot has no matching components
        // and nothing is equipped.
        ChooseComponent(currComponentName);
        ChangeComponentPreviewBG(currComponentName, true, false);
        m_subMenuStatus = SubMenuStatus.COMPONENT_EQUIP;
    }
}
