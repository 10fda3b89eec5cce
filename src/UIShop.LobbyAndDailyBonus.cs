/*
 * Partial UIShop MonoBehaviour holding the lobby handshake, the daily bonus popup, confirmation
 * submenus, the half-price ticker and controller back handling. In the handshake, each peer sends
 * its own loadout through RPC_SendNetWorkCharacterDataToAll to the other side.
 * RPC_ReceiveNetWorkCharacterInitData checks it, spawns and equips a display actor, then branches
 * on Network.isServer to store names and move NextState. The daily bonus flows through
 * Global.DailyBonusIndex: CheckAndShowDailyBonus sets it and builds the popup, and
 * HideAndDelDailyBonus pays it out and resets it to -1. UpdateHalfPriceTime is meant to be called
 * every frame; it batches elapsed time and redraws only the scroll list of the open tab.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class UIShop : MonoBehaviour
{
    #region Multi start
    //Send init data to the other side
    [RPC]
    private void RPC_SendNetWorkCharacterDataToAll()
    {
        // With no current player info nothing is sent, so the other side never gets this peer's
        // character.
        if (DataCache.CurrentPlayerInfo != null)
        {
            // The selected character type goes out as a plain int; the receiver checks it against
            // Global.CharIndex before use.
            int characterType = (int)UICharacterSelect.SelectCharacterType;

            //Hat
            string hat = DataCache.CurrentPlayerInfo.GetCurrentArmor(UICharacterSelect.SelectCharacterType, Armor.Category.Hat);
            // Null means nothing is equipped in this slot, so the first name in the default armor
            // table for this character is sent instead. The second index picks the slot: 0 hat, 1
            // upper, 2 pants.
            if (hat == null)
                hat = DataCache.m_stringArmor[(int)UICharacterSelect.SelectCharacterType, 0][0];

            //Upper
            string upper = DataCache.CurrentPlayerInfo.GetCurrentArmor(UICharacterSelect.SelectCharacterType, Armor.Category.Upper);
            if (upper == null)
                upper = DataCache.m_stringArmor[(int)UICharacterSelect.SelectCharacterType, 1][0];

            //Pants
            string pants = DataCache.CurrentPlayerInfo.GetCurrentArmor(UICharacterSelect.SelectCharacterType, Armor.Category.Pants);
            if (pants == null)
                pants = DataCache.m_stringArmor[(int)UICharacterSelect.SelectCharacterType, 2][0];

            //Weapon
            string weapon = DataCache.CurrentPlayerInfo.GetCurrentWeapon(UICharacterSelect.SelectCharacterType);
            // Same fallback for the weapon: the first entry of this character's default weapon
            // list.
            if (weapon == null)
                weapon = DataCache.m_stringWeapon[(int)UICharacterSelect.SelectCharacterType][0];

            //Server -> Client
            string playerName = string.Empty;
            // Each side sends its own name: the host sends the player-1 name and the client the
            // player-2 name. The receiver stores it in the opposite slot.
            if (Network.isServer)
            {
                playerName = Global.NetworkPlay1Name;
            }
            else
            {
                playerName = Global.NetworkPlay2Name;
            }

            //password
            bool needPassword = false;
			// Only the host can flag a password, and only when m_lastEffectPassword holds a
			// non-empty value.
			if (Network.isServer && m_lastEffectPassword != null && m_lastEffectPassword != string.Empty)
			{
				needPassword = true;
			}

            // RPCMode.Others runs the receive method on every other connected peer, never on the
            // sender.
            GetComponent<NetworkView>().RPC("RPC_ReceiveNetWorkCharacterInitData", RPCMode.Others,
                characterType, weapon, hat, upper, pants, playerName, needPassword);
        }
    }

    //Client receive init data
    [RPC]
    private void RPC_ReceiveNetWorkCharacterInitData(int characterType, string weapon, string hat, string upper,
        string pants, string playerName, bool needPassword)
    {
        // A host that is not on the host-set screen drops the request. ClosePlayerNetWorkConnect
        // closes every connection, not only the sender's.
        if (Network.isServer && NextState != PanelGroupState.GROUP_MAP_TO_HOST_SET)
        {
            ClosePlayerNetWorkConnect();
            return;
        }
        // The values come from the network, so an undefined character index or any null equipment
        // name also ends all connections before anything is spawned.
        if (!Enum.IsDefined(typeof(Global.CharIndex), characterType)
            || weapon == null || hat == null || upper == null || pants == null)
        {
            ClosePlayerNetWorkConnect();
            return;
        }
        //Init client and server data
        LevelInfo.Active.CreateMainActorByCharIndex((Global.CharIndex)characterType, m_selectCharacterStarPos);
        // Takes the last entry of m_currentCharObjects, so this relies on the create call
        // appending the new actor to that list.
        GameObject player = LevelInfo.Active.m_currentCharObjects[LevelInfo.Active.m_currentCharObjects.Count - 1];
        Vector3 NextPos = m_selectCharacterStarPos;
        //Cache temp network object
        m_networkPlayerTempObject = player;
        //Fix postion
        NextPos.x -= 1;
        NextPos.z += 2f;
        NextPos.y -= 0.3f;
        player.transform.position = NextPos;
        Actor playerActor = player.GetComponent<Actor>();
        if ((bool)playerActor)
        { 
            // LastPos is set to the same point so the actor does not treat the teleport as
            // movement from its old spot.
            playerActor.LastPos = NextPos;
        }
        player.transform.eulerAngles = new Vector3(0, m_characterDefaultAngles, 0);
        BaseCharacterAi baseAI = player.GetComponent<BaseCharacterAi>();
        // Start is called directly here, ahead of the equip events below that go through this AI
        // component.
        baseAI.Start();

        // These two are shared across the four lookups below. Each call fills them by ref for the
        // named item before the matching create event reads them.
        EquipComponent elementObj = null;
        int elementLevel = 0;

        //weapon
        EquipComponent.GetMyComponentTypeAndLevel(weapon, Actor.EquipEnum.Weapon, ref elementObj, ref elementLevel);
        baseAI.Event_CharacterCreateWeapon(weapon, elementObj, elementLevel);

        //hat
        EquipComponent.GetMyComponentTypeAndLevel(hat, Actor.EquipEnum.Hat, ref elementObj, ref elementLevel);
        baseAI.Event_CharacterCreateHat(hat, elementObj, elementLevel);

        //upper
        EquipComponent.GetMyComponentTypeAndLevel(upper, Actor.EquipEnum.Upper, ref elementObj, ref elementLevel);
        baseAI.Event_CharacterCreateUpper(upper, elementObj, elementLevel);

        //pants
        EquipComponent.GetMyComponentTypeAndLevel(pants, Actor.EquipEnum.Pants, ref elementObj, ref elementLevel);
        baseAI.Event_CharacterCreatePants(pants, elementObj, elementLevel);

        //Show Name
        if (Network.isServer)
        {
            // On the host, the received name is the client's. The start button goes back onto the
            // UI layer, the special input layer is cleared and IsServerRemove is reset.
            Global.NetworkPlay2Name = playerName;

            startGroupButton.layer = LayerMask.NameToLayer(Global.Ui_Layer);
            UIManager.instance.UnSetSpecialCheckLayer();
            IsServerRemove = false;
        }
        else
        {
            // On the client, the received name is the host's. The panel state moves to the host
            // room and the host-set screen opens.
            NextState = PanelGroupState.GROUP_SEARCH_LIST_TO_HOST_ROOM;
            
            Global.NetworkPlay1Name = playerName;
            
            StartGroupMapToHostSet();

			if (needPassword)
			{
				// The client only learns that a password exists, so it stores a fixed marker
				// string rather than the host's value.
				m_lastEffectPassword = "needPassword";
			}
        }

        //No other player can connect to server.
        if (m_lanBS != null)
        {
            // Once both players are paired, LAN functions stop so no third peer can find or join
            // this room.
            m_lanBS.StopAllLANFunction();
        }

        //inti start button
        ChangeStartButtonState(StartButtonState.MULIT_START);

        //hide loading
        HideWaittingMenu();

        // The host-set and difficulty panels are redrawn only after both names and the state above
        // are in place.
        UpdateHosetSetUi();
        UpdateMultiDiffUi(m_MultiPlayer_Host);

        //Reset lost info
        m_isAlreadyLost = false;
    }
    #endregion
    #region Daily Bonus 
    /// <summary>
    /// Returns true only when a bonus is due and the popup has been built. It returns false when
    /// m_DailyBonus is not assigned or Global.GetDailyBonusIndex gives a negative index.
    /// </summary>
    public bool CheckAndShowDailyBonus()
    {   
        if (m_DailyBonus)
        {
            int bonusIndex = Global.GetDailyBonusIndex();
            if (bonusIndex >= 0)
            {
                UpdateDailyBonus(bonusIndex);
                //if we call this twice, the popup position will be fine.
                UpdateDailyBonus(bonusIndex);
                // The index is kept globally so HideAndDelDailyBonus knows which day's reward to
                // pay.
                Global.DailyBonusIndex = bonusIndex;
                if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
                {
                    // The controller button setup waits 0.1 seconds, after the popup items above
                    // have been built.
                    Invoke("InitDailyBonusButtonParams", 0.1f);
                }
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Rebuilds the controller menu group so it holds only the popup's close button, mapped to
    /// HideAndDelDailyBonus. The focus goes to the first button, or to none if the button was not
    /// active.
    /// </summary>
    void InitDailyBonusButtonParams()
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);
            GameObject bonus = m_DailyBonus.transform.FindChild("Button").gameObject;
            if (bonus && bonus.activeInHierarchy)
            {   
                JoystickCtrl.Active.AddToButtonGroup(bonus, "HideAndDelDailyBonus", null, JoystickCtrl.Active.menuBG);
            }                  
            JoystickCtrl.Active.SetButtonSequence(JoystickCtrl.Active.menuBG); 

            if (JoystickCtrl.Active.menuBG.Count > 0)                                 
                JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.menuBG[0];
            else                
                JoystickCtrl.Active.curButton = null;
            JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.MenuGroup;
            JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.ShopScene;
            JoystickCtrl.Active.ShowArrow(); 
        }        
    }

    public void UpdateDailyBonus(int idx)
    {
        GameObject itemDailyBonus;
        // The bank icon object is created once and kept. It serves only as a source of sprite UVs
        // for the reward icons below. If it has been destroyed it compares equal to null, so it is
        // created again.
        if (m_bankIconCollect == null)
        {
            itemDailyBonus = Resources.Load("UI/SHOP/Icon_Bank") as GameObject;
            m_bankIconCollect = (GameObject)Instantiate(itemDailyBonus);
        }

        itemDailyBonus = Resources.Load("UI/SHOP/Item_DailyBonus") as GameObject;
        if (itemDailyBonus)
        {
            UIScrollList dailyBonusScroll = m_DailyBonus.transform.FindChild("ScrollList").GetComponent<UIScrollList>();
            // The list is cleared before refilling, so calling this twice does not double the day
            // items.
            dailyBonusScroll.ClearList(true);            
            SimpleSprite bgSprite = m_DailyBonus.transform.FindChild("BG").GetComponent<SimpleSprite>();
            SpriteText titleText = m_DailyBonus.transform.FindChild("Text_Title").GetComponent<SpriteText>();
            titleText.Text = DataTables.GetTextDataByID(348, LanguageType);
            bgSprite.Start();
            //prevent BG can't fill screen
            bgSprite.PixelSize = new Vector2(Screen.width + 5, Screen.height + 5);
            m_DailyBonus.SetActiveRecursively(true);

            // One item is built per day up to Global.MAX_DAILY_BONUS_ELAPSED_DAY. Only the item
            // whose index equals idx gets the looping animation and the star.
            for (int i = 0; i < Global.MAX_DAILY_BONUS_ELAPSED_DAY; i++)
            {
                GameObject daily = (GameObject)Instantiate(itemDailyBonus);
                if (daily)
                {
                    PackedSprite bg = daily.transform.FindChild("BG").GetComponent<PackedSprite>();
                    PackedSprite bonusIcon = daily.transform.FindChild("Icon").GetComponent<PackedSprite>();
                    SpriteText day = daily.transform.FindChild("Text_Day").GetComponent<SpriteText>();
                    SpriteText number = daily.transform.FindChild("Text_Number").GetComponent<SpriteText>();
                    GameObject star = daily.transform.FindChild("Star").gameObject;

                    //Can receive today reward                    
                    if (i == idx)
                    {
                        Animation animation = bg.GetComponent<Animation>();
                        if (animation)
                        {
                            animation.wrapMode = WrapMode.Loop;
                            animation.Play();
                        }

                        star.SetActiveRecursively(true);
                        bg.SetHideForScroll(false);
                    }
                    else
                    {                        
                        star.SetActiveRecursively(false);
                        bg.SetHideForScroll(true);
                    }

                    PackedSprite bonusPic;
                    Global.CurrencyType currency = Global.GetDailyBonusCurrencyType(i);
                    int number_c = Global.GetDailyBonusCurrencyNumber(i);
                    // The icon size follows the amount. A coin reward of 12000 falls in the second
                    // band (over 5000, up to 30000) and copies Soft_4's UVs.
                    if (currency == Global.CurrencyType.Coin)
                    {
                        //coin
                        if (number_c <= 5000)
                            bonusPic = m_bankIconCollect.transform.FindChild("Soft_1").GetComponent<PackedSprite>();
                        else if (number_c <= 30000)
                            bonusPic = m_bankIconCollect.transform.FindChild("Soft_4").GetComponent<PackedSprite>();
                        else
                            bonusPic = m_bankIconCollect.transform.FindChild("Soft_6").GetComponent<PackedSprite>();
                        bonusIcon.SetUVs(bonusPic.GetUVs());
                    }
                    else
                    {
                        // Other currencies use smaller bands. An amount of 1 gives Hard_1, 3 gives
                        // Hard_4 and 6 or more gives Hard_6.
                        if (number_c <= 1)
                            bonusPic = m_bankIconCollect.transform.FindChild("Hard_1").GetComponent<PackedSprite>();
                        else if (number_c <= 5)
                            bonusPic = m_bankIconCollect.transform.FindChild("Hard_4").GetComponent<PackedSprite>();                            
                        else
                        bonusPic = m_bankIconCollect.transform.FindChild("Hard_6").GetComponent<PackedSprite>();
                        bonusIcon.SetUVs(bonusPic.GetUVs());
                    }

                    string dayString = DataTables.GetTextDataByID(370, LanguageType);
                    // Only the first "?" in the localized template is replaced by the one-based
                    // day number. For a template "Day ?" and i = 2 the item reads "Day 3". A
                    // template with no "?" is shown unchanged.
                    int tempIndex = dayString.IndexOf("?");
                    if (tempIndex > -1)
                    {
                        dayString = dayString.Substring(0, tempIndex) + (i + 1) + dayString.Substring(tempIndex + 1);
                    }

                    day.Text = dayString;
                    number.Text = number_c.ToString();

                    dailyBonusScroll.AddItem(daily);
                }                  
            }
            // Scrolls so today's item is in view at once (zero duration), then lays out the items.
            dailyBonusScroll.ScrollToItem(idx, 0);
            dailyBonusScroll.PositionItems();
            
            UIManager.instance.UnlockInput();
            // The special check layer is set to the foreground UI layer while the popup is open.
            // HideAndDelDailyBonus unsets it.
            UIManager.instance.SetSpecialCheckLayer(Global.UIFG_Layer);
        }
    }

    public void HideAndDelDailyBonus()
    {
        // With a controller, the arrow is hidden and the left-group buttons are set up again one
        // second later.
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.curButton = null;
            JoystickCtrl.Active.HideArrow();
            Invoke("InitLeftGroupButtonParams", 1.0f);
        }

        int idx = Global.DailyBonusIndex;
        // Pays out only when an index is pending and the server time string is not "0".
        if (idx >= 0 && Global.ServerDateTime != "0")
        {
            Global.CurrencyType currency = Global.GetDailyBonusCurrencyType(idx);
            int number = Global.GetDailyBonusCurrencyNumber(idx);
            if (currency == Global.CurrencyType.Coin)
            {
                // Coin rewards go to gold and every other currency type to silicon, using the same
                // per-day table as the popup.
                DataCache.CurrentPlayerInfo.AddGold(number);
            }
            else
            {
                DataCache.CurrentPlayerInfo.AddSilicon(number);
            }

            // The index is reset to -1 on both branches, so a second call pays nothing until
            // CheckAndShowDailyBonus sets a new index.
            Global.SaveDailyBonus(idx);
            Global.DailyBonusIndex = -1;
        }
        else
        {
            Global.DailyBonusIndex = -1;
        }

        m_DailyBonus.SetActiveRecursively(false);
        
        UIManager.instance.UnSetSpecialCheckLayer();

        // With a controller, the icon object is destroyed and the bank list cleared here;
        // otherwise DelBank does the cleanup.
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            Destroy(m_bankIconCollect);
            if (m_bankScroll)
            {
                m_bankScroll.ClearList(true);
            }
        }
        else
            DelBank();
        // Text is refreshed after the payout so the new currency totals are shown.
        UpdateText();
        PlayBeginBGAnimation();
    }
    #endregion

    /// <summary>
    /// Unity passes true when the application regains focus, so the network teardown runs on return
    /// to the app, not on leaving it.
    /// </summary>
    void OnApplicationFocus(bool pause)
    {
        if (pause)
        {
            NetworkAfterPauseProcess();
        }
    }

    #region Close network
    private void NetworkAfterPauseProcess()
    {
        // In the editor nothing is torn down, so switching windows while testing keeps the session
        // alive.
        if (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor)
        {
            // If the player was in a host set or host room, a message is shown and the group view
            // is left before the connections close.
            if (NextState == PanelGroupState.GROUP_MAP_TO_HOST_SET || NextState == PanelGroupState.GROUP_SEARCH_LIST_TO_HOST_ROOM)
            {
                ShowNetworkMessageMenu(DataTables.GetTextDataByID(334, LanguageType));
                ReturnGroup();
            }
            CloseAllNetWorkConnect();
        }
    }

    /// <summary>
    /// Shuts down networking in this order: LAN functions, the master server search, then
    /// Network.Disconnect for all remaining connections.
    /// </summary>
    private void CloseAllNetWorkConnect()
    {
        //Close LAN
        if (m_lanBS != null)
        {
            m_lanBS.StopAllLANFunction();
        }

        //Close master server
        SearchHostClear();

        //Close all connect
        Network.Disconnect();
    }

    private void ClosePlayerNetWorkConnect()
    {
        // Closes every current connection and sends each peer a disconnect notice (the true
        // argument). The caller cannot target one peer.
        for (int i = 0; i < Network.connections.Length; i++)
        {
            Network.CloseConnection(Network.connections[i], true);
        }
    }
    private void RemoveAndCloseMasterServerConnect()
    {
        MasterServer.UnregisterHost();
    }
    #endregion
    #region IAP confirm subenu

    /// <summary>
    /// Fills the confirm labels and keeps the item id and item text in fields, so later handlers
    /// can tell which item was confirmed.
    /// </summary>
    public void ShowIapConfirmSubMenu(string itemId, string itemStr, string priceStr, string sureStr)
    {
        if (m_IapConfirmSubMenu)
        {
            SpriteText titleStr = m_IapConfirmSubMenu.transform.Find("BG/Text_Confirm").GetComponent<SpriteText>();
            SpriteText itemText = m_IapConfirmSubMenu.transform.Find("BG/Text_Item").GetComponent<SpriteText>();
            SpriteText priceText = m_IapConfirmSubMenu.transform.Find("BG/Text_Price").GetComponent<SpriteText>();

            itemText.Text = itemStr;

            priceText.Text = priceStr;

            titleStr.Text = sureStr;

            m_iapConfirmItemId = itemId;

            m_iapConfirmItemStr = itemStr;

            PlayShowSubMenuAnimation(m_IapConfirmSubMenu);

        }
    }

    public void HideIapConfirmSubMenu()
    {
        if (m_IapConfirmSubMenu)
        {
            PlayHideSubMenuAnimation(m_IapConfirmSubMenu);
        }
    }

    public void IapConfirmYes()
    {
        HideIapConfirmSubMenu();
    }

    public void IapConfirmNo()
    {
        HideIapConfirmSubMenu();
    }

    #endregion IAP confirm submenu

    #region Unlock equip slot subMenu

    /// <summary>
    /// The price always shows Global.UNLOCK_SKILL_SLOT_PRICE; enough only picks the layout.
    /// </summary>
    public void ShowSkillSlotConfirmSubMenu(bool enough)
    {
        if (m_skillSlotUnlockSubMenu)
        {
            SpriteText titleText = m_skillSlotUnlockSubMenu.transform.Find("BG/Text_Confirm").GetComponent<SpriteText>();
            SpriteText priceText = m_skillSlotUnlockSubMenu.transform.Find("BG/Text_Price").GetComponent<SpriteText>();
            priceText.Text = "" + Global.UNLOCK_SKILL_SLOT_PRICE;

            EZScreenPlacement yesScreenPlacement = m_skillSlotUnlockSubMenu.transform.Find("Yes").GetComponent<EZScreenPlacement>();
            EZScreenPlacement noScreenPlacement = m_skillSlotUnlockSubMenu.transform.Find("No").GetComponent<EZScreenPlacement>();
            // With enough currency, Yes and No sit at x = -130 and x = 130, keeping their current
            // y and z.
            if (enough)
            {
                priceText.Color = Color.white;
                titleText.Text = DataTables.GetTextDataByID(379, LanguageType);
                yesScreenPlacement.PositionOnScreen((int)(-130), (int)yesScreenPlacement.screenPos.y, (int)yesScreenPlacement.screenPos.z);
                noScreenPlacement.PositionOnScreen((int)(130), (int)noScreenPlacement.screenPos.y, (int)noScreenPlacement.screenPos.z);
                yesScreenPlacement.gameObject.active = true;
            }
            else
            {
                // Without enough, the price turns red, Yes is hidden and No is centered at x = 0,
                // so the only choice is to close.
                priceText.Color = Color.red;
                titleText.Text = DataTables.GetTextDataByID(380, LanguageType);
                noScreenPlacement.PositionOnScreen((int)(0), (int)noScreenPlacement.screenPos.y, (int)noScreenPlacement.screenPos.z);
                yesScreenPlacement.gameObject.active = false;
            }

            PlayShowSubMenuAnimation(m_skillSlotUnlockSubMenu);
        }
    }

    public void HideSkillSlotConfirmSubMenu()
    {
        if (m_skillSlotUnlockSubMenu)
        {
            PlayHideSubMenuAnimation(m_skillSlotUnlockSubMenu);
        }
    }

    public void SkillSlotConfirmYes()
    {
        HideSkillSlotConfirmSubMenu();
        // The slot is unlocked only if SubSilicon succeeds. On failure the menu just closes and
        // nothing else changes.
        if (DataCache.CurrentPlayerInfo.SubSilicon(Global.UNLOCK_SKILL_SLOT_PRICE))
        {
            DataCache.CurrentPlayerInfo.SetSkillSlotUnlock(UICharacterSelect.SelectCharacterType);
            FlurryManager.LogEventWithPara("SpendGems", string.Empty, "BuySkillSlot");

            // A fresh slot prefab replaces the last slot item, index Global.MAX_EQUIPPED_SKILL -
            // 1, which is the slot this unlock opens.
            GameObject scrollItem = (GameObject)Instantiate((GameObject)(Resources.Load("UI/SHOP/EquipSlot_Skill") as GameObject));
            m_selectSkillScrollListDown.RemoveItem(Global.MAX_EQUIPPED_SKILL - 1, true);
            UpdateSelectSkillButtonDown(string.Empty, scrollItem, Global.MAX_EQUIPPED_SKILL - 1);
            // The new item is added at the end, the slot the old one was removed from, and the
            // list scrolls back to the top.
            m_selectSkillScrollListDown.AddItem(scrollItem);
            m_selectSkillScrollListDown.ScrollToItem(0, 0f);

            int skillCount = DataCache.CurrentPlayerInfo.GetEquippedSkillCount(SelectCharacterType);
            // If fewer skills are equipped than the maximum, the skill count is the index of the
            // next empty slot, and that slot becomes the active button.
            if (skillCount < Global.MAX_EQUIPPED_SKILL)
            {
                SetSelectSkillActiveButton(skillCount);
            }

            UpdateText();
        }
    }

    public void SkillSlotConfirmNo()
    {
        HideSkillSlotConfirmSubMenu();
    }

    #endregion equip slot unlock

    /// <summary>
    /// Coroutine that fetches the server time. A random query value makes each request URL differ,
    /// so cached replies are not reused.
    /// </summary>
    IEnumerator GetServerTime()
    {
        WWW httpRequest = new WWW(Global.ServerDateUrl + "?t="+UnityEngine.Random.Range(0, 1234567890));
        yield return httpRequest;   //wait for request
        if (httpRequest.isDone && string.IsNullOrEmpty(httpRequest.error))       //the session is completed
        {
            // The reply text is stored as the server time, paired with Time.time at arrival so
            // later code can measure time elapsed since the fetch.
            Global.ServerDateTime = httpRequest.text;
            Global.LocalTime = Time.time;               //set the current time
            Debug.Log("Date:TimeStamp: " + Global.ServerDateTime + ", Parsed date: " + Global.GetRealDate() + ", bonus index: " + Global.GetDailyBonusIndex());
        }
    }

    public void ShowGoToMainMenuConfirm()
    {
        // The submenu is activated and its text set before the show animation plays.
        m_SM_GoToMainMenu.SetActiveRecursively(true);
        SpriteText tempSt = m_SM_GoToMainMenu.transform.FindChild("BG/Text").GetComponent<SpriteText>();
        tempSt.Text = DataTables.GetTextDataByID(386, LanguageType);
        PlayShowSubMenuAnimation(m_SM_GoToMainMenu);
    }

    public void HideGoToMainMenuConfirm()
    {
        PlayHideSubMenuAnimation(m_SM_GoToMainMenu);
    }

    public void GoToMainMenu()
    {
        ReturnToMainMenu();
    }

    //server file table of blue description
    public string GetDescriptionTextId(string equipName, Actor.EquipEnum equipType)
    {
        string str = string.Empty;
        if (equipType == Actor.EquipEnum.Weapon)
        {
            string[] strArr = equipName.Split('_');

            if (strArr.Length == 4)
            {
                str = strArr[0] + "_" + strArr[1] + "_" + strArr[3];//get weaponname_componentname_level as string
            }
        }
        else
        {
            str = equipName;
        }

        if (m_blueDescription.ContainsKey(str))
        {
            return m_blueDescription[str];
        }
        else
        {
            return string.Empty;
        }
    }
    //Step 1, Update half price time.
    public void UpdateHalfPriceTime()
    {
        // Frame times are summed, and the half-price store is updated at most about once a second.
        m_accumDeltaTime += Time.deltaTime;

        if (m_accumDeltaTime >= 1f)
        {
            //Calculate time and reset attribute when update time.
            DataCache.CurrentPlayerInfo.ReduceHalfPriceTime(UICharacterSelect.SelectCharacterType, m_accumDeltaTime);
            m_accumDeltaTime = 0;

            //Refresh half price stage
            if (m_weaponScroll && m_curTap == TapState.WEAPON)
            {
                RefreshHalfPriceTime(m_weaponScroll);
            }

            if (m_outfitsScroll && m_curTap == TapState.OUTFITS)
            {
                RefreshHalfPriceTime(m_outfitsScroll);
            }

        }
    }

    /// <summary>
    /// Each list entry is a row whose children are equipment items. Each item's Button holds the
    /// equipment name in ButtonStrParam and the half-price state in ButtonParam.
    /// </summary>
    public void RefreshHalfPriceTime(UIScrollList equipScroll)
    {
        for (int count = 0; count < equipScroll.Count; count++)
        {
            GameObject scrollItem = equipScroll.GetItem(count).gameObject;

            for (int childCountIndex = 0; childCountIndex < scrollItem.transform.GetChildCount(); childCountIndex++)
            {
                GameObject equipItem = scrollItem.transform.GetChild(childCountIndex).gameObject;
                string equipButtonName = equipItem.transform.FindChild("Button").GetComponent<UIButton>().ButtonStrParam;

                UIButton equipButton = equipItem.transform.FindChild("Button").GetComponent<UIButton>();
                GameObject coinButton = equipItem.transform.FindChild("ButtonCoins").gameObject;
                GameObject rockButton = equipItem.transform.FindChild("ButtonRocks").gameObject;
                SpriteText popicSprite = rockButton.transform.FindChild("Text").GetComponent<SpriteText>();
                SpriteText popmoneySprite = coinButton.transform.FindChild("Text").GetComponent<SpriteText>();
                SpriteText halfCountDown = equipItem.transform.FindChild("CountDown").GetComponent<SpriteText>();
                SpriteText halfOff = equipItem.transform.FindChild("Text_Off").GetComponent<SpriteText>();
                // Items with no name are skipped, and only after all their child lookups have run.
                if (equipButtonName == null)
                {
                    continue;
                }

                Actor.EquipEnum equipType = GetEquipTypeWithName(equipButtonName);
                if (DataCache.CurrentPlayerInfo.IsInHalfPriceTime(UICharacterSelect.SelectCharacterType, equipType, equipButtonName))
                {
                    // ButtonParam marks an item as shown at half price. That lets the else-if
                    // branch below find the item once its offer has ended.
                    equipButton.ButtonParam = 1;

                    float countDown = DataCache.CurrentPlayerInfo.GetHalfPriceLastTime(UICharacterSelect.SelectCharacterType, equipType, equipButtonName);
                    if (countDown > 0)
                    {
                        SpriteText countDownText = equipItem.transform.FindChild("CountDown").GetComponent<SpriteText>();
                        // Whole hours by integer division: dividing by 3 and then by 1200 is the
                        // same as dividing by 3600. For 3725.4 seconds: 1 hour, (3725 - 3600) / 60
                        // = 2 minutes, 5 seconds, shown as "1:02:05".
                        int hours = (int)countDown / 3 / 1200;
                        int minutes = ((int)countDown - hours * 3600) / 60;
                        int seconds = (int)countDown - hours * 3600 - minutes * 60;
                        string str_minutes = minutes.ToString();
                        string str_seconds = seconds.ToString();

                        // Minutes and seconds are padded to two digits; hours are not padded.
                        if (minutes < 10) str_minutes = "0" + str_minutes;
                        if (seconds < 10) str_seconds = "0" + str_seconds;

                        countDownText.Text = hours.ToString() + ":" + str_minutes + ":" + str_seconds;
                        countDownText.SetHideForScroll(false);//ensure that this text doesn't hide when scroll

                        SpriteText halfPriceText = equipItem.transform.FindChild("Text_Off").GetComponent<SpriteText>();
                        halfPriceText.SetHideForScroll(false);

                        halfPriceText.Text = DataTables.GetTextDataByID(295, LanguageType);
                    }
                    else //price back to normal.
                    {
                        // When the countdown reaches zero, the shown gem and coin prices are
                        // doubled back from their halved values and the countdown and discount
                        // labels are hidden. The labels must hold plain integers or int.Parse
                        // throws.
                        popicSprite.Text = "" + int.Parse(popicSprite.Text) * 2;
                        popmoneySprite.Text = "" + int.Parse(popmoneySprite.Text) * 2;
                        //hide time tip.
                        halfCountDown.SetHideForScroll(true);
                        halfOff.SetHideForScroll(true);
                        equipButton.ButtonParam = 0;
                    }
                }
                //not in half price part.
                else if (equipButton.ButtonParam == 1)
                {
                    popicSprite.Text = "" + int.Parse(popicSprite.Text) * 2;
                    popmoneySprite.Text = "" + int.Parse(popmoneySprite.Text) * 2;                    
                    halfCountDown.SetHideForScroll(true);
                    halfOff.SetHideForScroll(true);
                    equipButton.ButtonParam = 0;
                }
            }
        }
    }

    void OnEnable()
    {
    
    }

    void OnDisable()
    {
        
    }

    /// <summary>
    /// Shows or hides the controller hint icons on every submenu's return button and on the map
    /// arrows. Each submenu field must be assigned; only the child transforms found in them are
    /// null-checked.
    /// </summary>
    private void ShowJoystickTipIcon(bool show)
    {
        Transform iapRestore = m_IapReslut.transform.FindChild("ReturnButton/KB_B");
        Transform bank = m_bankExchangeSubMenu.transform.FindChild("ReturnButton/KB_B");
        Transform weapUpgrade = m_SimpleLevelUpSubmenu.transform.FindChild("ReturnButton/KB_B");
        Transform weapPre = m_weaponPrevieSubmenu.transform.FindChild("ReturnButton/KB_B");
        Transform outPre = m_outfitesSubmenu.transform.FindChild("ReturnButton/KB_B");
        Transform compUpgrade = m_componentSubMenu.transform.FindChild("ReturnButton/KB_B");
        Transform compPre = m_componentPreviewSubmenu.transform.FindChild("ReturnButton/KB_B");
        Transform skillUpgrade = m_skillSubMenu.transform.FindChild("ReturnButton/KB_B");
        Transform facilityUpgrade = m_facilitiesSubMenu.transform.FindChild("ReturnButton/KB_B");

        Transform equipFacility = m_SM_EquipFacilities.transform.FindChild("ReturnButton/KB_B");

        Transform namingMenu = m_SM_Naming.transform.FindChild("ReturnButton/KB_B");
        Transform lanMenu = m_SM_LanNaming.transform.FindChild("ReturnButton/KB_B");
        Transform mapLeftArrow = m_SelectMap.transform.FindChild("Arrow/Arrow_L/Arrow/KB_L");
        Transform mapRightArrow = m_SelectMap.transform.FindChild("Arrow/Arrow_R/Arrow/KB_R");

        if (show)
        {
            if (iapRestore)
                iapRestore.renderer.enabled = true;

            if (bank)
                bank.renderer.enabled = true;

            if (weapUpgrade)
                weapUpgrade.renderer.enabled = true;

            if (weapPre)
                weapPre.renderer.enabled = true;

            if (outPre)
                outPre.renderer.enabled = true;

            if (compUpgrade)
                compUpgrade.renderer.enabled = true;

            if (compPre)
                compPre.renderer.enabled = true;

            if (skillUpgrade)
                skillUpgrade.renderer.enabled = true;

            if (facilityUpgrade)
                facilityUpgrade.renderer.enabled = true;

            if (equipFacility)
                equipFacility.renderer.enabled = true;

            if (namingMenu)
                namingMenu.renderer.enabled = true;

            if (lanMenu)
                lanMenu.renderer.enabled = true;

            if (mapLeftArrow)
                mapLeftArrow.renderer.enabled = true;

            if (mapRightArrow)
                mapRightArrow.renderer.enabled = true;
        }
        else
        {
            if (iapRestore)
                iapRestore.renderer.enabled = false;

            if (bank)
                bank.renderer.enabled = false;

            if (weapUpgrade)
                weapUpgrade.renderer.enabled = false;

            if (weapPre)
                weapPre.renderer.enabled = false;

            if (outPre)
                outPre.renderer.enabled = false;

            if (compUpgrade)
                compUpgrade.renderer.enabled = false;

            if (compPre)
                compPre.renderer.enabled = false;

            if (skillUpgrade)
                skillUpgrade.renderer.enabled = false;

            if (facilityUpgrade)
                facilityUpgrade.renderer.enabled = false;

            if (equipFacility)
                equipFacility.renderer.enabled = false;

            if (namingMenu)
                namingMenu.renderer.enabled = false;

            if (lanMenu)
                lanMenu.renderer.enabled = false;

            if (mapLeftArrow)
                mapLeftArrow.renderer.enabled = false;

            if (mapRightArrow)
                mapRightArrow.renderer.enabled = false;
        }
    }

    /// <summary>
    /// Picks the close action for the open submenu in m_subMenuStatus. States with no case do
    /// nothing.
    /// </summary>
    public void HandleEscapeButton(bool isKeyB)
    {
        switch (m_subMenuStatus)
        {
            // With no submenu open, only a non-B escape leaves the group; the B key does nothing
            // here.
            case SubMenuStatus.NONE:
                {
                    if (!isKeyB)
                    {
                        ReturnGroup();
                    }
                    break;
                }
            case SubMenuStatus.BANK_EXCHANGE:
                {
                    HideBankSubMenuExchange();
                    break;
                }
            case SubMenuStatus.WEAPON_PREVIEW:
                {
                    HideWeaponPreview();
                    break;
                }
            case SubMenuStatus.WEAPON_UPGRADE:
                {
                    HideSimpleLevelUpMenu();
                    break;
                }
            case SubMenuStatus.OUTFIT_PREVIEW:
                {
                    HideOutfitesSubmenu();
                    break;
                }
            case SubMenuStatus.COMPONENT_UPGRADE:
                {
                    HideComponentUpgrade();
                    break;
                }
            case SubMenuStatus.COMPONENT_EQUIP:
                {
                    HideComponentPreview();
                    break;
                }
            case SubMenuStatus.SKILL_UPGRADE:
                {
                    HideSkillUpdrade();
                    break;
                }
            case SubMenuStatus.TURRET_UPGRADE:
                {
                    HideFacilitiesUpgrade();
                    break;
                }
            // Character upgrades share the simple level-up menu with weapon upgrades, so both
            // states close it the same way.
            case SubMenuStatus.CHARACTER_UPGRADE:
                {
                    HideSimpleLevelUpMenu();
                    break;
                }
            case SubMenuStatus.TURRET_EQUIP:
                {
                    HideEquipFacilities();
                    break;
                }
            case SubMenuStatus.LAN_MENU:
                {
                    HideSubmenuLanNameing();
                    break;
                }
            case SubMenuStatus.WAN_MENU:
                {
                    HideSubmenuNameing();
                    break;
                }
            // In the exit menu, the back button cancels quitting.
            case SubMenuStatus.EXIT_MENU:
                {
                    QuitGameCancell();
                    break;
                }
        }
    }

    /// <summary>
    /// Holds one bank entry: icon name, amount, button object, button type and price text. The type
    /// starts as NONE and the price as an empty string until filled in.
    /// </summary>
    public class BankStruct
    {
        public string m_iconName;
        public int m_num;
        public GameObject m_bankButton;
        public BankButtonType m_type = BankButtonType.NONE;
        public string m_price = string.Empty;
    }
}
