/*
 * Builds the shop's panels: a scrolling bank list of purchase entries, the character level-up and
 * switch panels, the left list of shop category buttons, the sub-menu masks and the character
 * preview. The bank list comes from the static UIShop.m_bankList array. NONE entries are skipped,
 * the rest are packed into containers of up to CountMaxContainItemNum items, and each created
 * button is written back into its array entry so UpdateNewPrice can refresh its price text later.
 * When JoystickCtrl.Active is turned on, several methods also register buttons in joystick button
 * groups, some after a one-second Invoke delay. DelBank tears the bank objects down, and
 * ChangeMapSelectAdd/Sub cycle m_MapSelectState.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class UIShop : MonoBehaviour
{
    /// <summary>
    /// Rebuilds the bank scroll list from UIShop.m_bankList, then sets up the bank sub-menu and, in
    /// joystick mode, the joystick focus on that list.
    /// </summary>
    private void InitBankPanel()
    {
        GameObject loadObj = Resources.Load("UI/SHOP/Icon_Bank") as GameObject;

        // The instantiated icon collection is hidden and used only as a source of sprite UVs,
        // looked up by each entry's m_iconName; DelBank destroys it.
        this.m_bankIconCollect = (GameObject)Instantiate( loadObj );
        this.m_bankIconCollect.SetActiveRecursively(false);

        m_curSelectBankButtonType = BankButtonType.NONE;

        // The list is cleared before containers are added so it starts empty.
        this.m_bankScroll = this.m_ShopPanel.transform.FindChild("ScrollList").GetComponent<UIScrollList>();
        this.m_bankScroll.ClearList(true);

        loadObj = Resources.Load("UI/SHOP/Item_Bank") as GameObject;

        // Counts only the entries that are not NONE, because only those get a button.
        int bankNumber = 0;
        for( int i = 0; i < UIShop.m_bankList.Length; ++i )
        {
            if( UIShop.m_bankList[i].m_type == BankButtonType.NONE ) continue;
            bankNumber++;
        }

        GameObject itemContainer = null;
        List<GameObject> itemList = null;

        int maxContainItemNum = CountMaxContainItemNum();

        // Rounds the container count up. For example, 7 entries with 3 per container gives 7 / 3 =
        // 2, remainder 1, so 3 containers.
        int containNumber = bankNumber / maxContainItemNum;
        if( bankNumber % maxContainItemNum != 0 ) containNumber++;

        int listIndex = 0;

        for( int i = 0; i < containNumber; ++i )
        {
            // CreateItemObject gets the remaining entry count by reference and hands back a new
            // container and its item list. The loop below binds every item in that list.
            this.CreateItemObject( ref itemContainer, ref itemList, loadObj, ref bankNumber, maxContainItemNum );

            for(int j = 0; j < itemList.Count; ++j )
            {
                // Moves listIndex past NONE entries so each item binds to the next real entry.
                // listIndex carries over between containers, so binding continues where the
                // previous container stopped.
                for( int k = listIndex; k < UIShop.m_bankList.Length; ++k )
                {
                    if( UIShop.m_bankList[k].m_type == BankButtonType.NONE )
                    {
                        listIndex++;
                    }
                    else
                    {
                        break;
                    }
                }

                // Stores the button on its entry; UpdateNewPrice finds the button text through
                // this reference.
                UIShop.m_bankList[listIndex].m_bankButton = itemList[j];

                EZScreenPlacement itemPosition = UIShop.m_bankList[listIndex].m_bankButton.GetComponent<EZScreenPlacement>();

                UIButton itemButton = UIShop.m_bankList[listIndex].m_bankButton.transform.FindChild("Button").GetComponent<UIButton>();
                PackedSprite itemIcon = UIShop.m_bankList[listIndex].m_bankButton.transform.FindChild("Icon").GetComponent<PackedSprite>();
                SpriteText itemText = UIShop.m_bankList[listIndex].m_bankButton.transform.FindChild("Button/ButtonText").GetComponent<SpriteText>();
                SpriteText itemNumText = UIShop.m_bankList[listIndex].m_bankButton.transform.FindChild("NumText").GetComponent<SpriteText>();
                SpriteText itemExTillText = UIShop.m_bankList[listIndex].m_bankButton.transform.FindChild("Text_Hot").GetComponent<SpriteText>();

                // A HARD_7 entry takes the icon named by the entry just before it in the array
                // (listIndex-1), not its own. So HARD_7 cannot be the first array entry, and the
                // entry before it may even be a NONE entry.
                if( UIShop.m_bankList[listIndex].m_type == BankButtonType.HARD_7 )
                {
                    Transform bankIconTransform = this.m_bankIconCollect.transform.FindChild(UIShop.m_bankList[listIndex-1].m_iconName);
                    PackedSprite pakedSprite = bankIconTransform.GetComponent<PackedSprite>();
                    itemIcon.SetUVs( pakedSprite.GetUVs() );
                }
                else
                {
                    Transform bankIconTransform = this.m_bankIconCollect.transform.FindChild(UIShop.m_bankList[listIndex].m_iconName);
                    PackedSprite pakedSprite = bankIconTransform.GetComponent<PackedSprite>();
                    itemIcon.SetUVs( pakedSprite.GetUVs() );
                }

                // The entry type, cast to int, is the button's parameter, so the click handler can
                // tell which entry was pressed.
                itemButton.ButtonParam = (int)UIShop.m_bankList[listIndex].m_type;

                itemExTillText.SetHideForScroll(true);

                BoxCollider itemButtonBoxCollider = itemButton.GetComponent<BoxCollider>();

                // Rescales the tap collider against the screen height. For example, a
                // 480-pixel-high screen uses 640/480 ≈ 1.33, so the collider grows. A
                // 1080-pixel-high screen uses 800/1080 ≈ 0.74, so it shrinks. Depth (z) is kept.
                if( itemButtonBoxCollider != null )
                {
                    if( Screen.height <= 800 )
                    {
                        itemButtonBoxCollider.size = new Vector3( itemButtonBoxCollider.size.x * 640.0f / Screen.height,
                                                                  itemButtonBoxCollider.size.y * 640.0f / Screen.height,
                                                                  itemButtonBoxCollider.size.z );
                    }
                    else
                    {
                        itemButtonBoxCollider.size = new Vector3( itemButtonBoxCollider.size.x * 800.0f / Screen.height,
                                                                  itemButtonBoxCollider.size.y * 800.0f / Screen.height,
                                                                  itemButtonBoxCollider.size.z );
                    }
                }

                // Exchange entries show text 9 on the button and no amount.
                if (UIShop.m_bankList[listIndex].m_type == BankButtonType.EXCHANGE || UIShop.m_bankList[listIndex].m_type == BankButtonType.EXCHANGE_ANTI)
                {
                    itemText.Text = DataTables.GetTextDataByID(9, UIShop.LanguageType);
                    itemNumText.Text = string.Empty;
                }
                else if (UIShop.m_bankList[listIndex].m_type == BankButtonType.FREE)
                {
                    // Free entries show text 10 on the button and text 12 in the amount field.
                    itemText.Text = DataTables.GetTextDataByID(10, UIShop.LanguageType);
                    itemNumText.Text = DataTables.GetTextDataByID(12, UIShop.LanguageType);
                }
                else if (UIShop.m_bankList[listIndex].m_type == BankButtonType.HARD_1 ||
                        UIShop.m_bankList[listIndex].m_type == BankButtonType.HARD_2 ||
                        UIShop.m_bankList[listIndex].m_type == BankButtonType.HARD_3 ||
                        UIShop.m_bankList[listIndex].m_type == BankButtonType.HARD_4 ||
                        UIShop.m_bankList[listIndex].m_type == BankButtonType.HARD_5 ||
                        UIShop.m_bankList[listIndex].m_type == BankButtonType.HARD_6 ||
                        UIShop.m_bankList[listIndex].m_type == BankButtonType.HARD_7 ||
                        UIShop.m_bankList[listIndex].m_type == BankButtonType.SOFT_1 ||
                        UIShop.m_bankList[listIndex].m_type == BankButtonType.SOFT_2 ||
                        UIShop.m_bankList[listIndex].m_type == BankButtonType.SOFT_3 ||
                        UIShop.m_bankList[listIndex].m_type == BankButtonType.SOFT_4 ||
                        UIShop.m_bankList[listIndex].m_type == BankButtonType.SOFT_5 ||
                        UIShop.m_bankList[listIndex].m_type == BankButtonType.SOFT_6)
                {
                    // For HARD and SOFT entries, the store price is shown only when
                    // GetIabSupported returns 1 and GetPrice gives a non-empty string. Otherwise
                    // the button falls back to text 11.
                    if (GooglePlay.Instance.GetIabSupported() == 1)
                    {
                        string iapPrice = GooglePlay.Instance.GetPrice(UIShop.m_bankList[listIndex].m_type);
                        if (string.IsNullOrEmpty(iapPrice))
                        {
                            itemText.Text = DataTables.GetTextDataByID(11, UIShop.LanguageType);
                        }
                        else
                        {
                            itemText.Text = iapPrice;
                        }
                    }
                    else
                    {
                        itemText.Text = DataTables.GetTextDataByID(11, UIShop.LanguageType);
                    }

                    // The amount field shows the entry's m_num as a plain number.
                    itemNumText.Text = UIShop.m_bankList[listIndex].m_num.ToString();
                }
                else
                {
                    // Any other type shows its own m_price, or text 11 when m_price is null or
                    // empty.
                    if (UIShop.m_bankList[listIndex].m_price != null && UIShop.m_bankList[listIndex].m_price != string.Empty)
                    {
                        itemText.Text = UIShop.m_bankList[listIndex].m_price;
                    }
                    else
                    {
                        itemText.Text = DataTables.GetTextDataByID(11, UIShop.LanguageType);
                    }

                    itemNumText.Text = UIShop.m_bankList[listIndex].m_num.ToString();
                }

                // Moves past the entry just bound, so the next item starts its search after it.
                ++listIndex;
            }

            // The container joins the scroll list only after all of its items are filled.
            this.m_bankScroll.AddItem( itemContainer );
        }

        // Jumps straight to the first container (zero duration).
        this.m_bankScroll.ScrollToItem( 0, 0.0f );

        InitBankSubMenu();

        // In joystick mode the middle group's focus resets to index 0. It falls back to null when
        // the scroll group has no entries, so an index into an empty group is never read.
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn )
        {
            ScrollShopPanelAuto("TapBankButton");
            JoystickCtrl.Active.MiddleScrollIndex = 0;
            if (JoystickCtrl.Active.scrollBG.Count > 0)
            {
                JoystickCtrl.Active.prevButtonMiddle = (ButtonParams)JoystickCtrl.Active.scrollBG[0];
            }
            else
            {
                JoystickCtrl.Active.prevButtonMiddle = null;
            }
        }
    }

    /// <summary>
    /// Undoes InitBankPanel. It destroys the icon collection, clears the scroll list if it still
    /// exists, and empties the joystick scroll and top groups.
    /// </summary>
    private void DelBank()
    {
        Destroy(this.m_bankIconCollect);

        if (this.m_bankScroll)
        {
            this.m_bankScroll.ClearList(true);
        }

        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.scrollBG);
            JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.topBG);
        }
    }

    /// <summary>
    /// Pushes a changed m_price into buttons that already exist. It skips null entries, exchange
    /// and free entries, and entries whose button is gone; the Unity object test treats destroyed
    /// buttons as false.
    /// </summary>
    void UpdateNewPrice()
    {
        if (UIShop.m_bankList != null)
        {
            for (int listIndex = 0; listIndex < UIShop.m_bankList.Length; ++listIndex)
            {
                if (UIShop.m_bankList[listIndex] != null && UIShop.m_bankList[listIndex].m_type != BankButtonType.EXCHANGE &&
                    UIShop.m_bankList[listIndex].m_type != BankButtonType.EXCHANGE_ANTI && UIShop.m_bankList[listIndex].m_type != BankButtonType.FREE&&
                    UIShop.m_bankList[listIndex].m_bankButton)
                {
                    Transform buttonText = UIShop.m_bankList[listIndex].m_bankButton.transform.FindChild("Button/ButtonText");
                    if (buttonText)
                    {
                        SpriteText itemText = buttonText.GetComponent<SpriteText>();

                        if (itemText != null)
                        {
							string old = itemText.Text;
							string fresh = UIShop.m_bankList[listIndex].m_price;
							// The text is replaced only when m_price differs and is not empty. So
							// an empty price never blanks a label, and a HARD/SOFT label showing a
							// store price is overwritten by any non-empty m_price.
							if(old != fresh)
							{
								if(fresh != null && fresh != string.Empty)
		                        {
		                            itemText.Text = fresh;
		                        }
							}
                        }
                    }
                    else
                    {
                        Debug.Log("No Button Text.");
                    }

                }
            }
        }
    }

    /// <summary>
    /// Resets the bank overlays: the loading indicator, the purchase result and the exchange
    /// sub-menu. It sets the exchange title (text 9) before hiding that sub-menu, so the title is
    /// ready when the sub-menu is shown.
    /// </summary>
    private void InitBankSubMenu()
    {
        m_bankLoading.SetActiveRecursively(false);
        m_IapReslut.SetActiveRecursively(false);

        SpriteText titleTextTransform = m_bankExchangeSubMenu.transform.FindChild("TitleText").GetComponent<SpriteText>();
        titleTextTransform.Text = DataTables.GetTextDataByID(9, UIShop.LanguageType);

        m_bankExchangeSubMenu.SetActiveRecursively(false);

        return;
    }

    /// <summary>
    /// Caches the level-up panel's text, icon and button references and fills them for the selected
    /// character. It also prepares the simple level-up submenu and the switch panel, then brings
    /// the panels in.
    /// </summary>
    private void InitCharacterLevelUp()
    {
        m_CharacterLevelUpPanel = m_CharacterLevelUp.GetComponent<UIPanel>();
        m_CharacterSwitchPanel = m_CharacterSwitch.GetComponent<UIPanel>();

        m_CharacterLevelUpMoneyText = m_CharacterLevelUp.transform.FindChild("MoneyNumText").GetComponent<SpriteText>();
        m_CharacterLevelUpUpgradText = m_CharacterLevelUp.transform.FindChild("UpgradeText").GetComponent<SpriteText>();
        m_CharacterLevelUpMaxText = m_CharacterLevelUp.transform.FindChild("MaxText").GetComponent<SpriteText>();

        m_CharacterLevelUpButton = m_CharacterLevelUp.GetComponent<UIButton>();
        m_CharacterLevelUpMaxText.Text = DataTables.GetTextDataByID(7, UIShop.LanguageType);

        m_CharacterLevelUpMoneyIcon = m_CharacterLevelUp.transform.FindChild("IconMoney").GetComponent<PackedSprite>();
        m_CharacterLevelText = m_CharacterLevelUp.transform.FindChild("LevelText").GetComponent<SpriteText>();
        m_CharacterHpText = m_CharacterLevelUp.transform.FindChild("HpText").GetComponent<SpriteText>();
        PackedSprite levelUpArrow = m_CharacterLevelUp.transform.FindChild("Arrow").GetComponent<PackedSprite>();
        
        m_CharacterLevelUpUpgradText.Text = DataTables.GetTextDataByID(6, UIShop.LanguageType);

        m_characterPanel = m_CharacterLevelUp.GetComponent<UIPanel>();

        int level = DataCache.CurrentPlayerInfo.GetCharacterLevel((int)SelectCharacterType);

        m_CharacterLevelText.Text = DataTables.GetTextDataByID(46, UIShop.LanguageType) + level.ToString();

        // Looks up data for the next level. For example, at level 3 it asks for level 4. A null
        // result means the character is at its top level: the button is disabled, the cost, icon
        // and upgrade text are hidden, and the max text is shown.
        CharacterData upgradeData = DataTables.GetCharacterData(SelectCharacterType, level + 1);
        if (upgradeData != null)
        {
            m_CharacterLevelUpButton.controlIsEnabled = true;
            m_CharacterLevelUpMoneyIcon.Hide(false);
            m_CharacterLevelUpMoneyText.Hide(false);
            m_CharacterLevelUpUpgradText.Hide(false);
            m_CharacterLevelUpMaxText.Hide(true);

            m_CharacterLevelUpMoneyText.Text = upgradeData.m_cost.ToString();
        }
        else
        {			
            m_CharacterLevelUpButton.controlIsEnabled = false;			
            m_CharacterLevelUpMaxText.Hide(false);
            m_CharacterLevelUpMoneyIcon.Hide(true);
            m_CharacterLevelUpMoneyText.Hide(true);
            m_CharacterLevelUpUpgradText.Hide(true);
            levelUpArrow.Hide(true);
        }

        // The simple level-up submenu's references are cached here while it is active, then the
        // submenu is deactivated.
        m_SimpleLevelUpSubmenuBankButton = m_SimpleLevelUpSubmenu.transform.FindChild("ButtonMoreCoins").GetComponent<UIButton>();
        m_SimpleLevelUpSubmenuLvText = m_SimpleLevelUpSubmenu.transform.FindChild("LV_TEXT").GetComponent<SpriteText>();
        m_SimpleLevelUpSubmenuRecode = m_SimpleLevelUpSubmenu.transform.FindChild("Recoder").gameObject;

        m_SimpleLevelUpSubmenuMoneyText = m_SimpleLevelUpSubmenu.transform.FindChild("Money/MoneyNumText").GetComponent<SpriteText>();
        m_SimpleLevelUpSubmenuUpgradeButton = m_SimpleLevelUpSubmenu.transform.FindChild("ButtonLevelUp").GetComponent<UIButton>();
        m_SimpleLevelUpSubmenuUpgradeText = m_SimpleLevelUpSubmenu.transform.FindChild("ButtonLevelUp/UpgradeText").GetComponent<SpriteText>();
        m_SimpleLevelUpSubmenuUpgradeText.Text = DataTables.GetTextDataByID(6, UIShop.LanguageType);
        m_SimpleLevelUpSubmenuUpgradeIcon = m_SimpleLevelUpSubmenu.transform.FindChild("Money/MoneyIcon").GetComponent<PackedSprite>();

        m_SimpleLevelUpSubmenu.SetActiveRecursively(false);

        InitCharacterSwitch();

        // The switch panel is brought in only when IsCanSelectExpload is true, matching the check
        // in InitCharacterButtonParams.
        m_CharacterLevelUpPanel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
        if (DataCache.CurrentPlayerInfo.IsCanSelectExpload())
        {
            m_CharacterSwitchPanel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
        }

        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            // The one-second delay gives the panels time to activate; InitCharacterButtonParams
            // checks activeInHierarchy before registering each button.
            Invoke("InitCharacterButtonParams", 1.0f);
        }
    }

    /// <summary>
    /// Adds the level-up button and, when switching is allowed, the switch button to the joystick
    /// right group, then fixes that group's navigation order.
    /// </summary>
    private void InitCharacterButtonParams()
    {
        if (m_CharacterLevelUp && m_CharacterLevelUp.activeInHierarchy)
        {
            JoystickCtrl.Active.AddToButtonGroup(m_CharacterLevelUp, "TapCharacterLevelUpButton", null, JoystickCtrl.Active.rightBG);
        }

        if (DataCache.CurrentPlayerInfo.IsCanSelectExpload() && m_CharacterSwitch && m_CharacterSwitch.activeInHierarchy)
        {
            JoystickCtrl.Active.AddToButtonGroup(m_CharacterSwitch, "SwitchCharacter", null, JoystickCtrl.Active.rightBG);
        }

        JoystickCtrl.Active.SetButtonSequence(JoystickCtrl.Active.rightBG);
    }

    /// <summary>
    /// Shows on the switch button the character that is not selected. With Gunner selected, the
    /// IconGunner child is hidden and the Exploder level is shown; otherwise IconExploder is hidden
    /// and the Gunner level is shown. The two local variable names are the reverse of the child
    /// names they hold.
    /// </summary>
    private void InitCharacterSwitch()
    {
        GameObject gunnerIcon = m_CharacterSwitch.transform.FindChild("IconExploder").gameObject;
        GameObject exploderIcon = m_CharacterSwitch.transform.FindChild("IconGunner").gameObject;
        SpriteText levelText = m_CharacterSwitch.transform.FindChild("LevelText").GetComponent<SpriteText>();

        int level = 0;

        if (SelectCharacterType == Global.CharIndex.Gunner)
        {
            exploderIcon.SetActiveRecursively(false);
            level = DataCache.CurrentPlayerInfo.GetCharacterLevel((int)Global.CharIndex.Exploder);
        }
        else
        {
            gunnerIcon.SetActiveRecursively(false);
            level = DataCache.CurrentPlayerInfo.GetCharacterLevel((int)Global.CharIndex.Gunner);
        }

        levelText.Text = DataTables.GetTextDataByID(46, UIShop.LanguageType) + level;
    }

    /// <summary>
    /// Runs the panel setups in order and then clears m_IsNeedPlayPanelAnim.
    /// </summary>
    private void InitPanels()
    {
        InitShopPanle();
        InitSunMask();
        InitEquipBg();
        m_IsNeedPlayPanelAnim = false;
    }

    /// <summary>
    /// Stretches both sub-menu mask sprites to the screen width plus 10 pixels, keeping their image
    /// height, then hides the mask. Start is called first so each sprite is set up before its
    /// PixelSize is changed.
    /// </summary>
    private void InitSunMask()
    {
        PackedSprite UpMask = this.m_SubMenuMask.transform.FindChild("BGMaskBottom").GetComponent<PackedSprite>();
        PackedSprite BottomMask = this.m_SubMenuMask.transform.FindChild("BGMaskUp").GetComponent<PackedSprite>();
        BottomMask.Start();
        UpMask.Start();
        UpMask.PixelSize = new Vector2(Screen.width + 10, UpMask.ImageSize.y);
        BottomMask.PixelSize = new Vector2(Screen.width + 10, BottomMask.ImageSize.y);

        this.m_SubMenuMask.SetActiveRecursively(false);
    }

    private void InitMoneyPanelPerfab()
    {
        this.m_Money_num_1 = this.m_MoneyAndADI.transform.FindChild("Money_num_1").GetComponent<SpriteText>();
        this.m_Money_num_2 = this.m_MoneyAndADI.transform.FindChild("Money_num_2").GetComponent<SpriteText>();
    }

    /// <summary>
    /// Caches the six category buttons and sizes the category scroll list to fit the screen. It
    /// then adds the buttons in a fixed order and sets each button's "new" badge from the player's
    /// unseen-item lists.
    /// </summary>
    private void InitButtonList()
    {
        this.m_BankButton = this.m_PanelButtons.transform.FindChild("Bank").gameObject;
        this.m_OutfitButton = this.m_PanelButtons.transform.FindChild("Outfit").gameObject;
        this.m_SkillButton = this.m_PanelButtons.transform.FindChild("Skill").gameObject;
        this.m_TurretButton = this.m_PanelButtons.transform.FindChild("Turret").gameObject;
        this.m_WeaponButton = this.m_PanelButtons.transform.FindChild("Weapon").gameObject;
        this.m_ComponentButton = this.m_PanelButtons.transform.FindChild("Component").gameObject;

        this.m_buttonListPanel = this.m_buttonListGameObjct.GetComponent<UIPanel>();

        UIButton button = m_SkillButton.transform.FindChild("BG").GetComponent<UIButton>();
        UIScrollList scrollList = this.m_buttonListGameObjct.transform.FindChild("ScrollList").GetComponent<UIScrollList>();
        EZScreenPlacement scrollListPosition = this.m_buttonListGameObjct.transform.FindChild("ScrollList").GetComponent<EZScreenPlacement>();
        EZScreenPlacement positionBelow = this.m_buttonListGameObjct.transform.FindChild("CornerBelow").GetComponent<EZScreenPlacement>();
        EZScreenPlacement positionUp = this.m_buttonListGameObjct.transform.FindChild("CornerUp").GetComponent<EZScreenPlacement>();
        PackedSprite CornerBelow = m_buttonListGameObjct.transform.FindChild("CornerBelow").GetComponent<PackedSprite>();
        PackedSprite CornerUp = m_buttonListGameObjct.transform.FindChild("CornerUp").GetComponent<PackedSprite>();
        UIPanel BanneListPanel = m_buttonListGameObjct.GetComponent<UIPanel>();
        BanneListPanel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
        int displayoffset = 40;
        int displayBottomOffset = 40;
        int minSpaceToBottom = 60;
        float buttonHeight = button.ImageSize.y;
        float scrollExtraHeight = scrollList.extraEndSpacing;

        // Full height covers five button heights, plus 50, plus the list's end spacing on both
        // ends. For example, a 60-pixel button with 10 spacing gives 300 + 50 + 20 = 370.
        float fullButtonHeight = buttonHeight * 5 + 50 + scrollExtraHeight * 2;

        // Height left after reserving 110 pixels and the top offset. For example, a 640-pixel
        // screen gives 640 - 110 - 40 = 490.
        float availableHeight = Screen.height - 110 - displayoffset;

        float displayheight = Mathf.Min( fullButtonHeight, availableHeight);

        // If everything fits (370 ≤ 490), the lower corner sits just under the list at -(40 + 370
        // + 40) = -450 and both arrows are hidden. On a 480-pixel screen, 330 < 370, so the list
        // is clipped to 330, the corner goes to -(480 - 60) = -420 and the arrows stay visible.
        if( displayheight == fullButtonHeight )
        {
            positionBelow.PositionOnScreen(new Vector3(positionBelow.screenPos.x, -(displayoffset + displayheight + displayBottomOffset), positionBelow.screenPos.z));

            positionBelow.gameObject.transform.FindChild("Arrow").gameObject.SetActiveRecursively(false);
            positionUp.gameObject.transform.FindChild("Arrow").gameObject.SetActiveRecursively(false);
        }
        else
        {
            positionBelow.PositionOnScreen(new Vector3(positionBelow.screenPos.x, -(Screen.height - minSpaceToBottom), positionBelow.screenPos.z));
        }

        // Centres the list under the top offset, for example 40 + 330 / 2 = 205 pixels down. The
        // viewable height is then set to the clipped display height.
        float scrollListPositionY = displayoffset + displayheight / 2;
        scrollListPosition.PositionOnScreen(new Vector3(scrollListPosition.screenPos.x, -scrollListPositionY, scrollListPosition.screenPos.z));
        scrollList.SetViewableAreaPixelDimensions(scrollList.renderCamera, (int)scrollList.viewableArea.x, (int)displayheight);

        // The order of these additions fixes item indices: Bank is 0, Weapon is 1, and so on.
        // Joystick mode starts scrolled to item 1, which matches leftBG[1] in
        // InitLeftGroupButtonParams.
        scrollList.AddItem(this.m_BankButton);
        scrollList.AddItem(this.m_WeaponButton);
        scrollList.AddItem(this.m_OutfitButton);
        scrollList.AddItem(this.m_ComponentButton);
        scrollList.AddItem(this.m_SkillButton);
        scrollList.AddItem(this.m_TurretButton);

        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            scrollList.ScrollToItem(1, 0.0f);
        }
        else
        {
            scrollList.ScrollToItem(0, 0.0f);
        }

        SpriteText newText;
        List<string> targetList;
        
        // Each badge shows text 44 and is visible only when its new-item list is non-null and
        // non-empty.
        newText = this.m_WeaponButton.transform.FindChild("TextNew").GetComponent<SpriteText>();
        newText.Text = DataTables.GetTextDataByID(44, UIShop.LanguageType);
        targetList = DataCache.CurrentPlayerInfo.GetNewWeapon(UICharacterSelect.SelectCharacterType);
        if (targetList != null && targetList.Count > 0)
        {
            newText.SetHideForScroll(false);
        }
        else
        {
            newText.SetHideForScroll(true);
        }

        newText = this.m_OutfitButton.transform.FindChild("TextNew").GetComponent<SpriteText>();
        newText.Text = DataTables.GetTextDataByID(44, UIShop.LanguageType);
        targetList = DataCache.CurrentPlayerInfo.GetNewOutfit(UICharacterSelect.SelectCharacterType);
        if (targetList != null && targetList.Count > 0)
        {
            newText.SetHideForScroll(false);
        }
        else
        {
            newText.SetHideForScroll(true);
        }

        List<short> targetList2;

        newText = this.m_SkillButton.transform.FindChild("TextNew").GetComponent<SpriteText>();
        newText.Text = DataTables.GetTextDataByID(44, UIShop.LanguageType);
        targetList2 = DataCache.CurrentPlayerInfo.GetNewSkill(UICharacterSelect.SelectCharacterType);
        if (targetList2 != null && targetList2.Count > 0)
        {
            newText.SetHideForScroll(false);
        }
        else
        {
            newText.SetHideForScroll(true);
        }

        newText = this.m_TurretButton.transform.FindChild("TextNew").GetComponent<SpriteText>();
        newText.Text = DataTables.GetTextDataByID(44, UIShop.LanguageType);
        targetList2 = DataCache.CurrentPlayerInfo.GetNewFacilities(UICharacterSelect.SelectCharacterType);
        if (targetList2 != null && targetList2.Count > 0)
        {
            newText.SetHideForScroll(false);
        }
        else
        {
            newText.SetHideForScroll(true);
        }
		
		// The Component badge is always hidden and never gets its text set.
		newText = m_ComponentButton.transform.FindChild("TextNew").GetComponent<SpriteText>();
		newText.SetHideForScroll(true);
    }

    /// <summary>
    /// Places the first loaded character that has both CharacterAi and Actor in the shop view and
    /// builds a preview copy with a dummy target. It then shows the level-up panel and either the
    /// daily bonus or the opening animation. Nothing happens until LevelInfo is active and
    /// m_createDone is set.
    /// </summary>
    private void InitCharacter()
    {
        if (LevelInfo.Active && LevelInfo.m_createDone)
        {
            // Iterates a ToArray copy, so the loop is unaffected if the character list changes
            // while it runs.
            foreach (GameObject character in LevelInfo.Active.m_currentCharObjects.ToArray())
            {
                CharacterAi controller = character.GetComponent<CharacterAi>();
                Actor actor = character.GetComponent<Actor>();

                if (controller && actor)
                {
                    if (SelectCharacterType == Global.CharIndex.Gunner)
                    {
                        // For Gunner, both the default and the select angle are set to 171 before
                        // the rotation is applied; other characters keep the existing field
                        // values.
                        m_characterDefaultAngles = 171.0f;
                        m_characterSelectAngles = 171.0f;
                    }
                    character.transform.eulerAngles = new Vector3(0, m_characterDefaultAngles, 0);
                    m_isInitCharacter = true;
                    m_selectCharacter = character;
                    m_CharacterHpText.Text = DataTables.GetTextDataByID(8, UIShop.LanguageType) + actor.GetActorAttr(Attribute.AttributeEnum.MaxHP).ToString();

                    int upOffset = 30;
                    // Screen position comes from integer arithmetic. For example, on 1280x720 the
                    // display height is 720 - 60 = 660, the x offset is 1280 - 660 / 4 = 1115, and
                    // y is 660 / 7 = 94 pixels, at depth 3.6.
                    int displayheight = Screen.height - upOffset * 2;
                    int displayOffset = (Screen.width - displayheight / 4);
                    float charDepth = 3.6f;
                    Vector3 screenPos = Camera.main.ScreenToWorldPoint(new Vector3(displayOffset, displayheight / 7, charDepth));

                    // Only x and y are taken from the screen point; the character keeps its own z.
                    screenPos.z = character.transform.position.z;
                    character.transform.position = screenPos;

                    m_selectCharacterStarPos = screenPos;
                    // The end position is the start shifted left on x by m_connectingTime.
                    m_selectCharacterEndPos = new Vector3(screenPos.x - m_connectingTime, screenPos.y, screenPos.z);

                    Camera.main.transform.position = new Vector3(0.0f, 0.3f, 0);
                    Camera.main.transform.eulerAngles = new Vector3(8, 0, 0);

                    screenPos = m_ViewScrennCamara.ScreenToWorldPoint(new Vector3(100, 150, 7));
                    // The preview copy is placed with the view-screen camera. Its BaseCharacterAi
                    // is started by hand and then disabled, so it is initialised but does not run.
                    m_selectCharacterCopy = (GameObject)GameObject.Instantiate(character, screenPos, Quaternion.identity);
                    m_selectCharacterCopy.GetComponent<BaseCharacterAi>().Start();
                    m_selectCharacterCopy.GetComponent<BaseCharacterAi>().enabled = false;

                    screenPos = m_ViewScrennCamara.ScreenToWorldPoint(new Vector3(450, 50, 7));
                    screenPos.y = m_selectCharacterCopy.transform.position.y;
                    m_dummy.transform.position = screenPos;
                    // The dummy is registered as an enemy object and actor in the level lists.
                    LevelInfo.Active.m_currentEnemyObjects.Add(m_dummy);
                    LevelInfo.Active.m_currentEnemyActors.Add(m_dummy.GetComponent<Actor>());
                    m_ViewScrennCamara.transform.position = new Vector3(-2788.808f, 1.4968f, 1.616886f);
                    m_ViewScrennCamara.transform.eulerAngles = new Vector3(52.2234f, 2.038812f, 34936193);
                    m_ViewScrennCamara.fieldOfView = 36.2f;
                    // The view-screen camera is left disabled after being positioned.
                    m_ViewScrennCamara.enabled = false;

                    UpdateText();

                    UIPanel levelUpPanel = m_CharacterLevelUp.GetComponent<UIPanel>();

                    if (levelUpPanel)
                    {
                        // Both the bring-in and dismiss transitions slide along x by the width to
                        // the right of the character. For example, 1280 - 1115 = 165 gives -165,
                        // so the panel moves in and out over the same distance.
                        EZTransition trans = levelUpPanel.GetTransition(UIPanelManager.SHOW_MODE.BringInForward);
                        Vector3 vec = trans.animParams[0].vec;
                        vec.x = -(Screen.width - displayOffset);
                        trans.animParams[0].vec = vec;

                        trans = levelUpPanel.GetTransition(UIPanelManager.SHOW_MODE.DismissForward);
                        vec = trans.animParams[0].vec;
                        vec.x = -(Screen.width - displayOffset);
                        trans.animParams[0].vec = vec;

                        levelUpPanel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
                    }

                    // When guide steps 2, 3, 4 and 9 are all done, the daily bonus gets the first
                    // chance to show. If CheckAndShowDailyBonus returns true, joystick setup and
                    // the opening animation are skipped here.
                    if (DataCache.CurrentPlayerInfo.m_shopGuideStatus[3] && DataCache.CurrentPlayerInfo.m_shopGuideStatus[4] && DataCache.CurrentPlayerInfo.m_shopGuideStatus[9]
                        && DataCache.CurrentPlayerInfo.m_shopGuideStatus[2])
                    {
                        if (this.CheckAndShowDailyBonus())
                        {
                        }
                        else
                        {
                            if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
                            {
                                Invoke("InitLeftGroupButtonParams", 1.0f);
                            }

                            PlayBeginBGAnimation();
                        }
                    }
                    else
                    {
                        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
                        {
                            Invoke("InitLeftGroupButtonParams", 1.0f);
                        }

                        PlayBeginBGAnimation();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the joystick left group from the category list and focuses its second entry,
    /// matching the list being scrolled to item 1. ScrollButtonListPanelAuto must leave at least
    /// two entries in leftBG.
    /// </summary>
    private void InitLeftGroupButtonParams()
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.leftBG);
            ScrollButtonListPanelAuto();
            JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.leftBG[1];
            JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.LeftGroup;
            JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.ShopScene;
            JoystickCtrl.Active.prevButtonLeft = JoystickCtrl.Active.curButton;
            JoystickCtrl.Active.LeftScrollIndex = 1;
            JoystickCtrl.Active.ShowArrow();
        }
    }

    /// <summary>
    /// Steps to the next map selection, wrapping to ROBOT once the value reaches CHARACTER_SELECT.
    /// So CHARACTER_SELECT itself is never chosen here.
    /// </summary>
    private void ChangeMapSelectAdd()
    {
        int selectState = (int)m_MapSelectState;
        selectState++;

        if (selectState >= (int)UIShop.MapSelectState.CHARACTER_SELECT)
        {
            selectState = (int)UIShop.MapSelectState.ROBOT;
        }

        m_MapSelectState = (UIShop.MapSelectState)selectState;

        ChangeMapSelect(m_MapSelectState);
    }

    /// <summary>
    /// Steps back one map selection, wrapping from ROBOT to the value just below CHARACTER_SELECT.
    /// This keeps the same range as ChangeMapSelectAdd.
    /// </summary>
    private void ChangeMapSelectSub()
    {
        int selectState = (int)m_MapSelectState;
        selectState--;

        if (selectState < (int)UIShop.MapSelectState.ROBOT)
        {
            selectState = (int)UIShop.MapSelectState.CHARACTER_SELECT - 1;
        }

        m_MapSelectState = (UIShop.MapSelectState)selectState;

        ChangeMapSelect(m_MapSelectState);
    }
}
