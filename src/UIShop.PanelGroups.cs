/*
 * Moves the pre-match screen between its panel groups and, when JoystickCtrl.Active exists and is
 * switched on, rebuilds which buttons the gamepad can reach. Most StartGroup methods do the same
 * steps in order: hide the controller's arrow, start the panel transitions, record the new state
 * in m_panelGroupState or NextState, and set m_EquipNameText from DataTables. They then schedule a
 * second method by name with Invoke after 0.8 seconds. That second method clears a button group
 * and adds only the buttons active in the hierarchy at that time. It then orders them, sets
 * curButton, curButtonGroup and curWindowState, and shows the arrow again. Moves into the
 * difficulty and mission panels first copy the current focus into the prev fields, and the
 * matching return methods copy it back, so going back lands on the button that had focus before.
 */
using UnityEngine;
using System.Collections;

public partial class UIShop : MonoBehaviour
{
    #region Star Group Method
    /// <summary>
    /// Goes from the skill panel group back to the shop group. The selected skills are dropped
    /// through DelSelectSkill unless the current tab is SKILLS. SkillEquipToShop sets the gamepad
    /// focus 0.8 seconds later.
    /// </summary>
    private void StarGroupSkillToShop()
    {
        // The arrow is hidden for the length of the transition; every method that rebuilds focus
        // shows it again as its last step.
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.HideArrow();
        }
        m_panelGroupState = PanelGroupState.GROUP_SKILL_TO_SHOP;
        PlayFirstPanelGroundShow();
        PlaySelectSkill2TO1();

        if (m_curTap != TapState.SKILLS)
        {
            DelSelectSkill();
        }
        playGroup2To1Anim();
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            // Invoke finds the method by its name on this component, so renaming SkillEquipToShop
            // breaks this call without a compile error. Because of the delay, the target reads the
            // panels as they are 0.8 seconds from now, not at this moment.
            Invoke("SkillEquipToShop", 0.8f);
        }
    }

    /// <summary>
    /// Puts focus on the first entry of downBG, or on no button when that group is empty, and marks
    /// the down group and the shop window as current.
    /// </summary>
    private void SkillEquipToShop()
    {
        if (JoystickCtrl.Active.downBG.Count > 0)
        {
            JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.downBG[0];

        }
        else
        {
            JoystickCtrl.Active.curButton = null;
        }

        JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.DownGroup;
        JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.ShopScene;

        JoystickCtrl.Active.ShowArrow();
    }

    /// <summary>
    /// Goes from map choice back to skill choice. The start button and facilities are hidden and
    /// the next button and skill panel are shown. The facility selection is removed with
    /// DelSelectFacilities before InitSelectSkill sets up the skill panel again.
    /// </summary>
    private void StarGroupMapToSkill()
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.HideArrow();
        }
        HideGroupStartButton();
        PlaySelectFacilitiesHide();
        PlayMapSelectAnimDismiss();

        ShowGroupNextButton();

        PlaySelectSkillShow();
        m_panelGroupState = PanelGroupState.GROUP_MAP_TO_SKILL;

        DelSelectFacilities();

        InitSelectSkill();

        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            Invoke("MapToSkillEquip", 0.8f);
        }
    }

    /// <summary>
    /// Focus goes to the second-to-last entry of skillBG: with 5 entries that is index 3. With
    /// fewer than 2 entries no button has focus.
    /// </summary>
    private void MapToSkillEquip()
    {
        int count = JoystickCtrl.Active.skillBG.Count;
        // 裝備
        if (count >= 2)
        {
            JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.skillBG[count - 2];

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
    /// Goes from map choice to turret equipment. m_EquipBG is brought in, the map panel is
    /// dismissed, the next button is swapped for the start button, and the turret slots are shown.
    /// </summary>
    private void StartGroupMapToEquipTurret()
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.HideArrow();
        }
        HideGroupNextButton();

        // m_EquipBG is brought in forward on every move away from the map and dismissed forward on
        // every return to it.
        m_EquipBG.GetComponent<UIPanel>().StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
        PlayMapSelectAnimDismiss();

        ShowGroupStartButton();

        ShowSelectmTurretSomething();
        m_panelGroupState = PanelGroupState.GROUP_MAP_TO_EQUIP_TURRET;
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            Invoke("InitEquipTurretButtonParams", 0.8f);
        }

    }

    /// <summary>
    /// Rebuilds selectBG for the turret panel: Start and Return first when active, then the Button
    /// child of every active turret slot under RIGHT_BG. Unlike the difficulty and mission panels,
    /// it doesn't copy the current focus into the prev fields. So the way back finds its focus by
    /// name in EquipTurretToMapJoystick instead.
    /// </summary>
    private void InitEquipTurretButtonParams()
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            // Clearing first means entries left from whichever panel last used selectBG are not
            // kept alongside the turret buttons.
            JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.selectBG);

            // StartButton，Press
            if (startGroupButton && (startGroupButton.activeInHierarchy == true))
            {
                JoystickCtrl.Active.AddToButtonGroup(startGroupButton, "PressStartButton", null, JoystickCtrl.Active.selectBG);

            }

            //ReturnButton，Press
            if (returnGroupButton && (returnGroupButton.activeInHierarchy == true))
            {
                JoystickCtrl.Active.AddToButtonGroup(returnGroupButton, "ReturnGroup", null, JoystickCtrl.Active.selectBG);
            }

            // selectFacilitiesButtons，Update
            Transform equipButtons = m_selectFacilities.transform.FindChild("RIGHT_BG");
            if (equipButtons)
            {
                for (int i = 0, max = equipButtons.GetChildCount(); i < max; ++i)
                {
                    Transform equipButton = equipButtons.GetChild(i);

                    // Only children named exactly EquipSlot_Turret(Clone), which is the name Unity
                    // gives an instantiated EquipSlot_Turret prefab, are taken; other children of
                    // RIGHT_BG are skipped.
                    if (equipButton && equipButton.name.Equals("EquipSlot_Turret(Clone)") && equipButton.gameObject.activeInHierarchy)
                    {
                        Transform equipButtonButton = equipButton.FindChild("Button");
                        if (equipButtonButton && equipButtonButton.gameObject.activeInHierarchy)
                        {
                            string equipButtonButtonFunc = "SelectFacilitiesPos";
                            // The gamepad entry gets the same ButtonParam as the first UIButton
                            // under the slot's Button child, and is tied to SelectFacilitiesPos.
                            object equipButtonButtonObj = equipButtonButton.GetComponentInChildren<UIButton>().ButtonParam;

                            JoystickCtrl.Active.AddToButtonGroup(equipButtonButton.gameObject, equipButtonButtonFunc, equipButtonButtonObj, JoystickCtrl.Active.selectBG);

                        }
                    }

                }

            }

            // After SetButtonSequence has run, focus goes to index 0 of selectBG; an empty group
            // leaves no button focused.
            JoystickCtrl.Active.SetButtonSequence(JoystickCtrl.Active.selectBG as ArrayList);

            if (JoystickCtrl.Active.selectBG.Count > 0)
            {
                JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.selectBG[0];

            }
            else
            {
                JoystickCtrl.Active.curButton = null;
            }
            JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.SelectGroup;
            JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.ShopScene;

            JoystickCtrl.Active.ShowArrow();
        }
    }

    /// <summary>
    /// Reverses StartGroupMapToEquipTurret. m_EquipBG is dismissed and the map panel brought back,
    /// the start button and turret slots are hidden, and the next button is shown. m_EquipNameText
    /// gets text 304, the ID that every return to the map sets.
    /// </summary>
    private void StartGroupEquipTurretToMap()
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.HideArrow();
        }
        m_EquipBG.GetComponent<UIPanel>().StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
        PlayMapSelectAnimBringIn();

        HideGroupStartButton();

        HideSelectmTurretSomething();
        m_panelGroupState = PanelGroupState.GROUP_EQUIP_TURRET_TO_MAP;

        SpriteText spEquipNameText = m_EquipNameText.GetComponent<SpriteText>() as SpriteText;
        spEquipNameText.Text = DataTables.GetTextDataByID(304, LanguageType);

        ShowGroupNextButton();
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            Invoke("EquipTurretToMapJoystick", 0.8f);
        }

    }

    /// <summary>
    /// A position of -1 or below means no entry of mapBG matches NextGroup, and focus is cleared.
    /// Otherwise focus lands on the next button that StartGroupEquipTurretToMap has just shown.
    /// </summary>
    private void EquipTurretToMapJoystick()
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {

            int nextButtonPosition = JoystickCtrl.Active.GetPosition("NextGroup", null, JoystickCtrl.Active.mapBG);
            if (nextButtonPosition > -1)
            {
                JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.mapBG[nextButtonPosition];
            }
            else
            {
                JoystickCtrl.Active.curButton = null;
            }

            JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.MapGroup;
            JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.ShopScene;
            JoystickCtrl.Active.ShowArrow();
        }
    }

    /// <summary>
    /// Goes from map choice to the single-player difficulty panel. UpdateSingleDiffUi runs after
    /// the label is set, and the gamepad group is built 0.8 seconds later.
    /// </summary>
    private void StartGroupMapToSingleSelectDifficuty()
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.HideArrow();
        }
        HideGroupNextButton();

        m_EquipBG.GetComponent<UIPanel>().StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
        PlayMapSelectAnimDismiss();
        PlaySingleMapDiffSelectAnimBringIn();

        ShowGroupStartButton();

        m_panelGroupState = PanelGroupState.GROUP_MAP_TO_SINGLE_SELECT_DIFFICUTY;

        SpriteText spEquipNameText = m_EquipNameText.GetComponent<SpriteText>() as SpriteText;
        spEquipNameText.Text = DataTables.GetTextDataByID(315, LanguageType);
        UpdateSingleDiffUi();

        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            Invoke("InitSingleDifficutyButtonParams", 0.8f);
        }
        
    }

    /// <summary>
    /// Adds Start, Return, then Button1 to Button5 in that order, each only when active in the
    /// hierarchy. The five buttons are tied to ChangeSingleDiffTo1 to ChangeSingleDiffTo5.
    /// </summary>
    private void InitSingleDifficutyButtonParams()
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.selectBG);

            // The gameObject of each FindChild result is read straight away, so all five paths
            // must exist under Buttons, even when a button is inactive.
            GameObject diff1 = m_SinglePlayer_Difficulty.transform.FindChild("Buttons/Button1").gameObject;
            GameObject diff2 = m_SinglePlayer_Difficulty.transform.FindChild("Buttons/Button2").gameObject;
            GameObject diff3 = m_SinglePlayer_Difficulty.transform.FindChild("Buttons/Button3").gameObject;
            GameObject diff4 = m_SinglePlayer_Difficulty.transform.FindChild("Buttons/Button4").gameObject;
            GameObject diff5 = m_SinglePlayer_Difficulty.transform.FindChild("Buttons/Button5").gameObject;

            // StartButton，Press
            if (startGroupButton && (startGroupButton.activeInHierarchy == true))
            {
                JoystickCtrl.Active.AddToButtonGroup(startGroupButton, "PressStartButton", null, JoystickCtrl.Active.selectBG);

            }

            //ReturnButton，Press
            if (returnGroupButton && (returnGroupButton.activeInHierarchy == true))
            {
                JoystickCtrl.Active.AddToButtonGroup(returnGroupButton, "ReturnGroup", null, JoystickCtrl.Active.selectBG);
            }

            // diff1
            if (diff1 && diff1.activeInHierarchy)
            {
                JoystickCtrl.Active.AddToButtonGroup(diff1, "ChangeSingleDiffTo1", null, JoystickCtrl.Active.selectBG);
            }

            // diff2
            if (diff2 && diff2.activeInHierarchy)
            {
                JoystickCtrl.Active.AddToButtonGroup(diff2, "ChangeSingleDiffTo2", null, JoystickCtrl.Active.selectBG);
            }

            // diff3
            if (diff3 && diff3.activeInHierarchy)
            {
                JoystickCtrl.Active.AddToButtonGroup(diff3, "ChangeSingleDiffTo3", null, JoystickCtrl.Active.selectBG);
            }

            // diff4
            if (diff4 && diff4.activeInHierarchy)
            {
                JoystickCtrl.Active.AddToButtonGroup(diff4, "ChangeSingleDiffTo4", null, JoystickCtrl.Active.selectBG);
            }

            // diff5
            if (diff5 && diff5.activeInHierarchy)
            {
                JoystickCtrl.Active.AddToButtonGroup(diff5, "ChangeSingleDiffTo5", null, JoystickCtrl.Active.selectBG);
            }

            JoystickCtrl.Active.SetButtonSequence(JoystickCtrl.Active.selectBG as ArrayList);

            // The map panel's focus is copied into the prev fields before the lines below
            // overwrite it, and SingleDifficutyToMap copies it back. Moving these lines after the
            // assignments would save the difficulty panel's own focus instead.
            JoystickCtrl.Active.prevButton = JoystickCtrl.Active.curButton;
            JoystickCtrl.Active.prevButtonGroup = JoystickCtrl.Active.curButtonGroup;
            JoystickCtrl.Active.prevWindowState = JoystickCtrl.Active.curWindowState;

            if (JoystickCtrl.Active.selectBG.Count > 0)
            {
                JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.selectBG[0];

            }
            else
            {
                JoystickCtrl.Active.curButton = null;
            }
            JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.SelectGroup;
            JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.ShopScene;

            JoystickCtrl.Active.ShowArrow();
        }
    }

    /// <summary>
    /// Reverses StartGroupMapToSingleSelectDifficuty and sets text 304 again. SingleDifficutyToMap
    /// restores the map panel's focus 0.8 seconds later.
    /// </summary>
    private void StartGroupSingleSelectDifficutyToMap()
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.HideArrow();
        }
        m_EquipBG.GetComponent<UIPanel>().StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
        PlayMapSelectAnimBringIn();
        PlaySingleMapDiffSelectAnimDismiss();

        HideGroupStartButton();

        m_panelGroupState = PanelGroupState.GROUP_SINGLE_SELECT_DIFFICUTY_TO_MAP;

        SpriteText spEquipNameText = m_EquipNameText.GetComponent<SpriteText>() as SpriteText;
        spEquipNameText.Text = DataTables.GetTextDataByID(304, LanguageType);
        ShowGroupNextButton();
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            Invoke("SingleDifficutyToMap", 0.8f);
        }

    }

    /// <summary>
    /// selectBG is emptied so the difficulty buttons can no longer be reached. Focus, group and
    /// window state then go back to what InitSingleDifficutyButtonParams saved.
    /// </summary>
    private void SingleDifficutyToMap()
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.selectBG);
            JoystickCtrl.Active.curButton = JoystickCtrl.Active.prevButton;
            JoystickCtrl.Active.curButtonGroup = JoystickCtrl.Active.prevButtonGroup;
            JoystickCtrl.Active.curWindowState = JoystickCtrl.Active.prevWindowState;
            JoystickCtrl.Active.ShowArrow();
        }
    }
    // Map to Mission Select
    private void StartGroupMapToMissionSelect()
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.HideArrow();
        }
        HideGroupNextButton();

        m_EquipBG.GetComponent<UIPanel>().StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
        ShowGroupStartButton();

        // 設置下方名稱
        SpriteText spEquipNameText = m_EquipNameText.GetComponent<SpriteText>() as SpriteText;
        spEquipNameText.Text = DataTables.GetTextDataByID(421, LanguageType);

        InitSelectMission();

        // 關閉選擇地圖、打開
        PlayMapSelectAnimDismiss();
        PlayMissionSelectAnimBringIn();

        m_panelGroupState = PanelGroupState.GROUP_MAP_TO_MISSON_SELECT;
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            // LastNewMission is reset only when the gamepad is on. The mission buttons are
            // gathered 0.8 seconds later by InitMissionSelectButtonParams.
            JoystickCtrl.Active.LastNewMission = false;
            Invoke("InitMissionSelectButtonParams", 0.8f);
        }

    }

    /// <summary>
    /// Builds selectBG from Start and Return, then from every active child named BG two levels
    /// below each filled item of Up/ScrollList. Each such BG becomes one gamepad stop.
    /// </summary>
    private void InitMissionSelectButtonParams()
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.selectBG);

            // StartButton，Press
            if (startGroupButton && (startGroupButton.activeInHierarchy == true))
            {
                JoystickCtrl.Active.AddToButtonGroup(startGroupButton, "PressStartButton", null, JoystickCtrl.Active.selectBG);

            }

            //ReturnButton，Press
            if (returnGroupButton && (returnGroupButton.activeInHierarchy == true))
            {
                JoystickCtrl.Active.AddToButtonGroup(returnGroupButton, "ReturnGroup", null, JoystickCtrl.Active.selectBG);
            }

            UIScrollList UpList = m_MissionSelectMap.transform.FindChild("Up/ScrollList").GetComponent<UIScrollList>();
            for (int i = 0; i < UpList.Count; i++)
            {

                GameObject missionScrollPanel = UpList.GetItem(i).gameObject;

                // 沒有活動、有活動可以選(隔離無資料的格子)
                if (missionScrollPanel && (missionScrollPanel.activeInHierarchy == true) && missionScrollPanel.GetComponent<UIListItemContainer>() != null)
                {


                    // The search goes item, then each child panel, then that panel's children, and
                    // takes only those named BG. The UIButton found under that BG is stored as the
                    // entry's parameter.
                    for (int j = 0; j < missionScrollPanel.transform.childCount; j++)
                    {
                        Transform pnlTranform = missionScrollPanel.transform.GetChild(j);

                        for (int k = 0; k < pnlTranform.childCount; k++)
                        {
                            if ((pnlTranform.GetChild(k).name == "BG") && pnlTranform.GetChild(k).gameObject.activeInHierarchy)
                            {
                                object obj = pnlTranform.GetChild(k).GetComponentInChildren<UIButton>();
                                string func = "UpdateMissionDownPanleJoystick";
                                JoystickCtrl.Active.AddToButtonGroup(pnlTranform.GetChild(k).gameObject, func, obj, JoystickCtrl.Active.selectBG);

                            }
                        }
                    }

                }

            }

            JoystickCtrl.Active.SetButtonSequence(JoystickCtrl.Active.selectBG as ArrayList);
            // As on the difficulty panel, the map focus is saved here before being replaced, and
            // MissionSelectToMap restores it.
            JoystickCtrl.Active.prevButton = JoystickCtrl.Active.curButton;
            JoystickCtrl.Active.prevButtonGroup = JoystickCtrl.Active.curButtonGroup;
            JoystickCtrl.Active.prevWindowState = JoystickCtrl.Active.curWindowState;

            if (JoystickCtrl.Active.selectBG.Count > 0)
            {
                JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.selectBG[0];

            }
            else
            {
                JoystickCtrl.Active.curButton = null;
            }
            JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.SelectGroup;
            JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.ShopScene;

            JoystickCtrl.Active.ShowArrow();
        }

    }

    /// <summary>
    /// Gamepad handler for a mission cell. It casts the stored parameter back to the UIButton
    /// registered in InitMissionSelectButtonParams, then calls UpdateMissionDownPanle with that
    /// button's ButtonParam and the button itself.
    /// </summary>
    private void UpdateMissionDownPanleJoystick(object obj)
    {
        UpdateMissionDownPanle(((UIButton)obj).ButtonParam, ((UIButton)obj));
    }

    /// <summary>
    /// Reverses StartGroupMapToMissionSelect. MissionSelectToMap restores the saved focus 0.8
    /// seconds later.
    /// </summary>
    private void StartGroupMissionSelectToMap()
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.HideArrow();
        }
        ShowGroupNextButton();

        m_EquipBG.GetComponent<UIPanel>().StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
        HideGroupStartButton();

        // 設置下方名稱
        SpriteText spEquipNameText = m_EquipNameText.GetComponent<SpriteText>() as SpriteText;
        spEquipNameText.Text = DataTables.GetTextDataByID(304, LanguageType);

        PlayMapSelectAnimBringIn();
        PlayMissionSelectAnimDismiss();

        m_panelGroupState = PanelGroupState.GROUP_MISSON_SELECT_TO_MAP;

        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            Invoke("MissionSelectToMap", 0.8f);
        }
    }
    /// <summary>
    /// Empties selectBG and restores the focus saved by InitMissionSelectButtonParams.
    /// </summary>
    private void MissionSelectToMap()
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.selectBG);
            JoystickCtrl.Active.curButton = JoystickCtrl.Active.prevButton;
            JoystickCtrl.Active.curButtonGroup = JoystickCtrl.Active.prevButtonGroup;
            JoystickCtrl.Active.curWindowState = JoystickCtrl.Active.prevWindowState;
            JoystickCtrl.Active.ShowArrow();
        }
    }


    // Map To Host Setting
    private void StartGroupMapToHostSet()
    {
        // Brings in the host setup panel and dismisses the map, search list and mission panels all
        // at once, whichever of them is showing.
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.HideArrow();
        }
        HideGroupNextButton();

        m_EquipBG.GetComponent<UIPanel>().StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
        PlayMapSelectAnimDismiss();
        PlayHostSetAnimBringIn();
        PlaySearchListAnimDismiss();
        PlayMissionSelectAnimDismiss();

        ShowGroupStartButton();

        m_panelGroupState = PanelGroupState.GROUP_MAP_TO_HOST_SET;

        // 設置下方名稱
        SpriteText spEquipNameText = m_EquipNameText.GetComponent<SpriteText>() as SpriteText;
        spEquipNameText.Text = DataTables.GetTextDataByID(325, LanguageType);

        // m_selectCharacter moves from m_selectCharacterEndPos to m_selectCharacterStarPos over
        // 0.5 seconds with linear easing and no delay. StartGroupHostSetToMap plays the same move
        // in reverse.
        AnimatePosition.Do(m_selectCharacter, EZAnimation.ANIM_MODE.FromTo, m_selectCharacterEndPos, m_selectCharacterStarPos, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear), 0.5f, 0f, null, null);

        UpdateMultiDiffUi(m_MultiPlayer_Host);
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            Invoke("InitHostSetButtonParams", 0.8f);
        }
    }

    // Host Setting To Map
    private void StartGroupHostSetToMap()
    {
        // Reverses StartGroupMapToHostSet, including the character move, then calls
        // ChancelMulitHost and ShowWaveLevelText. HostSetToMap restores focus 0.8 seconds later.
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.HideArrow();
        }
        ShowGroupNextButton();

        m_EquipBG.GetComponent<UIPanel>().StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
        PlayMapSelectAnimBringIn();
        PlayHostSetAnimDismiss();

        HideGroupStartButton();

        m_panelGroupState = PanelGroupState.GROUP_HOST_SET_TO_MAP;

        // 設置下方名稱
        SpriteText spEquipNameText = m_EquipNameText.GetComponent<SpriteText>() as SpriteText;
        spEquipNameText.Text = DataTables.GetTextDataByID(304, LanguageType);

        AnimatePosition.Do(m_selectCharacter, EZAnimation.ANIM_MODE.FromTo, m_selectCharacterStarPos, m_selectCharacterEndPos, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear), 0.5f, 0f, null, null);

        ChancelMulitHost();
        ShowWaveLevelText();
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            Invoke("HostSetToMap", 0.8f);
        }
    }
    /// <summary>
    /// Clears waitBG rather than selectBG, then copies the prev focus fields back into the current
    /// ones.
    /// </summary>
    private void HostSetToMap()
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.waitBG);
            JoystickCtrl.Active.curButton = JoystickCtrl.Active.prevButton;
            JoystickCtrl.Active.curButtonGroup = JoystickCtrl.Active.prevButtonGroup;
            JoystickCtrl.Active.curWindowState = JoystickCtrl.Active.prevWindowState;
            JoystickCtrl.Active.ShowArrow();
        }
    }

    private void StartGroupMapToSearchWaitting()
    {
        // Goes from map choice to the waiting menu. NextState and m_panelGroupState are both set
        // to GROUP_MAP_TO_SERACH_WAITTING. m_EquipNameText gets text 329 and the waiting menu gets
        // text 330.
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.HideArrow();
        }

        HideGroupNextButton();



        NextState = PanelGroupState.GROUP_MAP_TO_SERACH_WAITTING;

        m_EquipBG.GetComponent<UIPanel>().StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
        PlayMapSelectAnimDismiss();

        m_panelGroupState = PanelGroupState.GROUP_MAP_TO_SERACH_WAITTING;

        // 設置下方名稱
        SpriteText spEquipNameText = m_EquipNameText.GetComponent<SpriteText>();
        spEquipNameText.Text = DataTables.GetTextDataByID(329, LanguageType);


        ShowWaittingMenu(DataTables.GetTextDataByID(330, LanguageType));
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            Invoke("InitSearchWaitingButtonParams", 0.8f);
        }
    }
    /// <summary>
    /// Empties both lanwanBG and waitBG, then adds only Return to waitBG. While the menu waits, the
    /// gamepad can only go back.
    /// </summary>
    private void InitSearchWaitingButtonParams()
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.lanwanBG);
            JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.waitBG);
            if (returnGroupButton && (returnGroupButton.activeInHierarchy == true))
            {
                JoystickCtrl.Active.AddToButtonGroup(returnGroupButton, "ReturnGroup", null, JoystickCtrl.Active.waitBG);
            }
            JoystickCtrl.Active.SetButtonSequence(JoystickCtrl.Active.waitBG as ArrayList);
            if (JoystickCtrl.Active.waitBG.Count > 0)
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
    /// Swaps the waiting menu for the search list. Only NextState changes here; m_panelGroupState
    /// keeps its value.
    /// </summary>
    private void StartWaittingToSearchList()
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.HideArrow();
        }
        NextState = PanelGroupState.GROUP_SERACH_WAITTING_TO_SEARCH_LIST;

        HideWaittingMenu();
        PlaySearchListAnimBringIn();
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            Invoke("InitSearchListButtonParams", 0.8f);
        }
    }
    /// <summary>
    /// Rebuilds waitBG with the ButtonJoin of every filled item in Items/ScrollList, then Refresh,
    /// then Return. Each join entry is tied to PressConnectToHost with that button's ButtonStrParam
    /// as its parameter; Refresh is tied to ShowSearch.
    /// </summary>
    private void InitSearchListButtonParams()
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.waitBG);

            GameObject buttonRefresh = m_MultiPlayer_Search.transform.FindChild("Slider/Button_Refresh").gameObject;
            GameObject buttonSeacrh = m_MultiPlayer_Search.transform.FindChild("Slider/Button_Search").gameObject;
            UIScrollList frontList = m_MultiPlayer_Search.transform.FindChild("Items/ScrollList").GetComponent<UIScrollList>();
            // frontList.Count is read when this method runs, so only the hosts already in the list
            // at that moment are registered.
            for (int i = 0; i < frontList.Count; i++)
            {
                GameObject searchScrollPanel = frontList.GetItem(i).gameObject;

                if (searchScrollPanel && (searchScrollPanel.activeInHierarchy == true) && searchScrollPanel.GetComponent<UIListItemContainer>() != null)
                {
                    Transform buttonJoin = searchScrollPanel.transform.FindChild("ButtonJoin");
                    object obj = buttonJoin.GetComponent<UIButton>().ButtonStrParam;
                    string func = "PressConnectToHost";
                    JoystickCtrl.Active.AddToButtonGroup(buttonJoin.gameObject, func, obj, JoystickCtrl.Active.waitBG);

                }

            }

            if (buttonRefresh && (buttonRefresh.activeInHierarchy == true))
            {
                JoystickCtrl.Active.AddToButtonGroup(buttonRefresh, "ShowSearch", null, JoystickCtrl.Active.waitBG);
            }

            //ReturnButton，Press
            if (returnGroupButton && (returnGroupButton.activeInHierarchy == true))
            {
                JoystickCtrl.Active.AddToButtonGroup(returnGroupButton, "ReturnGroup", null, JoystickCtrl.Active.waitBG);
            }

            JoystickCtrl.Active.SetButtonSequence(JoystickCtrl.Active.waitBG as ArrayList);
            if (JoystickCtrl.Active.waitBG.Count > 0)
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
    /// Leaves the search and returns to the map. m_EquipBG is dismissed and the map brought in, the
    /// waiting menu and search list are hidden, and SearchHostClear frees the ping objects.
    /// </summary>
    private void StartSearchListToMap()
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.HideArrow();
        }
        ShowGroupNextButton();

        m_EquipBG.GetComponent<UIPanel>().StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
        PlayMapSelectAnimBringIn();
        HideWaittingMenu();
        PlaySearchListAnimDismiss();

        // Clear
        SearchHostClear();

        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            Invoke("SearchListToMap", 0.8f);
        }
    }
    private void SearchListToMap()
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.waitBG);
            JoystickCtrl.Active.curButton = JoystickCtrl.Active.prevButton;
            JoystickCtrl.Active.curButtonGroup = JoystickCtrl.Active.prevButtonGroup;
            JoystickCtrl.Active.curWindowState = JoystickCtrl.Active.prevWindowState;
            JoystickCtrl.Active.ShowArrow();
        }
    }
    private void SearchHostClear()
    {
        // Calls DestroyPing on every entry of m_searchPlayerPingList, then empties the list. An
        // empty list is left unchanged.
        if (m_searchPlayerPingList.Count > 0)
        {
            for (int i = 0; i < m_searchPlayerPingList.Count; ++i)
            {
                m_searchPlayerPingList[i].DestroyPing();
            }
            m_searchPlayerPingList.Clear();
        }
    }
    /// <summary>
    /// Moves from the search list to the connecting wait. m_connectingTimer restarts from
    /// m_connectingTime, NextState becomes GROUP_SEARCH_LIST_TO_CONNECTING, and the waiting menu
    /// shows text 331.
    /// </summary>
    private void StartSearchListToConnecting()
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.HideArrow();
        }
        m_connectingTimer = m_connectingTime;

        NextState = PanelGroupState.GROUP_SEARCH_LIST_TO_CONNECTING;
        ShowWaittingMenu(DataTables.GetTextDataByID(331, LanguageType));

        PlaySearchListAnimDismiss();
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            Invoke("SearchListToConnectingJoystick", 0.8f);
        }

    }
    /// <summary>
    /// Follows the same steps as InitSearchWaitingButtonParams except that lanwanBG is left
    /// untouched. waitBG ends up holding only Return, and only when Return is active.
    /// </summary>
    private void SearchListToConnectingJoystick()
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.waitBG);

            //ReturnButton，Press
            if (returnGroupButton && (returnGroupButton.activeInHierarchy == true))
            {
                JoystickCtrl.Active.AddToButtonGroup(returnGroupButton, "ReturnGroup", null, JoystickCtrl.Active.waitBG);
            }

            JoystickCtrl.Active.SetButtonSequence(JoystickCtrl.Active.waitBG as ArrayList);
            if (JoystickCtrl.Active.waitBG.Count > 0)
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
    #endregion

}
