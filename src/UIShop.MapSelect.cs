/*
 * Drives the shop's map-selection screens. ChangeMapSelect switches between single, multiplayer
 * and mission map states by toggling backgrounds, the LAN/WAN buttons and the next/start button
 * groups. UpdateMapSelect then refills the localized labels and restarts a scrolling description,
 * which loops through its own completion callback. Paired bring-in/dismiss methods start panel
 * transitions for the difficulty, host, search and mission sub-screens. The mission down-panel
 * methods read rows of Global.MissionData into blueprint check marks and descriptions.
 * UpdateCharacter handles drag-rotation and idle animation of the preview characters, and
 * UpdatePanelGroup advances a small panel-transition state machine.
 */
using System;
using UnityEngine;
using StriveEnums;

public partial class UIShop : MonoBehaviour
{	   
	/// <summary>
	/// Records the new state and shows exactly one of the three backgrounds for each known state.
	/// LAN/WAN are enabled only for the multiplayer and mission states. An unlisted state changes
	/// nothing here, but UpdateMapSelect still runs with the previous m_MapSelectState.
	/// </summary>
	private void ChangeMapSelect(MapSelectState selectState)
	{
		// All five lookups run before the switch, so a missing child object throws whichever state
		// is requested.
		SimpleSprite rightBG = m_selectFacilities.transform.FindChild("RIGHT_BG").GetComponent<SimpleSprite>();
		SimpleSprite bg = m_selectFacilities.transform.FindChild("BG_Scene2").GetComponent<SimpleSprite>();
		SimpleSprite misssionBG = m_selectFacilities.transform.FindChild("BG_Scene3").GetComponent<SimpleSprite>();
		
		UIButton lan = m_SelectMap.transform.FindChild("Buttons/Button_MultiPlayer_Lan").GetComponent<UIButton>();
		UIButton wan = m_SelectMap.transform.FindChild("Buttons/Button_MultiPlayer_Wan").GetComponent<UIButton>();
		
		switch (selectState)
		{
		// Single mode enables only the right background and disables both network buttons. Whether
		// the next or the start group is shown depends on isFacilitiesUnlock.
		case MapSelectState.SINGLE_MAP_1:
			m_MapSelectState = selectState;
			rightBG.Hide(false);
			bg.Hide(true);
			misssionBG.Hide(true);
			lan.controlIsEnabled = false;
			wan.controlIsEnabled = false;

			ChangeWaveLevelText();
			ShowWaveLevelText();
			
			if(isFacilitiesUnlock)
			{
				ShowGroupNextButton();
				HideGroupStartButton();
			}
			else
			{
				HideGroupNextButton();
				ChangeStartButtonState(StartButtonState.SINGLE_START);
				ShowGroupStartButton();
			}

			// Single mode deactivates the whole Buttons subtree, while both multi modes reactivate
			// it.
			m_SelectMap.transform.FindChild("Buttons").gameObject.SetActiveRecursively(false);
			
			// Invoke calls the method by its string name after 0.8 seconds, so renaming
			// InitMapSelectButtonParams would silently stop the call. The joystick arrow stays
			// hidden until then.
			if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
			{
				JoystickCtrl.Active.HideArrow();

				Invoke("InitMapSelectButtonParams",0.8f);
			}
			
			break;
		case MapSelectState.MULTI_MAP_1:
			m_MapSelectState = selectState;
			rightBG.Hide(true);
			bg.Hide(false);
			misssionBG.Hide(true);
			lan.controlIsEnabled = true;
			wan.controlIsEnabled = true;
			
			ChangeWaveLevelText();
			ShowWaveLevelText();
			
			// PlayHostSetAnimBringIn and PlayHostSetAnimDismiss read m_MultiType later to choose
			// which host panel to animate.
			m_MultiType = MultiType.ENDLESS;
			ShowGroupNextButton();
			HideGroupStartButton();
			
			m_SelectMap.transform.FindChild("Buttons").gameObject.SetActiveRecursively(true);
			
			if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
			{
				JoystickCtrl.Active.HideArrow();
				
				Invoke("InitMapSelectButtonParams",0.8f);
			}
			
			break;
		case MapSelectState.MISSION_MAP_1:
			m_MapSelectState = selectState;
			rightBG.Hide(true);
			bg.Hide(true);
			misssionBG.Hide(false);
			lan.controlIsEnabled = true;
			wan.controlIsEnabled = true;
			
			ChangeWaveLevelText();
			ShowWaveLevelText();

			// Any value other than ENDLESS makes the host screen use its Difficulty panel instead
			// of Buttons.
			m_MultiType = MultiType.MISSSION;
			ShowGroupNextButton();
			HideGroupStartButton();
			
			m_SelectMap.transform.FindChild("Buttons").gameObject.SetActiveRecursively(true);
			
			if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
			{
				JoystickCtrl.Active.HideArrow();
				
				Invoke("InitMapSelectButtonParams",0.8f);
			}
			
			break;
		}
		
		// Must come after the switch, because it branches on the m_MapSelectState just stored.
		UpdateMapSelect();
	}
	
	/// <summary>
	/// Besides the transitions, it refreshes the labels and restarts the description scroll through
	/// UpdateMapSelect.
	/// </summary>
	private void PlayMapSelectAnimBringIn()
	{
		if(m_SelectMap)
		{
			UIPanel title = m_SelectMap.transform.FindChild("BattleName").gameObject.GetComponent<UIPanel>();
			UIPanel buttons = m_SelectMap.transform.FindChild("Buttons").gameObject.GetComponent<UIPanel>();
			UIPanel arrow = m_SelectMap.transform.FindChild("Arrow").gameObject.GetComponent<UIPanel>();
			
			title.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
			arrow.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
			buttons.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
			
			UpdateMapSelect();
		}
	}
	
	/// <summary>
	/// Unlike bring-in, this does not stop the looping description animation.
	/// </summary>
	private void PlayMapSelectAnimDismiss()
	{
		if(m_SelectMap)
		{
			UIPanel title = m_SelectMap.transform.FindChild("BattleName").gameObject.GetComponent<UIPanel>();
			UIPanel buttons = m_SelectMap.transform.FindChild("Buttons").gameObject.GetComponent<UIPanel>();
			UIPanel arrow = m_SelectMap.transform.FindChild("Arrow").gameObject.GetComponent<UIPanel>();
			
			title.StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
			buttons.StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
			arrow.StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
		}
	}

	private void PlaySingleMapDiffSelectAnimBringIn()
	{
		if(m_SinglePlayer_Difficulty)
		{
			UIPanel diff = m_SinglePlayer_Difficulty.transform.FindChild("Buttons").gameObject.GetComponent<UIPanel>();
			UIPanel summary = m_SinglePlayer_Difficulty.transform.FindChild("HighScore").gameObject.GetComponent<UIPanel>();
			
			diff.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
			summary.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
		}
	}
	
	private void PlaySingleMapDiffSelectAnimDismiss()
	{
		if(m_SinglePlayer_Difficulty)
		{
			UIPanel diff = m_SinglePlayer_Difficulty.transform.FindChild("Buttons").gameObject.GetComponent<UIPanel>();
			UIPanel summary = m_SinglePlayer_Difficulty.transform.FindChild("HighScore").gameObject.GetComponent<UIPanel>();
				
			diff.StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
			summary.StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
		}
	}

	private void PlayMissionSelectAnimBringIn()
	{
		if(m_MissionSelectMap)
		{
			UIPanel downMenu = m_MissionSelectMap.transform.FindChild("Down").gameObject.GetComponent<UIPanel>();
			UIPanel topMenu = m_MissionSelectMap.transform.FindChild("Up").gameObject.GetComponent<UIPanel>();
			
			downMenu.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
			topMenu.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
		}
	}
	
	private void PlayMissionSelectAnimDismiss()
	{
		if(m_MissionSelectMap)
		{
			UIPanel downMenu = m_MissionSelectMap.transform.FindChild("Down").gameObject.GetComponent<UIPanel>();
			UIPanel topMenu = m_MissionSelectMap.transform.FindChild("Up").gameObject.GetComponent<UIPanel>();
			
			downMenu.StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
			topMenu.StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
		}
	}

	/// <summary>
	/// Hides both check marks and empties all six texts, so fields a mission leaves unset do not
	/// keep a previous mission's content.
	/// </summary>
	private void ClearMissionDownPanle()
	{
		GameObject downMenuObj = m_MissionSelectMap.transform.FindChild("Down").gameObject;
		PackedSprite _CheckMark1 = downMenuObj.transform.FindChild("CheckMark1").GetComponent<PackedSprite>();
		PackedSprite _CheckMark2 = downMenuObj.transform.FindChild("CheckMark2").GetComponent<PackedSprite>();
		SpriteText _Text_AllClear = downMenuObj.transform.FindChild("Text_AllClear").GetComponent<SpriteText>();
		SpriteText _Text_Description = downMenuObj.transform.FindChild("Text_Description").GetComponent<SpriteText>();
		SpriteText _Text_Description2 = downMenuObj.transform.FindChild("Text_Description2").GetComponent<SpriteText>();
		SpriteText _Text_Mission1 = downMenuObj.transform.FindChild("Text_Mission1").GetComponent<SpriteText>();
		SpriteText _Text_Mission2 = downMenuObj.transform.FindChild("Text_Mission2").GetComponent<SpriteText>();
		SpriteText _Text_Title = downMenuObj.transform.FindChild("Text_Title").GetComponent<SpriteText>();
		_CheckMark1.SetHideForScroll(true);
		_CheckMark2.SetHideForScroll(true);
		_Text_AllClear.Text = string.Empty;
		_Text_Description.Text = string.Empty;
		_Text_Description2.Text = string.Empty;
		_Text_Mission1.Text = string.Empty;
		_Text_Mission2.Text = string.Empty;
		_Text_Title.Text = string.Empty;
	}

	/// <summary>
	/// Ignores an out-of-range index or a null button. It restores the previously pressed button
	/// but, unlike UpdateMissionDownPanle, does not record the new one in m_lastPressButton.
	/// </summary>
	public void UpdateMissionDownPanelLocked(int index, UIButton button)
	{		
		if( index >=0 && index<Global.MissionData.GetLength(0) && button)
		{
			SELECT_MISSION_INDEX = index;

			if(m_lastPressButton)
			{
				m_lastPressButton.controlIsEnabled = true;
				m_lastPressButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
				m_lastPressButton.animation.Stop();
			}
			
			GameObject downMenuObj = m_MissionSelectMap.transform.FindChild("Down").gameObject;
			//down
			UIPanel down = downMenuObj.GetComponent<UIPanel>();
			SpriteText _Text_Description2 = down.transform.FindChild("Text_Description2").GetComponent<SpriteText>();

			// Column 8 of the mission row holds the text ID of the locked description.
			int _TextIndex = Global.MissionData[index, 8];

			ClearMissionDownPanle();

			String str = DataTables.GetTextDataByID(_TextIndex, LanguageType);
			
			// Only the first '#' is replaced, by the value in column 0. For example, a text "Clear
			// #" with column 0 = 3 becomes "Clear 3".
			int _indexStr = str.IndexOf("#");
			if(_indexStr > -1)
			{
				str = str.Substring(0,_indexStr) + Global.MissionData[index, 0] + str.Substring(_indexStr+1);
			}
			
			_Text_Description2.Text = str;
			
			down.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
		}
	}

	public void UpdateMissionDownPanle(int index, UIButton button)
	{
		// This joystick step runs before the index check, so the cursor is repositioned even when
		// the index is rejected. If the button is not found in selectBG, curButton becomes null.
		if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn && JoystickCtrl.Active.LastNewMission == false)
		{
			int num = JoystickCtrl.Active.GetPosition("UpdateMissionDownPanleJoystick",button,JoystickCtrl.Active.selectBG);
			
			if(num > -1)
			{
				JoystickCtrl.Active.curButton = (ButtonParams)(JoystickCtrl.Active.selectBG[num]);
			}
			else
			{
				JoystickCtrl.Active.curButton = null;
			}
			
			JoystickCtrl.Active.ShowArrow();
		}

		if( index >=0 && index<Global.MissionData.GetLength(0) && button)
		{
			SELECT_MISSION_INDEX = index;
			
			// Restores the last highlighted button to a normal, enabled state and stops its
			// animation before the new one takes over.
			if(m_lastPressButton)
			{
				m_lastPressButton.controlIsEnabled = true;
				m_lastPressButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
				m_lastPressButton.animation.Stop();
			}
			
			// Stored so that the next call can restore this button.
			m_lastPressButton = button;
			
			ClearMissionDownPanle();
			
			GameObject downMenuObj = m_MissionSelectMap.transform.FindChild("Down").gameObject;
			//down
			UIPanel down = downMenuObj.GetComponent<UIPanel>();
			PackedSprite _CheckMark1 = down.transform.FindChild("CheckMark1").GetComponent<PackedSprite>();
			PackedSprite _CheckMark2 = down.transform.FindChild("CheckMark2").GetComponent<PackedSprite>();
			SpriteText _Text_AllClear = down.transform.FindChild("Text_AllClear").GetComponent<SpriteText>();
			SpriteText _Text_Description = down.transform.FindChild("Text_Description").GetComponent<SpriteText>();
			SpriteText _Text_Description2 = down.transform.FindChild("Text_Description2").GetComponent<SpriteText>();
			SpriteText _Text_Mission1 = down.transform.FindChild("Text_Mission1").GetComponent<SpriteText>();
			SpriteText _Text_Mission2 = down.transform.FindChild("Text_Mission2").GetComponent<SpriteText>();
			SpriteText _Text_Title = down.transform.FindChild("Text_Title").GetComponent<SpriteText>();

			// Starts true and is cleared by any listed blueprint the player lacks, or by a
			// column-7 description. Columns 2 and 4 are blueprint indices, 3 and 5 their name text
			// IDs, and 6 and 7 description text IDs; -1 means unused.
			bool _NeedShowAllClear = true;
			int _BluePrintIndex1 = Global.MissionData[index, 2];
			int _BluePrintIndex2 = Global.MissionData[index, 4];
			int _TextIndex1 = Global.MissionData[index, 3];
			int _TextIndex2 = Global.MissionData[index, 5];
			int _TextIndex4 = Global.MissionData[index, 6];
			int _TextIndex5 = Global.MissionData[index, 7];

			// With -1 the check mark is hidden and the mission text keeps the empty value set by
			// ClearMissionDownPanle.
			if (_BluePrintIndex1 == -1)
			{
				_CheckMark1.SetHideForScroll(true);
			}
			else
			{
				// An owned blueprint shows its check mark in yellow text. A missing one uses white
				// text and blocks the all-clear line.
				if(IsHaveBluePrint(_BluePrintIndex1))
				{
					_CheckMark1.SetHideForScroll(false);
					_Text_Mission1.color = MenuColorYellow;
				}
				else
				{
					_CheckMark1.SetHideForScroll(true);
					_NeedShowAllClear = false;
					_Text_Mission1.color = MenuColorWhite;
				}
				_Text_Mission1.Text = GetMissionBlueprintRealName(_TextIndex1);
			}
			
			if(_BluePrintIndex2 == -1)
			{
				_CheckMark2.SetHideForScroll(true);
			}
			else
			{
				if(IsHaveBluePrint(_BluePrintIndex2))
				{
					_CheckMark2.SetHideForScroll(false);
					_Text_Mission2.color = MenuColorYellow;
				}
				else
				{
					_CheckMark2.SetHideForScroll(true);
					_NeedShowAllClear = false;
					_Text_Mission2.color = MenuColorWhite;
				}
				_Text_Mission2.Text = GetMissionBlueprintRealName(_TextIndex2);
			}
			// Mission index 9 takes title text 433, and every other mission takes 420.
			if (SELECT_MISSION_INDEX == 9)
			{
				_Text_Title.Text = DataTables.GetTextDataByID(433,LanguageType);
			}
			else
			{
				_Text_Title.Text = DataTables.GetTextDataByID(420,LanguageType);
			}

			if(_TextIndex4 != -1)
			{
				_Text_Description.Text = DataTables.GetTextDataByID(_TextIndex4,LanguageType);
			}

			// A second description is treated as still open work, so it suppresses the all-clear
			// text.
			if(_TextIndex5 != -1)
			{
				_Text_Description2.Text = DataTables.GetTextDataByID(_TextIndex5,LanguageType);
				_NeedShowAllClear = false;
			}
			
			// Example: blueprints in columns 2 and 4 both owned and column 7 = -1, so text 419 is
			// shown.
			if(_NeedShowAllClear)
			{
				_Text_AllClear.Text = DataTables.GetTextDataByID(419,LanguageType);
			}
			
			down.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
			// The selected button plays its animation until another selection stops it through the
			// restore step above.
			button.animation.Play();
			button.SetDisableForActiveAnimation();
		}
	}
	
	/// <summary>
	/// Text may hold two variants separated by '|'. Gunner gets the first and any other character
	/// the second; "A|B" gives "A" for Gunner and "B" otherwise. Any further segments are ignored.
	/// </summary>
	private string GetMissionBlueprintRealName(int TextId)
	{
		string str = DataTables.GetTextDataByID(TextId, LanguageType);
		string[] _StrArray = str.Split(new Char[]{'|'});
		
		if(str.Contains("|"))
		{
			if(UICharacterSelect.SelectCharacterType == Global.CharIndex.Gunner)
			{
				return _StrArray[0];
			}
			else
			{
				return _StrArray[1];
			}
		}
		else
		{
			return str;
		}
	}
	
	/// <summary>
	/// Out-of-range indices, including the -1 "no blueprint" marker, return false without
	/// consulting player data. Otherwise the status is looked up for the selected character by
	/// blueprint name.
	/// </summary>
	private bool IsHaveBluePrint(int blurPrintIndex)
	{
		if(blurPrintIndex >=0 && blurPrintIndex < Global.BlueprintNameList.Length)
		{
			return DataCache.CurrentPlayerInfo.GetBlueprintStatus(
				UICharacterSelect.SelectCharacterType, 
				Global.BlueprintNameList[blurPrintIndex]);
		}
		
		return false;
	}
	
	/// <summary>
	/// The HighScore panel always transitions. Buttons is used for ENDLESS and Difficulty for any
	/// other type. Hosting is deactivated on both bring-in and dismiss.
	/// </summary>
	private void PlayHostSetAnimBringIn()
	{
		if(m_MultiPlayer_Host)
		{
			UIPanel hostDesp = m_MultiPlayer_Host.transform.FindChild("Buttons").gameObject.GetComponent<UIPanel>();
			UIPanel HostPathDesp = m_MultiPlayer_Host.transform.FindChild("HighScore").gameObject.GetComponent<UIPanel>();
			UIPanel HostPathPress = m_MultiPlayer_Host.transform.FindChild("Difficulty").gameObject.GetComponent<UIPanel>();
			Transform host = m_MultiPlayer_Host.transform.FindChild("Hosting");
			
			HostPathDesp.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
			
			if(m_MultiType == MultiType.ENDLESS)
			{
				hostDesp.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
			}
			else
			{
				HostPathPress.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
			}
			
			host.gameObject.SetActiveRecursively(false);
		}
	}
	
	private void PlayHostSetAnimDismiss()
	{
		if(m_MultiPlayer_Host)
		{
			UIPanel hostDesp = m_MultiPlayer_Host.transform.FindChild("Buttons").gameObject.GetComponent<UIPanel>();
			UIPanel HostPathDesp = m_MultiPlayer_Host.transform.FindChild("HighScore").gameObject.GetComponent<UIPanel>();
			UIPanel HostPathPress = m_MultiPlayer_Host.transform.FindChild("Difficulty").gameObject.GetComponent<UIPanel>();
			Transform host = m_MultiPlayer_Host.transform.FindChild("Hosting");
			
			HostPathDesp.StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
			
			if(m_MultiType == MultiType.ENDLESS)
			{
				hostDesp.StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
			}
			else
			{
				HostPathPress.StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
			}
			
			host.gameObject.SetActiveRecursively(false);
		}
	}
	
	private void PlaySearchListAnimBringIn()
	{
		if(m_MultiPlayer_Search)
		{
			UIPanel items = m_MultiPlayer_Search.transform.FindChild("Items").gameObject.GetComponent<UIPanel>();
			UIPanel slider = m_MultiPlayer_Search.transform.FindChild("Slider").gameObject.GetComponent<UIPanel>();
			UIButton search = m_MultiPlayer_Search.transform.FindChild("Slider/Button_Search").gameObject.GetComponent<UIButton>();
			
			// The search button exists only for non-LAN lists, so it is deactivated in LAN mode.
			if(m_MultiState == MultiState.LAN)
			{
				search.gameObject.SetActiveRecursively(false);
			}
			else
			{
				search.gameObject.SetActiveRecursively(true);
			}

			items.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
			slider.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
		}
	}
	
	private void PlaySearchListAnimDismiss()
	{
		if(m_MultiPlayer_Search)
		{
			UIPanel items = m_MultiPlayer_Search.transform.FindChild("Items").gameObject.GetComponent<UIPanel>();
			UIPanel slider = m_MultiPlayer_Search.transform.FindChild("Slider").gameObject.GetComponent<UIPanel>();
			
			items.StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
			slider.StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
		}
	}
	
	/// <summary>
	/// These three helpers only deactivate their objects, so the fields must already be assigned.
	/// </summary>
	private void InitDailyBonusUI()
	{
		m_DailyBonus.SetActiveRecursively(false);
	}

	private void InitMultiPlayerUI()
	{
		m_MultiPlayer_Host.SetActiveRecursively(false);
	}

	private void InitSinglePlayerUI()
	{
		m_SinglePlayer_Difficulty.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// The three button labels are reset to their defaults first, so a locked-map override from a
	/// previous call does not stick. The state-specific title, description and colors follow.
	/// </summary>
	private void UpdateMapSelect()
	{
		SpriteText eqName = m_EquipNameText.GetComponent<SpriteText>();
		eqName.Text = DataTables.GetTextDataByID(304, LanguageType);

		SpriteText battleName = m_SelectMap.transform.FindChild("BattleName/Text_BattleName").GetComponent<SpriteText>();
		SpriteText battleDesc = m_SelectMap.transform.FindChild("BattleName/Text_Description").GetComponent<SpriteText>();
		SpriteText singlePlayer_Text = m_SelectMap.transform.FindChild("Buttons/Button_SinglePlayer/Text").GetComponent<SpriteText>();
		SpriteText lan = m_SelectMap.transform.FindChild("Buttons/Button_MultiPlayer_Lan/Text").GetComponent<SpriteText>();
		SpriteText wan = m_SelectMap.transform.FindChild("Buttons/Button_MultiPlayer_Wan/Text").GetComponent<SpriteText>();
		
		singlePlayer_Text.Text = DataTables.GetTextDataByID(309, LanguageType);
		lan.Text = DataTables.GetTextDataByID(310, LanguageType);
		wan.Text = DataTables.GetTextDataByID(311, LanguageType);
			
		switch (m_MapSelectState)
		{
		case MapSelectState.SINGLE_MAP_1:
			battleName.Text = DataTables.GetTextDataByID(305, LanguageType);
			// The flag is set before Text is assigned in each case.
			battleDesc.dontReverseNumber = true;
			battleDesc.Text = DataTables.GetTextDataByID(307, LanguageType);
			// Gray labels match the LAN/WAN buttons that ChangeMapSelect disables in single mode.
			lan.SetColor(MenuColorGray);
			wan.SetColor(MenuColorGray);
			break;
		case MapSelectState.MULTI_MAP_1:
			// When the map is locked, all three button labels are overwritten with text 513.
			if(DataCache.CurrentPlayerInfo.MapLocked)
			{
				string descStr = DataTables.GetTextDataByID(513, LanguageType);
				singlePlayer_Text.Text = descStr;
				lan.Text = descStr;
				wan.Text = descStr;
			}

			battleName.Text = DataTables.GetTextDataByID(306, LanguageType);
			battleDesc.dontReverseNumber = true;
			battleDesc.Text = DataTables.GetTextDataByID(308, LanguageType);

			lan.SetColor(MenuColorYellow);
			wan.SetColor(MenuColorYellow);
			break;
		case MapSelectState.MISSION_MAP_1:
			battleName.Text = DataTables.GetTextDataByID(399, LanguageType);
			battleDesc.dontReverseNumber = true;
			battleDesc.Text = DataTables.GetTextDataByID(400, LanguageType);
			
			lan.SetColor(MenuColorYellow);
			wan.SetColor(MenuColorYellow);
			break;
		}
		
		PlayMapSelectDescAnim();
	}
	
	/// <summary>
	/// Scrolls the description across the screen linearly over 60 seconds, with the direction
	/// reversed for Arabic. Example with width 1280, offset 300 and text width 2000: non-Arabic
	/// runs from x 980 to -1700, Arabic from -1100 to 980.
	/// </summary>
	private void PlayMapSelectDescAnim()
	{
		if(m_SelectMap == null)
		{
			return;
		}
		
		SpriteText battleDesc = m_SelectMap.transform.FindChild("BattleName/Text_Description").GetComponent<SpriteText>();
		EZScreenPlacement placement = m_SelectMap.transform.FindChild("BattleName/Text_Description").GetComponent<EZScreenPlacement>();
		int offset = 300;
		Vector3 form = placement.screenPos;
		Vector3 to = placement.screenPos;
		
		if(UICharacterSelect.LanguageType == TextDataEnum.ARABIC)
		{
			form.x = -battleDesc.GetScreenWidth(battleDesc.Text)+offset*3;
			to.x = Screen.width - offset;
		}
		else
		{
			form.x = Screen.width - offset;
			to.x = -battleDesc.GetScreenWidth(battleDesc.Text)+offset;
		}
		
		// Clears and stops the running scroll, so repeated UpdateMapSelect calls leave a single
		// animation, not stacked ones.
		if(m_SelectMapDesAni != null)
		{
			m_SelectMapDesAni.Clear();
			m_SelectMapDesAni.Stop();
		}
		
		m_SelectMapDesAni = AnimateScreenPosition.Do(battleDesc.gameObject, EZAnimation.ANIM_MODE.FromTo, form, to, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear), 60.0f, 0, null , MapSelectDescAnimFinish);
	}
	
	/// <summary>
	/// Restarts the scroll on completion, so the description loops until the screen is gone.
	/// </summary>
	private void MapSelectDescAnimFinish(EZAnimation ani)
	{
		PlayMapSelectDescAnim();
	}

	/// <summary>
	/// All four creation flags are cleared first. Only Gunner or Explode then sets its flag, so any
	/// other character leaves all four false.
	/// </summary>
	private void InitLevelInfo()
	{
		if(m_levelInfoObj)
		{
			LevelInfo info = m_levelInfoObj.GetComponent<LevelInfo>();
			if(info)
			{
				info.m_isCreateWarrior = false;
				info.m_isCreateMedic = false;
				info.m_isCreateGunner = false;
				info.m_isCreateExplode = false;
				
				switch(UICharacterSelect.SelectCharacterType)
				{
				case Global.CharIndex.Gunner:
					info.m_isCreateGunner = true;
					break;
				case Global.CharIndex.Explode:
					info.m_isCreateExplode = true;
					break;
				}

				m_levelInfoObj.SetActiveRecursively(true);
			}
		}
	}

	private void DisActiveAll()
	{
		m_selectSkillPanel.gameObject.SetActiveRecursively(false);
		m_selectFacilitiesPanel.gameObject.SetActiveRecursively(false);
	}

	/// <summary>
	/// Fades the begin background's alpha from 1 to 0 over one second. Input is unlocked only in
	/// the completion callback, so it stays locked if the object or its sprite is missing.
	/// </summary>
	private void PlayBeginBGAnimation()
    {
		if(m_BeginBg)
		{
			SimpleSprite BG = m_BeginBg.GetComponent<SimpleSprite>();

			if(BG)
			{
				Color form = BG.Color;
				Color to = BG.Color;
				
				form.a = 1;
				to.a = 0;

				FadeSprite.Do(BG, EZAnimation.ANIM_MODE.FromTo, 
				              form, 
				              to, 
				              EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear), 
				              1.0f, 0, null, DistroyBeginBg);
			}
		}
	}
	
	private void DistroyBeginBg(EZAnimation anim)
	{
		Destroy(m_BeginBg);
		
		UIManager.instance.UnlockInput();
	}
	
	private void UpdateSilder()
	{
	
	}
	
	/// <summary>
	/// Handles press-drag rotation of the preview character, eases it back to its default yaw when
	/// released, and cycles idle animations for the current characters.
	/// </summary>
	private void UpdateCharacter()
	{		

		// Captured each call, so each drag delta is added to the current yaw rather than to the
		// yaw at press time.
		m_characterSelectAngles = (int)m_selectCharacter.transform.eulerAngles.y;

		if(GameInput.OnPressed(0))
		{
			Ray ray = Camera.main.ScreenPointToRay(GameInput.GetMousePoint(0));
			RaycastHit rayHit;
			
			// Rotation starts only if the press hits something on the character layer.
			if (Physics.Raycast(ray, out rayHit, float.PositiveInfinity, 1 << LayerMask.NameToLayer(Global.Char_Layer)))
			{
				m_RotateCharacter = true;
				m_lastPressPos = GameInput.GetMousePoint(0);
				m_characterSelectDragMove = 0;
			}
		}
		
		if(m_RotateCharacter && GameInput.OnHeld(0))
		{
			Vector3 newPos = GameInput.GetMousePoint(0);
			
			// Per-call horizontal delta. Moving the pointer 10 pixels left gives +10 degrees of
			// yaw.
			int num = (int)(m_lastPressPos.x - newPos.x);
			m_characterSelectDragMove = num;
			m_lastPressPos = newPos;
			
			if(m_selectCharacter)
			{
				m_selectCharacter.transform.eulerAngles = new Vector3(0, m_characterSelectAngles + m_characterSelectDragMove, 0);
			}
		}
		
		if(GameInput.OnReleased(0))
		{
			m_RotateCharacter = false;
		}
		
		// When not dragging, the yaw steps toward m_characterDefaultAngles by m_connectingTime per
		// call and is clamped so it never overshoots. Yaw 40, default 0 and step 5 give 35.
		// Because eulerAngles.y lies in 0..360, yaw 350 steps down through 345 rather than
		// wrapping.
		if(m_RotateCharacter == false && m_selectCharacter)
		{
			int num = (int)(m_selectCharacter.transform.eulerAngles.y);
			int num2 = (int)(m_characterDefaultAngles);
			
			if(num != num2)
			{
				float equal = m_selectCharacter.transform.eulerAngles.y;
				
				if(num > num2)
				{
					equal -= UIShop.m_connectingTime;
					if(equal < num2)
					{
						equal = num2;
					}
				}
				
				if(num < num2)
				{
					equal += UIShop.m_connectingTime;
					if(equal > num2)
					{
						equal = num2;
					}
				}
				
				m_selectCharacter.transform.eulerAngles = new Vector3(0,equal,0);
			}
		}
		
		// q counts only non-null characters, so m_playAnimationStats needs at least as many slots
		// as live characters.
		int q = 0;
		foreach (GameObject _CurChar in LevelInfo.Active.m_currentCharObjects.ToArray())
		{
			if (_CurChar)
			{
				Actor actor = _CurChar.GetComponent<Actor>();
				
				if (actor)
				{
					// State 0: breath starts and breath and release are queued, then the state
					// becomes 1. State 1 returns to 0 once neither clip is playing, so the next
					// call restarts the cycle.
					if (m_playAnimationStats[q] == 0
						&& AnimationManager.IsPlaying(_CurChar.transform, Global.Animation_Breath) == false)
					{
						//Breath
						AnimationManager.PlayAnimation(_CurChar.transform, Global.Animation_Breath);
						AnimationManager.PlayAnimation(_CurChar.transform, Global.Animation_Breath, true);
						AnimationManager.PlayAnimation(_CurChar.transform, Global.Animation_Release, true);
						m_playAnimationStats[q] = 1;
					}
					
					if (m_playAnimationStats[q] == 1
						&& AnimationManager.IsPlaying(_CurChar.transform, Global.Animation_Breath) == false
						&& AnimationManager.IsPlaying(_CurChar.transform, Global.Animation_Release) == false)
					{
						m_playAnimationStats[q] = 0;
					}
				}
				
				q++;
			}
		}
	}
	
	/// <summary>
	/// Polled state machine. SHOP_TO_SKILL waits for the current panel's animation, swaps to the
	/// skill panel, then waits for its transition before activating the return button.
	/// SKILL_TO_SHOP waits for the first panel group, then shows the current panel. The
	/// SKILL_TO_MAP and MAP_TO_SKILL states stay as they are here.
	/// </summary>
	private void UpdatePanelGroup()
	{
		switch(m_panelGroupState)
		{
			case PanelGroupState.GROUP_SHOP_TO_SKILL:
				if(IsCurSelectPanelAnimOk())
				{
					PlayFirstPanelGroundHide();
					PlaySelectSkillShow();
					m_panelGroupState = PanelGroupState.SHOW_RETURN_BUTTON;
				}
				break;
			case PanelGroupState.GROUP_SKILL_TO_MAP:
				break;
			case PanelGroupState.GROUP_MAP_TO_SKILL:
				break;
			case PanelGroupState.GROUP_SKILL_TO_SHOP:
				if(IsPlayFirstPanelAnimIsOK())
				{
					PlayCurSelectPanelShow();
					m_panelGroupState = PanelGroupState.WAIT;
				}
				break;
			case PanelGroupState.SHOW_RETURN_BUTTON:
				if(m_selectSkillPanel.IsTransitioning == false)
				{
					returnGroupButton.SetActiveRecursively(true);
					m_panelGroupState = PanelGroupState.WAIT;
				}
				break;
			case PanelGroupState.WAIT:
				break;
		
		}
	}
}
