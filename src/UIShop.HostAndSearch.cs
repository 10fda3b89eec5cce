/*
 * Runs the shop's multiplayer flow: starting a LAN or WAN host, typing a room password or a search
 * name, searching for hosts, listing them with ping signal icons and joining one, plus Unity's
 * network and master-server callbacks. One password sub-menu serves both inputs, told apart by
 * m_isSearchName, and m_isJoinPassWord further splits the password case into a host choosing its
 * own password and a client entering one to join. LAN results arrive through LANBroadcastService
 * callbacks into Global.LocalSerachServerInfoList, and WAN results through
 * MasterServer.PollHostList. Both become scroll-list items whose join button carries a
 * '|'-separated string that PressConnectToHost splits back into connection fields. Failure
 * callbacks show a message and call ReturnGroup only while NextState is one of the pending network
 * transitions.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class UIShop : MonoBehaviour {
	
	/// <summary>
	/// Rebuilds waitBG for the host screen; UpdateHosetSetUi schedules it 0.8 seconds after a
	/// refresh so the widgets are active when their buttons are collected. lanwanBG is emptied too,
	/// so no button from the LAN/WAN choice stays reachable.
	/// </summary>
	private void InitHostSetButtonParams()
	{		
		if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.lanwanBG);
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.waitBG);

			// MULIT_DONE and MULIT_CHANCEL add nothing here, so in those states the return button
			// is the only controller target.
			switch(m_StartButtonState)
			{
			case StartButtonState.MULIT_DONE:
				break;
			case StartButtonState.MULIT_CHANCEL:
				break;
			case StartButtonState.MULIT_START:
				// The remove button is shown only on the server in MULIT_START (see
				// UpdateHosetSetUi), so its visibility decides whether start and remove are bound;
				// a client in MULIT_START gets only the return button.
				UIButton tempButton = m_MultiPlayer_Host.transform.FindChild("HighScore/NameBar_Player2/Button_Remove").GetComponent<UIButton>();
				if(!tempButton.IsHidden())
				{
					if(startGroupButton && startGroupButton.activeInHierarchy)
					{
						JoystickCtrl.Active.AddToButtonGroup(startGroupButton, "PressStartButton", null, JoystickCtrl.Active.waitBG);
					}
					
					if(tempButton.gameObject && tempButton.gameObject.activeInHierarchy)
					{
						JoystickCtrl.Active.AddToButtonGroup(tempButton.gameObject, "PressRemovePlayerButton", null, JoystickCtrl.Active.waitBG);
					}
				}
				break;
			}
						
			if(returnGroupButton && returnGroupButton.activeInHierarchy)
			{
				JoystickCtrl.Active.AddToButtonGroup(returnGroupButton, "ReturnGroup", null, JoystickCtrl.Active.waitBG);
			}

			// After sequencing, the cursor starts on the first button of the group, or is null
			// when the group ended up empty.
			JoystickCtrl.Active.SetButtonSequence(JoystickCtrl.Active.waitBG);
			if(JoystickCtrl.Active.waitBG.Count > 0)
			{
				JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.waitBG[0];
			}
			else
			{
				JoystickCtrl.Active.curButton = null;
			}
			JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.WaitGroup;
			JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.ShopScene;
			JoystickCtrl.Active.ShowArrow();

		}
	}
	
	/// <summary>
	/// Hides the naming pop-up for the current mode. ShowPassWordInputMenu uses it to make room for
	/// the password menu, and the show variant below brings the same pop-up back after the password
	/// menu closes; with neither mode set, both do nothing.
	/// </summary>
	private void HideInputPasswordLastMenu()
	{
		if(m_MultiState == MultiState.WAN)
		{
			PlayHideSubMenuAnimation(m_SM_Naming);
		}
		else if(m_MultiState == MultiState.LAN)
		{
			PlayHideSubMenuAnimation(m_SM_LanNaming);
		}
	}
	
	private void ShowInputPasswordLastMenu()
	{
		if(m_MultiState == MultiState.WAN)
		{
			UpdateWanLock();
			PlayShowSubMenuAnimation(m_SM_Naming);
		}
		else if(m_MultiState == MultiState.LAN)
		{
			UpdateLanLock();
			PlayShowSubMenuAnimation(m_SM_LanNaming);
		}
	}
	
	
	
	/// <summary>
	/// Opens the password menu over the naming pop-up. The child named Text_Incorrect is hidden on
	/// every open, and the child named Text_Title receives the prompt.
	/// </summary>
	private void ShowPassWordInputMenu()
	{
		HideInputPasswordLastMenu();
		PlayShowSubMenuAnimation(m_SM_Password);
		
		UITextField tempUITextField = m_SM_Password.transform.FindChild("NameBar").GetComponent<UITextField>();
		SpriteText title_Text = m_SM_Password.transform.FindChild("NameBar/Text_Incorrect").GetComponent<SpriteText>();
		SpriteText message_Text = m_SM_Password.transform.FindChild("NameBar/Text_Title").GetComponent<SpriteText>();
		
		title_Text.Hide(true);
		
		if(Global.RoomPassword == string.Empty)
		{
			m_lastPasswordName = string.Empty;
		}
		else
		{
			m_lastPasswordName = Global.RoomPassword;
		}
		
		// The same field is pre-filled with the last search name or the last password, depending
		// on which input this menu is serving.
		if(m_isSearchName)
		{
			message_Text.Text = DataTables.GetTextDataByID(366, LanguageType);
			tempUITextField.Text = m_lastSearchName;
		}
		else
		{
			message_Text.Text = DataTables.GetTextDataByID(344, LanguageType);
			tempUITextField.Text = m_lastPasswordName;
		}
		
		// Removing each delegate before adding it keeps exactly one registration per handler,
		// however many times the menu is opened.
		tempUITextField.RemoveFocusDelegate(InputPasswordGetFouces);
		tempUITextField.RemoveCommitDelegate(InputPasswordLostFouces);
		tempUITextField.AddFocusDelegate(InputPasswordGetFouces);
		tempUITextField.AddCommitDelegate(InputPasswordLostFouces);
		tempUITextField.SetValidationDelegate(InputValidator);
	}
	
	/// <summary>
	/// In search-name mode, closing only clears the flag and leaves the naming pop-up hidden.
	/// Otherwise, cancelling discards both the typed and the global room password, leaves join mode
	/// and reopens the naming pop-up.
	/// </summary>
	private void HidePassWordInputMenu()
	{
		PlayHideSubMenuAnimation(m_SM_Password);
		
		if(m_isSearchName)
		{
			m_isSearchName = false;
			return;
		}
		
		m_lastPasswordName = string.Empty;
		Global.RoomPassword = string.Empty;
		m_isJoinPassWord = false;
		ShowInputPasswordLastMenu();
	}
	
	/// <summary>
	/// Focusing empties the field so typing starts fresh; InputPasswordLostFouces puts the old
	/// value back if nothing is typed before commit.
	/// </summary>
	private void InputPasswordGetFouces(UITextField field)
	{
		field.Text = string.Empty;
	}
	
	/// <summary>
	/// An empty or null commit restores the last stored value with the cursor at 0 and keeps it
	/// unchanged; a non-empty one replaces it. For example, with the last password "ABC", focusing
	/// clears the field and committing empty shows "ABC" again.
	/// </summary>
	private void InputPasswordLostFouces(IKeyFocusable control)
	{
		string name = control.Content;
		if(name == null || name == string.Empty)
		{
			int cursor = 0;
			if(m_isSearchName)
			{
				control.SetInputText(m_lastSearchName, ref cursor);
			}
			else
			{
				control.SetInputText(m_lastPasswordName, ref cursor);
			}
			return;
		}
		
		if(m_isSearchName)
		{
			m_lastSearchName = name;
		}
		else
		{
			m_lastPasswordName = name;
		}
	}
	
	/// <summary>
	/// Handles the password menu's confirm in three cases: a search name starts the search and
	/// returns early, a host stores its own password, and a joining client tries to connect.
	/// </summary>
	private void ConfimPassword()
	{
		PlayHideSubMenuAnimation(m_SM_Password);
		
		if(m_isSearchName)
		{
			StartGroupMapToSearchWaitting();
			StartNetworkSearch();
			Global.NetworkPlay2Name = m_lastInputName;
			m_isSearchName = false;
			return;
		}
		
		if(m_isJoinPassWord == false) //第一種狀況為房主在建立服務器是輸入密碼
		{
			Global.RoomPassword = m_lastPasswordName;
		  	ShowInputPasswordLastMenu();
			UpdateHosetSetUi();
		}
		else //第二種狀況為除房主外，使用者在加入服務器時發現此服務器需驗證密碼
		{
			// For LAN the typed password is compared case-insensitively with the broadcast one, so
			// "abc" matches "ABC". For WAN the list only carries a "1" flag, so no local check is
			// made and the server's answer comes back through OnFailedToConnect.
			if(m_MultiState == MultiState.WAN || m_lastPasswordName.ToUpper() == connectPassword.ToUpper())
			{
				StartSearchListToConnecting();
				if(m_MultiState == MultiState.LAN)
				{
					Network.Connect(connectIP,connectPort,connectPassword);
				}
				else
				{
					// The upper-cased password matches StartMulitHost, which sets the server's
					// incomingPassword in upper case. Every polled host whose guid equals
					// connectGUID is connected to; a null poll makes no connect call.
					HostData[] hosts  = MasterServer.PollHostList();
					if(hosts != null)
					{
						for (int i = 0; i < hosts.Length; i++)
						{
							if(hosts[i].guid == connectGUID)
							{
								Network.Connect(hosts[i],m_lastPasswordName.ToUpper());
							}
						}
					}
				}
			}
			else
			{
				ShowNetworkMessageMenu(DataTables.GetTextDataByID(336, LanguageType));
			}
		}
		// Both flags are cleared on every path that reaches here, whether the connect started or
		// the mismatch message was shown.
		m_isJoinPassWord = false;
		m_isSearchName = false;
	}
	
	/// <summary>
	/// In controller mode the message hides itself after 2 seconds through Invoke; without a
	/// controller nothing in this method hides it.
	/// </summary>
	private void ShowNetworkMessageMenu(string msg)
	{
		SpriteText message_Text = m_SM_MultiPlayerMessage.transform.FindChild("ResultStr").GetComponent<SpriteText>();
		message_Text.Text = msg;
		PlayShowSubMenuAnimation(m_SM_MultiPlayerMessage);
		if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			Invoke("HideNetworkMessageMenu",2.0f);
		}
	}
	
	private void HideNetworkMessageMenu()
	{
		PlayHideSubMenuAnimation(m_SM_MultiPlayerMessage);
	}
	
	/// <summary>
	/// Starts the server for the current mode and returns false after showing an error if
	/// InitializeServer fails. The connection limit leaves one slot for the host: with
	/// MAX_NETWORK_PLAYER_NUM of 2, one client can join. m_lastEffectPassword keeps the password
	/// the server started with, which UpdateHosetSetUi reads to show the lock icon. With neither
	/// mode set, no server starts, yet the UI is refreshed and true is returned.
	/// </summary>
	private bool StartMulitHost()
	{
		if(m_MultiState == MultiState.LAN)
		{
			Network.incomingPassword = Global.RoomPassword.ToUpper();
			m_lastEffectPassword = Global.RoomPassword;
			
			NetworkConnectionError result = Network.InitializeServer(Global.MAX_NETWORK_PLAYER_NUM - 1, Global.GameListenPort, false);
			if(result == NetworkConnectionError.NoError)
			{
				StartLanBroadCasting();
			}
			else
			{
				ShowNetworkMessageMenu(DataTables.GetTextDataByID(369, LanguageType));
				return false;
			}
		}
		else if(m_MultiState == MultiState.WAN)
		{
			Network.incomingPassword = Global.RoomPassword.ToUpper();
			m_lastEffectPassword = Global.RoomPassword;
			
			// The WAN server passes true for NAT, where the LAN server passes false.
			NetworkConnectionError result = Network.InitializeServer(Global.MAX_NETWORK_PLAYER_NUM - 1, Global.GameListenPort, true);
			if(result == NetworkConnectionError.NoError)
			{
				MasterServer.updateRate = 0;
				if(m_MultiType == MultiType.ENDLESS)
				{
					// The registered comment is "<lock>|<value>", where lock is "1" when a
					// password is set and empty otherwise. For example, an endless room with a
					// password and MultiDiffLeve 2 registers "1|2", and without a password "|2".
					// InitWanSearchList splits this exact format, and the game type string must
					// match the one StartNetworkSearch requests.
					MasterServer.RegisterHost(Global.GAMENAME + Global.VERSION, DataCache.CurrentPlayerInfo.GetPlayerName().ToUpper(), (Global.RoomPassword == string.Empty ? string.Empty : "1") + "|" + MultiDiffLeve);
				}
				else
				{
					MasterServer.RegisterHost(Global.GAMENAME + Global.VERSION + "MISSION" + SELECT_MISSION_INDEX, DataCache.CurrentPlayerInfo.GetPlayerName().ToUpper(), (Global.RoomPassword == string.Empty ? string.Empty : "1") + "|" + SELECT_MISSION_INDEX);
				}
				Debug.Log("Global.GAMENAME:" + Global.GAMENAME + "Global.VERSION:" + Global.VERSION + "PlayerNmae:" + DataCache.CurrentPlayerInfo.GetPlayerName().ToUpper());
			}
			else
			{
				ShowNetworkMessageMenu(DataTables.GetTextDataByID(369, LanguageType));
				return false;
			}
		}

		UpdateHosetSetUi();
		return true;
	}
	
	/// <summary>
	/// Tears down hosting or joining: removes the temporary second player, stops LAN broadcasting
	/// and clears LAN results, or on WAN unregisters the host (server) or drops the cached host
	/// list (client). It then closes the connection, hides the waiting text and returns the start
	/// button to MULIT_DONE.
	/// </summary>
	private void ChancelMulitHost()
	{	
		DestroyNetworkPlayerTemp();
		if(m_MultiState == MultiState.LAN)
		{
			if(m_lanBS != null)
			{
				m_lanBS.StopAllLANFunction();
			}
			
			if(Network.isServer)
			{
				Global.LocalSerachServerInfoList.Clear();
			}
			else
			{
				Global.LocalSerachServerInfoList.Clear();
			}
			
			ClosePlayerNetWorkConnect();
		}
		else
		{
			if(Network.isServer)
			{
				MasterServer.UnregisterHost();
			}
			else
			{
				MasterServer.ClearHostList();
			}
			
			ClosePlayerNetWorkConnect();
		}
		HideWaittingMenu();
		ChangeStartButtonState(StartButtonState.MULIT_DONE);
	}
	
	private void ShowWaittingMenu(string waitStr)
	{
		GameObject waittingGameObject = m_MultiPlayer_Host.transform.FindChild("Hosting").gameObject;
		SpriteText waitText = m_MultiPlayer_Host.transform.FindChild("Hosting/Text").GetComponent<SpriteText>();
		waitText.Text = waitStr;
		
		m_MultiPlayer_Host.SetActive(true);
		waittingGameObject.SetActiveRecursively(true);
	}
	
	/// <summary>
	/// Both waiting-menu methods keep the host panel active and toggle only its Hosting child.
	/// </summary>
	private void HideWaittingMenu()
	{		
		GameObject waittingGameObject = m_MultiPlayer_Host.transform.FindChild("Hosting").gameObject;

		m_MultiPlayer_Host.SetActive(true);
		waittingGameObject.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// MULIT_CHANCEL is the only state that keeps the foreground input lock in place when
	/// PlayHideSubMenuAnimation closes a sub-menu.
	/// </summary>
	private bool IsNeedStillLockInput()
	{
		if(m_StartButtonState == StartButtonState.MULIT_CHANCEL)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Sets m_networkSearchTimer to 8 seconds and starts a search for the current mode; with
	/// neither mode set only the timer changes.
	/// </summary>
	private void StartNetworkSearch()
	{
		m_networkSearchTimer = 8.0f;

		if(m_MultiState == MultiState.LAN)
		{
			// The broadcast service is added to this object on first use and reused on later
			// searches.
			if(m_lanBS == null)
			{
				m_lanBS = gameObject.AddComponent<LANBroadcastService>();	
			}
						
			Global.LocalSerachServerInfoList.Clear();
			// The mission port offset is set before StartSearchBroadCasting, so it applies to the
			// search that starts here; endless mode turns it off.
			if(m_MultiType == MultiType.MISSSION)
			{
				m_lanBS.EnableMissionPortOffset(SELECT_MISSION_INDEX);
			}
			else
			{
				m_lanBS.DisableMissionPortOffset();
			}
			
			m_lanBS.StopAllLANFunction();
			m_lanBS.StartSearchBroadCasting();
			
			m_lanBS.delWhenServerFound = OnFindLoaclServerOK;
			m_lanBS.delWhenServerMustStarted = OnFindLoaclServerNO;
		}
		else if(m_MultiState == MultiState.WAN)
		{
			// The cached list is cleared first so that a later PollHostList does not return hosts
			// from an earlier request. The requested game type matches the one RegisterHost uses,
			// so endless rooms and each mission index only see their own hosts.
			MasterServer.ClearHostList();
			if(m_isSearchName)
			{
				// Hosts register with their upper-cased player name, so the search name is
				// upper-cased to match it in IsSearchedHost. An empty m_searchHostName lets every
				// host through.
				m_searchHostName = m_lastSearchName.ToUpper();
				if(m_MultiType == MultiType.ENDLESS)
				{
					MasterServer.RequestHostList(Global.GAMENAME + Global.VERSION);
				}
				else
				{
					MasterServer.RequestHostList(Global.GAMENAME + Global.VERSION + "MISSION" + SELECT_MISSION_INDEX);
				}
				
				Debug.Log("Global.GAMENAME:" + Global.GAMENAME + "Global.VERSION:" + Global.VERSION + "SearchName:" + m_lastSearchName.ToUpper());
			}
			else
			{
				m_searchHostName = string.Empty;
				if(m_MultiType == MultiType.ENDLESS)
				{
					MasterServer.RequestHostList(Global.GAMENAME + Global.VERSION);
				}
				else
				{
					MasterServer.RequestHostList(Global.GAMENAME + Global.VERSION + "MISSION" + SELECT_MISSION_INDEX);
				}
				Debug.Log("Global.GAMENAME:" + Global.GAMENAME + "Global.VERSION:" + Global.VERSION);
			}

		}
	}
	
	/// <summary>
	/// Turns the finished search into either the host list or a no-result message followed by
	/// ReturnGroup. LAN broadcasting is stopped in both LAN outcomes.
	/// </summary>
	private void CheckSearchReslut()
	{
		if(m_MultiState == MultiState.LAN)
		{
			if(Global.LocalSerachServerInfoList.Count > 0)
			{
				InitLanSearchList();
				StartWaittingToSearchList();
			}
			else
			{
				string noServerFoundString = DataTables.GetTextDataByID(327, LanguageType);
				ShowNetworkMessageMenu(noServerFoundString);
				ReturnGroup();
			}
			
			if(m_lanBS)
			{
				m_lanBS.StopAllLANFunction();
			}
		}
		else if(m_MultiState == MultiState.WAN)
		{
			// The WAN list opens only if at least one polled host passes IsSearchedHost, the same
			// filter InitWanSearchList applies.
			if(Array.Exists(MasterServer.PollHostList(), IsSearchedHost))
			{
				InitWanSearchList();
				StartWaittingToSearchList();
			}
			else
			{
				string noServerFoundString = DataTables.GetTextDataByID(327, LanguageType);
				ShowNetworkMessageMenu(noServerFoundString);
				ReturnGroup();
			}
		}
	}
	
	// Every host, or after a search by name only the host of that name.
	private bool IsSearchedHost(HostData host)
	{
		return m_searchHostName == string.Empty || host.gameName == m_searchHostName;
	}
	
	/// <summary>
	/// Builds one list item per LAN result. Each item gets a Ping in the same order it is added to
	/// the list, so ping i and list item i describe the same host, which UpdateSearchListPing
	/// relies on.
	/// </summary>
	private void InitLanSearchList()
	{
		GameObject tempObjectBase = null;
		if(m_MultiType == MultiType.ENDLESS)
		{
			tempObjectBase = (GameObject)Resources.Load("UI/SHOP/Item_Search");
		}
		else
		{
			tempObjectBase = (GameObject)Resources.Load("UI/SHOP/Item_Search_Scene3");
		}
				
		UIPanel scrollPanel = m_MultiPlayer_Search.transform.FindChild("Items").GetComponent<UIPanel>();
		UIPanel slider = m_MultiPlayer_Search.transform.FindChild("Slider").GetComponent<UIPanel>();
		UIScrollList scrollList = m_MultiPlayer_Search.transform.FindChild("Items/ScrollList").GetComponent<UIScrollList>();
		
		scrollList.ClearList(true);
		SearchHostClear();
		
		for(int i = 0; i < Global.LocalSerachServerInfoList.Count; i++)
		{
			GameObject tempGameObject = (GameObject)Instantiate(tempObjectBase);
			
			UIButton ButtonJoin = tempGameObject.transform.FindChild("ButtonJoin").GetComponent<UIButton>();
			SpriteText ButtonJoin_Text = tempGameObject.transform.FindChild("ButtonJoin/Text").GetComponent<SpriteText>();
			Transform diffcultTransform = tempGameObject.transform.FindChild("Difficulty");
			PackedSprite lock_sprite = tempGameObject.transform.FindChild("Lock").GetComponent<PackedSprite>();	
			PackedSprite bad_sprite = tempGameObject.transform.FindChild("Signal/Bad").GetComponent<PackedSprite>();	
			PackedSprite good_sprite = tempGameObject.transform.FindChild("Signal/Good").GetComponent<PackedSprite>();	
			PackedSprite right_sprite = tempGameObject.transform.FindChild("Signal/Perfect").GetComponent<PackedSprite>();	
			SpriteText hostNameText = tempGameObject.transform.FindChild("Text_Name").GetComponent<SpriteText>();
				
			// LAN join data is "ip|port|difficulty|password", and the port is always
			// Global.GameListenPort. PressConnectToHost accepts exactly four fields in LAN mode.
			ButtonJoin.ButtonStrParam = Global.LocalSerachServerInfoList[i].strIP + "|" + Global.GameListenPort + "|" + Global.LocalSerachServerInfoList[i].diffcult + "|" + Global.LocalSerachServerInfoList[i].password;
			ButtonJoin_Text.Text = DataTables.GetTextDataByID(350, LanguageType);
			
			if(m_MultiType == MultiType.ENDLESS)
			{
				// Endless rooms show difficulty as icons: child j is visible when j <= difficulty,
				// so difficulty 2 shows children 0, 1 and 2. Mission rooms show difficulty + 1 as
				// a number, so 0 displays as 1.
				for(int j = 0;j < diffcultTransform.childCount; j++)
				{
					Transform tempTransform = diffcultTransform.GetChild(j);
					PackedSprite tempPackedSprite = tempTransform.GetComponent<PackedSprite>();
					if(j <= Global.LocalSerachServerInfoList[i].diffcult)
					{
						tempPackedSprite.SetHideForScroll(false);
					}
					else
					{
						tempPackedSprite.SetHideForScroll(true);
					}
				}
			
			}
			else
			{
				SpriteText diffText = diffcultTransform.FindChild("Text_level").GetComponent<SpriteText>();
				SpriteText diffNumText = diffcultTransform.FindChild("Text_num").GetComponent<SpriteText>();

				diffText.Text = DataTables.GetTextDataByID(422, LanguageType);
				diffNumText.Text = (Global.LocalSerachServerInfoList[i].diffcult + 1).ToString();
			}
			
			hostNameText.Text = Global.LocalSerachServerInfoList[i].hostName;
			
			if(Global.LocalSerachServerInfoList[i].password != string.Empty)
			{
				lock_sprite.SetHideForScroll(false);
			}
			else
			{
				lock_sprite.SetHideForScroll(true);
			}
			
			// Every new row shows the Bad signal until its first ping finishes.
			Ping ping = new Ping(Global.LocalSerachServerInfoList[i].strIP);
			m_searchPlayerPingList.Add(ping);
			
			bad_sprite.SetHideForScroll(false);
			good_sprite.SetHideForScroll(true);
			right_sprite.SetHideForScroll(true);

			scrollList.AddItem(tempGameObject);
		}
	}
	
	/// <summary>
	/// Builds the WAN list from the polled hosts. Hosts whose comment does not split into exactly
	/// two parts, or that fail the name filter, are dropped and their instantiated item is
	/// destroyed before a ping is made, so pings and list items stay aligned.
	/// </summary>
	private void InitWanSearchList()
	{
		GameObject tempObjectBase = null;
		if(m_MultiType == MultiType.ENDLESS)
		{
			tempObjectBase = (GameObject)Resources.Load("UI/SHOP/Item_Search");
		}
		else
		{
			tempObjectBase = (GameObject)Resources.Load("UI/SHOP/Item_Search_Scene3");
		}
		
		UIPanel scrollPanel = m_MultiPlayer_Search.transform.FindChild("Items").GetComponent<UIPanel>();
		UIPanel slider = m_MultiPlayer_Search.transform.FindChild("Slider").GetComponent<UIPanel>();
		UIScrollList scrollList = m_MultiPlayer_Search.transform.FindChild("Items/ScrollList").GetComponent<UIScrollList>();
		
		scrollList.ClearList(true);
		SearchHostClear();
		
		HostData[] hostDataArray = MasterServer.PollHostList();
		int index = 0;
		int max = 20;
		for(int i = 0;i < hostDataArray.Length; i++)
		{
			GameObject tempGameObject = (GameObject)Instantiate(tempObjectBase);
			
			UIButton ButtonJoin = tempGameObject.transform.FindChild("ButtonJoin").GetComponent<UIButton>();
			SpriteText ButtonJoin_Text = tempGameObject.transform.FindChild("ButtonJoin/Text").GetComponent<SpriteText>();
			Transform diffcultTransform = tempGameObject.transform.FindChild("Difficulty");
			PackedSprite lock_sprite = tempGameObject.transform.FindChild("Lock").GetComponent<PackedSprite>();	
			PackedSprite bad_sprite = tempGameObject.transform.FindChild("Signal/Bad").GetComponent<PackedSprite>();	
			PackedSprite good_sprite = tempGameObject.transform.FindChild("Signal/Good").GetComponent<PackedSprite>();	
			PackedSprite right_sprite = tempGameObject.transform.FindChild("Signal/Perfect").GetComponent<PackedSprite>();	
			SpriteText hostNameText = tempGameObject.transform.FindChild("Text_Name").GetComponent<SpriteText>();
			
			ButtonJoin_Text.Text = DataTables.GetTextDataByID(350, LanguageType);
			
			string[] tempString = hostDataArray[i].comment.Split(new char[] {'|'});
			if(tempString.Length != 2 || !IsSearchedHost(hostDataArray[i]))
			{
				Destroy(tempGameObject);
				continue;
			}
			// The first part is only the "1" flag or empty from StartMulitHost, not the password
			// itself.
			string password = tempString[0];
			int diff = int.Parse(tempString[1]);
						
			// WAN join data is "ip|port|guid|difficulty|flag"; PressConnectToHost needs all five
			// fields.
			ButtonJoin.ButtonStrParam = hostDataArray[i].ip[0] + "|" + hostDataArray[i].port + "|" +
										hostDataArray[i].guid + "|" + diff + "|" + password;
			
			if(m_MultiType == MultiType.ENDLESS)
			{
				for(int j = 0;j < diffcultTransform.childCount; j++)
				{
					Transform tempTransform = diffcultTransform.GetChild(j);
					PackedSprite tempPackedSprite = tempTransform.GetComponent<PackedSprite>();
					if(j <= diff)
					{
						tempPackedSprite.SetHideForScroll(false);
					}
					else
					{
						tempPackedSprite.SetHideForScroll(true);
					}
				}
			}
			else
			{
				SpriteText diffText = diffcultTransform.FindChild("Text_level").GetComponent<SpriteText>();
				SpriteText diffNumText = diffcultTransform.FindChild("Text_num").GetComponent<SpriteText>();

				diffText.Text = DataTables.GetTextDataByID(422, LanguageType);
				diffNumText.Text = (diff + 1).ToString();
			}
			
			hostNameText.Text = hostDataArray[i].gameName;
			
			if(password != string.Empty)
			{
				lock_sprite.SetHideForScroll(false);
			}
			else
			{
				lock_sprite.SetHideForScroll(true);
			}
				
			Ping ping = new Ping(hostDataArray[i].ip[0]);
			m_searchPlayerPingList.Add(ping);
			
			bad_sprite.SetHideForScroll(false);	
			good_sprite.SetHideForScroll(true);	
			right_sprite.SetHideForScroll(true);	
			
			scrollList.AddItem(tempGameObject);
			// index counts added items and the loop stops once it exceeds max: after the 21st item
			// index is 21, which is above 20, so at most 21 hosts are listed.
			index++;
			if(index > max)
			{
				break;
			}
		}
	}
	
	/// <summary>
	/// Refreshes the signal icons while the search list is the target state, and otherwise calls
	/// SearchHostClear. It relies on ping i belonging to list item i.
	/// </summary>
	private void UpdateSearchListPing()
	{
		if(NextState == PanelGroupState.GROUP_SERACH_WAITTING_TO_SEARCH_LIST)
		{
			for(int i = 0;i < m_searchPlayerPingList.Count; i++)
			{
				if(m_searchPlayerPingList[i] != null && m_searchPlayerPingList[i].isDone)
				{
					UIScrollList scrollList = m_MultiPlayer_Search.transform.FindChild("Items/ScrollList").GetComponent<UIScrollList>();
					IUIListObject item = scrollList.GetItem(i);
					
					if(item != null)
					{
						PackedSprite pingBad = item.transform.FindChild("Signal/Bad").GetComponent<PackedSprite>();
						PackedSprite pingGood = item.transform.FindChild("Signal/Good").GetComponent<PackedSprite>();
						PackedSprite pingPerfect = item.transform.FindChild("Signal/Perfect").GetComponent<PackedSprite>();
						UIButton connectButton = item.transform.FindChild("ButtonJoin").GetComponent<UIButton>();
						
						// A negative time shows Bad; below 200 shows Perfect; below 400 shows
						// Good; anything else shows Bad. For example, 150 gives Perfect, 250 Good
						// and 500 Bad.
						int time = m_searchPlayerPingList[i].time;
						if(time < 0)
						{
							pingBad.SetHideForScroll(false);
							pingGood.SetHideForScroll(true);
							pingPerfect.SetHideForScroll(true);
						}
						else if(time < 200)
						{
							pingBad.SetHideForScroll(true);
							pingGood.SetHideForScroll(true);
							pingPerfect.SetHideForScroll(false);
						}
						else if(time < 400)
						{
							pingBad.SetHideForScroll(true);
							pingGood.SetHideForScroll(false);
							pingPerfect.SetHideForScroll(true);
						}
						else
						{
							pingBad.SetHideForScroll(false);
							pingGood.SetHideForScroll(true);
							pingPerfect.SetHideForScroll(true);
						}

						// Each finished ping is replaced by a new one to the IP in the first field
						// of the row's join data, so the signal keeps updating while the list is
						// open.
						m_searchPlayerPingList[i].DestroyPing();
						string[] tempList = connectButton.ButtonStrParam.Split(new char[] {'|'});
						m_searchPlayerPingList[i] = new Ping(tempList[0]);
					}
						
				}
			}
		}
		else
		{
			SearchHostClear();
		}
	}
	
	/// <summary>
	/// Receives a row's join data. Counts other than four (LAN) or five (WAN) do nothing beyond
	/// hiding the arrow. An empty password field connects at once; otherwise the target is
	/// remembered, join mode is set and the password menu opens, and ConfimPassword completes the
	/// connect. The host's difficulty is copied into MultiDiffLeve in both cases.
	/// </summary>
	public void PressConnectToHost(string param)
	{
		if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			JoystickCtrl.Active.HideArrow();
		}
		
		if(m_MultiState == MultiState.LAN)
		{
			string[] tempString = param.Split(new char[] {'|'});
			if(tempString.Length == 4)
			{
				connectIP = tempString[0];
				connectPort = int.Parse(tempString[1]);
				MultiDiffLeve = int.Parse(tempString[2]);
				connectPassword = tempString[3];
				
				if(connectPassword == string.Empty)
				{
					Network.Connect(connectIP,connectPort);
					StartSearchListToConnecting();
				}
				else
				{
					m_isJoinPassWord = true;
					ChangeStartButtonState(StartButtonState.MULIT_DONE);
					ShowPassWordInputMenu();
				}
			}
		}
		else if(m_MultiState == MultiState.WAN)
		{
			string[] tempString = param.Split(new char[] {'|'});
			if(tempString.Length == 5)
			{
				connectIP = tempString[0];
				connectPort = int.Parse(tempString[1]);
				connectGUID = tempString[2];
				MultiDiffLeve = int.Parse(tempString[3]);
				connectPassword = tempString[4];
				
				if(connectPassword == string.Empty)
				{
					Network.Connect(connectGUID);
					StartSearchListToConnecting();
				}
				else
				{
					m_isJoinPassWord = true;
					ChangeStartButtonState(StartButtonState.MULIT_DONE);
					ShowPassWordInputMenu();
				}
			}
		}
	}
	
	
	/// <summary>
	/// The temporary second player is removed from LevelInfo's character list before the object
	/// goes, so that list keeps no reference to it, and its Actor gets DestroyActor before Destroy.
	/// </summary>
	private void DestroyNetworkPlayerTemp()
	{
		if(m_networkPlayerTempObject)
		{
			if(LevelInfo.Active)
			{
				LevelInfo.Active.m_currentCharObjects.Remove(m_networkPlayerTempObject);
			}
			
			Actor  tempActor = m_networkPlayerTempObject.GetComponent<Actor>();
			if(tempActor)
			{
				tempActor.DestroyActor();
			}
			Destroy(m_networkPlayerTempObject);
		}
	}
	
	/// <summary>
	/// LAN hosts are de-duplicated by IP, so repeated broadcasts from one host add only one entry.
	/// </summary>
	private void OnFindLoaclServerOK(LANBroadcastService.ReceivedMessage message)
	{
		foreach(LANBroadcastService.ReceivedMessage eachMessage in Global.LocalSerachServerInfoList)
		{
			if(eachMessage.strIP == message.strIP)
			{
				return;
			}
		}
		
		if(!Global.LocalSerachServerInfoList.Contains(message))
		{
			Global.LocalSerachServerInfoList.Add(message);
		}
	}
	
	private void OnFindLoaclServerNO()
	{
		
	}
				
	/// <summary>
	/// Shows a message chosen by the error and zeroes the search timer. ReturnGroup runs only
	/// during host setup, search waiting or connecting.
	/// </summary>
	private void OnFailedToConnectToMasterServer(NetworkConnectionError info)
	{
		if(NextState == PanelGroupState.GROUP_MAP_TO_HOST_SET || NextState == PanelGroupState.GROUP_MAP_TO_SERACH_WAITTING || NextState == PanelGroupState.GROUP_SEARCH_LIST_TO_CONNECTING)
		{
			if(info == NetworkConnectionError.TooManyConnectedPlayers)
			{
				ShowNetworkMessageMenu(DataTables.GetTextDataByID(368, LanguageType)); 
			}
			else if(info == NetworkConnectionError.ConnectionFailed)
			{
				ShowNetworkMessageMenu(DataTables.GetTextDataByID(335, LanguageType)); 
			}
			else if(info == NetworkConnectionError.CreateSocketOrThreadFailure)
			{
				ShowNetworkMessageMenu(DataTables.GetTextDataByID(369, LanguageType)); 
			}
			else
			{
				ShowNetworkMessageMenu(DataTables.GetTextDataByID(346, LanguageType)); 
			}
			
			m_networkSearchTimer = 0.0f;
			ReturnGroup();
		} 
	}
	
	/// <summary>
	/// A successful registration closes the master-server connection unless the host-set screen is
	/// the target state. Registration failures show a message. Any event not handled above zeroes
	/// the search timer and shows a different message; both of these paths go back only during the
	/// pending transitions.
	/// </summary>
	private void OnMasterServerEvent(MasterServerEvent msEvent)
	{                             
		if (msEvent == MasterServerEvent.RegistrationSucceeded)
		{ 
			Debug.Log("Server registered");
			if(NextState != PanelGroupState.GROUP_MAP_TO_HOST_SET)
			{
				RemoveAndCloseMasterServerConnect();
			}
		}
		else if(msEvent == MasterServerEvent.HostListReceived)
		{
		}
		else if(msEvent == MasterServerEvent.RegistrationFailedGameName || 
				msEvent == MasterServerEvent.RegistrationFailedGameType ||
				msEvent == MasterServerEvent.RegistrationFailedNoServer)
		{
			ShowNetworkMessageMenu(DataTables.GetTextDataByID(346, LanguageType));
			if(NextState == PanelGroupState.GROUP_MAP_TO_HOST_SET || NextState == PanelGroupState.GROUP_MAP_TO_SERACH_WAITTING || NextState == PanelGroupState.GROUP_SEARCH_LIST_TO_CONNECTING)
			{
				ReturnGroup();
			}
		}
		else
		{
			m_networkSearchTimer = 0.0f;
			ShowNetworkMessageMenu(DataTables.GetTextDataByID(345, LanguageType));  
			if(NextState == PanelGroupState.GROUP_MAP_TO_HOST_SET || NextState == PanelGroupState.GROUP_MAP_TO_SERACH_WAITTING || NextState == PanelGroupState.GROUP_SEARCH_LIST_TO_CONNECTING)
			{
				ReturnGroup();
			}
		}	
	}
	
	//RPC network event
	
	void OnPlayerConnected(NetworkPlayer player) 
	{
		// Setting maxConnections to -1 limits it to the connections currently open, so no further
		// player can join once one has.
		if(Network.isServer)
		{
			Network.maxConnections = -1;
		}
		
		// The server and the joining client (OnConnectedToServer) each send their character data
		// to the other side, so both end up with it.
		networkView.RPC("RPC_SendNetWorkCharacterDataToAll",RPCMode.Others);
	}
	
	void OnServerInitialized() 
	{
		
	}
	
	void OnConnectedToServer()
	{
		networkView.RPC("RPC_SendNetWorkCharacterDataToAll",RPCMode.Others);
	}
	
	/// <summary>
	/// On the server, a leaving player returns the room to MULIT_DONE and restarts LAN broadcasting
	/// unless IsServerRemove is set.
	/// </summary>
	void OnPlayerDisconnected(NetworkPlayer player) 
	{
		if(Network.isServer)
		{
			if(!IsServerRemove)
			{
				StartLanBroadCasting();
			}
			DestroyNetworkPlayerTemp();
			ChangeStartButtonState(StartButtonState.MULIT_DONE);
			UpdateHosetSetUi();
		}
		else
		{

		}
	}
	
	/// <summary>
	/// Only a client reacts, and only while it is moving from the search list into the host room.
	/// </summary>
	void OnDisconnectedFromServer(NetworkDisconnection info)
	{
		if(Network.isServer)
		{

		}
		else
		{
			//只有連接出去的client才需要對此請求作出反應
			if(NextState == PanelGroupState.GROUP_SEARCH_LIST_TO_HOST_ROOM)
			{
				ShowNetworkMessageMenu(DataTables.GetTextDataByID(334, LanguageType));
				ReturnGroup();
			}
		}
	}
	
	/// <summary>
	/// Shows a message chosen by the error; a wrong WAN password ends up here as InvalidPassword.
	/// ReturnGroup runs only during the pending transitions.
	/// </summary>
	void OnFailedToConnect(NetworkConnectionError error)
	{
		if(error == NetworkConnectionError.TooManyConnectedPlayers)
		{
			ShowNetworkMessageMenu(DataTables.GetTextDataByID(368, LanguageType)); 
		}
		else if(error == NetworkConnectionError.CreateSocketOrThreadFailure)
		{
			ShowNetworkMessageMenu(DataTables.GetTextDataByID(369, LanguageType)); 
		}
		else if(error == NetworkConnectionError.InvalidPassword)
		{
			ShowNetworkMessageMenu(DataTables.GetTextDataByID(336, LanguageType)); 
		}
		else
		{
			ShowNetworkMessageMenu(DataTables.GetTextDataByID(332, LanguageType)); 
		}
		
		if(NextState == PanelGroupState.GROUP_MAP_TO_HOST_SET || NextState == PanelGroupState.GROUP_MAP_TO_SERACH_WAITTING || NextState == PanelGroupState.GROUP_SEARCH_LIST_TO_CONNECTING)
		{
			ReturnGroup();
		} 
	}
	
	void OnNetworkInstantiate( NetworkMessageInfo info ) 
	{

	}


	void OnSerializeNetworkView( BitStream stream, NetworkMessageInfo info ) 
	{
		
	}
}
