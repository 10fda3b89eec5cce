/*
 * Builds and refreshes the loadout pickers for the selected character: a scroll list of all skills
 * beside a column of equip slots, a turret list beside three placed turret slots, and a ten-entry
 * mission-difficulty grid. Each Init method clears its lists, creates buttons from prefabs under
 * Resources "UI/SHOP/...", and stores them in the class's scroll-list and list fields. The Update
 * methods reuse those same buttons and only restyle them, so each Init must run before its Update,
 * and the Del methods destroy what Init built. Lock state always comes from comparing an unlock
 * requirement with the character's wave level from DataCache.CurrentPlayerInfo, and collider and
 * panel sizes are recomputed from the current Screen size.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class UIShop : MonoBehaviour {

	// SKILL
	
	void InitSelectSkill()
	{
        // All lookups below use FindChild by exact child name, so renaming a child in a prefab
        // leaves a null here and the following GetComponent call throws.
        m_selectSkillPanel = m_selectSkill.GetComponent<UIPanel>();
        GameObject bg = m_selectSkillPanel.transform.FindChild("BG").gameObject;
        GameObject scrollList = bg.transform.FindChild("ScrollList").gameObject;
        m_selectSkillScrollListUp = scrollList.GetComponent<UIScrollList>();
        GameObject scrollListDown = m_selectSkillPanel.transform.FindChild("ScrollListDown").gameObject;
        m_selectSkillScrollListDown = scrollListDown.GetComponent<UIScrollList>();
        SpriteText equipNameValue = m_EquipNameText.GetComponent<SpriteText>();
        equipNameValue.Text = DataTables.GetTextDataByID((int)TEXT.MENU_EQUIP_SKILL, LanguageType);
        SpriteText waveValue = m_WaveText.GetComponent<SpriteText>();
        // Header reads the wave text from the data table, then a space and the wave level, e.g.
        // wave 7 appends " 7".
        waveValue.Text = DataTables.GetTextDataByID((int)TEXT.MENU_WAVE_NUM, LanguageType) + " " + DataCache.CurrentPlayerInfo.GetWaveLevel((int)UICharacterSelect.SelectCharacterType);
        List<string> skillList = DataCache.m_stringSkill[(int)SelectCharacterType];
 
	    GameObject skillBut = null;
		// The icon collection is instantiated only once and kept in m_skillCollect; buttons never
		// own icon art and instead copy UVs from its children by name.
		if(m_skillCollect == null)
		{
	        skillBut = Resources.Load("UI/SHOP/Icon_Skills") as GameObject;
			m_skillCollect = GameObject.Instantiate(skillBut) as GameObject;
		}
		
        int AllButtonNum = 0;
        // Skills are laid out two per row, so the row count is the count divided by two, rounded
        // up: 5 skills give 5/2 + 1 = 3 rows, and the third row's lower button ends up hidden.
        if (skillList.Count % 2 == 0)
        {
            AllButtonNum = skillList.Count/2;
        }
        else
        {
            AllButtonNum = skillList.Count/2 + 1;
        }

        int skillIndex = 0;
        // m_selectSkillNameListUp keeps the exact order in which skills were placed;
        // UpdateSelectSkillAllButton replays this order to restyle the same buttons without
        // rebuilding them.
        m_selectSkillNameListUp.Clear();
        skillBut = Resources.Load("UI/SHOP/EquipList_Skill") as GameObject;
        m_selectSkillScrollListUp.ClearList(true);
        for (int i = 0; i < AllButtonNum; i++)
        {
            GameObject allButUpDown = GameObject.Instantiate(skillBut) as GameObject;
            GameObject but1 = allButUpDown.transform.FindChild("SelectSkillShowButtonUp").gameObject;
            GameObject but2 = allButUpDown.transform.FindChild("SelectSkillShowButtonDown").gameObject;
            // SKILL
            BoxCollider box1 = but1.transform.FindChild("BG").GetComponent<BoxCollider>();
            if (box1 != null)
            {
                // Collider size is multiplied by 480 / Screen.height in floating point, so on a
                // 960-pixel-high screen both width and height are halved, and on a 480-pixel
                // screen they stay the same.
                box1.size = new Vector3(box1.size.x * 480 / Screen.height, box1.size.y * 480 / Screen.height, box1.size.z);
            }
            BoxCollider box2 = but2.transform.FindChild("BG").GetComponent<BoxCollider>();
            if (box2 != null)
            {
                box2.size = new Vector3(box2.size.x * 480 / Screen.height, box2.size.y * 480 / Screen.height, box2.size.z);
            }
            // SKILL

            if (skillIndex < skillList.Count)
            {
                UpdateSelectSkillButtonUp(skillList[skillIndex], but1);
                m_selectSkillNameListUp.Add(skillList[skillIndex]);
                skillIndex++;
            }
            if (skillIndex < skillList.Count)
            {
                UpdateSelectSkillButtonUp(skillList[skillIndex], but2);
                m_selectSkillNameListUp.Add(skillList[skillIndex]);
                skillIndex++;
            }
            else
            {
                // Only reached when the skill count is odd and the row has no second skill.
                but2.SetActiveRecursively(false);
            }
            m_selectSkillScrollListUp.AddItem(allButUpDown);

        }
        m_selectSkillScrollListUp.ScrollToItem(0, 0);

		m_selectSkillScrollListDown.ClearList(true);
		List<short> equipList = DataCache.CurrentPlayerInfo.GetEquippedSkill(SelectCharacterType);
		// Every slot up to MAX_EQUIPPED_SKILL is always built, so the slot list's item index
		// equals the slot index, even when the last slot is locked.
		for(int index = 0; index < Global.MAX_EQUIPPED_SKILL; ++index)
		{
            GameObject but = null;

			// If slot 4 is not available need a different sprite
			if( index == (Global.MAX_EQUIPPED_SKILL-1)) // If last skill slot
			{
				// Only the last slot depends on IsSkillSlotUnlock; while it is locked it gets a
				// separate prefab whose text is filled from the data table.
				if(DataCache.CurrentPlayerInfo.IsSkillSlotUnlock(UICharacterSelect.SelectCharacterType)) // if player has unlocked its skill slot
				{
					skillBut = Resources.Load("UI/SHOP/EquipSlot_Skill") as GameObject;
					but = GameObject.Instantiate(skillBut) as GameObject;
				}
				else // Locked, explain what player needs to do
				{
					skillBut = Resources.Load("UI/SHOP/EquipSlot_Skill_Locked") as GameObject;
					but = GameObject.Instantiate(skillBut) as GameObject;

					SpriteText text = but.transform.FindChild("Text").GetComponent<SpriteText>();
					text.Text = DataTables.GetTextDataByID((int)TEXT.MODE_QUICK_SELECT, LanguageType);
				}
			}
			else
			{
				skillBut = Resources.Load("UI/SHOP/EquipSlot_Skill") as GameObject;
				but = GameObject.Instantiate(skillBut) as GameObject;
			}

	        // An empty name, used for a slot past the equipped list, makes
	        // UpdateSelectSkillButtonDown draw the slot empty.
	        string sk = string.Empty;
			if(index < equipList.Count)
			{
                sk = DataCache.GetPerfabStrFromIndex(equipList[index]);
			}

			UpdateSelectSkillButtonDown(sk, but, index);
			m_selectSkillScrollListDown.AddItem(but);
		}
		m_selectSkillScrollListDown.ScrollToItem(0, 0);

        // The highlighted slot is the first empty one, found by treating the equipped count as an
        // index, or the last usable slot when full; e.g. with 4 slots and the last one locked, the
        // max is 3, so 1 equipped highlights slot 1 and 3 equipped highlight slot 2.
        int equipCount = DataCache.CurrentPlayerInfo.GetEquippedSkillCount(SelectCharacterType);
        int maxSkillCount = Global.MAX_EQUIPPED_SKILL;
        if (!DataCache.CurrentPlayerInfo.IsSkillSlotUnlock(UICharacterSelect.SelectCharacterType))
        {
            maxSkillCount -= 1;
        }
        if (equipCount < maxSkillCount)
        {
            SetSelectSkillActiveButton(equipCount);
        }
        else if (equipCount >= maxSkillCount)
        {
            SetSelectSkillActiveButton(maxSkillCount - 1);
        }
        else
        {
            SetSelectSkillActiveButton(0);
        }
    }

    void InitSelectMission()
    {
        // Five panel prefabs each hold two entries, so panel i shows mission i on top and mission
        // i+5 below, giving missions 0 to 9.
        m_selectMissionScrollList = m_MissionSelectMap.transform.FindChild("Up/ScrollList").GetComponent<UIScrollList>();
        GameObject missionBut = null;
        m_selectSkillNameListUp.Clear();
        missionBut = Resources.Load("UI/SHOP/Scene3_Difficulty") as GameObject;
        m_selectMissionScrollList.ClearList(true);
        UIButton lastNewMissionButton = null;
        for (int i = 0; i < 5; i++)
        {
            GameObject missionPanel = GameObject.Instantiate(missionBut) as GameObject;
            GameObject upMission = missionPanel.transform.FindChild("Difficulty_Up").gameObject;
            GameObject downMission = missionPanel.transform.FindChild("Difficulty_Down").gameObject;
            UpdateMissionItem(upMission, i, ref lastNewMissionButton);
            UpdateMissionItem(downMission, i+5, ref lastNewMissionButton);
            m_selectMissionScrollList.AddItem(missionPanel);

        }
        m_selectMissionScrollList.ScrollToItem(0, 0);
        // After the loop the button holds the highest unlocked mission; the lower panel then shows
        // it, and the joystick controller, if present and on, is flagged to focus it.
        if (lastNewMissionButton)
        {
            if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
            {
                JoystickCtrl.Active.LastNewMission = true;
            }
            UpdateMissionDownPanle(lastNewMissionButton.ButtonParam, lastNewMissionButton);
        }
        else
        {
            // Reached when no mission is unlocked, for example when MissionData has fewer rows
            // than the ten built entries and none of them qualify.
            ClearMissionDownPanle();
        }
    }

    void UpdateMissionItem(GameObject go, int index, ref UIButton lastNewMissionButton)
    {
        // Sets up one mission entry: scales both colliders, labels it with index+1, and shows
        // either the normal or the locked background depending on the wave level.
        UIButton bgBut = go.transform.FindChild("BG").GetComponent<UIButton>();
        BoxCollider box1 = bgBut.gameObject.GetComponent<BoxCollider>();
        if (box1 != null)
        {
            // Same scaling as the skill buttons but against 640: on a 1280-pixel-high screen the
            // collider is halved.
            box1.size = new Vector3(box1.size.x * 640 / Screen.height, box1.size.y * 640 / Screen.height, box1.size.z);
        }

        UIButton bgLockBut = go.transform.FindChild("BG_Locked").GetComponent<UIButton>();
        BoxCollider box2 = bgLockBut.gameObject.GetComponent<BoxCollider>();
        if (box2 != null)
        {
            box2.size = new Vector3(box2.size.x * 640 / Screen.height, box2.size.y * 640 / Screen.height, box2.size.z);
        }

        SpriteText numText = go.transform.FindChild("Text_num").GetComponent<SpriteText>();
        numText.Text = (index+1).ToString();

        // Both backgrounds carry the mission index, so a click on either one identifies the same
        // mission.
        bgBut.ButtonParam = index;
        bgLockBut.ButtonParam = index;
        // Indices outside MissionData's first dimension are left exactly as the prefab shipped
        // them and can never become the last new mission.
        if (index >= 0 && index < Global.MissionData.GetLength(0))
        {
            int preWave = DataCache.CurrentPlayerInfo.GetWaveLevel((int)SelectCharacterType);
            // Column 0 of a MissionData row is compared with the wave level; the entry is locked
            // only when it is strictly greater, so a requirement equal to the current wave counts
            // as unlocked.
            int needWaveLevel = Global.MissionData[index, 0];
            if (needWaveLevel > preWave)
            {
                bgBut.gameObject.SetActiveRecursively(false);
                numText.gameObject.SetActiveRecursively(false);
                bgLockBut.gameObject.SetActiveRecursively(true);
            }
            else
            {
                bgBut.gameObject.SetActiveRecursively(true);
                numText.gameObject.SetActiveRecursively(true);
                bgLockBut.gameObject.SetActiveRecursively(false);
                bgBut.animation.Stop();
                // Entries arrive in the order 0, 5, 1, 6, 2, 7..., not ascending, so the index
                // comparison is what keeps the highest unlocked mission instead of the last one
                // visited; e.g. with missions 0 to 6 unlocked the result is 6, even though 2 is
                // visited after it.
                if (lastNewMissionButton == null)
                {
                    lastNewMissionButton = bgBut;
                }
                else if (lastNewMissionButton.ButtonParam < index)
                {
                    lastNewMissionButton = bgBut;
                }
            }
        }
    }
	// SKILL

	void DelSelectSkill()
	{
			// Tears down what InitSelectSkill built: the icon collection and every item in both
			// skill scroll lists, with the lists themselves kept for reuse.
			GameObject.Destroy(m_skillCollect);
        if (m_selectSkillScrollListUp)
        {
            m_selectSkillScrollListUp.ClearList(true);
        }
        if (m_selectSkillScrollListDown)
        {
            m_selectSkillScrollListDown.ClearList(true);
        }
	}

	/// <summary>
	/// Draws one equip slot: a null or empty name, or a name whose prefab has no Skill, draws the
	/// slot empty with its cancel button and icon hidden.
	/// </summary>
	void UpdateSelectSkillButtonDown(string skillName, GameObject go, int index)
	{
		Skill skill = null;
		if(skillName != null && skillName != string.Empty)
		{
			GameObject skillObj = Actor.GetSkillPerfabObject(skillName);
			if(skillObj != null)
			{
				skill = skillObj.GetComponent<Skill>();
			}
		}

		UIButton but = go.transform.FindChild("BG").GetComponent<UIButton>();
		UIButton butC = go.transform.FindChild("CancelButton").GetComponent<UIButton>();

		PackedSprite active = go.transform.FindChild("ACTIVE").GetComponent<PackedSprite>();
		
		PackedSprite icon = go.transform.FindChild("ICON").GetComponent<PackedSprite>();

        UIButton aButton = null;
        UIButton sButton = null;
        UIButton dButton = null;
        UIButton fButton = null;

        // Keyboard hint buttons are optional children; any that exist are always hidden here,
        // whatever the slot holds.
        Transform aT = go.transform.FindChild("KB_J");
        if (aT != null)
        {
            aButton = aT.GetComponent<UIButton>();
        }
        Transform sT = go.transform.FindChild("KB_K");
        if (sT != null)
        {
            sButton = sT.GetComponent<UIButton>();
        }
        Transform dT = go.transform.FindChild("KB_L");
        if (dT != null)
        {
            dButton = dT.GetComponent<UIButton>();
        }
        Transform fT = go.transform.FindChild("KB_Semicolon");
        if (fT != null)
        {
            fButton = fT.GetComponent<UIButton>();
        }
        EZScreenPlacement placement = go.transform.FindChild("ICON").GetComponent<EZScreenPlacement>();
		// Both buttons carry the slot index; SetSelectSkillActiveButton matches the BG button's
		// ButtonParam to decide which slot is highlighted.
		but.ButtonParam = index;
		butC.ButtonParam = index;
        if (aButton != null)
        {
            aButton.gameObject.SetActiveRecursively(false);
        }

        if (sButton != null)
        {
            sButton.gameObject.SetActiveRecursively(false);
        }

        if (dButton != null)
        {
            dButton.gameObject.SetActiveRecursively(false);
        }

        if (fButton != null)
        {
            fButton.gameObject.SetActiveRecursively(false);
        }
		// The icon takes the UVs of the m_skillCollect child named by the skill's UI_NAME, and
		// they are set only when they differ from the current ones.
		if(skill)
		{
            // SKILL
            PackedSprite srcSprite = m_skillCollect.transform.FindChild(skill.UI_NAME).GetComponent<PackedSprite>();
            if (icon.GetUVs() != srcSprite.GetUVs())
            {
                icon.SetUVs(srcSprite.GetUVs());
            }
			butC.SetHideForScroll(false);
			icon.SetHideForScroll(false);
		}
		else
		{
			butC.SetHideForScroll(true);
			icon.SetHideForScroll(true);
		}
	}

    /// <summary>
    /// Restyles existing rows and slots after an equip change without rebuilding; it relies on
    /// InitSelectSkill having filled both lists and m_selectSkillNameListUp in the same order.
    /// </summary>
    void UpdateSelectSkillAllButton()
    {
        int skillIndex = 0;
        List<short> equipList = DataCache.CurrentPlayerInfo.GetEquippedSkill(SelectCharacterType);
        for (int i = 0; i < m_selectSkillScrollListUp.Count; i++ )
        {
            IUIListObject item = m_selectSkillScrollListUp.GetItem(i);
            if (item != null)
            {
                GameObject but1 = item.transform.FindChild("SelectSkillShowButtonUp").gameObject;
                GameObject but2 = item.transform.FindChild("SelectSkillShowButtonDown").gameObject;
                if (but1 && skillIndex < m_selectSkillNameListUp.Count)
                {
                    UpdateSelectSkillButtonUp(m_selectSkillNameListUp[skillIndex], but1);
                    skillIndex++;
                }
                if (but2 && skillIndex < m_selectSkillNameListUp.Count)
                {
                    UpdateSelectSkillButtonUp(m_selectSkillNameListUp[skillIndex], but2);
                    skillIndex++;
                }
            }
        }
        // Re-lays out the list after the restyle.
        m_selectSkillScrollListUp.PositionItems();
        // When the last slot is locked it is skipped here, so its locked prefab is never redrawn
        // as an ordinary slot.
        int maxSkillCount = Global.MAX_EQUIPPED_SKILL;
        if (!DataCache.CurrentPlayerInfo.IsSkillSlotUnlock(UICharacterSelect.SelectCharacterType))
        {
            maxSkillCount -= 1;
        }
        for (int index = 0; index < maxSkillCount; ++index)
        {
            string sk = string.Empty;
            if (index < equipList.Count)
            {
                sk = DataCache.GetPerfabStrFromIndex(equipList[index]);
            }
            IUIListObject item = m_selectSkillScrollListDown.GetItem(index);
            if (item != null)
            {
                UpdateSelectSkillButtonDown(sk, item.gameObject, index);
            }
        }
    }

	void SetSelectSkillActiveButton(int index)
	{
		// An out-of-range index is ignored and leaves m_CurSelectSkillIndex and every highlight
		// unchanged.
		if(index >= 0 && index < Global.MAX_EQUIPPED_SKILL)
		{
			m_CurSelectSkillIndex = index;
			for(int i = 0; i < m_selectSkillScrollListDown.Count; i++)
			{
				IUIListObject item = m_selectSkillScrollListDown.GetItem(i);
				if(item != null)
				{
					UIButton but = item.transform.FindChild("BG").GetComponent<UIButton>();
					PackedSprite active = item.transform.FindChild("ACTIVE").GetComponent<PackedSprite>();
					// Exactly one slot shows its ACTIVE sprite: the one whose ButtonParam equals
					// the stored index.
					if(but.ButtonParam == m_CurSelectSkillIndex)
					{
						active.SetHideForScroll(false);
					}
					else
					{
						active.SetHideForScroll(true);
					}
				}
			}
		}
	}

    void UpdateSelectSkillButtonUp(string skillName, GameObject go)
    {
        // Does nothing if the name has no prefab or the prefab has no Skill, so the button keeps
        // its previous look.
        GameObject skillObj = Actor.GetSkillPerfabObject(skillName);

        if (skillObj != null)
        {
            Skill skill = skillObj.GetComponent<Skill>();
            if (skill)
            {
                // A skill is locked when its m_unlockLevel is above the character's wave level,
                // e.g. an unlock level of 10 at wave 8 is locked, while at wave 10 it is open.
                int skillId = skill.m_unlockLevel;
                bool isLocked = false;
                if (skillId > DataCache.CurrentPlayerInfo.GetWaveLevel((int)UICharacterSelect.SelectCharacterType))
                {
                    isLocked = true;
                }
                bool isEquip = DataCache.CurrentPlayerInfo.IsEquippedSkill(SelectCharacterType, skillName);
                UIButton skillButton = go.transform.FindChild("BG").GetComponent<UIButton>();
                PackedSprite perBG = go.transform.FindChild("ACTIVE").GetComponent<PackedSprite>();
                PackedSprite icon = go.transform.FindChild("ICON").GetComponent<PackedSprite>();
                SpriteText waveLevelTxt = go.transform.FindChild("Text").GetComponent<SpriteText>();
                PackedSprite srcSprite = m_skillCollect.transform.FindChild(skill.UI_NAME).GetComponent<PackedSprite>();
                PackedSprite srcLockedSprite = m_skillCollect.transform.FindChild("Locked").GetComponent<PackedSprite>();
                // The skill name is stored on the button, so the button identifies its skill
                // without looking at its position.
                skillButton.ButtonStrParam = skillName;
                // The checks run in order equipped, then locked, then available, so an equipped
                // skill keeps its equipped look even if its unlock level is above the wave level;
                // only the available state leaves the button enabled.
                if (isEquip)
                {
                    skillButton.controlIsEnabled = false;
                    perBG.SetHideForScroll(false);
                    if (icon.GetUVs() != srcSprite.GetUVs())
                    {
                        icon.SetUVs(srcSprite.GetUVs());
                    }
                    // The equipped label text is set, but the text object stays hidden; the ACTIVE
                    // sprite is what shows the equipped state.
                    waveLevelTxt.SetHideForScroll(true);
                    waveLevelTxt.Text = DataTables.GetTextDataByID((int)TEXT.MENU_EQUIPPED, LanguageType);
                }
                else if (isLocked)
                {
                    skillButton.controlIsEnabled = false;
                    perBG.SetHideForScroll(true);
                    if (icon.GetUVs() != srcSprite.GetUVs())
                    {
                        icon.SetUVs(srcLockedSprite.GetUVs());
                    }
                    waveLevelTxt.SetHideForScroll(false);
                    waveLevelTxt.Text = DataTables.GetTextDataByID((int)TEXT.MENU_LOCKED, LanguageType);
                }
                else
                {
                    skillButton.controlIsEnabled = true;
                    perBG.SetHideForScroll(true);
                    if (icon.GetUVs() != srcSprite.GetUVs())
                    {
                        icon.SetUVs(srcSprite.GetUVs());
                    }
                    waveLevelTxt.SetHideForScroll(true);
                }
            }
        }

    }

	
	// FACILITIES
	
	void InitSelectFacilities()
	{
        // Builds the turret picker: fills the header texts, scales the backgrounds to the screen,
        // lists the turret types, places three slot buttons on the right background, and
        // highlights one slot.
        m_selectPosList = new List<GameObject>();
        m_selectFacilitiesPanel = m_selectFacilities.GetComponent<UIPanel>();
		SimpleSprite s = m_selectFacilities.transform.FindChild("RIGHT_BG").GetComponent<SimpleSprite>();
		SimpleSprite s2 = m_selectFacilities.transform.FindChild("BG_Scene2").GetComponent<SimpleSprite>();
		SimpleSprite s3 = m_selectFacilities.transform.FindChild("BG_Scene3").GetComponent<SimpleSprite>();
		EZScreenPlacement right = m_selectFacilities.transform.FindChild("RIGHT_BG").GetComponent<EZScreenPlacement>();
		
        m_selectFacilitiesScrollList = m_SM_EquipFacilities.transform.FindChild("ScrollList").GetComponent<UIScrollList>();
        SpriteText equipNameValue = m_EquipNameText.GetComponent<SpriteText>();
        SpriteText waveValue = m_WaveText.GetComponent<SpriteText>();
        equipNameValue.Text = DataTables.GetTextDataByID((int)TEXT.MENU_EQUIP_TURRET, LanguageType);
        waveValue.Text = DataTables.GetTextDataByID((int)TEXT.MENU_WAVE_NUM, LanguageType) + " " + DataCache.CurrentPlayerInfo.GetWaveLevel((int)UICharacterSelect.SelectCharacterType);


		ChangeMapSelect(m_MapSelectState);
		// All three backgrounds grow by the same pixel amount, the smaller of the leftover width
		// and height; e.g. a 512x512 image on a 1280x720 screen leaves 768 and 208 pixels, so it
		// becomes 720x720 and just fits the screen height.
		int imageWidth = (int)s.ImageSize.x;
		int imageHeight = (int)s.ImageSize.y;
		int remainWidth = Screen.width - imageWidth;
		int remainHeight = Screen.height - imageHeight;
		int plusValue = Mathf.Min(remainWidth, remainHeight);
		int addImageWidth = (int)(s.ImageSize.x + plusValue);
		int addImageHeight = (int)(s.ImageSize.y + plusValue);
		s.PixelSize = new Vector2(addImageWidth, addImageHeight);	
		s2.PixelSize = new Vector2(addImageWidth, addImageHeight);	
		s3.PixelSize = new Vector2(addImageWidth, addImageHeight);	
			
		if(m_facilitiesIconCollect == null)
		{
			GameObject fib = Resources.Load("UI/SHOP/Icon_Turrets") as GameObject;
			m_facilitiesIconCollect = GameObject.Instantiate(fib) as GameObject;
		}
		// The turret icon collection stays hidden.
		m_facilitiesIconCollect.SetActiveRecursively(false);
		if(FacilitiesManager.Active != null)
		{
			GameObject fib = Resources.Load("UI/SHOP/EquipList_Turret") as GameObject;

			// Type indices 0 to 3 are tried in order, skipping NORMAL_DRONE; a type with no prefab
			// or no FacilitiesBase gets no button.
			for(int index = 0; index < 4; index++)
			{
				if(index == (int)FacilitiesManager.FACILITIES_TYPE.BASE_HP)
				{
					continue;
				}
				GameObject go = FacilitiesManager.Active.GetFacilitiesPerfab(index);
				if(go != null)
				{
					FacilitiesBase fb = go.GetComponent<FacilitiesBase>();
					if(fb != null)
					{
						GameObject but = GameObject.Instantiate(fib) as GameObject;
						UpdateSelectFacilitiesButton(fb, but);
						m_selectFacilitiesScrollList.AddItem(but);
					}
				}
			}
			m_selectFacilitiesScrollList.ScrollToItem(0, 0);
		
			Transform parent = m_selectFacilities.transform.FindChild("RIGHT_BG");
			fib = Resources.Load("UI/SHOP/EquipSlot_Turret") as GameObject;
			// The three slots are anchored to children of RIGHT_BG named "0", "1" and "2"; a slot
			// whose anchor child is missing is not added to m_selectPosList.
			for(int index = 0; index < 3; index++)
			{
				GameObject but = GameObject.Instantiate(fib) as GameObject;
				Transform pos = parent.transform.FindChild(index.ToString());
				if(pos != null)
				{
					FacilitiesBase fb = null;
					// The slot's stored type decides its turret; when GetFacilitiesPerfab gives
					// null, the slot is drawn with a null FacilitiesBase.
					int equipFacilitiesType = DataCache.CurrentPlayerInfo.GetFacilitiesPosType(index, (int)UICharacterSelect.SelectCharacterType);
					GameObject go = FacilitiesManager.Active.GetFacilitiesPerfab(equipFacilitiesType);
					if(go != null)
					{
						fb = go.GetComponent<FacilitiesBase>();
					}
					UpdateSelectFacilitiesPosButton(fb, but, index);
					EZScreenPlacement screenPlacement = pos.GetComponent<EZScreenPlacement>();
					EZScreenPlacement placement = but.GetComponent<EZScreenPlacement>();
					int relateX = 0;
					int relateY = 0;
					// Offsets are fractions of the scaled background, so they follow the screen:
					// at 720x720, slot 0 sits at (102, -60), slot 1 at (-36, 180) and slot 2 at
					// (-144, -144), using integer division.
					switch(index)
					{
					case 0:
						relateX = addImageWidth/7;
						relateY = -addImageHeight/12;
						break;
					case 1:
						relateX = -addImageWidth/20;
						relateY = addImageHeight/4;
						break;
					case 2:
						relateX = -addImageWidth/5;
						relateY = -addImageHeight/5;
						break;
					}
					// The button is reparented beside its anchor and positioned relative to the
					// anchor's parent, with z -10.
					but.transform.parent = pos.transform.parent;
					placement.relativeTo.horizontal = EZScreenPlacement.HORIZONTAL_ALIGN.OBJECT;
					placement.relativeTo.vertical = EZScreenPlacement.VERTICAL_ALIGN.OBJECT;
					placement.relativeObject = pos.transform.parent;
					placement.PositionOnScreen(new Vector3(relateX, relateY, -10.0f));
					// UpdateSelectFacilities and SetSelectFacilitiesActiveButton treat the
					// position in this list as the slot index.
					m_selectPosList.Add(but);
				}				
			}
			FindFacilitiesActiveButton();
		}
	}

    void ShowGroupNextButton()
    {
        if (nextGroupButton)
        {
            // Each group button is faded in or out with a panel transition, and a button that is
            // not assigned is skipped; the Show and Hide pairs differ only in the transition mode.
            UIPanel uiPanel = nextGroupButton.GetComponent<UIPanel>();
            uiPanel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
        }
    }

    void HideGroupNextButton()
    {
        if (nextGroupButton)
        {
            UIPanel uiPanel = nextGroupButton.GetComponent<UIPanel>();
            uiPanel.StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
        }
    }

    void ShowGroupStartButton()
    {
        if (startGroupButton)
        {
            UIPanel uiPanel = startGroupButton.GetComponent<UIPanel>();
            uiPanel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
        }
    }
    void HideGroupStartButton()
    {
        if (startGroupButton)
        {
            UIPanel uiPanel = startGroupButton.GetComponent<UIPanel>();
            uiPanel.StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
        }
    }
	void HideSelectmTurretSomething()
	{
		// Only deactivates the slot buttons; the list stays intact, so ShowSelectmTurretSomething
		// can bring the same buttons back.
		if(m_selectPosList != null)
		{
			foreach(GameObject go in m_selectPosList)
			{
				if(go)
				{
					go.SetActiveRecursively(false);
				}
			}
		}
	}

    void HideEquipConfigText()
    {
        m_EquipNameText.SetActiveRecursively(false);
    }

    void ShowEquipConfigText()
    {
        m_EquipNameText.SetActiveRecursively(true);
    }

    void HideWaveLevelText()
    {
        m_WaveText.SetActiveRecursively(false);
    }

    void ShowWaveLevelText()
    {
        m_WaveText.SetActiveRecursively(true);
    }

    void ChangeWaveLevelText()
    {
        SpriteText waveValue = m_WaveText.GetComponent<SpriteText>();
        // Any other state leaves the previous header text in place.
        if (m_MapSelectState == MapSelectState.NORMAL_MAP)
        {
            waveValue.Text = DataTables.GetTextDataByID((int)TEXT.MENU_WAVE_NUM, LanguageType) + " " + DataCache.CurrentPlayerInfo.GetWaveLevel((int)UICharacterSelect.SelectCharacterType);
        }
        else if (m_MapSelectState == MapSelectState.MULTI_MAP_1)
        {
            waveValue.Text = DataTables.GetTextDataByID((int)TEXT.MENU_GUEST_MODE, LanguageType);
        }
        else if (m_MapSelectState == MapSelectState.MISSION_MAP_1)
        {
            waveValue.Text = DataTables.GetTextDataByID((int)TEXT.MENU_WAVE_RUSH, LanguageType);
        }
    }

	void ShowSelectmTurretSomething()
	{
		// Restores the turret header before reactivating the slot buttons hidden by
		// HideSelectmTurretSomething.
		SpriteText equipNameValue = m_EquipNameText.GetComponent<SpriteText>();
        equipNameValue.Text = DataTables.GetTextDataByID((int)TEXT.MENU_EQUIP_TURRET, LanguageType);
		
		if(m_selectPosList != null)
		{
			foreach(GameObject go in m_selectPosList)
			{
				if(go)
				{
					go.SetActiveRecursively(true);
				}
			}
		}
	}
	
	void DelSelectFacilities()
	{
        // Destroys the icon collection, the list items and every slot button, then empties
        // m_selectPosList so a later Init starts from nothing.
        GameObject.Destroy(m_facilitiesIconCollect);

        if (m_selectFacilitiesScrollList)
        {
            m_selectFacilitiesScrollList.ClearList(true);
        }

		if(m_selectPosList != null)
		{
			GameObject[] list = m_selectPosList.ToArray();
			for(int index = 0; index < list.Length; index++)
			{
				GameObject.Destroy(list[index]);
			}
			m_selectPosList.Clear();
		}
	}

	void FindFacilitiesActiveButton()
	{
		// Picks the first slot whose stored type is not -1, or slot 0 when all three are -1; e.g.
		// stored types [-1, 2, -1] highlight slot 1.
		int activeIndex = 0;
		for(int index = 0; index < 3; index++)
		{
			int selectFaciType = DataCache.CurrentPlayerInfo.GetFacilitiesPosType(index, (int)UICharacterSelect.SelectCharacterType);
			if(selectFaciType != -1)
			{
				activeIndex = index;
				break;
			}
		}
		SetSelectFacilitiesActiveButton(activeIndex);
	}

	void UpdateSelectFacilities()
	{
        // Each list item's child "Button" carries a type in ButtonParam, which is passed to
        // GetFacilitiesPerfab to restyle that row in place.
        for (int i = 0; i < m_selectFacilitiesScrollList.Count; i++)
        {
            IUIListObject item = m_selectFacilitiesScrollList.GetItem(i);
            if (item != null)
            {
                UIButton but = item.transform.FindChild("Button").GetComponent<UIButton>();
                GameObject go = FacilitiesManager.Active.GetFacilitiesPerfab(but.ButtonParam);
                if (go != null)
                {
                    FacilitiesBase fb = go.GetComponent<FacilitiesBase>();
                    if (fb != null)
                    {
                        UpdateSelectFacilitiesButton(fb, item.gameObject);
                    }
                }
            }
        }
        m_selectFacilitiesScrollList.PositionItems();

		// Slot i is refreshed from the type stored for position i, so the order of m_selectPosList
		// must match the slot order.
		for(int i = 0; i < m_selectPosList.Count; i++)
		{
			GameObject but = m_selectPosList[i];
			if(but)
			{
				FacilitiesBase fb = null;
				int equipFacilitiesType = DataCache.CurrentPlayerInfo.GetFacilitiesPosType(i, (int)UICharacterSelect.SelectCharacterType);
				GameObject go = FacilitiesManager.Active.GetFacilitiesPerfab(equipFacilitiesType);
				if(go != null)
				{
					fb = go.GetComponent<FacilitiesBase>();
				}
				UpdateSelectFacilitiesPosButton(fb, but, i);
			}
		}
	}

	void SetSelectFacilitiesActiveButton(int index)
	{
		// Only slots 0 to 2 are accepted; unlike the skill slots, the highlight here swaps
		// visibility between the Active and NoActive sprites with Hide.
		if(index >= 0 && index < 3)
		{
			m_CurSelectFacilitiesIndex = index;
			for(int i = 0; i < m_selectPosList.Count; i++)
			{
				GameObject go = m_selectPosList[i];
				if(go != null)
				{
					UIButton but = go.transform.FindChild("Button").GetComponent<UIButton>();
					PackedSprite active = go.transform.FindChild("Active").GetComponent<PackedSprite>();
					PackedSprite noActive = go.transform.FindChild("NoActive").GetComponent<PackedSprite>();
					if(but.ButtonParam == m_CurSelectFacilitiesIndex)
					{
						active.Hide(false);
						noActive.Hide(true);
					}
					else
					{
						active.Hide(true);
						noActive.Hide(false);
					}
				}
			}
		}		
	}
	// FACILITIES
}
