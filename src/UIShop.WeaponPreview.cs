/*
 * Runs the shop's weapon preview submenu and keeps the shop lists in step with purchases and
 * equips. ShowWeaponPreview reads the player data and the weapon prefab to set the price, the
 * currency icon, the buy or bank buttons, the lock texts, the component button and the two attack
 * figures. It also puts the weapon on both the shown character and its copy and turns on the view
 * camera. For the gamepad, InitWeaponPreviewMenuButtonParams runs shortly after opening and saves
 * the old focus into the prev fields, and the two hide methods restore it from them. BuyWeapon
 * charges by the same price rule the preview shows, marks the weapon Equipped, then closes the
 * preview and refreshes the list and texts.
 */
using UnityEngine;

public partial class UIShop : MonoBehaviour
{
    // ----- hide component preview 
    void HideComponentPreview()
    {
        // The hide animation plays only for an active submenu, but the cleanup below always runs,
        // so calling this on a closed submenu still resets the name and the status.
        if (m_componentPreviewSubmenu.active)
        {
            PlayHideSubMenuAnimation(m_componentPreviewSubmenu);
        }

        DelComponentPreview();
        m_curPreviewComponentName = string.Empty;
        m_subMenuStatus = SubMenuStatus.NONE;

        // Empties the menu button group, then hands gamepad focus, group and window state back
        // from the prev fields, so the arrow returns to where it was before the submenu took
        // focus.
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);
            JoystickCtrl.Active.curButton = JoystickCtrl.Active.prevButton;
            JoystickCtrl.Active.curButtonGroup = JoystickCtrl.Active.prevButtonGroup;
            JoystickCtrl.Active.curWindowState = JoystickCtrl.Active.prevWindowState;
            JoystickCtrl.Active.ShowArrow();
        }
    }    

    public void ShowWeaponPreview(string WeaponName)
    {
        // Read first because the Equipped or Prepared check further down decides whether buy
        // controls or the component button are shown.
        PlayerInfo.EquipmentStatus status = DataCache.CurrentPlayerInfo.GetEquipStatus(WeaponName);

        PlayShowSubMenuAnimation(m_weaponPrevieSubmenu);

        FlurryManager.LogEventWithPara("PreviewWeapon",WeaponName,"WeaButtonMoreRocksponName");

        m_curPreviewWeaponName = WeaponName;
        m_weaponPrevieSubmenu.SetActiveRecursively(true);

        SimpleSprite simpleSprite = m_weaponPrevieSubmenu.transform.FindChild("ViewScreen").GetComponent<SimpleSprite>();
        PackedSprite packedSprite = m_weaponPrevieSubmenu.transform.FindChild("BG").GetComponent<PackedSprite>();

        SpriteText perieviewTips = m_weaponPrevieSubmenu.transform.FindChild("PerviewText").GetComponent<SpriteText>();
        perieviewTips.Text = DataTables.GetTextDataByID(16, LanguageType);

        // Target view size is the BG width minus 20 and 52% of the BG height, both truncated to
        // int; for example a 300x200 BG gives 280x104, and any mismatch with the view sprite
        // triggers TruncateTopAndButton(0.9f).
        int viewWidth = (int)(packedSprite.width - 20.0f);
        int viewHeight = (int)(packedSprite.height * 0.52f);

        if ((simpleSprite.width != viewWidth) || (simpleSprite.height != viewHeight))
        {
            simpleSprite.TruncateTopAndButton(0.9f);
        }

        GameObject butBuyCoin = m_weaponPrevieSubmenu.transform.FindChild("ButtonMoreCoins").gameObject;
        GameObject butBuyRock = m_weaponPrevieSubmenu.transform.FindChild("ButtonMoreRocks").gameObject;   
        GameObject butShowComponent = m_weaponPrevieSubmenu.transform.FindChild("ButtonComponent").gameObject;
        GameObject componentTips = m_weaponPrevieSubmenu.transform.FindChild("ComponentIcon").gameObject;
        // Component button and icon start hidden and only the owned-weapon branch below turns them
        // back on.
        butShowComponent.SetActiveRecursively(false);
        componentTips.SetActiveRecursively(false);
        
        GameObject moneyObj = m_weaponPrevieSubmenu.transform.FindChild("Money").gameObject;
        UIButton butBuy = m_weaponPrevieSubmenu.transform.FindChild("ButtonBuy").GetComponent<UIButton>();
        PackedSprite coinSprite = m_weaponPrevieSubmenu.transform.FindChild("Money/MoneyIcon").GetComponent<PackedSprite>();
        PackedSprite rockSprite = m_weaponPrevieSubmenu.transform.FindChild("Money/HardMoneyIcon").GetComponent<PackedSprite>();
        SpriteText moneyText = m_weaponPrevieSubmenu.transform.FindChild("Money/MoneyNumText").GetComponent<SpriteText>();       

        // Weapon preview eqipted text
        SpriteText equipedText = m_weaponPrevieSubmenu.transform.FindChild("EquipedText").GetComponent<SpriteText>();
        equipedText.Text = DataTables.GetTextDataByID(14, LanguageType);

        GameObject recoder = m_weaponPrevieSubmenu.transform.FindChild("Recoder").gameObject;

        SpriteText weaponName = m_weaponPrevieSubmenu.transform.FindChild("WeaponName").GetComponent<SpriteText>();

        Equipment equipment = Actor.GetEquipPerfabObject(WeaponName, Actor.EquipEnum.Weapon, SelectCharacterType).GetComponent<Equipment>();
        weaponName.Text = DataTables.GetTextDataByID(equipment.m_nameTextId, LanguageType);
        // isWavelock ends up true when the unlock level is at or below the current wave, meaning
        // the weapon is available; for example unlock level 5 at wave 3 leaves it false, and the
        // lock texts below show the level 5.
        int curWave = DataCache.CurrentPlayerInfo.GetWaveLevel((int)UICharacterSelect.SelectCharacterType);
        bool isWavelock = false;
        if (equipment.m_unlockLevel <= curWave) isWavelock = true;

        bool canBuy = false;
        bool isHardCoin = false;
        bool isHalfPrice = DataCache.CurrentPlayerInfo.IsInHalfPriceTime(UICharacterSelect.SelectCharacterType,
                                            Actor.EquipEnum.Weapon,WeaponName);
        int price = 0;
        // Hard currency wins when both prices are set. Half price uses integer division, so 25
        // becomes 12. If neither price is above zero, the price text is not rewritten, canBuy
        // stays false and the coin bank button is shown.
        if (equipment.GetHardCurrency() > 0)
        {
            price = equipment.GetHardCurrency();
            if (isHalfPrice) price = price / 2;

            moneyText.Text = price.ToString();
            coinSprite.Hide(true);
            rockSprite.Hide(false);
            isHardCoin = true;
            if (DataCache.CurrentPlayerInfo.GetRealSilicon() >= price) canBuy = true;
        }
        else if (equipment.GetSoftCurrency() > 0)
        {
            isHardCoin = false;
            price = equipment.GetSoftCurrency();
            if (isHalfPrice) price = price / 2;

            moneyText.Text = price.ToString();
            coinSprite.Hide(false);
            rockSprite.Hide(true);
            if (DataCache.CurrentPlayerInfo.GetRealGold() >= price) canBuy = true;
        }

        // Both icons are shifted left by half the text's scaled screen width; text 60 wide at
        // scale 1 puts them at -30.
        int moneyTextWidth =(int)( moneyText.TotalScreenWidth* moneyText.transform.localScale.x);
        rockSprite.GetComponent<EZScreenPlacement>().PositionOnScreen(-moneyTextWidth/2, 0, 0);
        coinSprite.GetComponent<EZScreenPlacement>().PositionOnScreen(-moneyTextWidth / 2, 0, 0);

        // When affordable, only Buy shows and the price is white and static. Otherwise Buy hides,
        // the bank button for the short currency shows, and the price blinks red.
        if (canBuy == true)
        {           
            butBuy.gameObject.SetActiveRecursively(true);

            butBuyCoin.SetActiveRecursively(false);
            butBuyRock.SetActiveRecursively(false);

            moneyText.SetColor(MenuColorWhite);
            moneyText.gameObject.animation.Play(Global.Animation_Static, PlayMode.StopAll);
        }
        else
        {           
            butBuy.gameObject.SetActiveRecursively(false);
            if (isHardCoin == true)
            {               
                butBuyCoin.SetActiveRecursively(false);
                butBuyRock.SetActiveRecursively(true);
            }
            else
            {              
                butBuyCoin.SetActiveRecursively(true);
                butBuyRock.SetActiveRecursively(false);
            }

            moneyText.SetColor(MenuColorRed);
            moneyText.gameObject.animation.Play(Global.Animation_Blink, PlayMode.StopAll);
        }

        // Owned weapons, Equipped or Prepared, hide every purchase control and the price and show
        // the component button instead. equipedText is hidden in both branches.
        if (status == PlayerInfo.EquipmentStatus.Equipped || status == PlayerInfo.EquipmentStatus.Prepared)
        {          
            equipedText.gameObject.SetActiveRecursively(false);
            butBuy.gameObject.SetActiveRecursively(false);
            butBuyCoin.SetActiveRecursively(false);
            butBuyRock.SetActiveRecursively(false);
            moneyObj.SetActiveRecursively(false);

            butShowComponent.SetActiveRecursively(true);
            componentTips.SetActiveRecursively(false);
            SpriteText butShowCompoText = butShowComponent.transform.FindChild("UpgradeText").GetComponent<SpriteText>();            

            m_curPreviewComponentName = DataCache.CurrentPlayerInfo.GetWeaponComponentName(SelectCharacterType, WeaponName);

            if (!string.IsNullOrEmpty(m_curPreviewComponentName))
            {
                // Chinese texts join the two table entries directly, while other languages put a
                // space between them.
                if (LanguageType == TextDataEnum.CHINESE || LanguageType == TextDataEnum.CHINESETRA)
                {
                    butShowCompoText.Text = DataTables.GetTextDataByID(612, LanguageType) + DataTables.GetTextDataByID(567, LanguageType);
                }
                else
                {
                    butShowCompoText.Text = DataTables.GetTextDataByID(612, LanguageType) + " " + DataTables.GetTextDataByID(567, LanguageType);
                }

                GameObject componentObj = Actor.GetComponentPerfabObject(m_curPreviewComponentName);
                if (componentObj)
                {
                    EquipComponent eComponent = componentObj.GetComponent<EquipComponent>();
                    if (eComponent)
                    {
                        // Spawns the component icon atlas only to copy the UVs of the child named
                        // by UI_NAME onto ComponentIcon. The instance is kept in
                        // m_componentCollectPreview and destroyed by HideWeaponPreview.
                        GameObject collectPrefab = Resources.Load("UI/SHOP/Icon_Components") as GameObject;
                        m_componentCollectPreview = (GameObject)Instantiate(collectPrefab);

                        PackedSprite uiComponent = m_componentCollectPreview.transform.FindChild(eComponent.UI_NAME).GetComponent<PackedSprite>();
                        PackedSprite weaponComponent = m_weaponPrevieSubmenu.transform.FindChild("ComponentIcon").GetComponent<PackedSprite>();
                        weaponComponent.SetUVs(uiComponent.GetUVs());
                        componentTips.SetActiveRecursively(true);
                    }
                }
            }
            else
            {
                if (LanguageType == TextDataEnum.CHINESE || LanguageType == TextDataEnum.CHINESETRA)
                {
                    butShowCompoText.Text = DataTables.GetTextDataByID(568, LanguageType) + DataTables.GetTextDataByID(567, LanguageType);
                }
                else
                {
                    butShowCompoText.Text = DataTables.GetTextDataByID(568, LanguageType) + " " + DataTables.GetTextDataByID(567, LanguageType);
                }
            }
        }
        else
        {
            equipedText.gameObject.SetActiveRecursively(false);
        }

        // Both the copy and the shown character take the weapon without the true flag that
        // EquipWeapon passes. HideWeaponPreview later puts the shown character's equipped weapon
        // back.
        m_selectCharacterCopy.GetComponent<Actor>().ChangeEquip(WeaponName, Actor.EquipEnum.Weapon, false);
        m_selectCharacter.GetComponent<Actor>().ChangeEquip(WeaponName, Actor.EquipEnum.Weapon, false);

        int curVisibleAtk = 0;
        int recoderCurAtk = 0;
        // Weapon levels pick table rows whose m_atkPow is added to both figures. curVisibleAtk
        // starts from GetCharacterWeaponAtk for the slot, and recoderCurAtk starts from the
        // previewed prefab's m_attackPower.
        int wepa1atk = DataCache.CurrentPlayerInfo.GetWeaponLevel(SelectCharacterType, Global.WeaponType.Weapon_1);
        int wepa2atk = DataCache.CurrentPlayerInfo.GetWeaponLevel(SelectCharacterType, Global.WeaponType.Weapon_2);
        int preWepa1Atk = (int)(DataTables.GetWeaponData(SelectCharacterType, Global.WeaponType.Weapon_1, wepa1atk).m_atkPow);
        int preWepa2Atk = (int)(DataTables.GetWeaponData(SelectCharacterType, Global.WeaponType.Weapon_2, wepa2atk).m_atkPow);

        recoderCurAtk = (int)(equipment.m_attackPower);

        // weapon1 and weapon2
        if (WeaponName.Contains("_A_"))
        {
            // A name containing "_A_" selects Weapon_1 and anything else selects Weapon_2. The
            // chosen slot is kept in m_weaponPrevieType so HideWeaponPreview can restore that
            // slot.
            curVisibleAtk = GetCharacterWeaponAtk(Global.WeaponType.Weapon_1);
            curVisibleAtk += preWepa1Atk;
            recoderCurAtk += preWepa1Atk;
            m_weaponPrevieType = Global.WeaponType.Weapon_1;
        }
        else
        {
            curVisibleAtk = GetCharacterWeaponAtk(Global.WeaponType.Weapon_2);
            curVisibleAtk += preWepa2Atk;
            recoderCurAtk += preWepa2Atk;
            m_weaponPrevieType = Global.WeaponType.Weapon_2;
        }

        // increase weapon's attack with weapon's component
        string curWeaponName = DataCache.CurrentPlayerInfo.GetCurrentWeapon(SelectCharacterType);
        // The component bonus comes from the character's current weapon, not the previewed one,
        // and is added only to the visible figure.
        string componentName = DataCache.CurrentPlayerInfo.GetWeaponComponentName(SelectCharacterType, curWeaponName);
        if (!string.IsNullOrEmpty(componentName))
        {
            GameObject componentObj = Actor.GetComponentPerfabObject(componentName);
            if (componentObj)
            {
                EquipComponent eComponent = componentObj.GetComponent<EquipComponent>();

                if (eComponent)
                {
                    int compoLvl=DataCache.CurrentPlayerInfo.GetComponentLevel((int)eComponent.m_componentType,(int)SelectCharacterType);
                    ComponentData data=DataTables.GetComponentData((int)eComponent.m_componentType,compoLvl);
                    // Percent is applied before the flat value: 100 attack with 20% gives 120, and
                    // a flat 15 then gives 135. Each step runs only when its value is above zero.
                    if (data.m_atkPercent > 0.0f)
                    {
                        curVisibleAtk = (int)(curVisibleAtk * (data.m_atkPercent + 100.0f) / 100.0f);
                    }
                    if (data.m_atkValue>0.0f)
                    {
                        curVisibleAtk += (int)data.m_atkValue;
                    }

                    // equipped weapon
                    if (status == PlayerInfo.EquipmentStatus.Equipped || status == PlayerInfo.EquipmentStatus.Prepared)
                    {                      
                        recoderCurAtk = curVisibleAtk;
                    }
                }
            }
        }

        // Passes the text entry label, the visible and previewed attack, false, and the caller's
        // name.
        processRecodeShow(recoder, DataTables.GetTextDataByID(245, LanguageType), curVisibleAtk, recoderCurAtk, false, "ShowWeaponPreview");

        // The copy's AI is enabled and m_isNeedAttack set so the copy attacks inside the view
        // screen. HideWeaponPreview undoes these and the camera.
        m_selectCharacterCopy.GetComponent<Actor>().PreviewAttackCoolDown();
        m_selectCharacterCopy.GetComponent<BaseCharacterAi>().enabled = true;
        m_isNeedAttack = true;
        m_ViewScrennCamara.enabled = true;

        SpriteText LockedText = m_weaponPrevieSubmenu.transform.FindChild("Text_Locked").GetComponent<SpriteText>();
        SpriteText WaveText = m_weaponPrevieSubmenu.transform.FindChild("Text_Wave").GetComponent<SpriteText>();

        // The wave lock hides all purchase buttons even if the affordability step showed one.
        if (!isWavelock)
        {
            LockedText.Text = DataTables.GetTextDataByID(43, LanguageType);
            WaveText.Text = DataTables.GetTextDataByID(42, LanguageType) + " " + equipment.m_unlockLevel;
            LockedText.Hide(false);
            WaveText.Hide(false);
            butBuy.gameObject.SetActiveRecursively(false);
            butBuyCoin.SetActiveRecursively(false);
            butBuyRock.SetActiveRecursively(false);
        }
        else
        {
            LockedText.Hide(true);
            WaveText.Hide(true);
        }

        SpriteText DesText = m_weaponPrevieSubmenu.transform.FindChild("Text_Description").GetComponent<SpriteText>();

        // Checked after the wave lock, so either lock can hide the buttons. When GetBlueprintLock
        // returns false, the description text shows in place of any buy controls.
        bool isBlueprintLock = DataCache.CurrentPlayerInfo.GetBlueprintLock(SelectCharacterType,Actor.EquipEnum.Weapon,WeaponName);
        if (!isBlueprintLock)
        {       
            DesText.Text = GetDescriptionTextId(WeaponName,Actor.EquipEnum.Weapon);
            DesText.Hide(false);
            butBuy.gameObject.SetActiveRecursively(false);
            butBuyCoin.SetActiveRecursively(false);
            butBuyRock.SetActiveRecursively(false);
        }
        else
        {
            DesText.Hide(true);
        }

        // Set last, after every control is in its final state.
        m_subMenuStatus = SubMenuStatus.WEAPON_PREVIEW;

        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            // The string names the method invoked 0.1 seconds later, so a rename must update it.
            // The button states are read only when it runs.
            Invoke("InitWeaponPreviewMenuButtonParams", 0.1f);
        }
    }

    /// <summary>
    /// Builds the gamepad group from whichever preview buttons are active at that moment, so hidden
    /// buy or bank buttons never get focus.
    /// </summary>
    void InitWeaponPreviewMenuButtonParams()
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);

            // The current focus is saved before it is overwritten, and this is what
            // HideWeaponPreview restores. A second call without hiding would save the preview's
            // own state.
            JoystickCtrl.Active.prevButton = JoystickCtrl.Active.curButton;
            JoystickCtrl.Active.prevButtonGroup = JoystickCtrl.Active.curButtonGroup;
            JoystickCtrl.Active.prevWindowState = JoystickCtrl.Active.curWindowState;

            GameObject butBuyCoin = m_weaponPrevieSubmenu.transform.FindChild("ButtonMoreCoins").gameObject;
            GameObject butBuyRock = m_weaponPrevieSubmenu.transform.FindChild("ButtonMoreRocks").gameObject; 
            GameObject butBuy = m_weaponPrevieSubmenu.transform.FindChild("ButtonBuy").gameObject;
            GameObject butShowComponent = m_weaponPrevieSubmenu.transform.FindChild("ButtonComponent").gameObject;
            
            if (butBuyCoin && butBuyCoin.activeInHierarchy)
            {
                // The second argument names a handler; "BuyWeapon" and "ShowComponentPreview"
                // match methods of this class.
                JoystickCtrl.Active.AddToButtonGroup(butBuyCoin, "TapBank", null, JoystickCtrl.Active.menuBG);
            }

            if (butBuyRock && butBuyRock.activeInHierarchy)
            {
                JoystickCtrl.Active.AddToButtonGroup(butBuyRock, "TapBank", null, JoystickCtrl.Active.menuBG);
            }

            if (butBuy && butBuy.activeInHierarchy)
            {
                JoystickCtrl.Active.AddToButtonGroup(butBuy, "BuyWeapon", null, JoystickCtrl.Active.menuBG);
            }

            if (butShowComponent && butShowComponent.activeInHierarchy)
            {
                JoystickCtrl.Active.AddToButtonGroup(butShowComponent, "ShowComponentPreview", null, JoystickCtrl.Active.menuBG);
            }

            JoystickCtrl.Active.SetButtonSequence(JoystickCtrl.Active.menuBG);

            // The first button in the sequence gets focus. A locked, unowned weapon leaves the
            // group empty and focus null.
            if (JoystickCtrl.Active.menuBG.Count > 0)
            {
                JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.menuBG[0];
            }
            else
            {
                JoystickCtrl.Active.curButton = null;
            }

            JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.MenuGroup;
            JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.WeaponPreview;
            JoystickCtrl.Active.ShowArrow();
        }
    }

    void HideWeaponPreview()
    {
        // Does nothing at all for an inactive submenu, including the gamepad restore.
        if (m_weaponPrevieSubmenu.active == true)
        {
            m_isNeedAttack = false;
            if(m_selectCharacterCopy)
                m_selectCharacterCopy.GetComponent<BaseCharacterAi>().enabled = false;

            // Puts the shown character's equipped weapon back in the slot recorded by
            // ShowWeaponPreview. An empty or null name leaves the preview weapon on the character.
            string equippedName = GetCharacterDatacasheCurEquipName(Actor.EquipEnum.Weapon,m_weaponPrevieType);
            if (equippedName != null && equippedName != string.Empty)
                if(m_selectCharacterCopy)
                    m_selectCharacter.GetComponent<Actor>().ChangeEquip(equippedName, Actor.EquipEnum.Weapon, false);

            PlayHideSubMenuAnimation(m_weaponPrevieSubmenu);

            // Turned off together with the attack flag and AI so the copy stops being drawn and
            // attacking.
            m_ViewScrennCamara.enabled = false;

            Destroy(m_componentCollectPreview);

            m_subMenuStatus = SubMenuStatus.NONE;

            if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
            {
                JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);
                JoystickCtrl.Active.curButton = JoystickCtrl.Active.prevButton;
                JoystickCtrl.Active.curButtonGroup = JoystickCtrl.Active.prevButtonGroup;
                JoystickCtrl.Active.curWindowState = JoystickCtrl.Active.prevWindowState;
                JoystickCtrl.Active.ShowArrow();
            }
        }
    }

    /// <summary>
    /// Buys the weapon named by m_curPreviewWeaponName, so it relies on ShowWeaponPreview having
    /// set that name. It uses the same hard-before-soft and half-price rule as the preview, so the
    /// charge matches the shown price.
    /// </summary>
    void BuyWeapon()
    {
        GameObject weaponObj = Actor.GetEquipPerfabObject(m_curPreviewWeaponName, Actor.EquipEnum.Weapon, SelectCharacterType);
        if (weaponObj)
        {
            bool isHalfPrice = DataCache.CurrentPlayerInfo.IsInHalfPriceTime(SelectCharacterType,
                                            Actor.EquipEnum.Weapon, m_curPreviewWeaponName);
            Equipment equipment = weaponObj.GetComponent<Equipment>();
            if (equipment)
            {
                if (equipment.GetHardCurrency() > 0)
                {
                    int price = equipment.GetHardCurrency();
                    if (isHalfPrice) price = price / 2;

                    // SubSilicon gates the purchase. When it returns false the status and discount
                    // are unchanged, yet the preview still closes below.
                    if (DataCache.CurrentPlayerInfo.SubSilicon(price))
                    {
                        // Buying sets the weapon straight to Equipped. EndHalfPrice then ends the
                        // discount under the name TransToRealName gives for the prefab.
                        DataCache.CurrentPlayerInfo.SetWeaponStatus(SelectCharacterType, m_curPreviewWeaponName, PlayerInfo.EquipmentStatus.Equipped);

                        DataCache.CurrentPlayerInfo.EndHalfPrice(SelectCharacterType, DataCache.CurrentPlayerInfo.TransToRealName(SelectCharacterType,
                            Actor.EquipEnum.Weapon,equipment.name));

                        FlurryManager.LogEventWithPara("SpendGems", string.Empty + equipment.GetHardCurrency(), "BuyWeapon");
                        if(isHalfPrice)
                            FlurryManager.LogEventWithPara("BuyEquip",equipment.name, "50%:");
                        else
                            FlurryManager.LogEventWithPara("BuyEquip", equipment.name, "100%:");

                    }
                }
                else if (equipment.GetSoftCurrency() > 0)
                {
                    int price = equipment.GetSoftCurrency();
                    if (isHalfPrice) price = price / 2;

                    // Same flow as the hard currency branch, gated by SubGold.
                    if (DataCache.CurrentPlayerInfo.SubGold(price))
                    {
                        DataCache.CurrentPlayerInfo.SetWeaponStatus(SelectCharacterType, m_curPreviewWeaponName, PlayerInfo.EquipmentStatus.Equipped);

                        DataCache.CurrentPlayerInfo.EndHalfPrice(SelectCharacterType, DataCache.CurrentPlayerInfo.TransToRealName(SelectCharacterType,
                            Actor.EquipEnum.Weapon, equipment.name));

                        FlurryManager.LogEventWithPara("SpendCoins", string.Empty + equipment.GetSoftCurrency(), "BuyWeapon");
                        if (isHalfPrice)
                            FlurryManager.LogEventWithPara("BuyEquip", equipment.name,"50%:");
                        else
                            FlurryManager.LogEventWithPara("BuyEquip", equipment.name,"100%:");
                    }
                }
            }
            

            // Runs whether or not money was taken. Nothing runs when the prefab is not found.
            HideWeaponPreview();
            UpdateWeaponList();
            UpdateText();
        }
    }

    /// <summary>
    /// Each scroll item holds children whose Button's ButtonStrParam is a weapon name.
    /// UpdateEquipButton redraws each child from its prefab, and PositionItems then lays the list
    /// out again.
    /// </summary>
    void UpdateWeaponList()
    {
        for (int i = 0; i < m_weaponScroll.Count; i++)
        {
            GameObject item = m_weaponScroll.GetItem(i).gameObject;
            for (int j = 0; j < item.transform.GetChildCount(); j++)
            {
                GameObject child = item.transform.GetChild(j).gameObject;
                string weaponName = child.transform.FindChild("Button").GetComponent<UIButton>().ButtonStrParam;

                GameObject equipObj = Actor.GetEquipPerfabObject(weaponName, Actor.EquipEnum.Weapon, SelectCharacterType);
                if (equipObj)
                {
                    Equipment equipment = equipObj.GetComponent<Equipment>();
                    if (equipment)
                    {
                        PlayerInfo.EquipmentStatus status = DataCache.CurrentPlayerInfo.GetEquipStatus(weaponName);

                        UpdateEquipButton(child, equipment, weaponName, Actor.EquipEnum.Weapon, m_weaponCollect);
                    }
                }               
            }
        }

        m_weaponScroll.PositionItems();
    }
    
    /// <summary>
    /// An animation starts only when it is not already playing, so repeated calls do not restart
    /// the light or star effect.
    /// </summary>
    void PlayEquipAnimation(GameObject go)
    {
        if (go)
        {
            PackedSprite equipIcon = go.transform.FindChild("EquipIcon").GetComponent<PackedSprite>();
            PackedSprite ownEffect = go.transform.FindChild("OwnEffect").GetComponent<PackedSprite>();

            UnityEngine.Animation anim = equipIcon.GetComponent<UnityEngine.Animation>();
            if (anim && (anim.isPlaying == false))
            {
                anim.Play("Equip anim Light");
            }

            anim = ownEffect.GetComponent<UnityEngine.Animation>();
            if (anim && (anim.isPlaying == false))
            {
                anim.Play("Equip anim Star");
            }
        }
    }

    /// <summary>
    /// The equip type is derived once from equipName and used to load every outfit prefab in the
    /// list.
    /// </summary>
    void UpdateOutfitesList(string equipName)
    {
        UIScrollList outfitsScroll = m_outfitsScroll;
        Actor.EquipEnum equipEnum = GetEquipTypeWithName(equipName);
        for (int i = 0; i < outfitsScroll.Count; i++)
        {
            GameObject item = outfitsScroll.GetItem(i).gameObject;
            for (int j = 0; j < item.transform.GetChildCount(); j++)
            {
                GameObject child = item.transform.GetChild(j).gameObject;
                string outfitsName = child.transform.FindChild("Button").GetComponent<UIButton>().ButtonStrParam;

                GameObject equipObj = Actor.GetEquipPerfabObject(outfitsName, equipEnum, SelectCharacterType);
                if (equipObj)
                {
                    Equipment equipment = equipObj.GetComponent<Equipment>();
                    if (equipment)
                    {

                        PlayerInfo.EquipmentStatus status = DataCache.CurrentPlayerInfo.GetEquipStatus(outfitsName);

                        // Each child is redrawn by UpdateEquipButton against m_outfitsCollect, and
                        // PositionItems then lays the list out again.
                        UpdateEquipButton(child, equipment, outfitsName, Actor.EquipEnum.Pants, m_outfitsCollect);
                    }
                }
            }
        }

        outfitsScroll.PositionItems();
    }

    /// <summary>
    /// Null or empty names are ignored. While m_equipWeaponfitsTime is above zero the call is
    /// dropped, not queued, and a successful equip sets it to m_equipCoolDownTime.
    /// </summary>
    void EquipWeapon(string weaponName)
    {
        if (weaponName != null && weaponName != string.Empty)
        {
            if (m_equipWeaponfitsTime <= 0.0f)
            {
                m_selectCharacter.GetComponent<Actor>().ChangeEquip(weaponName, Actor.EquipEnum.Weapon, true);
                UpdateWeaponList();
                UpdateText();

                m_equipWeaponfitsTime = m_equipCoolDownTime;
            }            
        }
    }
}
