/*
 * Handles the shop screen's input callbacks: equipping skills, turrets, weapons and outfits, the
 * quit dialog, switching characters and the first steps of hosting or searching for a multiplayer
 * game. Every handler that can be reached by controller first moves JoystickCtrl.Active's cursor
 * (curButton, curButtonGroup, curWindowState) to the button that matches the action, and only then
 * changes player data through DataCache.CurrentPlayerInfo and refreshes the UI. Pop-up menus save
 * the cursor into the prev fields when they open and put it back when they close. Their button
 * groups are rebuilt after a short Invoke delay, because each rebuild only keeps buttons that are
 * active in the hierarchy at that moment.
 */
using UnityEngine;

public partial class UIShop : MonoBehaviour
{
    /// <summary>
    /// Puts the named skill into the selected slot, or appends it when the selected index is past
    /// the equipped list. In controller mode the call returns before any data changes if the
    /// character's wave level is below the skill prefab's m_unlockLevel, or if the skill is already
    /// equipped. It then moves the cursor to the skill's button in skillBG, or clears it when no
    /// button matches.
    /// </summary>
    void EquipSkill(string name)
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            // GetPosition returns -1 when no button in the group matches the method name and
            // parameter. Every caller here turns that result into a null curButton.
            int playerLevel = DataCache.CurrentPlayerInfo.GetWaveLevel((int)UICharacterSelect.SelectCharacterType);
            GameObject skillPerfab = Actor.GetSkillPerfabObject(name);
            if (skillPerfab)
            {
                Skill skillScript = skillPerfab.GetComponent<Skill>();
                if (skillScript)
                {
                    if (skillScript.m_unlockLevel > playerLevel)
                    {
                        return;
                    }
                }
            }
            bool isEquipped = DataCache.CurrentPlayerInfo.IsEquippedSkill(UICharacterSelect.SelectCharacterType, name);
            if (isEquipped)
            {
                return;
            }
        
            int pos = JoystickCtrl.Active.GetPosition("EquipSkill", name, JoystickCtrl.Active.skillBG);
            if (pos > -1)
            {
                JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.skillBG[pos];
            }
            else
            {
                JoystickCtrl.Active.curButton = null;
            }
            JoystickCtrl.Active.ShowArrow();
        }
        // This count is read before the skill is set or added, so the check below works on the
        // slot total from before this call.
        int count = DataCache.CurrentPlayerInfo.GetEquippedSkillCount(SelectCharacterType);
        // An index below the count overwrites a slot that is already filled. Any other index
        // appends, so the list grows by at most one per call.
        if(m_CurSelectSkillIndex < count)
        {
            DataCache.CurrentPlayerInfo.SetEquippedSkill(SelectCharacterType, m_CurSelectSkillIndex, name );
        }
        else
        {
            DataCache.CurrentPlayerInfo.AddEquippedSkill(SelectCharacterType, name);
        }
        // When the character's extra skill slot is locked, one fewer slot is usable. For example,
        // with a limit of 4 and the slot locked, maxCount is 3. The cursor then moves on only
        // while the old count was below 2, which keeps it from stepping past the last usable slot.
        int maxCount = Global.MAX_EQUIPPED_SKILL;
        if(!DataCache.CurrentPlayerInfo.IsSkillSlotUnlock(UICharacterSelect.SelectCharacterType))
            maxCount -= 1;
        if (count < maxCount - 1)
        {
            SetSelectSkillActiveButton( m_CurSelectSkillIndex + 1 );
        }
        UpdateSelectSkillAllButton();
    }

    /// <summary>
    /// Removes the skill at the index and moves the slot cursor to the first empty position, which
    /// is the new count, while that position is still within the limit. The controller cursor goes
    /// to the cancel button for the same index.
    /// </summary>
    void CancelEquipSkill(int index)
    {
        DataCache.CurrentPlayerInfo.DelEquippedSkill(SelectCharacterType, index);
        int count = DataCache.CurrentPlayerInfo.GetEquippedSkillCount(SelectCharacterType);
        if (count < Global.MAX_EQUIPPED_SKILL)
        {
            SetSelectSkillActiveButton(count);
        }   
        UpdateSelectSkillAllButton();
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            int pos = JoystickCtrl.Active.GetPosition("CancelEquipSkill", index, JoystickCtrl.Active.skillBG);
            if (pos > -1)
            {
                JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.skillBG[pos];
            }
            else
            {
                JoystickCtrl.Active.curButton = null;
            }
            JoystickCtrl.Active.ShowArrow();
        }
    }

    /// <summary>
    /// Only moves the highlight to another skill slot. Player data is not touched.
    /// </summary>
    void SelectEquipSkillPos(int index)
    {
        SetSelectSkillActiveButton(index);
        UpdateSelectSkillAllButton();
    }

    /// <summary>
    /// Opens the turret list for a slot. In controller mode, pressing a slot whose turret shows a
    /// visible cancel button with the same index removes that turret instead of opening the list.
    /// </summary>
    void SelectFacilitiesPos( int index  )
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.HideArrow();
            int pos = JoystickCtrl.Active.GetPosition("SelectFacilitiesPos", index, JoystickCtrl.Active.selectBG);
            if (pos > -1)
            {
                JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.selectBG[pos];
            }
            else
            {
                JoystickCtrl.Active.curButton = null;
            }

            // Checks the slot widgets under RIGHT_BG by name. Only active clones are tested, and
            // their CancelButton ButtonParam must equal the pressed index.
            Transform rightTrans = m_selectFacilities.transform.FindChild("RIGHT_BG");
            //	Loop through children
            for (int i = 0, imax = rightTrans.GetChildCount() ; i < imax ; ++i)
            {
                Transform t = rightTrans.GetChild(i);
                if (t.name == "EquipSlot_Turret(Clone)")
                {
                    if (t.gameObject.activeInHierarchy)
                    {
                        UIButton button = t.FindChild("CancelButton").GetComponent<UIButton>();
                        if (!button.IsHidden() && button.ButtonParam == index)
                        {
                            CancelFacilities(index);
                            return;
                        }
                    }
                }
            }
        }
        // The list is shown before the controller group is built. The group is filled 0.1 seconds
        // later so that it can pick up the list items once they are active.
        SetSelectFacilitiesActiveButton(index);
        ShowEquipFacilities();
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            Invoke("InitSelectFacilitiesButtonParams", 0.1f);
        }
    }

    /// <summary>
    /// Rebuilds menuBG from the items in the turret scroll list and keeps only turrets whose
    /// unlockLevel the current character's wave level has reached. Locked turrets stay visible but
    /// can't be reached with the controller.
    /// </summary>
    void InitSelectFacilitiesButtonParams()
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);
            UIScrollList ScrollList = m_SM_EquipFacilities.transform.FindChild("ScrollList").GetComponent<UIScrollList>();
            for (int i = 0; i < ScrollList.Count; i++)
            {
                GameObject obj = ScrollList.GetItem(i).gameObject;
                // Items that are inactive or have no UIListItemContainer are skipped. A button's
                // ButtonParam is the turret type that FacilitiesManager uses to look up the
                // prefab.
                if (obj && obj.activeInHierarchy && obj.GetComponent<UIListItemContainer>() != null)
                {
                    Transform button = obj.transform.FindChild("Button");
                    object param = button.GetComponentInChildren<UIButton>().ButtonParam;
                    string buttonMethod = "EquipFacilities";
                    GameObject facilitiesTest = FacilitiesManager.Active.GetFacilitiesPerfab((int)param);
                    if (facilitiesTest)
                    {
                        FacilitiesBase facilitiesTestScript = facilitiesTest.GetComponent<FacilitiesBase>();
                        if (facilitiesTestScript)
                        {
                            int unlockLevel = facilitiesTestScript.unlockLevel;
                            int PlayerLevel = DataCache.CurrentPlayerInfo.GetWaveLevel((int)SelectCharacterType);
                            if (PlayerLevel >= unlockLevel)
                            {
                                // When pressed, each button calls EquipFacilities with its turret
                                // type.
                                JoystickCtrl.Active.AddToButtonGroup(button.gameObject, buttonMethod, param, JoystickCtrl.Active.menuBG);
                            }
                        }
                    }
                }
            }
            JoystickCtrl.Active.SetButtonSequence(JoystickCtrl.Active.menuBG);
            // Saves the cursor before it moves into the pop-up, so that the previous button, group
            // and window state can be put back when the pop-up closes.
            JoystickCtrl.Active.prevButton = JoystickCtrl.Active.curButton;
            JoystickCtrl.Active.prevButtonGroup = JoystickCtrl.Active.curButtonGroup;
            JoystickCtrl.Active.prevWindowState = JoystickCtrl.Active.curWindowState;
            // An empty list leaves the cursor null, even though the window state still switches to
            // TurretEquipOpen.
            if (JoystickCtrl.Active.menuBG.Count > 0)
            {
                JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.menuBG[0];
            }
            else
            {
                JoystickCtrl.Active.curButton = null;
            }
            JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.MenuGroup;
            JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.TurretEquipOpen;
            JoystickCtrl.Active.ShowArrow();
        }
    }


    /// <summary>
    /// Stores the chosen turret type in the slot selected by SelectFacilitiesPos, refreshes the
    /// slot widgets, keeps that slot highlighted and closes the list.
    /// </summary>
    void EquipFacilities( int type  )
    {
        DataCache.CurrentPlayerInfo.SetFacilitiesPosType( m_CurSelectFacilitiesIndex,type, (int)UICharacterSelect.SelectCharacterType );
        UpdateSelectFacilities();
        SetSelectFacilitiesActiveButton(m_CurSelectFacilitiesIndex);
        HideEquipFacilities();
    }

    /// <summary>
    /// Empties a turret slot by storing -1 as its type. If the emptied slot was the selected one,
    /// FindFacilitiesActiveButton picks a new selection; otherwise the current selection is set
    /// again after the refresh.
    /// </summary>
    void CancelFacilities( int index  )
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            int pos = JoystickCtrl.Active.GetPosition("SelectFacilitiesPos", index, JoystickCtrl.Active.selectBG);
            if (pos > -1)
            {
                JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.selectBG[pos];
            }
            else
            {
                JoystickCtrl.Active.curButton = null;
            }
            JoystickCtrl.Active.ShowArrow();
        }
        DataCache.CurrentPlayerInfo.SetFacilitiesPosType(index, -1, (int)UICharacterSelect.SelectCharacterType);
        UpdateSelectFacilities();
        if (m_CurSelectFacilitiesIndex == index)
        {
            FindFacilitiesActiveButton();
        }
        else
        {
            SetSelectFacilitiesActiveButton(m_CurSelectFacilitiesIndex);
        }
    }
    /// <summary>
    /// Clears the static Active reference so that code running after this shop is destroyed does
    /// not reach a dead instance.
    /// </summary>
    public void OnDestroy()
    {
        Active = null;
    }
    /// <summary>
    /// Starts the panel's bring-in transition and limits UI input to the foreground layer through
    /// UIManager. It also turns on the mask behind sub-menus. Objects without a UIPanel are
    /// ignored.
    /// </summary>
    public void PlayShowSubMenuAnimation(GameObject subMenu)
    {
        if (subMenu)
        {
            UIPanel loginPanel = subMenu.GetComponent<UIPanel>();
            if (loginPanel)
            {
                loginPanel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
                SetBgBlur(true);
                UIManager.instance.SetSpecialCheckLayer(Global.UIFG_Layer);
                m_SubMenuMask.SetActiveRecursively(true);
            }
        }
    }

    /// <summary>
    /// Reverses PlayShowSubMenuAnimation. The foreground input lock is lifted only when
    /// IsNeedStillLockInput reports that nothing else still needs it, so closing one pop-up does
    /// not unlock input for another.
    /// </summary>
    public void PlayHideSubMenuAnimation(GameObject subMenu)
    {
        if (subMenu)
        {
            UIPanel loginPanel = subMenu.GetComponent<UIPanel>();
            if (loginPanel)
            {
                loginPanel.StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
                SetBgBlur(false);
                if (!IsNeedStillLockInput())
                {
                    UIManager.instance.UnSetSpecialCheckLayer();
                }
                m_SubMenuMask.SetActiveRecursively(false);
            }
        }
    }

    public void SetBgBlur(bool value)
    {
       
    }

    /// <summary>
    /// Caches the quit dialog object and hides it until ShowQuitGameSubmenu is called.
    /// </summary>
    void InitQuitGameSubMenu()
    {
        m_quieGameSubmenuObj = m_quieGameSubmenu;
        m_quieGameSubmenuObj.SetActiveRecursively(false);
    }

    /// <summary>
    /// Closes the quit dialog, resets the sub-menu status and empties menuBG. It then restores the
    /// cursor saved by InitQuitMenuButtonParams. This method is also the controller action for the
    /// dialog's No button.
    /// </summary>
    public void QuitGameCancell()
    {
        if (JoystickCtrl.Active)
        {
            JoystickCtrl.Active.ShowArrow();
        }
        PlayHideSubMenuAnimation(m_quieGameSubmenuObj);
        m_quieGameSubmenuObj.SetActiveRecursively(false);
        m_subMenuStatus = UIShop.SubMenuStatus.NONE;
        if (JoystickCtrl.Active)
        {
            JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);
            JoystickCtrl.Active.curButton = JoystickCtrl.Active.prevButton;
            JoystickCtrl.Active.curButtonGroup = JoystickCtrl.Active.prevButtonGroup;
            JoystickCtrl.Active.curWindowState = JoystickCtrl.Active.prevWindowState;
            JoystickCtrl.Active.ShowArrow();
        }
    }

    /// <summary>
    /// Shows the quit dialog with its localized message and marks the sub-menu status as EXIT_MENU.
    /// The controller buttons are bound 0.1 seconds later, once the dialog is active.
    /// </summary>
    public void ShowQuitGameSubmenu()
    {
        if (JoystickCtrl.Active)
        {
            JoystickCtrl.Active.HideArrow();
        }
        m_quieGameSubmenuObj.SetActiveRecursively(true);
        SpriteText messageText = m_quieGameSubmenuObj.transform.FindChild("BG/Text").GetComponent<SpriteText>();
        messageText.Text = DataTables.GetTextDataByID(286, LanguageType);
        PlayShowSubMenuAnimation(m_quieGameSubmenuObj);
        m_subMenuStatus = UIShop.SubMenuStatus.EXIT_MENU;
        Invoke("InitQuitMenuButtonParams", 0.1f);
    }

    /// <summary>
    /// Binds Yes to GoToMainMenu and No to QuitGameCancell by method name. A button is bound only
    /// if it is active. The cursor state is saved for QuitGameCancell to restore, and the cursor
    /// then starts on the first bound button.
    /// </summary>
    void InitQuitMenuButtonParams()
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);
            GameObject yesBtn = m_quieGameSubmenuObj.transform.FindChild("Yes").gameObject;
            GameObject noBtn = m_quieGameSubmenuObj.transform.FindChild("No").gameObject;
            if (yesBtn && yesBtn.activeInHierarchy)
            {
                JoystickCtrl.Active.AddToButtonGroup(yesBtn, "GoToMainMenu", null, JoystickCtrl.Active.menuBG);
            }
            if (noBtn && noBtn.activeInHierarchy)
            {
                JoystickCtrl.Active.AddToButtonGroup(noBtn, "QuitGameCancell", null, JoystickCtrl.Active.menuBG);
            }
            JoystickCtrl.Active.SetButtonSequence(JoystickCtrl.Active.menuBG);
            JoystickCtrl.Active.prevButton = JoystickCtrl.Active.curButton;
            JoystickCtrl.Active.prevButtonGroup = JoystickCtrl.Active.curButtonGroup;
            JoystickCtrl.Active.prevWindowState = JoystickCtrl.Active.curWindowState;
            if (JoystickCtrl.Active.menuBG.Count > 0)
            {
                JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.menuBG[0];
            }
            else
            {
                JoystickCtrl.Active.curButton = null;
            }
            JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.MenuGroup;
            JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.QuitOpen;
            JoystickCtrl.Active.ShowArrow();
        }
    }

    /// <summary>
    /// Swaps between the two weapon slots, A and B. The controller cursor moves to the toggle
    /// button first, so it still updates when the swap is refused because the shop panel is
    /// mid-transition.
    /// </summary>
    public void ChangeSelectEquipWeapon()
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            int pos = JoystickCtrl.Active.GetPosition("ChangeSelectEquipWeapon", null, JoystickCtrl.Active.topBG);
            if (pos > -1)
            {
                JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.topBG[pos];
            }
            else
            {
                JoystickCtrl.Active.curButton = null;
            }
            JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.TopGroup;
            JoystickCtrl.Active.ShowArrow();
        }
        if (m_ShopPanel.IsTransitioning)
        {
            return;
        }
        if (m_SelectEquipType == SelectEquipType.Weapon_A)
        {
            m_SelectEquipType = SelectEquipType.Weapon_B;
        }
        else
        {
            m_SelectEquipType = SelectEquipType.Weapon_A;
        }
        // Records the choice so that later code can return to the same weapon slot. LevelInfo is
        // told only when it exists, and the weapon panel is rebuilt for the new slot.
        m_LastSelectWeaponType = m_SelectEquipType;
        if (LevelInfo.Active)
        {
            LevelInfo.Active.ChangeEquip();
        }
        InitWeaponPanel();
    }

    /// <summary>
    /// Switches the outfit view to hats. InitOutfits runs only when the type actually changes, so
    /// pressing the active tab again does not rebuild the panel. The pants and torso handlers below
    /// follow the same pattern.
    /// </summary>
    public void ChangeSelectEquipForHat()
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            int pos = JoystickCtrl.Active.GetPosition("ChangeSelectEquipForHat", null, JoystickCtrl.Active.topBG);
            if (pos > -1)
            {
                JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.topBG[pos];
            }
            else
            {
                JoystickCtrl.Active.curButton = null;
            }
            JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.TopGroup;
            JoystickCtrl.Active.ShowArrow();
        }
        if (m_ShopPanel.IsTransitioning)
        {
            return;
        }
        if (m_SelectEquipType != SelectEquipType.Outfits_Hat)
        {
            m_SelectEquipType = SelectEquipType.Outfits_Hat;
            InitOutfits();
        }
    }

    public void ChangeSelectEquipForPants()
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            int pos = JoystickCtrl.Active.GetPosition("ChangeSelectEquipForPants",null, JoystickCtrl.Active.topBG);
            if (pos > -1)
            {
                JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.topBG[pos];
            }
            else
            {
                JoystickCtrl.Active.curButton = null;
            }
            JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.TopGroup;
            JoystickCtrl.Active.ShowArrow();
        }
        if (m_ShopPanel.IsTransitioning)
        {
            return;
        }
        if (m_SelectEquipType != SelectEquipType.Outfits_Pants)
        {
            m_SelectEquipType = SelectEquipType.Outfits_Pants;
            InitOutfits();
        }
    }

    public void ChangeSelectEquipForTorso()
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            int pos = JoystickCtrl.Active.GetPosition("ChangeSelectEquipForTorso", null, JoystickCtrl.Active.topBG);
            if (pos > -1)
            {
                JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.topBG[pos];
            }
            else
            {
                JoystickCtrl.Active.curButton = null;
            }
            JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.TopGroup;
            JoystickCtrl.Active.ShowArrow();
        }
        if (m_ShopPanel.IsTransitioning)
        {
            return;
        }
        if (m_SelectEquipType != SelectEquipType.Outfits_Torso)
        {
            m_SelectEquipType = SelectEquipType.Outfits_Torso;
            InitOutfits();
        }
    }

    /// <summary>
    /// Turns off the highlight on all three outfit tabs, then turns on only the one that matches
    /// m_SelectEquipType. For a weapon type, all three stay off.
    /// </summary>
    public void UpdateOutfitSubMenuChange()
    {
        GameObject outfitHat = m_OutfitsPanel.transform.FindChild("Hat/Light").gameObject;
        GameObject outfitPants = m_OutfitsPanel.transform.FindChild("Pants/Light").gameObject;
        GameObject outfitTorso = m_OutfitsPanel.transform.FindChild("Torso/Light").gameObject;
        outfitHat.SetActiveRecursively(false);
        outfitPants.SetActiveRecursively(false);
        outfitTorso.SetActiveRecursively(false);
        switch (m_SelectEquipType)
        {
            case SelectEquipType.Outfits_Hat:
                outfitHat.SetActiveRecursively(true);
                break;
            case SelectEquipType.Outfits_Pants:
                outfitPants.SetActiveRecursively(true);
                break;
            case SelectEquipType.Outfits_Torso:
                outfitTorso.SetActiveRecursively(true);
                break;
        }
    }

    /// <summary>
    /// Handles a tap on a weapon in the scroll list. Owned weapons are equipped. Any other status,
    /// including already equipped, opens the preview. In controller mode the cursor and the scroll
    /// row index are set to the tapped item so that scrolling resumes from it.
    /// </summary>
    public void TapWeaponItem(string weaponName)
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.HideArrow();
            int pos = JoystickCtrl.Active.GetPosition("TapWeaponItem", weaponName, JoystickCtrl.Active.scrollBG);
            if (pos > -1)
            {
                JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.scrollBG[pos];
            }
            else
            {
                JoystickCtrl.Active.curButton = null;
            }
            JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.ScrollGroup;
            JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.ShopScene;
            JoystickCtrl.Active.ShowArrow();
            // prevButtonMiddle and MiddleScrollIndex record where the cursor was in the middle
            // scroll list. GetPosition is called a second time here with the same arguments, so it
            // gives the same index.
            JoystickCtrl.Active.prevButtonMiddle = JoystickCtrl.Active.curButton;
            int lineNum = JoystickCtrl.Active.GetPosition("TapWeaponItem", weaponName, JoystickCtrl.Active.scrollBG);
            JoystickCtrl.Active.MiddleScrollIndex = JoystickCtrl.Active.GetScrollLineNum(lineNum);
        }
        PlayerInfo.EquipmentStatus status = DataCache.CurrentPlayerInfo.GetEquipStatus(weaponName);
        switch (status)
        {
            case PlayerInfo.EquipmentStatus.Owned:
                {
                    EquipWeapon(weaponName);
                }
                break;
            default:
                {
                    ShowWeaponPreview(weaponName);
                }
                break;
        }
    }

    /// <summary>
    /// Handles a tap on an outfit. Owned outfits are equipped directly. Equipped outfits and every
    /// other status open the outfit sub-menu.
    /// </summary>
    public void TapOutfitsItem(string outfitsName)
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            int pos = JoystickCtrl.Active.GetPosition("TapOutfitsItem", outfitsName, JoystickCtrl.Active.scrollBG);
            if (pos > -1)
            {
                JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.scrollBG[pos];
            }
            else
            {
                JoystickCtrl.Active.curButton = null;
            }
            JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.ScrollGroup;
            JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.ShopScene;
            JoystickCtrl.Active.ShowArrow();
            JoystickCtrl.Active.prevButtonMiddle = JoystickCtrl.Active.curButton;
            int lineNum = JoystickCtrl.Active.GetPosition("TapOutfitsItem", outfitsName, JoystickCtrl.Active.scrollBG);
            JoystickCtrl.Active.MiddleScrollIndex = JoystickCtrl.Active.GetScrollLineNum(lineNum);
        }
        PlayerInfo.EquipmentStatus status = DataCache.CurrentPlayerInfo.GetEquipStatus(outfitsName);
        switch (status)
        {
            case PlayerInfo.EquipmentStatus.Owned:
                {
                    EquipOutfites(outfitsName);
                }
                break;
            case PlayerInfo.EquipmentStatus.Equipped:
                {
                    ShowOutfitesSubMenu(outfitsName);
                }
                break;
            default:
                {
                    ShowOutfitesSubMenu(outfitsName);
                }
                break;
        }
    }

    /// <summary>
    /// Toggles between the two characters: Gunner becomes Explode, and any other value becomes
    /// Gunner. Both static selections are updated so that they agree before the shop scene reloads.
    /// </summary>
    public void SwitchCharacter()
    {
        Global.CharIndex chartarIDNew = Global.CharIndex.Gunner;
        if (UIShop.SelectCharacterType == Global.CharIndex.Gunner)
            chartarIDNew = Global.CharIndex.Explode;
        else
            chartarIDNew = Global.CharIndex.Gunner;

        UICharacterSelect.SelectCharacterType = chartarIDNew;
        UIShop.SelectCharacterType = UICharacterSelect.SelectCharacterType;

        // Clears every controller button group and the cursor so that no button from the old scene
        // survives into the reloaded shop.
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.leftBG);
            JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.rightBG);
            JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.scrollBG);
            JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.topBG);
            JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.downBG);
            JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.skillBG);
            JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.mapBG);
            JoystickCtrl.Active.curButton = null;
            JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.None;
            JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.None;
            JoystickCtrl.Active.HideArrow();
        }
        Global.LoadScene(Global.ShopSceneName);

        // Network connections are closed after the scene load is requested, within this same call.
        CloseAllNetWorkConnect();
    }

    /// <summary>
    /// Chooses LAN mode and closes the LAN naming pop-up before going on to the shared host setup.
    /// The WAN version differs only in its mode and pop-up.
    /// </summary>
    public void ShowLanHostSetting()
    {
        m_subMenuStatus = UIShop.SubMenuStatus.NONE;
        m_MultiState = MultiState.LAN;
        PlayHideSubMenuAnimation(m_SM_LanNaming);
        ShowHostSetUI();
    }

    public void ShowWanHostSetting()
    {
        m_subMenuStatus = UIShop.SubMenuStatus.NONE;
        m_MultiState = MultiState.WAN;
        PlayHideSubMenuAnimation(m_SM_Naming);
        ShowHostSetUI();
    }

    /// <summary>
    /// Starts an online search. The mode must be set before StartNetworkSearch, and the name typed
    /// in the naming pop-up becomes the second player's network name.
    /// </summary>
    public void ShowWanSearch()
    {
        m_subMenuStatus = UIShop.SubMenuStatus.NONE;
        m_MultiState = MultiState.WAN;
        PlayHideSubMenuAnimation(m_SM_Naming);
        PlayMissionSelectAnimDismiss();
        StartGroupMapToSearchWaitting();
        StartNetworkSearch();
        Global.NetworkPlay2Name = m_lastInputName;
    }

    public void ShowLanSearch()
    {
        m_subMenuStatus = UIShop.SubMenuStatus.NONE;
        m_MultiState = MultiState.LAN;
        PlayHideSubMenuAnimation(m_SM_LanNaming);
        PlayMissionSelectAnimDismiss();
        StartGroupMapToSearchWaitting();
        StartNetworkSearch();
        Global.NetworkPlay2Name = m_lastInputName;
    }

    /// <summary>
    /// Reopens the search for whichever mode was last chosen. If neither LAN nor WAN was chosen, it
    /// only dismisses the search list.
    /// </summary>
    public void ShowSearch()
    {
        PlaySearchListAnimDismiss();
        if (m_MultiState == MultiState.WAN)
        {
            ShowWanSearch();
        }
        else if (m_MultiState == MultiState.LAN)
        {
            ShowLanSearch();
        }
    }

    /// <summary>
    /// Reuses the password input menu for typing a search name; m_isSearchName tells the two uses
    /// apart.
    /// </summary>
    public void ShowSearchInput()
    {
        PlaySearchListAnimDismiss();
        m_isSearchName = true;
        ShowPassWordInputMenu();
    }

    /// <summary>
    /// Builds the host screen only if StartMulitHost succeeds, so a failed host start leaves the UI
    /// unchanged. The local player fills the first name slot, and the second stays empty until
    /// someone joins.
    /// </summary>
    public void ShowHostSetUI()
    {
        if (StartMulitHost())
        {
            HideWaveLevelText();
            m_MultiPlayer_Host.SetActiveRecursively(true);

            StartGroupMapToHostSet();

            NextState = PanelGroupState.GROUP_MAP_TO_HOST_SET;
            ChangeStartButtonState(StartButtonState.MULIT_DONE);
            Global.NetworkPlay1Name = DataCache.CurrentPlayerInfo.GetPlayerName();
            Global.NetworkPlay2Name = string.Empty;
            UpdateHosetSetUi();
        }
    }

    /// <summary>
    /// Each call flips the second player's waiting text at most once per 2 seconds, so repeated
    /// calls make it blink. It does nothing unless the host screen has turned waiting on.
    /// </summary>
    void UpdateHostWaitingText()
    {
        if (m_needUpdateHostWaiting && m_UpdateHostWaitingText != null && (Time.time - m_lastUpdateHostWaitingTime > 2))
        {
            m_UpdateHostWaitingText.Hide(!m_UpdateHostWaitingText.IsHidden());
            m_lastUpdateHostWaitingTime = Time.time;
        }
    }

    /// <summary>
    /// Refreshes the host screen from m_StartButtonState. The difficulty radio buttons are
    /// disabled, so they only display values. The second name bar changes with the state: a
    /// blinking waiting text for MULIT_DONE, hidden for MULIT_CHANCEL, and the joined player with a
    /// remove button only on the server for MULIT_START.
    /// </summary>
    public void UpdateHosetSetUi()
    {
        UIRadioBtn Button1 = m_MultiPlayer_Host.transform.FindChild("Buttons/Button1").GetComponent<UIRadioBtn>();
        UIRadioBtn Button2 = m_MultiPlayer_Host.transform.FindChild("Buttons/Button2").GetComponent<UIRadioBtn>();
        UIRadioBtn Button3 = m_MultiPlayer_Host.transform.FindChild("Buttons/Button3").GetComponent<UIRadioBtn>();
        UIRadioBtn Button4 = m_MultiPlayer_Host.transform.FindChild("Buttons/Button4").GetComponent<UIRadioBtn>();
        UIRadioBtn Button5 = m_MultiPlayer_Host.transform.FindChild("Buttons/Button5").GetComponent<UIRadioBtn>();
        Button1.controlIsEnabled = false;
        Button2.controlIsEnabled = false;
        Button3.controlIsEnabled = false;
        Button4.controlIsEnabled = false;
        Button5.controlIsEnabled = false;

        GameObject NameBar_Player1 = m_MultiPlayer_Host.transform.FindChild("HighScore/NameBar_Player1").gameObject;
        GameObject NameBar_Player2 = m_MultiPlayer_Host.transform.FindChild("HighScore/NameBar_Player2").gameObject;

        GameObject Hosting = m_MultiPlayer_Host.transform.FindChild("Hosting").gameObject;
        GameObject Buttons = m_MultiPlayer_Host.transform.FindChild("Buttons").gameObject;
       GameObject Difficulty = m_MultiPlayer_Host.transform.FindChild("Difficulty").gameObject;

        UIRadioBtn LockState = m_MultiPlayer_Host.transform.FindChild("HighScore/NameBar_Player1/Lock").GetComponent<UIRadioBtn>();
        SpriteText NameText_1 = m_MultiPlayer_Host.transform.FindChild("HighScore/NameBar_Player1/Text_Name").GetComponent<SpriteText>();
        UIButton Button_Remove = m_MultiPlayer_Host.transform.FindChild("HighScore/NameBar_Player2/Button_Remove").GetComponent<UIButton>();
        SpriteText NameText_2 = m_MultiPlayer_Host.transform.FindChild("HighScore/NameBar_Player2/Text_Name").GetComponent<SpriteText>();
        // Saves the second player's name text so that UpdateHostWaitingText knows which text to
        // blink.
        m_UpdateHostWaitingText = NameText_2;
        PackedSprite Icon = m_MultiPlayer_Host.transform.FindChild("HighScore/NameBar_Player2/Icon").GetComponent<PackedSprite>();
        SpriteText hostingText = m_MultiPlayer_Host.transform.FindChild("Hosting/Text").GetComponent<SpriteText>();
        hostingText.Text = DataTables.GetTextDataByID(326, LanguageType);
        NameText_1.Text = Global.NetworkPlay1Name;
        NameText_2.Text = Global.NetworkPlay2Name;

        SpriteText Text_level = Difficulty.transform.FindChild("Text_level").GetComponent<SpriteText>();
        SpriteText Text_Map = Difficulty.transform.FindChild("Text_Map").GetComponent<SpriteText>();
        SpriteText Text_num = Difficulty.transform.FindChild("Text_num").GetComponent<SpriteText>();

        Text_level.Text = DataTables.GetTextDataByID(422, LanguageType);
        Text_Map.Text = DataTables.GetTextDataByID(399, LanguageType);
        // SELECT_MISSION_INDEX counts from zero, so the display adds one; index 0 shows as 1.
        Text_num.Text = (SELECT_MISSION_INDEX+1).ToString();

        //if the host enter password,show the radio button;
        if (m_lastEffectPassword != null && m_lastEffectPassword != string.Empty)
        {
            // When a password is set, the lock icon is shown in its first state. The player can't
            // change it, because MULIT_DONE disables the control.
            LockState.gameObject.SetActiveRecursively(true);
            LockState.SetState(0);
            LockState.Hide(false);
        }
        else
        {
            LockState.Hide(true);
        }

        switch (m_StartButtonState)
        {
            case StartButtonState.MULIT_DONE:
                Buttons.SetActiveRecursively(true);
                NameBar_Player1.SetActiveRecursively(true);
                NameBar_Player2.SetActiveRecursively(true);

                Hosting.SetActiveRecursively(false);
                //the text below for name2,waiting
                NameText_2.Text = DataTables.GetTextDataByID(326, LanguageType);

                Icon.Hide(false);
                LockState.controlIsEnabled = false;
                Button_Remove.Hide(true);

                //start upadte hpst st setting,to cheak the player's connection state
                m_needUpdateHostWaiting = true;
                m_lastUpdateHostWaitingTime = Time.time;
                break;

            case StartButtonState.MULIT_CHANCEL:
                Buttons.SetActiveRecursively(true);
                NameBar_Player1.SetActiveRecursively(true);
                NameBar_Player2.SetActiveRecursively(false);
                m_needUpdateHostWaiting = false;
                break;
            case StartButtonState.MULIT_START:
                NameBar_Player1.SetActiveRecursively(true);
                NameBar_Player2.SetActiveRecursively(true);
                Buttons.SetActiveRecursively(true);
                Icon.Hide(true);
                if (Network.isServer)
                {
                    Button_Remove.Hide(false);
                }
                else
                {
                    Button_Remove.Hide(true);
                }
                m_needUpdateHostWaiting = false;
                NameText_2.Hide(false);
                break;
        }


        // The controller bindings for the host screen are set up 0.8 seconds later, once its
        // widgets are active.
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            Invoke("InitHostSetButtonParams", 0.8f);
        }
    }
}
