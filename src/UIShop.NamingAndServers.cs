/*
 * Handles leaving the shop for a single-player level, opening the LAN and online naming submenus,
 * and choosing an online server. PressLanButton and PressWanButton set the multiplayer mode and
 * may divert to mission select or the map-unlock prompt. Otherwise they fill the submenu and, with
 * a gamepad on, schedule the Init*MenuButtonParams methods, which register the visible buttons in
 * lanwanBG and save the previous cursor state. The HideSubmenu methods either restore that saved
 * state or move the cursor to the start button. Server entries in Global.ServerInfoList are six
 * "|"-separated fields; InitWanServerList draws them, and ChangeMasterServer and
 * SetMasterServerInfo apply the chosen one, remembered in m_lastSelectServer.
 */
using UnityEngine;
using StriveEnums;
using System.Text.RegularExpressions;
using System;

public partial class UIShop : MonoBehaviour {
	/// <summary>
	/// Empties every gamepad button group and drops the cursor, so no shop button stays selectable
	/// once the game scene is running. It then runs the ClearNew* calls for the selected character
	/// and OnExit before any scene load. Cheat.IsCanSelectLevel decides between the level-select
	/// scene and Global.LoadNextLevel.
	/// </summary>
	private void GoToSingleGame() {
		if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn) {
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.leftBG);
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.rightBG);
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.topBG);
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.downBG);
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.scrollBG);
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.skillBG);
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.mapBG);
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.selectBG);
			JoystickCtrl.Active.curButton = null;
			JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.None;
			JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.GameScene;
			JoystickCtrl.Active.HideArrow();
		}
		// These run for UICharacterSelect.SelectCharacterType only, so other characters' data is
		// not touched.
		DataCache.CurrentPlayerInfo.ClearNewSkill(UICharacterSelect.SelectCharacterType);
		DataCache.CurrentPlayerInfo.ClearNewFacilities(UICharacterSelect.SelectCharacterType);
		DataCache.CurrentPlayerInfo.ClearNewEquip(UICharacterSelect.SelectCharacterType);
		this.OnExit();
		// When the cheat flag is set, the player picks a level instead of going straight to the
		// next one.
		if(Cheat.IsCanSelectLevel) {
			Global.LoadScene(Global.LevelSelectSceneName);
		}
		else {
			Global.LoadNextLevel();
		}
	}

	/// <summary>
	/// Same gamepad teardown, ClearNew* calls and OnExit as GoToSingleGame, but it always loads
	/// through Global.LoadScene2Level and has no cheat branch.
	/// </summary>
	private void GoToSinagleMap2Game() {
		if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn) {
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.leftBG);
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.rightBG);
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.topBG);
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.downBG);
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.scrollBG);
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.skillBG);
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.mapBG);
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.selectBG);
			JoystickCtrl.Active.curButton = null;
			JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.None;
			JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.GameScene;
			JoystickCtrl.Active.HideArrow();
		}
		DataCache.CurrentPlayerInfo.ClearNewSkill(UICharacterSelect.SelectCharacterType);
		DataCache.CurrentPlayerInfo.ClearNewFacilities(UICharacterSelect.SelectCharacterType);
		DataCache.CurrentPlayerInfo.ClearNewEquip(UICharacterSelect.SelectCharacterType);
		this.OnExit();
		Global.LoadScene2Level();
	}

	/// <summary>
	/// Radio state 1 is shown when Global.RoomPassword is null or empty, and state 0 when any
	/// password is set. UpdateWanLock applies the same rule to the online submenu, and both read
	/// the same global.
	/// </summary>
	private void UpdateLanLock() {
		UIRadioBtn lockRadioBtn = this.m_SM_LanNaming.transform.FindChild("Lock").GetComponent<UIRadioBtn>();
		if(Global.RoomPassword == null || Global.RoomPassword == string.Empty) {
			lockRadioBtn.SetState(1);
			return;
		}
		lockRadioBtn.SetState(0);
	}

	private void UpdateWanLock() {
		UIRadioBtn lockRadioBtn = this.m_SM_Naming.transform.FindChild("Lock").GetComponent<UIRadioBtn>();
		if(Global.RoomPassword == null || Global.RoomPassword == string.Empty) {
			lockRadioBtn.SetState(1);
			return;
		}
		lockRadioBtn.SetState(0);
	}

	/// <summary>
	/// Sets the cursor to the map-group entry registered for "PressLanButton".
	/// InitLanMenuButtonParams later copies curButton into prevButton, so this is where the cursor
	/// returns when the submenu closes.
	/// </summary>
	private void PressLanButton() {
		if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn) {
			JoystickCtrl.Active.HideArrow();
			int buttonIndex = JoystickCtrl.Active.GetPosition("PressLanButton", null, JoystickCtrl.Active.mapBG);
			if(buttonIndex > -1) {
				JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.mapBG[buttonIndex];
			}
			else {
				JoystickCtrl.Active.curButton = null;
			}
			JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.MapGroup;
		}
		this.m_MultiState = UIShop.MultiState.LAN;
		// When the first mission map is selected and the panel is heading from skills to the map,
		// the button opens mission select as a multiplayer mission. In that case the naming
		// submenu is not shown.
		if(this.m_MapSelectState == UIShop.MapSelectState.MISSION_MAP_1 && this.NextState == UIShop.PanelGroupState.GROUP_SKILL_TO_MAP) {
			this.m_IsMissionSingle = false;
			this.GroupToMissionSelect();
			return;
		}
		// A locked map shows the unlock prompt instead of the submenu, after m_MultiState has
		// already been set to LAN.
		if(DataCache.CurrentPlayerInfo.MapLocked) {
			this.ShowUnlockMapSubmenu();
			return;
		}
		this.PlayShowSubMenuAnimation(this.m_SM_LanNaming);
		// A missing name is replaced and saved. Random.Range with int arguments excludes the upper
		// bound, so the result runs from "Player1" to "Player9998", for example "Player4521".
		string playerName = DataCache.CurrentPlayerInfo.GetPlayerName();
		if(playerName == null || playerName == string.Empty) {
			playerName = "Player" + UnityEngine.Random.Range(1, 9999);
			DataCache.CurrentPlayerInfo.SetPlayerName(playerName);
		}
		// InputNameLostFouces puts this value back into the field when the player commits an empty
		// name.
		this.m_lastInputName = playerName;
		UITextField nameField = this.m_SM_LanNaming.transform.FindChild("NameBar").GetComponent<UITextField>();
		SpriteText nameTitleText = this.m_SM_LanNaming.transform.FindChild("NameBar/Text_Title").GetComponent<SpriteText>();
		SpriteText hostText = this.m_SM_LanNaming.transform.FindChild("Button_Host/Text").GetComponent<SpriteText>();
		SpriteText searchText = this.m_SM_LanNaming.transform.FindChild("Button_Search/Text").GetComponent<SpriteText>();
		nameTitleText.Text = DataTables.GetTextDataByID(322, UIShop.LanguageType);
		hostText.Text = DataTables.GetTextDataByID(323, UIShop.LanguageType);
		searchText.Text = DataTables.GetTextDataByID(324, UIShop.LanguageType);
		nameField.Text = playerName;
		// Focus clears the field, commit stores the name, and validation strips every character
		// that is not an ASCII letter or digit.
		nameField.RemoveFocusDelegate(new UITextField.FocusDelegate(this.InputNameGetFouces));
		nameField.RemoveCommitDelegate(new EZKeyboardCommitDelegate(this.InputNameLostFouces));
		nameField.AddFocusDelegate(new UITextField.FocusDelegate(this.InputNameGetFouces));
		nameField.AddCommitDelegate(new EZKeyboardCommitDelegate(this.InputNameLostFouces));
		nameField.SetValidationDelegate(new UITextField.ValidationDelegate(this.InputValidator));
		GameObject buttonsObj = this.m_SM_LanNaming.transform.FindChild("Buttons").gameObject;
		GameObject missionObj = this.m_SM_LanNaming.transform.FindChild("Mission").gameObject;
		SpriteText missionText = missionObj.transform.FindChild("Text_Mission").GetComponent<SpriteText>();
		SpriteText missionNumText = missionObj.transform.FindChild("Text_num").GetComponent<SpriteText>();
		missionText.Text = DataTables.GetTextDataByID(422, UIShop.LanguageType);
		// The mission number is shown one-based, so SELECT_MISSION_INDEX 0 displays "1".
		missionNumText.Text = (UIShop.SELECT_MISSION_INDEX + 1).ToString();
		// In the mission-select flow the difficulty buttons are hidden and the mission label is
		// shown; otherwise it is the other way round. InitLanMenuButtonParams registers only
		// active objects, so this choice also decides which buttons the gamepad can reach.
		if(this.m_panelGroupState == UIShop.PanelGroupState.GROUP_MAP_TO_MISSON_SELECT) {
			buttonsObj.SetActiveRecursively(false);
			missionObj.SetActiveRecursively(true);
		}
		else {
			buttonsObj.SetActiveRecursively(true);
			missionObj.SetActiveRecursively(false);
		}
		this.ChangeMultiDiffUi();
		this.UpdateLanLock();
		this.m_subMenuStatus = UIShop.SubMenuStatus.LAN_MENU;
		if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn) {
			// Gamepad registration is deferred by 0.1 seconds through Invoke by name, so the
			// string must match the method name exactly.
			base.Invoke("InitLanMenuButtonParams", 0.1f);
		}
	}

	/// <summary>
	/// Rebuilds lanwanBG from scratch, adding only objects that exist and are active in the
	/// hierarchy. Mission flow adds Search, then Host. The other flow adds Button1 to Button5, then
	/// Host, then Search. That order is what SetButtonSequence uses for navigation.
	/// </summary>
	private void InitLanMenuButtonParams() {
		if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn) {
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.lanwanBG);
			if(this.m_panelGroupState == UIShop.PanelGroupState.GROUP_MAP_TO_MISSON_SELECT) {
				GameObject missionLockObj = this.m_SM_LanNaming.transform.FindChild("Lock").gameObject;
				GameObject missionHostBtn = this.m_SM_LanNaming.transform.FindChild("Button_Host").gameObject;
				GameObject missionSearchBtn = this.m_SM_LanNaming.transform.FindChild("Button_Search").gameObject;
				if(missionSearchBtn && missionSearchBtn.activeInHierarchy) {
					JoystickCtrl.Active.AddToButtonGroup(missionSearchBtn, "ShowLanSearch", null, JoystickCtrl.Active.lanwanBG);
				}
				if(missionHostBtn && missionHostBtn.activeInHierarchy) {
					JoystickCtrl.Active.AddToButtonGroup(missionHostBtn, "ShowLanHostSetting", null, JoystickCtrl.Active.lanwanBG);
				}
				JoystickCtrl.Active.SetButtonSequence(JoystickCtrl.Active.lanwanBG);
			}
			else {
				GameObject diffButton1 = this.m_SM_LanNaming.transform.FindChild("Buttons/Button1").gameObject;
				GameObject diffButton2 = this.m_SM_LanNaming.transform.FindChild("Buttons/Button2").gameObject;
				GameObject diffButton3 = this.m_SM_LanNaming.transform.FindChild("Buttons/Button3").gameObject;
				GameObject diffButton4 = this.m_SM_LanNaming.transform.FindChild("Buttons/Button4").gameObject;
				GameObject diffButton5 = this.m_SM_LanNaming.transform.FindChild("Buttons/Button5").gameObject;
				GameObject lockObj = this.m_SM_LanNaming.transform.FindChild("Lock").gameObject;
				GameObject hostBtn = this.m_SM_LanNaming.transform.FindChild("Button_Host").gameObject;
				GameObject searchBtn = this.m_SM_LanNaming.transform.FindChild("Button_Search").gameObject;
				if(diffButton1 && diffButton1.activeInHierarchy) {
					JoystickCtrl.Active.AddToButtonGroup(diffButton1, "ChangeMultiDiffTo1", null, JoystickCtrl.Active.lanwanBG);
				}
				if(diffButton2 && diffButton2.activeInHierarchy) {
					JoystickCtrl.Active.AddToButtonGroup(diffButton2, "ChangeMultiDiffTo2", null, JoystickCtrl.Active.lanwanBG);
				}
				if(diffButton3 && diffButton3.activeInHierarchy) {
					JoystickCtrl.Active.AddToButtonGroup(diffButton3, "ChangeMultiDiffTo3", null, JoystickCtrl.Active.lanwanBG);
				}
				if(diffButton4 && diffButton4.activeInHierarchy) {
					JoystickCtrl.Active.AddToButtonGroup(diffButton4, "ChangeMultiDiffTo4", null, JoystickCtrl.Active.lanwanBG);
				}
				if(diffButton5 && diffButton5.activeInHierarchy) {
					JoystickCtrl.Active.AddToButtonGroup(diffButton5, "ChangeMultiDiffTo5", null, JoystickCtrl.Active.lanwanBG);
				}
				if(hostBtn && hostBtn.activeInHierarchy) {
					JoystickCtrl.Active.AddToButtonGroup(hostBtn, "ShowLanHostSetting", null, JoystickCtrl.Active.lanwanBG);
				}
				if(searchBtn && searchBtn.activeInHierarchy) {
					JoystickCtrl.Active.AddToButtonGroup(searchBtn, "ShowLanSearch", null, JoystickCtrl.Active.lanwanBG);
				}
				JoystickCtrl.Active.SetButtonSequence(JoystickCtrl.Active.lanwanBG);
			}
			// Saves the cursor, group and window state from before the submenu opened so
			// HideSubmenuLanNameing can restore them. A second call before closing would overwrite
			// them with the submenu's own state.
			JoystickCtrl.Active.prevButton = JoystickCtrl.Active.curButton;
			JoystickCtrl.Active.prevButtonGroup = JoystickCtrl.Active.curButtonGroup;
			JoystickCtrl.Active.prevWindowState = JoystickCtrl.Active.curWindowState;
			// Focus starts on the first registered button; if nothing was active, the cursor is
			// left null while the group and window state still switch to the submenu.
			if(JoystickCtrl.Active.lanwanBG.Count > 0) {
				JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.lanwanBG[0];
			}
			else {
				JoystickCtrl.Active.curButton = null;
			}
			JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.LanWanGroup;
			JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.LanWanMenuOpen;
			JoystickCtrl.Active.ShowArrow();
		}
	}

	/// <summary>
	/// Acts only on the host and only while at least one client is connected. It drops
	/// connections[0] with a disconnection notice, sets the start button back to MULIT_DONE,
	/// refreshes the host panel, removes the temporary player object and announces the game on the
	/// LAN again.
	/// </summary>
	private void PressRemovePlayerButton() {
		if(Network.isServer) {
			if(Network.connections.Length > 0) {
				// The flag is raised before the connection is closed, so it is already set when
				// the disconnect is handled.
				this.IsServerRemove = true;
				Network.CloseConnection(Network.connections[0], true);
				this.ChangeStartButtonState(UIShop.StartButtonState.MULIT_DONE);
				this.UpdateHosetSetUi();
				this.DestroyNetworkPlayerTemp();
				this.StartLanBroadCasting();
			}
		}
	}

	/// <summary>
	/// Does nothing outside LAN mode. The LANBroadcastService component is added once and reused on
	/// later calls.
	/// </summary>
	private void StartLanBroadCasting() {
		if(this.m_MultiState == UIShop.MultiState.LAN) {
			if(this.m_lanBS == null) {
				this.m_lanBS = base.gameObject.AddComponent<LANBroadcastService>();
			}
			// Mission games enable a port offset keyed by SELECT_MISSION_INDEX; every other game
			// disables it, so the offset never carries over from an earlier mission session.
			if(this.m_MultiType == UIShop.MultiType.MISSSION) {
				this.m_lanBS.EnableMissionPortOffset(UIShop.SELECT_MISSION_INDEX);
			}
			else {
				this.m_lanBS.DisableMissionPortOffset();
			}
			// Stopping all LAN activity first keeps an earlier search or announcement from running
			// alongside the new announcement.
			this.m_lanBS.StopAllLANFunction();
			this.m_lanBS.StartAnnounceBroadCasting();
			// Plain assignment replaces any handlers left from an earlier call instead of stacking
			// them.
			this.m_lanBS.delWhenServerFound = new LANBroadcastService.delJoinServer(this.OnFindLoaclServerOK);
			this.m_lanBS.delWhenServerMustStarted = new LANBroadcastService.delStartServer(this.OnFindLoaclServerNO);
		}
	}

	/// <summary>
	/// Empties the field on focus so typing starts from a blank entry; the previous name comes back
	/// on commit if nothing is typed.
	/// </summary>
	private void InputNameGetFouces(UITextField field) {
		field.Text = string.Empty;
	}

	/// <summary>
	/// An empty commit writes m_lastInputName back into the field through SetInputText, whose ref
	/// argument is a throwaway caret position of 0. The field's text is then the name saved and the
	/// one the search sends (m_lastInputName).
	/// </summary>
	private void InputNameLostFouces(IKeyFocusable control) {
		string name = control.Content;
		if(name == null || name == string.Empty) {
			int caretPos = 0;
			control.SetInputText(this.m_lastInputName, ref caretPos);
		}
		this.m_lastInputName = control.Content;
		DataCache.CurrentPlayerInfo.SetPlayerName(this.m_lastInputName);
	}

	/// <summary>
	/// Online counterpart of PressLanButton, using m_SM_Naming and WAN mode. It also rebuilds the
	/// server list before the difficulty buttons and lock icon are refreshed.
	/// </summary>
	private void PressWanButton() {
		if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn) {
			JoystickCtrl.Active.HideArrow();
			int buttonIndex = JoystickCtrl.Active.GetPosition("PressWanButton", null, JoystickCtrl.Active.mapBG);
			if(buttonIndex > -1) {
				JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.mapBG[buttonIndex];
			}
			else {
				JoystickCtrl.Active.curButton = null;
			}
			JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.MapGroup;
		}
		this.m_MultiState = UIShop.MultiState.WAN;
		if(this.m_MapSelectState == UIShop.MapSelectState.MISSION_MAP_1 && this.NextState == UIShop.PanelGroupState.GROUP_SKILL_TO_MAP) {
			this.m_IsMissionSingle = false;
			this.GroupToMissionSelect();
			return;
		}
		if(DataCache.CurrentPlayerInfo.MapLocked) {
			this.ShowUnlockMapSubmenu();
			return;
		}
		this.PlayShowSubMenuAnimation(this.m_SM_Naming);
		string playerName = DataCache.CurrentPlayerInfo.GetPlayerName();
		if(playerName == null || playerName == string.Empty) {
			playerName = "Player" + UnityEngine.Random.Range(1, 9999);
			DataCache.CurrentPlayerInfo.SetPlayerName(playerName);
		}
		this.m_lastInputName = playerName;
		UITextField nameField = this.m_SM_Naming.transform.FindChild("NameBar").GetComponent<UITextField>();
		SpriteText nameTitleText = this.m_SM_Naming.transform.FindChild("NameBar/Text_Title").GetComponent<SpriteText>();
		SpriteText hostText = this.m_SM_Naming.transform.FindChild("Button_Host/Text").GetComponent<SpriteText>();
		SpriteText searchText = this.m_SM_Naming.transform.FindChild("Button_Search/Text").GetComponent<SpriteText>();
		nameTitleText.Text = DataTables.GetTextDataByID(322, UIShop.LanguageType);
		hostText.Text = DataTables.GetTextDataByID(323, UIShop.LanguageType);
		searchText.Text = DataTables.GetTextDataByID(324, UIShop.LanguageType);
		nameField.Text = playerName;
		nameField.RemoveFocusDelegate(new UITextField.FocusDelegate(this.InputNameGetFouces));
		nameField.RemoveCommitDelegate(new EZKeyboardCommitDelegate(this.InputNameLostFouces));
		nameField.AddFocusDelegate(new UITextField.FocusDelegate(this.InputNameGetFouces));
		nameField.AddCommitDelegate(new EZKeyboardCommitDelegate(this.InputNameLostFouces));
		nameField.SetValidationDelegate(new UITextField.ValidationDelegate(this.InputValidator));
		GameObject buttonsObj = this.m_SM_Naming.transform.FindChild("Buttons").gameObject;
		GameObject missionObj = this.m_SM_Naming.transform.FindChild("Mission").gameObject;
		SpriteText missionText = missionObj.transform.FindChild("Text_Mission").GetComponent<SpriteText>();
		SpriteText missionNumText = missionObj.transform.FindChild("Text_num").GetComponent<SpriteText>();
		missionText.Text = DataTables.GetTextDataByID(422, UIShop.LanguageType);
		missionNumText.Text = (UIShop.SELECT_MISSION_INDEX + 1).ToString();
		if(this.m_panelGroupState == UIShop.PanelGroupState.GROUP_MAP_TO_MISSON_SELECT) {
			buttonsObj.SetActiveRecursively(false);
			missionObj.SetActiveRecursively(true);
		}
		else {
			buttonsObj.SetActiveRecursively(true);
			missionObj.SetActiveRecursively(false);
		}
		// The list is rebuilt each time the menu opens, and this also reapplies the remembered
		// server's settings.
		this.InitWanServerList();
		this.ChangeMultiDiffUi();
		this.UpdateWanLock();
		this.m_subMenuStatus = UIShop.SubMenuStatus.WAN_MENU;
		if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn) {
			base.Invoke("InitWanMenuButtonParams", 0.1f);
		}
	}

	/// <summary>
	/// Same registration as InitLanMenuButtonParams, but against m_SM_Naming and with the Wan host
	/// and search handler names. It saves the same prev* state that HideSubmenuNameing restores.
	/// </summary>
	private void InitWanMenuButtonParams() {
		if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn) {
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.lanwanBG);
			if(this.m_panelGroupState == UIShop.PanelGroupState.GROUP_MAP_TO_MISSON_SELECT) {
				GameObject missionLockObj = this.m_SM_Naming.transform.FindChild("Lock").gameObject;
				GameObject missionHostBtn = this.m_SM_Naming.transform.FindChild("Button_Host").gameObject;
				GameObject missionSearchBtn = this.m_SM_Naming.transform.FindChild("Button_Search").gameObject;
				if(missionSearchBtn && missionSearchBtn.activeInHierarchy) {
					JoystickCtrl.Active.AddToButtonGroup(missionSearchBtn, "ShowWanSearch", null, JoystickCtrl.Active.lanwanBG);
				}
				if(missionHostBtn && missionHostBtn.activeInHierarchy) {
					JoystickCtrl.Active.AddToButtonGroup(missionHostBtn, "ShowWanHostSetting", null, JoystickCtrl.Active.lanwanBG);
				}
				JoystickCtrl.Active.SetButtonSequence(JoystickCtrl.Active.lanwanBG);
			}
			else {
				GameObject diffButton1 = this.m_SM_Naming.transform.FindChild("Buttons/Button1").gameObject;
				GameObject diffButton2 = this.m_SM_Naming.transform.FindChild("Buttons/Button2").gameObject;
				GameObject diffButton3 = this.m_SM_Naming.transform.FindChild("Buttons/Button3").gameObject;
				GameObject diffButton4 = this.m_SM_Naming.transform.FindChild("Buttons/Button4").gameObject;
				GameObject diffButton5 = this.m_SM_Naming.transform.FindChild("Buttons/Button5").gameObject;
				GameObject lockObj = this.m_SM_Naming.transform.FindChild("Lock").gameObject;
				GameObject hostBtn = this.m_SM_Naming.transform.FindChild("Button_Host").gameObject;
				GameObject searchBtn = this.m_SM_Naming.transform.FindChild("Button_Search").gameObject;
				if(diffButton1 && diffButton1.activeInHierarchy) {
					JoystickCtrl.Active.AddToButtonGroup(diffButton1, "ChangeMultiDiffTo1", null, JoystickCtrl.Active.lanwanBG);
				}
				if(diffButton2 && diffButton2.activeInHierarchy) {
					JoystickCtrl.Active.AddToButtonGroup(diffButton2, "ChangeMultiDiffTo2", null, JoystickCtrl.Active.lanwanBG);
				}
				if(diffButton3 && diffButton3.activeInHierarchy) {
					JoystickCtrl.Active.AddToButtonGroup(diffButton3, "ChangeMultiDiffTo3", null, JoystickCtrl.Active.lanwanBG);
				}
				if(diffButton4 && diffButton4.activeInHierarchy) {
					JoystickCtrl.Active.AddToButtonGroup(diffButton4, "ChangeMultiDiffTo4", null, JoystickCtrl.Active.lanwanBG);
				}
				if(diffButton5 && diffButton5.activeInHierarchy) {
					JoystickCtrl.Active.AddToButtonGroup(diffButton5, "ChangeMultiDiffTo5", null, JoystickCtrl.Active.lanwanBG);
				}
				if(hostBtn && hostBtn.activeInHierarchy) {
					JoystickCtrl.Active.AddToButtonGroup(hostBtn, "ShowWanHostSetting", null, JoystickCtrl.Active.lanwanBG);
				}
				if(searchBtn && searchBtn.activeInHierarchy) {
					JoystickCtrl.Active.AddToButtonGroup(searchBtn, "ShowWanSearch", null, JoystickCtrl.Active.lanwanBG);
				}
				JoystickCtrl.Active.SetButtonSequence(JoystickCtrl.Active.lanwanBG);
			}
			JoystickCtrl.Active.prevButton = JoystickCtrl.Active.curButton;
			JoystickCtrl.Active.prevButtonGroup = JoystickCtrl.Active.curButtonGroup;
			JoystickCtrl.Active.prevWindowState = JoystickCtrl.Active.curWindowState;
			if(JoystickCtrl.Active.lanwanBG.Count > 0) {
				JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.lanwanBG[0];
			}
			else {
				JoystickCtrl.Active.curButton = null;
			}
			JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.LanWanGroup;
			JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.LanWanMenuOpen;
			JoystickCtrl.Active.ShowArrow();
		}
	}

	/// <summary>
	/// Removes every character outside A to Z, a to z and 0 to 9, so "Ann-2 b" becomes "Ann2b".
	/// </summary>
	private string InputValidator(UITextField field, string text) {
		text = Regex.Replace(text, "[^A-Za-z0-9]", string.Empty);
		return text;
	}

	/// <summary>
	/// Clears the scroll list and creates one row from the Item_Sever prefab for each server
	/// string. Each row shows the name, one signal icon and a check mark on the remembered server.
	/// </summary>
	private void InitWanServerList() {
		UIScrollList serverScroll = this.m_SM_Naming.transform.FindChild("ScrollList").GetComponent<UIScrollList>();
		GameObject itemPrefab = (GameObject)Resources.Load("UI/SHOP/Item_Sever");
		serverScroll.ClearList(true);
		// An empty list gets a single default entry built from the global master and facilitator
		// settings. For example, it is "Server1|0|ip|port|ip|port" with signal 0, which has the
		// six fields the parsers require.
		if(Global.ServerInfoList.Count <= 0) {
			string item = string.Concat(new object[] {
				"Server1|0|",
				Global.MasterServerIp,
				"|",
				Global.MasterServerPort,
				"|",
				Global.FacilitatorServerIp,
				"|",
				Global.FacilitatorServerPort
			});
			Global.ServerInfoList.Add(item);
		}
		bool hasCheckedRow = false;
		int rowIndex = 0;
		// Strings that do not split into exactly six fields get no row. rowIndex counts only the
		// accepted strings, so ButtonParam is the row's position in the scroll list, which can
		// differ from i.
		for(int i = 0; i < Global.ServerInfoList.Count; i++) {
			GameObject serverItem = (GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)itemPrefab);
			UIButton itemButton = serverItem.transform.FindChild("Button").GetComponent<UIButton>();
			PackedSprite checkMark = serverItem.transform.FindChild("CheckMark").GetComponent<PackedSprite>();
			PackedSprite signalBad = serverItem.transform.FindChild("Signal/Bad").GetComponent<PackedSprite>();
			PackedSprite signalGood = serverItem.transform.FindChild("Signal/Good").GetComponent<PackedSprite>();
			PackedSprite signalPerfect = serverItem.transform.FindChild("Signal/Perfect").GetComponent<PackedSprite>();
			SpriteText nameText = serverItem.transform.FindChild("Text").GetComponent<SpriteText>();
			string[] serverFields = Global.ServerInfoList[i].Split(new char[] {
				'|'
			});
			if(serverFields.Length == 6) {
				itemButton.ButtonStrParam = Global.ServerInfoList[i];
				itemButton.ButtonParam = rowIndex;
				string serverName = serverFields[0];
				// int.Parse throws a FormatException on a non-numeric signal field, which stops
				// the rest of the list from being built.
				int signal = int.Parse(serverFields[1]);
				// Reapplying the remembered server here makes MasterServer and the NAT facilitator
				// match the checked row whenever the list is rebuilt.
				if(this.m_lastSelectServer == i) {
					this.SetMasterServerInfo(Global.ServerInfoList[i]);
				}
				// Signal 0 shows Perfect, 1 shows Good and 2 shows Bad. Any other value leaves the
				// three icons as the prefab has them.
				switch(signal) {
				case 0:
					signalPerfect.SetHideForScroll(false);
					signalGood.SetHideForScroll(true);
					signalBad.SetHideForScroll(true);
					break;
				case 1:
					signalPerfect.SetHideForScroll(true);
					signalGood.SetHideForScroll(false);
					signalBad.SetHideForScroll(true);
					break;
				case 2:
					signalPerfect.SetHideForScroll(true);
					signalGood.SetHideForScroll(true);
					signalBad.SetHideForScroll(false);
					break;
				}
				if(this.m_lastSelectServer == i) {
					checkMark.SetHideForScroll(false);
					hasCheckedRow = true;
				}
				else {
					checkMark.SetHideForScroll(true);
				}
				nameText.Text = serverName;
				serverScroll.AddItem(serverItem);
				rowIndex++;
			}
		}
	}

	/// <summary>
	/// Walks every row of the scroll list, shows the check mark only on the row at indexParam and
	/// hides it on the rest. For that row it stores the index in m_lastSelectServer and applies
	/// strParam. An indexParam outside the list clears every mark and changes nothing else.
	/// </summary>
	public void ChangeMasterServer(string strParam, int indexParam) {
		UIScrollList serverScroll = this.m_SM_Naming.transform.FindChild("ScrollList").GetComponent<UIScrollList>();
		if(serverScroll) {
			for(int i = 0; i < serverScroll.Count; i++) {
				IUIListObject item = serverScroll.GetItem(i);
				if(item != null) {
					PackedSprite checkMark = item.transform.FindChild("CheckMark").GetComponent<PackedSprite>();
					if(i == indexParam) {
						this.m_lastSelectServer = i;
						checkMark.SetHideForScroll(false);
						this.SetMasterServerInfo(strParam);
					}
					else {
						checkMark.SetHideForScroll(true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Splits the string into name, signal, master IP, master port, facilitator IP and facilitator
	/// port. The IPs and ports go to MasterServer and Network.natFacilitatorIP/Port, and the name
	/// goes to Global.ServerName. For example, "A|1|h1|100|h2|200" gives master h1:100, facilitator
	/// h2:200 and name "A". A null string or a field count other than six changes nothing, and a
	/// non-numeric number field throws.
	/// </summary>
	private void SetMasterServerInfo(string info) {
		if(info != null) {
			string[] serverFields = info.Split(new char[] {
				'|'
			});
			if(serverFields.Length == 6) {
				string serverName = serverFields[0];
				int signal = int.Parse(serverFields[1]);
				string masterIp = serverFields[2];
				int masterPort = int.Parse(serverFields[3]);
				string facilitatorIp = serverFields[4];
				int facilitatorPort = int.Parse(serverFields[5]);
				MasterServer.ipAddress = masterIp;
				MasterServer.port = masterPort;
				Network.natFacilitatorIP = facilitatorIp;
				Network.natFacilitatorPort = facilitatorPort;
				Global.ServerName = serverName;
			}
		}
	}

	/// <summary>
	/// Closes both naming submenus, but only when a gamepad is active; without one this call does
	/// nothing.
	/// </summary>
	private void HideSubmenuLanOrWanNameing() {
		if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn) {
			this.HideSubmenuLanNameing();
			this.HideSubmenuNameing();
		}
	}

	/// <summary>
	/// With a gamepad, always empties lanwanBG. In the mission-select flow the cursor moves to the
	/// "PressStartButton" entry of selectBG in the shop window state. Otherwise the state saved by
	/// InitWanMenuButtonParams is restored. The hide animation and the reset to NONE run with or
	/// without a gamepad.
	/// </summary>
	private void HideSubmenuNameing() {
		if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn) {
			if(this.m_panelGroupState == UIShop.PanelGroupState.GROUP_MAP_TO_MISSON_SELECT) {
				JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.lanwanBG);
				int startButtonIndex = JoystickCtrl.Active.GetPosition("PressStartButton", null, JoystickCtrl.Active.selectBG);
				if(startButtonIndex > -1) {
					JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.selectBG[startButtonIndex];
				}
				else {
					JoystickCtrl.Active.curButton = null;
				}
				JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.SelectGroup;
				JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.ShopScene;
				JoystickCtrl.Active.ShowArrow();
			}
			else {
				JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.lanwanBG);
				JoystickCtrl.Active.curButton = JoystickCtrl.Active.prevButton;
				JoystickCtrl.Active.curButtonGroup = JoystickCtrl.Active.prevButtonGroup;
				JoystickCtrl.Active.curWindowState = JoystickCtrl.Active.prevWindowState;
				JoystickCtrl.Active.ShowArrow();
			}
		}
		this.PlayHideSubMenuAnimation(this.m_SM_Naming);
		this.m_subMenuStatus = UIShop.SubMenuStatus.NONE;
	}

	/// <summary>
	/// LAN counterpart of HideSubmenuNameing: same cursor handling, then hides m_SM_LanNaming and
	/// sets the submenu status to NONE.
	/// </summary>
	private void HideSubmenuLanNameing() {
		if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn) {
			if(this.m_panelGroupState == UIShop.PanelGroupState.GROUP_MAP_TO_MISSON_SELECT) {
				JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.lanwanBG);
				int startButtonIndex = JoystickCtrl.Active.GetPosition("PressStartButton", null, JoystickCtrl.Active.selectBG);
				if(startButtonIndex > -1) {
					JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.selectBG[startButtonIndex];
				}
				else {
					JoystickCtrl.Active.curButton = null;
				}
				JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.SelectGroup;
				JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.ShopScene;
				JoystickCtrl.Active.ShowArrow();
			}
			else {
				JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.lanwanBG);
				JoystickCtrl.Active.curButton = JoystickCtrl.Active.prevButton;
				JoystickCtrl.Active.curButtonGroup = JoystickCtrl.Active.prevButtonGroup;
				JoystickCtrl.Active.curWindowState = JoystickCtrl.Active.prevWindowState;
				JoystickCtrl.Active.ShowArrow();
			}
		}
		this.PlayHideSubMenuAnimation(this.m_SM_LanNaming);
		this.m_subMenuStatus = UIShop.SubMenuStatus.NONE;
	}
}
