/*
 * Drives the shop setup menus as a back-and-forth state machine: NextGroup and ReturnGroup read
 * NextState, play the panel transition for the next or previous stage, then store the new stage,
 * so NextState always names the transition last made. From the map stage, GoToSinglePlayUI
 * branches by map choice into difficulty, turret, mission or an immediate game start.
 * PressStartButton then acts on whichever StartButtonState ChangeStartButtonState last stored. The
 * difficulty buttons write SingleDiffLeve or MultiDiffLeve and redraw the matching panel. When a
 * controller is active, every step also keeps the JoystickCtrl selection in step.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public partial class UIShop :MonoBehaviour
{
	/// <summary>
	/// Backs out of the network search wait screen to map selection. The controller arrow stays
	/// hidden until the delayed restore at the end runs.
	/// </summary>
	void StartGroupSearchWaittingToMap()
	{
		if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			JoystickCtrl.Active.HideArrow();
		}

		ShowGroupNextButton();
		m_EquipBG.GetComponent<UIPanel>().StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
		PlayMapSelectAnimBringIn();
		
		HideWaittingMenu();
		
		m_panelGroupState = PanelGroupState.GROUP_SERACH_WAITTING_TO_MAP;

		SpriteText textForEquipName = m_EquipNameText.GetComponent<SpriteText>();
		textForEquipName.Text = DataTables.GetTextDataByID(304,LanguageType);

		m_networkSearchTimer = 0;
		
		if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			// Invoke calls by method name after 0.8 seconds, so renaming SearchWaitingToMap breaks
			// the controller restore without any compile error.
			Invoke("SearchWaitingToMap",0.8f);
		}
	}

	/// <summary>
	/// Restores the controller selection that was current before the wait screen. waitBG is
	/// emptied, then the cur button, group and window state are copied back from their prev values
	/// before the arrow is shown again.
	/// </summary>
	void SearchWaitingToMap()
	{
		if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.waitBG);
			JoystickCtrl.Active.curButton = JoystickCtrl.Active.prevButton;
			JoystickCtrl.Active.curButtonGroup = JoystickCtrl.Active.prevButtonGroup;
			JoystickCtrl.Active.curWindowState = JoystickCtrl.Active.prevWindowState;

			JoystickCtrl.Active.ShowArrow();
		}
	}

	/// <summary>
	/// Redraws the single-player difficulty panel from SingleDiffLeve, which must be 0 to 4. It
	/// indexes monsterNumArr, so any other value throws before the buttons are touched.
	/// </summary>
	void UpdateSingleDiffUi()
	{
		// Child paths are fixed strings. If a child is renamed in the panel, FindChild returns
		// null and the chained GetComponent call throws.
		SpriteText diffText = (SpriteText)m_SinglePlayer_Difficulty.transform.FindChild("Buttons/Text_Difficulty").GetComponent<SpriteText>();
		SpriteText descriptionText = (SpriteText)m_SinglePlayer_Difficulty.transform.FindChild("Buttons/Text_Description").GetComponent<SpriteText>();
		
		SpriteText highScoreText = (SpriteText)m_SinglePlayer_Difficulty.transform.FindChild("HighScore/Text_HighScore").GetComponent<SpriteText>();
		SpriteText bestWaveText = (SpriteText)m_SinglePlayer_Difficulty.transform.FindChild("HighScore/Text_BestWave").GetComponent<SpriteText>();
		
		// One entry per difficulty level, indexed by SingleDiffLeve.
		int[] monsterNumArr = new int[5]{5,40,50,81,100};

		// Difficulty names sit at consecutive text IDs, so level 0 reads 316 and level 4 reads
		// 320.
		diffText.Text = DataTables.GetTextDataByID(316 + SingleDiffLeve,LanguageType);

		string descriptionTemp = DataTables.GetTextDataByID(381,LanguageType);
		// Only the first "@" in the description is replaced; for SingleDiffLeve 2 it becomes "50".
		// If the text has no "@", it is shown unchanged.
		int indexOfMonsterNum = descriptionTemp.IndexOf("@");
		if(indexOfMonsterNum > -1)
		{
			descriptionTemp = (new StringBuilder(descriptionTemp)).Remove(indexOfMonsterNum,1).Insert(indexOfMonsterNum,monsterNumArr[SingleDiffLeve].ToString()).ToString();
		}
		descriptionText.Text = descriptionTemp;	
				
		// Each line is a localized label followed directly by the player's stored value for this
		// level, with no separator added between them.
		highScoreText.Text = DataTables.GetTextDataByID(321,LanguageType)+DataCache.CurrentPlayerInfo.GetEndlessHighScoreSingle(SingleDiffLeve).ToString();
		bestWaveText.Text = DataTables.GetTextDataByID(349,LanguageType)+DataCache.CurrentPlayerInfo.GetEndlessHighestWaveSingle(SingleDiffLeve).ToString();
		
		UIRadioBtn button1 = m_SinglePlayer_Difficulty.transform.FindChild("Buttons/Button1").gameObject.GetComponent<UIRadioBtn>();
		UIRadioBtn button2 = m_SinglePlayer_Difficulty.transform.FindChild("Buttons/Button2").gameObject.GetComponent<UIRadioBtn>();
		UIRadioBtn button3 = m_SinglePlayer_Difficulty.transform.FindChild("Buttons/Button3").gameObject.GetComponent<UIRadioBtn>();
		UIRadioBtn button4 = m_SinglePlayer_Difficulty.transform.FindChild("Buttons/Button4").gameObject.GetComponent<UIRadioBtn>();
		UIRadioBtn button5 = m_SinglePlayer_Difficulty.transform.FindChild("Buttons/Button5").gameObject.GetComponent<UIRadioBtn>();
		
		// Buttons fill up to the current level: button N gets state 0 when N is at most level+1,
		// else 1. For level 2, buttons 1 to 3 get 0 and buttons 4 and 5 get 1. A level outside 0
		// to 4 leaves all five as they were.
		switch(SingleDiffLeve)
		{
		case 0:
			button1.SetState(0);
			button2.SetState(1);
			button3.SetState(1);
			button4.SetState(1);
			button5.SetState(1);
			break;
		case 1:
			button1.SetState(0);
			button2.SetState(0);
			button3.SetState(1);
			button4.SetState(1);
			button5.SetState(1);
			break;
		case 2:
			button1.SetState(0);
			button2.SetState(0);
			button3.SetState(0);
			button4.SetState(1);
			button5.SetState(1);
			break;
		case 3:
			button1.SetState(0);
			button2.SetState(0);
			button3.SetState(0);
			button4.SetState(0);
			button5.SetState(1);
			break;
		case 4:
			button1.SetState(0);
			button2.SetState(0);
			button3.SetState(0);
			button4.SetState(0);
			button5.SetState(0);
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Handler for the first single difficulty button. With a controller active, it moves the
	/// highlight to the selectBG entry that GetPosition returns for this method's own name, or
	/// clears the highlight on -1. It then sets the level and redraws. The four handlers below
	/// differ only in name and level.
	/// </summary>
	void ChangeSingleDiffTo1()
	{	
		if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			int indexOfNext = JoystickCtrl.Active.GetPosition("ChangeSingleDiffTo1",null, JoystickCtrl.Active.selectBG);

			if (indexOfNext > -1)
				JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.selectBG[indexOfNext];
			else
				JoystickCtrl.Active.curButton = null;

			JoystickCtrl.Active.ShowArrow();
		}

		SingleDiffLeve = 0;
		
		UpdateSingleDiffUi();
	}
	
	void ChangeSingleDiffTo2()
	{
		if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			int indexOfNext = JoystickCtrl.Active.GetPosition("ChangeSingleDiffTo2",null, JoystickCtrl.Active.selectBG);

			if (indexOfNext > -1)
				JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.selectBG[indexOfNext];
			else
				JoystickCtrl.Active.curButton = null;

			JoystickCtrl.Active.ShowArrow();
		}

		SingleDiffLeve = 1;
		UpdateSingleDiffUi();
	}
	
	void ChangeSingleDiffTo3()
	{
		if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			int indexOfNext = JoystickCtrl.Active.GetPosition("ChangeSingleDiffTo3",null, JoystickCtrl.Active.selectBG);

			if (indexOfNext > -1)
				JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.selectBG[indexOfNext];
			else
				JoystickCtrl.Active.curButton = null;

			JoystickCtrl.Active.ShowArrow();
		}

		SingleDiffLeve = 2;
		UpdateSingleDiffUi();
	}
	
	void ChangeSingleDiffTo4()
	{
		if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			int indexOfNext = JoystickCtrl.Active.GetPosition("ChangeSingleDiffTo4",null, JoystickCtrl.Active.selectBG);

			if (indexOfNext > -1)
				JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.selectBG[indexOfNext];
			else
				JoystickCtrl.Active.curButton = null;

			JoystickCtrl.Active.ShowArrow();
		}

		SingleDiffLeve = 3;
		UpdateSingleDiffUi();
	}
	
	void ChangeSingleDiffTo5()
	{
		if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			int indexOfNext = JoystickCtrl.Active.GetPosition("ChangeSingleDiffTo5",null, JoystickCtrl.Active.selectBG);

			if (indexOfNext > -1)
				JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.selectBG[indexOfNext];
			else
				JoystickCtrl.Active.curButton = null;

			JoystickCtrl.Active.ShowArrow();
		}

		SingleDiffLeve = 4;
		UpdateSingleDiffUi();
	}
	
	/// <summary>
	/// Same redraw as the single-player panel but for the panel passed in, using MultiDiffLeve.
	/// There is no description or score text here, and a null panel is ignored.
	/// </summary>
	void UpdateMultiDiffUi(GameObject uiGameobj)
	{
		if(uiGameobj == null)
			return;
		
		SpriteText diffText = (SpriteText)uiGameobj.transform.FindChild("Buttons/Text_Difficulty").GetComponent<SpriteText>();
		diffText.Text = DataTables.GetTextDataByID(316 + MultiDiffLeve,LanguageType);
		
		UIRadioBtn button1 = (UIRadioBtn)uiGameobj.transform.FindChild("Buttons/Button1").GetComponent<UIRadioBtn>();
		UIRadioBtn button2 = (UIRadioBtn)uiGameobj.transform.FindChild("Buttons/Button2").GetComponent<UIRadioBtn>();
		UIRadioBtn button3 = (UIRadioBtn)uiGameobj.transform.FindChild("Buttons/Button3").GetComponent<UIRadioBtn>();
		UIRadioBtn button4 = (UIRadioBtn)uiGameobj.transform.FindChild("Buttons/Button4").GetComponent<UIRadioBtn>();
		UIRadioBtn button5 = (UIRadioBtn)uiGameobj.transform.FindChild("Buttons/Button5").GetComponent<UIRadioBtn>();
		
		// Same fill rule as UpdateSingleDiffUi; for MultiDiffLeve 0, only button 1 gets state 0.
		switch(MultiDiffLeve)
		{
		case 0:
			button1.SetState(0);
			button2.SetState(1);
			button3.SetState(1);
			button4.SetState(1);
			button5.SetState(1);
			break;
		case 1:
			button1.SetState(0);
			button2.SetState(0);
			button3.SetState(1);
			button4.SetState(1);
			button5.SetState(1);
			break;
		case 2:
			button1.SetState(0);
			button2.SetState(0);
			button3.SetState(0);
			button4.SetState(1);
			button5.SetState(1);
			break;
		case 3:
			button1.SetState(0);
			button2.SetState(0);
			button3.SetState(0);
			button4.SetState(0);
			button5.SetState(1);
			break;
		case 4:
			button1.SetState(0);
			button2.SetState(0);
			button3.SetState(0);
			button4.SetState(0);
			button5.SetState(0);
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// MultiDiffLeve is shared by both network modes, but only the naming panel for the current
	/// m_MultiState is redrawn. Any other state redraws nothing.
	/// </summary>
	void ChangeMultiDiffUi()
	{
		switch(m_MultiState)
		{
		case MultiState.LAN:
			UpdateMultiDiffUi(m_SM_LanNaming);
			break;
		case MultiState.WAN:
			UpdateMultiDiffUi(m_SM_Naming);
			break;
		}
	}

	/// <summary>
	/// Multiplayer counterpart of ChangeSingleDiffTo1: the same controller step but within
	/// lanwanBG, then the level is set and redrawn through ChangeMultiDiffUi. The next four differ
	/// only in name and level.
	/// </summary>
	void ChangeMultiDiffTo1()
	{
		if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			int indexOfNext = JoystickCtrl.Active.GetPosition("ChangeMultiDiffTo1",null, JoystickCtrl.Active.lanwanBG);

			if (indexOfNext > -1)
				JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.lanwanBG[indexOfNext];
			else
				JoystickCtrl.Active.curButton = null;

			JoystickCtrl.Active.ShowArrow();
		}

		MultiDiffLeve = 0;
		ChangeMultiDiffUi();
	}
	
	void ChangeMultiDiffTo2()
	{
		if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			int indexOfNext = JoystickCtrl.Active.GetPosition("ChangeMultiDiffTo2",null, JoystickCtrl.Active.lanwanBG);

			if (indexOfNext > -1)
				JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.lanwanBG[indexOfNext];
			else
				JoystickCtrl.Active.curButton = null;

			JoystickCtrl.Active.ShowArrow();
		}

		MultiDiffLeve = 1;
		ChangeMultiDiffUi();
	}
	
	void ChangeMultiDiffTo3()
	{
		if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			int indexOfNext = JoystickCtrl.Active.GetPosition("ChangeMultiDiffTo3",null, JoystickCtrl.Active.lanwanBG);

			if (indexOfNext > -1)
				JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.lanwanBG[indexOfNext];
			else
				JoystickCtrl.Active.curButton = null;

			JoystickCtrl.Active.ShowArrow();
		}

		MultiDiffLeve = 2;
		ChangeMultiDiffUi();
	}
	
	void ChangeMultiDiffTo4()
	{
		if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			int indexOfNext = JoystickCtrl.Active.GetPosition("ChangeMultiDiffTo4",null, JoystickCtrl.Active.lanwanBG);

			if (indexOfNext > -1)
				JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.lanwanBG[indexOfNext];
			else
				JoystickCtrl.Active.curButton = null;

			JoystickCtrl.Active.ShowArrow();
		}

		MultiDiffLeve = 3;
		ChangeMultiDiffUi();
	}
	
	void ChangeMultiDiffTo5()
	{
		if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			int indexOfNext = JoystickCtrl.Active.GetPosition("ChangeMultiDiffTo5",null, JoystickCtrl.Active.lanwanBG);

			if (indexOfNext > -1)
				JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.lanwanBG[indexOfNext];
			else
				JoystickCtrl.Active.curButton = null;

			JoystickCtrl.Active.ShowArrow();
		}

		MultiDiffLeve = 4;
		ChangeMultiDiffUi();
	}
	
	/// <summary>
	/// Slides m_selectCharacter from its start to its end position over 0.5 s with linear easing,
	/// but only once m_menuBG reports its alpha animation finished; otherwise the call does
	/// nothing. playGroup2To1Anim runs the same slide in reverse.
	/// </summary>
	private void playGroup1To2Anim()
	{
		if(m_menuBG.AnimateAlphaFinish)
		{
			Color startColor,endColor;
			startColor = m_menuBGColor;
			endColor = UnityEngine.Color.black;

			AnimatePosition.Do(m_selectCharacter,EZAnimation.ANIM_MODE.FromTo,m_selectCharacterStarPos,m_selectCharacterEndPos,EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear),0.5f,0.0f,null,null);
		}
	}
	
	private void playGroup2To1Anim()
	{
		if(m_menuBG.AnimateAlphaFinish)
		{
			Color startColor,endColor;
			startColor = UnityEngine.Color.black;
			endColor = m_menuBGColor;
			
			AnimatePosition.Do(m_selectCharacter,EZAnimation.ANIM_MODE.FromTo,m_selectCharacterEndPos,m_selectCharacterStarPos,EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear),0.5f,0.0f,null,null);
		}
	}

	void MoreGames()
	{
	}
	
	/// <summary>
	/// Final forward step from map selection. It swaps the Next button for Start before
	/// GoToSinglePlayUI decides which screen or game follows.
	/// </summary>
	void NextGroupMapToGame()
	{
		HideGroupNextButton();
		ShowGroupStartButton();
		GoToSinglePlayUI();
	}
	
	/// <summary>
	/// Forward navigation. Taps are ignored while a panel or tap animation is pending, so NextState
	/// cannot advance twice during one transition. Each call moves exactly one stage: GROUP_SHOP,
	/// then GROUP_SHOP_TO_SKILL, then GROUP_SKILL_TO_MAP. After that, further calls hand over to
	/// NextGroupMapToGame without changing NextState.
	/// </summary>
	void NextGroup()
	{
		if(m_IsNeedPlayPanelAnim || m_IsNeedCheckTapAnim)
		{
			return;
		}
		
		// The free gem object is hidden whenever the player moves forward. ReturnGroup shows it
		// again only on the way back to the shop.
		if(m_freeGem)
		{
			m_freeGem.SetActiveRecursively(false);
		}
		
		switch(NextState)
		{
		case PanelGroupState.GROUP_SHOP:
			StarGroupShopToSkill();
			NextState = PanelGroupState.GROUP_SHOP_TO_SKILL;
			break;
		case PanelGroupState.GROUP_SHOP_TO_SKILL:
			StarGroupSkillToMap();
			NextState = PanelGroupState.GROUP_SKILL_TO_MAP;
			break;
		case PanelGroupState.GROUP_SKILL_TO_MAP:
			NextGroupMapToGame();
			break;
		case PanelGroupState.GROUP_MAP_TO_EQUIP_TURRET:
			break;
		}
	}

	/// <summary>
	/// Leaves the setup screens for the character scene. Network connections are closed and OnExit
	/// runs before the scene load. With a controller active, every menu button group is emptied and
	/// the selection reset, so no buttons from this scene stay selectable.
	/// </summary>
	void ReturnToMainMenu()
	{
		CloseAllNetWorkConnect();
		OnExit();

		if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.leftBG);
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.topBG);
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.rightBG);
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.scrollBG);
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.downBG);
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.skillBG);
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.mapBG);

			JoystickCtrl.Active.curButton = null;
			JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.None;
			JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.None;
		
			JoystickCtrl.Active.HideArrow();
		}

		Global.LoadScene(Global.CharacterSceneName);
	}
	
	/// <summary>
	/// Backward navigation, the mirror of NextGroup. Most backward steps from the map onward land
	/// on GROUP_SKILL_TO_MAP, so pressing Next from there goes straight back to GoToSinglePlayUI.
	/// </summary>
	void ReturnGroup()
	{
		if(m_freeGem)
		{
			// This check runs before the switch below changes NextState, so true here means this
			// call is returning to the shop.
			if(NextState == PanelGroupState.GROUP_SHOP_TO_SKILL)
			{
				m_freeGem.SetActiveRecursively(true);
			}
			else
			{
				m_freeGem.SetActiveRecursively(false);
			}
		}
		
		switch(NextState)
		{
		// Backing out of the shop stage leaves the screen entirely.
		case PanelGroupState.GROUP_SHOP:
			ReturnToMainMenu();
			break;
		case PanelGroupState.GROUP_SHOP_TO_SKILL:
			StarGroupSkillToShop();
			NextState = PanelGroupState.GROUP_SHOP;
			break;
		case PanelGroupState.GROUP_SKILL_TO_MAP:
			StarGroupMapToSkill();
			NextState = PanelGroupState.GROUP_SHOP_TO_SKILL;
			break;
		case PanelGroupState.GROUP_MAP_TO_EQUIP_TURRET:
			StartGroupEquipTurretToMap();
			NextState = PanelGroupState.GROUP_SKILL_TO_MAP;
			break;
		case PanelGroupState.GROUP_MAP_TO_SINGLE_SELECT_DIFFICUTY:
			StartGroupSingleSelectDifficutyToMap();
			NextState = PanelGroupState.GROUP_SKILL_TO_MAP;
			break;
		case PanelGroupState.GROUP_MAP_TO_HOST_SET:
			StartGroupHostSetToMap();
			NextState = PanelGroupState.GROUP_SKILL_TO_MAP;
			break;
		case PanelGroupState.GROUP_MAP_TO_SERACH_WAITTING:
			StartGroupSearchWaittingToMap();
			NextState = PanelGroupState.GROUP_SKILL_TO_MAP;
			break;
		case PanelGroupState.GROUP_SERACH_WAITTING_TO_SEARCH_LIST:
			StartSearchListToMap();
			NextState = PanelGroupState.GROUP_SKILL_TO_MAP;
			break;
		// From the connecting stage, the player returns to the search list, not to the map.
		case PanelGroupState.GROUP_SEARCH_LIST_TO_CONNECTING:
			StartWaittingToSearchList();
			NextState = PanelGroupState.GROUP_SERACH_WAITTING_TO_SEARCH_LIST;
			break;
		case PanelGroupState.GROUP_SEARCH_LIST_TO_HOST_ROOM:
			StartGroupHostSetToMap();
			// Besides the usual host panel back-out, the temporary network player objects are
			// destroyed.
			DestroyNetworkPlayerTemp();
			NextState = PanelGroupState.GROUP_SKILL_TO_MAP;
			break;
		// NextState is left unchanged here. Only the controller selection is restored, 0.8 s later
		// and by name through Invoke; without a controller, nothing happens.
		case PanelGroupState.GROUP_HOST_WAITTING_TO_HOST_ROOM:
			if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
			{
				Invoke("HostRoomToMap",0.8f);
			}
			break;
		case PanelGroupState.GROUP_MAP_TO_MISSON_SELECT:
			StartGroupMissionSelectToMap();
			NextState = PanelGroupState.GROUP_SKILL_TO_MAP;
			break;
		}
	}

	/// <summary>
	/// Same restore as SearchWaitingToMap, reached through the delayed Invoke in ReturnGroup.
	/// </summary>
	void HostRoomToMap()
	{
		if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.waitBG);
			JoystickCtrl.Active.curButton = JoystickCtrl.Active.prevButton;
			JoystickCtrl.Active.curButtonGroup = JoystickCtrl.Active.prevButtonGroup;
			JoystickCtrl.Active.curWindowState = JoystickCtrl.Active.prevWindowState;

			JoystickCtrl.Active.ShowArrow();
		}
	}
	
	/// <summary>
	/// Each of these three map-stage exits plays its panel transition, then stores the matching
	/// NextState so ReturnGroup can undo it. It also sets what the Start button will do.
	/// </summary>
	void GroupToEquipTurret()
	{
		StartGroupMapToEquipTurret();
		NextState = PanelGroupState.GROUP_MAP_TO_EQUIP_TURRET;
		ChangeStartButtonState(StartButtonState.SINGLE_START);
	}
	
	void GroupToSingleSelectDifficuty()
	{
		StartGroupMapToSingleSelectDifficuty();
		NextState = PanelGroupState.GROUP_MAP_TO_SINGLE_SELECT_DIFFICUTY;
		ChangeStartButtonState(StartButtonState.SINGLE_START);
	}
	
	void GroupToMissionSelect()
	{
		StartGroupMapToMissionSelect();
		NextState = PanelGroupState.GROUP_MAP_TO_MISSON_SELECT;
		ChangeStartButtonState(StartButtonState.MISSION_SELECT_START);
	}
	
	/// <summary>
	/// Stores the Start button's mode, which PressStartButton reads later, and retitles the button.
	/// SINGLE_START, MULIT_START and MISSION_SELECT_START share text 312; only MULIT_DONE and
	/// MULIT_START also change the button's visibility.
	/// </summary>
	void ChangeStartButtonState(StartButtonState newState)
	{
		SpriteText analogButtonText = (SpriteText)startGroupButton.transform.FindChild("Text").GetComponent<SpriteText>();
		
		m_StartButtonState = newState;
		
		switch(newState)
		{
		case StartButtonState.SINGLE_START:
			analogButtonText.Text = DataTables.GetTextDataByID(312,LanguageType);
			break;
		case StartButtonState.MULIT_DONE:
			analogButtonText.Text = DataTables.GetTextDataByID(314,LanguageType);
			HideGroupStartButton();
			break;
		case StartButtonState.MULIT_CHANCEL:
			analogButtonText.Text = DataTables.GetTextDataByID(313,LanguageType);
			break;
		case StartButtonState.MULIT_START:
			analogButtonText.Text = DataTables.GetTextDataByID(312,LanguageType);
			// In MULIT_START, only the server sees the Start button; clients have it hidden.
			if(Network.isServer)
			{
				ShowGroupStartButton();
			}
			else
			{
				HideGroupStartButton();
			}
			break;
		case StartButtonState.MISSION_SELECT_START:
			analogButtonText.Text = DataTables.GetTextDataByID(312,LanguageType);
			break;
		default:
			break;
		}
	}
	
	//change next GUI panel
	void GoToSinglePlayUI()
	{
		// Branches on the chosen map. MULTI_MAP_1 goes to difficulty selection, unless the map is
		// locked; then the unlock submenu is shown and Next restored. SINGLE_MAP_1 goes to turret
		// equip when isFacilitiesUnlock is true, else starts the game at once. MISSION_MAP_1 goes
		// to mission selection, and other map states do nothing.
		switch(m_MapSelectState)
		{
		case MapSelectState.MULTI_MAP_1:
			if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
			{
				// The controller highlight moves to the mapBG entry looked up under this key; -1
				// clears it.
				int indexOfNext = JoystickCtrl.Active.GetPosition("GoToSinglePlayUI",null, JoystickCtrl.Active.mapBG);

				if(indexOfNext > -1)
					JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.mapBG[indexOfNext];
				else
					JoystickCtrl.Active.curButton = null;

				JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.MapGroup;
			}

			if(DataCache.CurrentPlayerInfo.MapLocked)
			{
				HideGroupStartButton();
				ShowGroupNextButton();
				ShowUnlockMapSubmenu();
			}
			else
			{
				GroupToSingleSelectDifficuty();
			}
			break;
		case MapSelectState.SINGLE_MAP_1:
			if(isFacilitiesUnlock)
			{
				if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
				{
					// This branch looks up the key "NextGroup", whereas the other two branches use
					// "GoToSinglePlayUI".
					int indexOfNext = JoystickCtrl.Active.GetPosition("NextGroup",null, JoystickCtrl.Active.mapBG);

					if(indexOfNext > -1)
						JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.mapBG[indexOfNext];
					else
						JoystickCtrl.Active.curButton = null;

					JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.MapGroup;
				}

				GroupToEquipTurret();
			}else{
				GoToSingleGame();
			}
			break;
		case MapSelectState.MISSION_MAP_1:
			if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
			{
				int indexOfNext = JoystickCtrl.Active.GetPosition("GoToSinglePlayUI",null, JoystickCtrl.Active.mapBG);

				if(indexOfNext > -1)
					JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.mapBG[indexOfNext];
				else
					JoystickCtrl.Active.curButton = null;

				JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.MapGroup;
			}

			// Marks the mission as solo, so GoToMissionGame loads the mission scene directly
			// instead of going through the LAN or WAN buttons.
			m_IsMissionSingle = true;
			GroupToMissionSelect();
			break;
		}
	}

	/// <summary>
	/// For MULTI_MAP_1, this starts a solo game through GoToSinagleMap2Game. Mission maps are not
	/// handled here, since they start through MISSION_SELECT_START.
	/// </summary>
	void StartSinglePlay()
	{
		switch(m_MapSelectState)
		{
		case MapSelectState.MULTI_MAP_1:
			GoToSinagleMap2Game();
			break;
		case MapSelectState.SINGLE_MAP_1:
			GoToSingleGame();
			break;
		}
	}
	
	/// <summary>
	/// Acts on the mode last set by ChangeStartButtonState.
	/// </summary>
	void PressStartButton()
	{
		switch(m_StartButtonState)
		{
		case StartButtonState.SINGLE_START:
			// OnExit runs before the game starts, and the master server registration is removed
			// after it.
			OnExit();
			StartSinglePlay();
			RemoveAndCloseMasterServerConnect();
			UILoading.GAME_MODE = "Single";
			break;
		case StartButtonState.MULIT_DONE:
			StartMulitHost();
			break;
		case StartButtonState.MULIT_CHANCEL:
			ChancelMulitHost();
			break;
		case StartButtonState.MULIT_START:
		{
			// Only the host may launch a network game; a client pressing Start gets the message
			// for text 337.
			if (Network.isServer)
			{
				NetworkLevelLoad level = (NetworkLevelLoad)FindObjectOfType(typeof(NetworkLevelLoad));
				
				switch(m_MultiState)
				{
				case MultiState.LAN:
				{
					// LAN functions are stopped only when m_lanBS is set.
					if(m_lanBS)
					{
						m_lanBS.StopAllLANFunction();
					}
					UILoading.GAME_MODE = "Mulit_Lan";
					break;
				}
				case MultiState.WAN:
				{
					UILoading.GAME_MODE = "Mulit_Wan";
					break;
				}
				}
				
				RemoveAndCloseMasterServerConnect();
				Network.maxConnections = -1;
				
				// If no NetworkLevelLoad exists in the scene, nothing is loaded, although the game
				// mode and master server steps above have already run.
				if(level)
				{
					if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
					{
						JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.leftBG);
						JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.rightBG);
						JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.topBG);
						JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.downBG);
						JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.scrollBG);
						JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.skillBG);
						JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.mapBG);
						JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.selectBG);
						JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.waitBG);
						
						JoystickCtrl.Active.curButton = null;
						JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.None;
						JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.GameScene;
						
						JoystickCtrl.Active.HideArrow();
					}

					// NORMAL loads the regular network game; any other type loads the mission at
					// SELECT_MISSION_INDEX.
					if(m_MultiType == MultiType.ENDLESS)
					{
						level.OnStartLoadNetWorkGame();
					}
					else
					{
						level.OnStartLoadMissionNetWorkGame(SELECT_MISSION_INDEX);
					}
				}
			}
			else
			{
				ShowNetworkMessageMenu(DataTables.GetTextDataByID(337,LanguageType));
			}
			break;
		}
		case StartButtonState.MISSION_SELECT_START:
			GoToMissionGame();
			break;
		}
	}
	
	/// <summary>
	/// Starts the mission at SELECT_MISSION_INDEX only when the index is a row of
	/// Global.MissionData and the player's wave level for the selected character is at least column
	/// 0 of that row. For example, a mission needing wave 10 with a wave level of 9 returns
	/// silently, with no message.
	/// </summary>
	void GoToMissionGame ()
	{
		if(SELECT_MISSION_INDEX >= 0 && SELECT_MISSION_INDEX < Global.MissionData.GetLength(0))
		{
			int waveIndex = DataCache.CurrentPlayerInfo.GetWaveLevel((int)SelectCharacterType);
			int needWave = Global.MissionData[SELECT_MISSION_INDEX,0];
			
			if(needWave <= waveIndex)
			{
				if(m_IsMissionSingle)
				{
					// The index must also fit Global.Scene3Array, since the scene name comes from
					// it; otherwise nothing happens.
					if(SELECT_MISSION_INDEX >= 0 && SELECT_MISSION_INDEX < Global.Scene3Array.Length)
					{
						if(JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
						{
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

						UILoading.GAME_MODE = "Single";				
						// Unlike in ReturnToMainMenu, the scene load is requested before OnExit
						// runs.
						Global.LoadScene(Global.Scene3Array[SELECT_MISSION_INDEX]);
						OnExit();
					}
				}
				else
				{
					// Network missions go through the LAN or WAN button handler for the current
					// m_MultiState, and the game mode is set only after that handler returns.
					if(m_MultiState == MultiState.LAN)
					{
						PressLanButton();
						UILoading.GAME_MODE = "Mulit_Lan";
					}
					else
					{
						PressWanButton();
						UILoading.GAME_MODE = "Mulit_Wan";
					}
				}
			}
		}
	}
}
