/*
 * Drives the character-selection screen. It places the two character models, shows their profile
 * panels, and opens the option, about, achievement, purchase and quit submenus, then loads a scene
 * once a character is chosen. Start runs one-time setup guarded by the static Active reference.
 * Update keeps calling InitCharacter until the level's characters exist, and after that handles
 * escape, taps and joystick polling each frame. Every submenu opener sets m_subMenuStatus so
 * HandleEscapeButton can pick the matching closer. With a JoystickCtrl on, each submenu registers
 * its buttons in menuBG and saves the previous cursor, group and window state, and the closers
 * restore them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Text lookups throughout pass the static LanguageType, so changing it and then calling
/// ChangeLanguageUpdate re-renders every label here in the new language.
/// </summary>
public class UICharacterSelect : MonoBehaviour {
    /// <summary>
    /// Display state of one achievement row built by CreateItemObject. NotGet means achieved but
    /// unclaimed and keeps a tappable button. HasGet means claimed, and NotOwn means not yet
    /// achieved. The last two both get ButtonParam 2000.
    /// </summary>
    public enum RewardStatus
    {
        NotGet,
        HasGet,
        NotOwn
    }
    /// <summary>
    /// Gem price for unlocking the second character. The same constant fills the price labels,
    /// decides whether they are white or red against the balance, replaces '#' in the dialog texts,
    /// and is passed to SubSilicon in PurchaseExploder.
    /// </summary>
    private const int m_BuyExploadPrice = 50;
    /// <summary>
    /// Static, so the value outlives this instance; each ChangeLanguage handler writes it and also
    /// stores it in the current player info.
    /// </summary>
    public static TextDataEnum LanguageType = TextDataEnum.ENGLISH;
    /// <summary>
    /// Written by SelectGun and SelectExplode before the scene load, and read by AddSkill to pick
    /// the skill list and wave level.
    /// </summary>
    public static Global.CharIndex SelectCharacterType = Global.CharIndex.Gunner;
    /// <summary>
    /// Per-character animation cycle state, indexed by the integer value of Actor.m_characterType.
    /// 0 starts a new cycle, 1 waits for Release2 to begin, and 2 waits for it to end. Reset to all
    /// zero in Start and ShowAllCharacter.
    /// </summary>
    int[] m_playAnimationStats = new int[4];
    public Material[] m_hideDownMaterials = new Material[2];
    public Material[] m_hideUpMaterials = new Material[4];
    /// <summary>
    /// Set at the end of the first Start and cleared in OnDestroy; while it is non-null, a later
    /// Start skips the one-time setup block.
    /// </summary>
    public static UICharacterSelect Active = null;
    public static float LastPlayTime = 0f;
    /// <summary>
    /// False until InitCharacter finds the level's characters; Update keeps retrying InitCharacter
    /// each frame while it stays false.
    /// </summary>
    private bool m_isInitCharacter = false;
    public GameObject m_BeginBgPerfab;
    private GameObject m_BeginBg;
    private Material[] m_ShowDownMaterials;
    private Material[] m_ShowUpMaterials;
    private Material m_WeaponMaterials;
    /// <summary>
    /// While false, UpdateAboutPos scrolls the about panel upward. The show methods clear it;
    /// reaching the end position, a press, or HideAbout set it again.
    /// </summary>
    private bool m_AboutStop = true;
    public GameObject BG;
    public GameObject BottonBG;
    public GameObject BottonBGMask;

    public GameObject TitelText;

    public GameObject m_buttonList;
    public GameObject m_ProfileUnlockGunPerfab;
    public GameObject m_ProfileUnlockExploadPerfab;
    public GameObject m_ProfileLockedPerfab;

    public GameObject m_OperationSubmenu;
    public GameObject m_BottonGroup;

    public GameObject m_AboutSubmenu;
    public GameObject m_AboutScollList;

    public GameObject m_SubmenuBG;

    public GameObject m_CloseButton;

    GameObject m_ProfileUnlockGuner;
    GameObject m_ProfileUnlockExpload;
    GameObject m_Profilelocked;

    EZScreenPlacement m_ThankPlaySp;
    EZScreenPlacement m_AboutManger;
    /// <summary>
    /// Assigned in InitAbout. The end position's y of -75 is the threshold UpdateAboutPos compares
    /// against.
    /// </summary>
    Vector3 m_AboutStarPos = Vector3.zero;
    Vector3 m_AboutEndPos = Vector3.zero;
    bool m_AboutIsShow = false;
    Vector3 m_PressMousPoint = Vector3.zero;
    GameObject m_AboutReturn;
    /// <summary>
    /// Gates tap-based character picking in CheckMousePointer. The submenu openers clear it, and
    /// the closers or ShowGameUI set it again.
    /// </summary>
    bool m_CanSelectCharacter = true;

    public GameObject m_moreGames;
    GameObject m_badgeObject;
    GameObject m_badgeWPlusObject;
    WPlusBadge m_badgeWPlusScript;
    public GameObject m_buyExploadButton;
    public GameObject m_quieGameSubmenu;
    GameObject m_quieGameSubmenuObj;

    public GameObject m_purchaseConfirmGameSubmenu;
    public GameObject m_purchaseNotEnough;
    /// <summary>
    /// While true, CheckMousePointer returns at once, so a tap on a purchase dialog does not also
    /// select a character.
    /// </summary>
    public bool m_isInPurchaseConfirm = false;


    bool m_showInterstitial = false;

    public GameObject m_achievementSubmenu;
    GameObject m_achievementBadge;
	public GameObject m_userInfoInputSubmenu;
	/// <summary>
	/// Counts calls to ShowUserInfoInputMenu; the input panel opens on the fourth call, and
	/// HideUserInfoInputMenu resets the count to zero.
	/// </summary>
	int m_tapCount = 0;

    /// <summary>
    /// Names the submenu that is open. HandleEscapeButton switches on it to pick the closer; NONE
    /// makes escape open the quit dialog.
    /// </summary>
    public SubMenuStatus m_subMenuStatus = SubMenuStatus.NONE;

    private float AboutHeight;
    private float CreditsHeight;
    private float SpecialThanksHeight;

    /// <summary>
    /// Names of the language button children under LanuageButtonGroup. UpdateOperationSubMenu
    /// compares them with button.name and ShowOperation appends them to the child path, so they
    /// must match the object names in the scene.
    /// </summary>
    string m_strEn = "1EN";
    string m_strCht = "3CHT";
    string m_strCh = "2CH";
    string m_strKr = "4KR";
    string m_strJp = "5JP";
    string m_strAr = "6AR";
    string m_strTu = "7TU";

	public GameObject m_mfiSubmenu;

    /// <summary>
    /// Makes UpdateButtonList register the main buttons with the joystick only once, although
    /// ChangeLanguageUpdate calls it again on every language switch.
    /// </summary>
    bool m_firstUpdateButtonList = true;
    /// <summary>
    /// Each value maps to one case in HandleEscapeButton; a new submenu needs both a value here and
    /// a case there, or escape will not close it.
    /// </summary>
    public enum SubMenuStatus
    {
        NONE,
        OPTION_MENU,
        ABOUT_MENU,
        ACHIEVEMENT_MENU,
        EXPLODER_UNLOCK,
        NOT_ENOUGH,
        EXIT_MENU,
    }

    void Start()
    {
        // Only the first instance runs this setup, and it ends by setting Active. OnDestroy clears
        // Active, so the next load of this screen initializes again.
        if (Active == null)
        {
            TapjoyPlugin.HideDisplayAd();
            InitTitle();
            if (m_BeginBgPerfab)
            {
                m_BeginBg = (GameObject)Instantiate(m_BeginBgPerfab);
            }
            m_isInitCharacter = false;
            // Zeroing makes each character's animation cycle start from state 0 on the first
            // UpdateCharacter call.
            for (int i = 0; i < m_playAnimationStats.Length; ++i)
            {
                m_playAnimationStats[i]=0;
            }
            UpdateSelectButtonText();
            InitMusic();
            InitMoreGames();
            InitAbout();
            InitBuyExpoladerButton();
            InitQuitGameSubMenu();
            InitRewardMenu();
            // InitRewardButton has to run before UpdateButtonList, because UpdateButtonList calls
            // ShowRewardBadge, which reads the m_achievementBadge set here. In the other order,
            // the badge would be left untouched on the first pass.
            InitRewardButton();
            UpdateButtonList();
            m_showInterstitial = false;
            m_CanSelectCharacter = true;
            Active = this;
            if (m_CloseButton)
            {
                m_CloseButton.SetActiveRecursively(false);
            }
        }
		// Runs on every Start, outside the one-time guard.
		if(m_mfiSubmenu)
		{
			m_mfiSubmenu.SetActiveRecursively(false);
		}
        // Joystick presence is sampled once here. Update later watches for a controller being
        // plugged in or removed and toggles the same tip icons.
        if (JoystickCtrl.Active)
        {
            JoystickCtrl.Active.TurnOn = true;
            JoystickCtrl.Active.InitArrow();
            if (JoystickCtrl.Active.ExistJoystick())
            {
                JoystickCtrl.Active.HasJoystick = true;
                ShowJoystickTipIcon(true);
            }
            else
            {
                JoystickCtrl.Active.HasJoystick = false;
                ShowJoystickTipIcon(false);
            }
        }
    }

    /// <summary>
    /// Turns a BlurEffect on the main camera on or off when one is attached; without one, nothing
    /// changes.
    /// </summary>
    void SetMainCameraBlur(bool value)
    {
        BlurEffect blur = Camera.main.GetComponent<BlurEffect>();
        if (blur)
        {
            blur.enabled = value;
        }
    }

    /// <summary>
    /// Stretches the background to the screen size, one pixel taller than the screen height, and
    /// stretches both bottom panel sprites to screen width at their native image height. Start is
    /// called on each sprite before PixelSize is set.
    /// </summary>
    void InitTitle()
    {
        PackedSprite title = BG.GetComponent<PackedSprite>();
        title.Start();
        title.PixelSize = new Vector2(Screen.width, Screen.height + 1);
        TitelText.GetComponent<SpriteText>().Text = DataTables.GetTextDataByID(90, LanguageType);
        PackedSprite bottomPanelEdge = BottonBG.GetComponent<PackedSprite>();
        PackedSprite bottomPanelBg = BottonBGMask.GetComponent<PackedSprite>();
        bottomPanelEdge.Start();
        bottomPanelBg.Start();
        bottomPanelEdge.PixelSize = new Vector2(Screen.width, bottomPanelEdge.ImageSize.y);
        bottomPanelBg.PixelSize = new Vector2(Screen.width, bottomPanelBg.ImageSize.y);
    }
    void UpdateTitleText()
    {
        TitelText.GetComponent<SpriteText>().Text = DataTables.GetTextDataByID(90, LanguageType);
    }
    /// <summary>
    /// Binds the scene's profile panel for the given character to its field and fills its texts.
    /// With the joystick on, it also adds the panel to characterBG with the method name to invoke
    /// on press. Any type other than Explode is treated as the gunner panel.
    /// </summary>
    void InitUnlockProfile(Global.CharIndex type)
    {
        if (type == Global.CharIndex.Explode)
        {
            GameObject ProfileUnlockExploadObj = m_ProfileUnlockExploadPerfab;
            m_ProfileUnlockExploadPerfab.SetActiveRecursively(true);
            m_ProfileUnlockExpload = ProfileUnlockExploadObj;
            UpdateUnlockProfileText(m_ProfileUnlockExpload, type);
            if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
            {
                JoystickCtrl.Active.AddToButtonGroup(m_ProfileUnlockExpload, "SelectExplode", null, JoystickCtrl.Active.characterBG);
            }
        }
        else
        {
            GameObject ProfileUnlockGunObj = m_ProfileUnlockGunPerfab;
            m_ProfileUnlockGuner = ProfileUnlockGunObj;
            UpdateUnlockProfileText(m_ProfileUnlockGuner, type);
            if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
            {
                JoystickCtrl.Active.AddToButtonGroup(m_ProfileUnlockGuner, "SelectGun", null, JoystickCtrl.Active.characterBG);
            }
        }
    }
    /// <summary>
    /// Sets up the locked panel shown in place of the second character's profile. Its joystick
    /// entry calls BuyExploader, and PurchaseExploder later renames that entry to SelectExplode.
    /// </summary>
    void InitProfileLocked()
    {
        GameObject ProfileLockedObj = m_ProfileLockedPerfab;
        m_Profilelocked = ProfileLockedObj;
        UpdateLockProfileText();
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.AddToButtonGroup(m_Profilelocked, "BuyExploader", null, JoystickCtrl.Active.characterBG);
        }
    }
    /// <summary>
    /// Refreshes the locked panel texts. The price turns red when the player's Silicon is below 50,
    /// white otherwise. Does nothing once the panel has been destroyed by a purchase or by
    /// InitCharacter.
    /// </summary>
    void UpdateLockProfileText()
    {
        if (m_Profilelocked)
        {
            SpriteText lockedText = m_Profilelocked.transform.FindChild("LockedText").GetComponent<SpriteText>();
            SpriteText unlockText = m_Profilelocked.transform.FindChild("UnlockText").GetComponent<SpriteText>();
            SpriteText waveText = m_Profilelocked.transform.FindChild("WaveText").GetComponent<SpriteText>();
            SpriteText buyNumText = m_Profilelocked.transform.FindChild("BuyNumberText").GetComponent<SpriteText>();
            SpriteText buyText = m_Profilelocked.transform.FindChild("BuyText").GetComponent<SpriteText>();
            lockedText.Text = DataTables.GetTextDataByID(15, LanguageType);
            unlockText.Text = DataTables.GetTextDataByID(43, LanguageType);
            waveText.Text = DataTables.GetTextDataByID(98, LanguageType);
            buyNumText.Text = m_BuyExploadPrice.ToString();
            if (DataCache.CurrentPlayerInfo.Silicon >= m_BuyExploadPrice)
            {
                buyNumText.Color = UIShop.MenuColorWhite;
            }
            else
            {
                buyNumText.Color = UIShop.MenuColorRed;
            }
            buyText.Text = DataTables.GetTextDataByID(244, LanguageType);
        }
    }
    /// <summary>
    /// Finds the level character whose Actor type matches, then fills the name, level, wave and
    /// play-time labels from the current player info. A null panel returns at once.
    /// </summary>
    void UpdateUnlockProfileText(GameObject ui, Global.CharIndex type)
    {
        if (ui == null)return;
        Actor actor = null;
        foreach (var obj in LevelInfo.Active.m_currentCharObjects.ToArray())
        {
            actor = obj.GetComponent<Actor>();
            if (actor.m_characterType == type)
            {
                break;
            }
        }
        if (actor)
        {
            SpriteText nameText = ui.transform.FindChild("NameText").GetComponent<SpriteText>();
            SpriteText levelText = ui.transform.FindChild("LevelText").GetComponent<SpriteText>();
            SpriteText timeText = ui.transform.FindChild("TimeText").GetComponent<SpriteText>();
            SpriteText waveText = ui.transform.FindChild("WaveText").GetComponent<SpriteText>();
            SpriteText timeNumText = ui.transform.FindChild("TimeNumberText").GetComponent<SpriteText>();
            if (type == Global.CharIndex.Explode)
            {
                nameText.Text = DataTables.GetTextDataByID(91, LanguageType);
            }
            else
            {
                nameText.Text = DataTables.GetTextDataByID(92, LanguageType);
            }

            levelText.Text = DataTables.GetTextDataByID(93, LanguageType) + DataCache.CurrentPlayerInfo.GetCharacterLevel((int)type).ToString();
            // Play time is in seconds and is split without zero padding. For 3725, hour is 1, min
            // is (3725 - 3600) / 60 = 2 and sec is 3725 % 60 = 5, shown as 1:2:5.
            float playTime = DataCache.CurrentPlayerInfo.GetPlayTime((int)type);
            int hour = (int)(playTime / 3600);
            int min = (int)((playTime - hour * 3600) / 60);
            int sec = (int)(playTime % 60);
            timeText.Text = DataTables.GetTextDataByID(99, LanguageType);
            // For Arabic the order is reversed, so the same value reads 5:2:1.
            if (LanguageType == TextDataEnum.ARABIC)
            {
                timeNumText.Text = sec + ":" + min + ":" + hour;
            }
            else
            {
                timeNumText.Text = hour + ":" + min + ":" + sec;
            }
            waveText.Text = DataTables.GetTextDataByID(42, LanguageType) + DataCache.CurrentPlayerInfo.GetWaveLevel((int)type).ToString();
        }
    }
    void UpdateSelectButtonText()
    {
    }
    /// <summary>
    /// Hides every optional button in the list and shows only Option, About, Achievement and Video,
    /// laid out in a row centred on the screen. It also refreshes the achievement badge. On its
    /// first run with the joystick on, it registers the visible buttons with the joystick.
    /// </summary>
    void UpdateButtonList()
    {
        EZScreenPlacement about = m_buttonList.transform.FindChild("About").GetComponent<EZScreenPlacement>();
        EZScreenPlacement achievement = m_buttonList.transform.FindChild("Achievement").GetComponent<EZScreenPlacement>();
        EZScreenPlacement leaderBoard = m_buttonList.transform.FindChild("LeaderBoard").GetComponent<EZScreenPlacement>();
        EZScreenPlacement option = m_buttonList.transform.FindChild("Option").GetComponent<EZScreenPlacement>();
        EZScreenPlacement wiGames = m_buttonList.transform.FindChild("WiGames").GetComponent<EZScreenPlacement>();
        EZScreenPlacement wiHome = m_buttonList.transform.FindChild("WiHome").GetComponent<EZScreenPlacement>();
        EZScreenPlacement moreGames = m_buttonList.transform.FindChild("MoreGames").GetComponent<EZScreenPlacement>();
        EZScreenPlacement facebook = m_buttonList.transform.FindChild("Facebook").GetComponent<EZScreenPlacement>();

		EZScreenPlacement jpFacebook = m_buttonList.transform.FindChild("JpFacebook").GetComponent<EZScreenPlacement>();
		EZScreenPlacement jpAfreecaTv = m_buttonList.transform.FindChild("JpAfreecaTv").GetComponent<EZScreenPlacement>();
		jpFacebook.gameObject.SetActiveRecursively(false);
		jpAfreecaTv.gameObject.SetActiveRecursively(false);

        EZScreenPlacement mfiDiscover = m_buttonList.transform.FindChild("MfiDiscover").GetComponent<EZScreenPlacement>();
		mfiDiscover.gameObject.SetActiveRecursively(false);

		EZScreenPlacement video = m_buttonList.transform.FindChild("Video").GetComponent<EZScreenPlacement>();
		video.gameObject.SetActiveRecursively(false);

        // The W-plus children are looked up and tolerated as missing. The buttons above are
        // assumed to exist, since GetComponent is called on them directly.
        Transform wPlus = m_buttonList.transform.FindChild("WPlus");
        EZScreenPlacement wPlusScript = null;
        if (wPlus) { wPlusScript = wPlus.GetComponent<EZScreenPlacement>(); }
        Transform wPlusInvite = m_buttonList.transform.FindChild("WPlusInvite");
        EZScreenPlacement wPlusInviteScript = null;
        if (wPlusInvite) { wPlusInviteScript = wPlusInvite.GetComponent<EZScreenPlacement>(); }
        Transform wPlusLeaderboard = m_buttonList.transform.FindChild("WPlusLeaderboard");
        EZScreenPlacement wPlusLeaderboardScript = null;
        if (wPlusLeaderboard) { wPlusLeaderboardScript = wPlusLeaderboard.GetComponent<EZScreenPlacement>(); }
        Transform wPlusInviteCode = m_buttonList.transform.FindChild("WPlusInviteCode");
        EZScreenPlacement wPlusInviteCodeScript = null;
        if (wPlusInviteCode)
        {
            wPlusInviteCodeScript = wPlusInviteCode.GetComponent<EZScreenPlacement>();
            wPlusInviteCodeScript.gameObject.SetActiveRecursively(false);
        }

        // Spacing between the button centres in the row, in screen units.
        int offSet = 125;
        moreGames.gameObject.SetActiveRecursively(false);
        leaderBoard.gameObject.SetActiveRecursively(false);

        if (wPlusScript) { wPlusScript.gameObject.SetActiveRecursively(false); }
        if (wPlusInviteScript) { wPlusInviteScript.gameObject.SetActiveRecursively(false); }
        if (wPlusLeaderboardScript) { wPlusLeaderboardScript.gameObject.SetActiveRecursively(false); }
        if (wPlusInviteCodeScript) { wPlusInviteCodeScript.gameObject.SetActiveRecursively(false); }
		if(wiGames){wiGames.gameObject.SetActiveRecursively(false);}
		if(wiHome){wiHome.gameObject.SetActiveRecursively(false);}

        if (m_badgeWPlusObject)
        {
            m_badgeWPlusObject.SetActiveRecursively(false);
        }

        ShowRewardBadge();


		facebook.gameObject.SetActiveRecursively(false);

		video.gameObject.SetActiveRecursively(true);

        // With offSet 125, integer arithmetic places the buttons at x = -187, -62, 62 and 187,
        // symmetric around the centre.
        option.PositionOnScreen(-offSet * 3 / 2, 0);
        about.PositionOnScreen(-offSet / 2, 0);
        achievement.PositionOnScreen(offSet / 2, 0);
		video.PositionOnScreen(offSet*3/2, 0);

        // Guarded by m_firstUpdateButtonList so later calls from ChangeLanguageUpdate add no
        // duplicate entries. Only buttons active in the hierarchy are added.
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn && m_firstUpdateButtonList)
        {
            m_firstUpdateButtonList = false;
            if (option.gameObject && (option.gameObject.activeInHierarchy))
            {
                JoystickCtrl.Active.AddToButtonGroup(option.gameObject, "ShowOperation", null, JoystickCtrl.Active.characterBG);
            }
            if (about.gameObject && (about.gameObject.activeInHierarchy))
            {
                JoystickCtrl.Active.AddToButtonGroup(about.gameObject, "ShowAbout", null, JoystickCtrl.Active.characterBG);
            }
            if (achievement.gameObject && (achievement.gameObject.activeInHierarchy))
            {
                JoystickCtrl.Active.AddToButtonGroup(achievement.gameObject, "ShowAchievements", null, JoystickCtrl.Active.characterBG);
            }
            if (video.gameObject && video.gameObject.activeInHierarchy)
            {
                JoystickCtrl.Active.AddToButtonGroup(video.gameObject, "PlayVideo", null, JoystickCtrl.Active.characterBG);
            }
        }
    }
    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
        // Until InitCharacter succeeds, each frame only retries it. On the frame it succeeds, the
        // joystick cursor starts on the gunner profile, or on nothing if SelectGun is not
        // registered.
        if (!m_isInitCharacter)
        {
            InitCharacter();

            if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
            {
                // SetButtonSequence runs after the InitUnlockProfile, InitProfileLocked and
                // UpdateButtonList registrations, so the sequence covers all of them.
                JoystickCtrl.Active.SetButtonSequence(JoystickCtrl.Active.characterBG);
                int pos = JoystickCtrl.Active.GetPosition("SelectGun", null, JoystickCtrl.Active.characterBG);
                if (pos > -1)
                {
                    JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.characterBG[pos];
                }
                else
                {
                    JoystickCtrl.Active.curButton = null;
                }
                JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.CharacterGroup;
                JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.CharacterScene;
                JoystickCtrl.Active.ShowArrow();
            }
        }
        else
        {
            if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
            {
                // These two checks catch a controller connected or removed since the last frame,
                // and switch the B-key tip icons and the cursor arrow to match.
                if (JoystickCtrl.Active.HasJoystick == false && JoystickCtrl.Active.ExistJoystick() == true)
                {
                    JoystickCtrl.Active.HasJoystick = true;
                    ShowJoystickTipIcon(true);
                    JoystickCtrl.Active.ShowArrow();
                }
                if (JoystickCtrl.Active.HasJoystick == true && JoystickCtrl.Active.ExistJoystick() == false)
                {
                    JoystickCtrl.Active.HasJoystick = false;
                    ShowJoystickTipIcon(false);
                    JoystickCtrl.Active.HideArrow();
                }

                JoystickCtrl.Active.UpdateControlDirection();
                JoystickCtrl.Active.UpdateControlAB();

                JoystickCtrl.Active.UpdateControlJoystickPluginTest();
            }
            // Escape goes through the same handler that closes submenus, passing false.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // esc key
                HandleEscapeButton(false);
            }

            UpdateCharacter();
            CheckMousePointer();

            if (!m_showInterstitial)
            {
                m_showInterstitial = true;
            }
        }
    }
    /// <summary>
    /// Waits until LevelInfo reports the characters are created. It then turns and places each
    /// character model in front of the camera and sets up its profile panel. m_isInitCharacter
    /// becomes true as soon as one object has both CharacterAi and Actor.
    /// </summary>
    void InitCharacter()
    {
        if (LevelInfo.Active && LevelInfo.m_createDone)
        {
            foreach (var obj in LevelInfo.Active.m_currentCharObjects.ToArray())
            {
                CharacterAi ai = obj.GetComponent<CharacterAi>();
                Actor actor = obj.GetComponent<Actor>();
                if (ai && actor)
                {
                    switch (actor.m_characterType)
                    {
                        case Global.CharIndex.Gunner:
                            obj.transform.eulerAngles = new Vector3(0f, 180 + 34f, 0f);
                            // A screen point converted to a world point. The z of 3.6 is the depth
                            // used for the conversion, but the object keeps its own z. With a
                            // width of 1280, x is 1280 / 20 * 9 = 576 in integer math, and y is
                            // 210 - 140 = 70.
                            Vector3 screenPos = new Vector3(Screen.width/20*9, 210f - 140, 3.6f);
                            Vector3 worldPos = Camera.mainCamera.ScreenToWorldPoint(screenPos);
                            worldPos.z = obj.transform.position.z;
                            obj.transform.position = worldPos;
                            InitUnlockProfile(Global.CharIndex.Gunner);
                            break;
                        case Global.CharIndex.Explode:
                            // If the character is unlocked, the unlocked panel is set up and the
                            // locked panel object is destroyed. If it is locked, the unlocked
                            // panel is switched off and the locked panel with its buy entry is
                            // used instead.
                            if (DataCache.CurrentPlayerInfo.IsCanSelectExpload() == true)
                            {
                                InitUnlockProfile(Global.CharIndex.Explode);
                                Destroy(m_ProfileLockedPerfab);
                            }
                            else
                            {
                                m_ProfileUnlockExploadPerfab.SetActiveRecursively(false);
                                HideExplod(obj);
                                InitProfileLocked();
                            }
                            obj.transform.eulerAngles = new Vector3(0f, 164f, 0f);
                            // At a width of 1280 this gives x = 768 and y = 70, and the model is
                            // placed 1 unit further along z than its current position.
                            Vector3 screenPosTwo = new Vector3(Screen.width / 20 * 12, 70f, 3.6f);
                            Vector3 worldPosTwo = Camera.mainCamera.ScreenToWorldPoint(screenPosTwo);
                            worldPosTwo.z = obj.transform.position.z + 1f;
                            obj.transform.position = worldPosTwo;
                            break;
                    }
                    m_isInitCharacter = true;
                }
            }
            // Runs only after a successful pass: the intro overlay starts fading and the camera is
            // put at a fixed pose for this screen.
            if (m_isInitCharacter)
            {
                PlayBeginBGAnimation();
                Camera.mainCamera.transform.position = new Vector3(0, 1.205548f, 2.08461f);
                Camera.mainCamera.transform.eulerAngles = new Vector3(6.53f, 0f, 0f);
            }
        }
    }
    /// <summary>
    /// Fades the intro overlay from alpha 1 to 0, linearly over 2 seconds, and DistroyBeginBg runs
    /// when the fade ends. InitOption runs whether or not the overlay exists.
    /// </summary>
    void PlayBeginBGAnimation()
    {
        if (m_BeginBg)
        {
            SimpleSprite mat = m_BeginBg.GetComponent<SimpleSprite>();
            if (mat)
            {
                Color startColor = mat.Color;
                Color endColor = mat.Color;
                startColor.a = 1;
                endColor.a = 0;
                FadeSprite.Do(mat, EZAnimation.ANIM_MODE.FromTo, startColor, endColor, EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear), 2f, 0, null, DistroyBeginBg);
            }
        }
        InitOption();
    }
    /// <summary>
    /// Fade completion callback: destroys the overlay, then reports all achievements and
    /// leaderboards.
    /// </summary>
    void DistroyBeginBg(EZAnimation anim)
    {
        Destroy(m_BeginBg);        
        SendGameCenter();      
    }
    void HideExplod(GameObject go)
    {
    }
    void ShowExplod(GameObject go)
    {
    }
    /// <summary>
    /// Runs a per-character animation loop each frame. State 0 plays the idle animation, makes four
    /// more calls with true as the third argument (the last one for Release2), then moves to 1.
    /// State 1 becomes 2 once Release2 is reported playing, and state 2 returns to 0 once it stops,
    /// which starts the cycle again.
    /// </summary>
    void UpdateCharacter()
    {
        foreach (var obj in LevelInfo.Active.m_currentCharObjects.ToArray())
        {
            Actor actor = obj.GetComponent<Actor>();
            if (actor)
            {

                if (m_playAnimationStats[(int)actor.m_characterType] == 0)
                {
                    AnimationManager.PlayAnimation(obj.transform, Global.Animation_Idle);
                    AnimationManager.PlayAnimation(obj.transform, Global.Animation_Idle, true);
                    AnimationManager.PlayAnimation(obj.transform, Global.Animation_Idle, true);
                    AnimationManager.PlayAnimation(obj.transform, Global.Animation_Idle, true);
                    AnimationManager.PlayAnimation(obj.transform, Global.Animation_Release2, true);
                    m_playAnimationStats[(int)actor.m_characterType] = 1;
                }
                if ((m_playAnimationStats[(int)actor.m_characterType] == 1) && AnimationManager.IsPlaying(obj.transform, Global.Animation_Release2))
                {
                    m_playAnimationStats[(int)actor.m_characterType] = 2;
                }
                if ((m_playAnimationStats[(int)actor.m_characterType] == 2) && (!AnimationManager.IsPlaying(obj.transform, Global.Animation_Release2)))
                {
                    m_playAnimationStats[(int)actor.m_characterType] = 0;
                }
            }
        }
    }
    /// <summary>
    /// Records the choice, then clears both joystick groups and the cursor before the scene
    /// changes. On the very first game it clears that flag, equips skills and loads the first-wave
    /// scene; otherwise it loads the shop scene.
    /// </summary>
    public void SelectGun()
    {
        SelectCharacterType = Global.CharIndex.Gunner;

        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.characterBG);
            JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);

            JoystickCtrl.Active.curButton = null;
            JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.None;
            JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.None;
            JoystickCtrl.Active.HideArrow();
        }

        // SelectCharacterType is already set at this point, which AddSkill relies on to pick the
        // right skill list.
        if (DataCache.CurrentPlayerInfo.IsFirstToGame())
        {
            DataCache.CurrentPlayerInfo.SetFirstToGame(false);
            AddSkill();

            Global.LoadScene(Global.FisrtWaveSceneName);
        }
        else
        {
            Global.LoadScene(Global.ShopSceneName);
        }
    }
    /// <summary>
    /// Same flow as SelectGun, for the second character.
    /// </summary>
    public void SelectExplode()
    {
        SelectCharacterType = Global.CharIndex.Explode;

        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.characterBG);
            JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);

            JoystickCtrl.Active.curButton = null;
            JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.None;
            JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.None;
            JoystickCtrl.Active.HideArrow();
        }

        if (DataCache.CurrentPlayerInfo.IsFirstToGame())
        {
            DataCache.CurrentPlayerInfo.SetFirstToGame(false);
            AddSkill();
            Global.LoadScene(Global.FisrtWaveSceneName);
        }
        else
        {
            Global.LoadScene(Global.ShopSceneName);
        }
    }
    public void SendGameCenter()
    {
        AchievementManager.ReportAllAchievements();
        LeaderboardManager.ReportAllLeaderboards();
    }
    /// <summary>
    /// Equips every skill in the selected character's list whose prefab has a Skill component with
    /// m_unlockLevel at or below the character's wave level. For wave level 3 and skills unlocking
    /// at 1 and 5, only the first is equipped. Skills without a prefab or Skill component are
    /// skipped, and nothing happens without current player info.
    /// </summary>
    public void AddSkill()
    {
        if (DataCache.CurrentPlayerInfo != null)
        {
            int level = DataCache.CurrentPlayerInfo.GetWaveLevel((int)SelectCharacterType);
            List<string> skills = DataCache.m_stringSkill[(int)SelectCharacterType];
            for (int i = 0; i < skills.Count; ++i)
            {
                GameObject obj = Actor.GetSkillPerfabObject(skills[i]);
                if (obj)
                {
                    Skill component = obj.GetComponent<Skill>();
                    if ((component != null) && (component.m_unlockLevel <= level))
                    {
                        DataCache.CurrentPlayerInfo.AddEquippedSkill(SelectCharacterType, skills[i]);
                    }
                }
            }
        }
    }
    public void ShowLeadborad()
    {
    }
    public void ShowAchievements()
    {
        ShowRewardMenu();
    }
    public void GoToGameCenter()
    {
    }
    /// <summary>
    /// Opens the option panel. It hides the main UI, refreshes the labels, plays the bring-in
    /// transition and sets OPTION_MENU. With the joystick on, it registers the music button and
    /// each present language button in menuBG, remembers where to return, and puts the cursor on
    /// menuBG's first entry.
    /// </summary>
    public void ShowOperation()
    {
        HideGameUI();
        if (m_OperationSubmenu)
        {
            m_OperationSubmenu.SetActiveRecursively(true);
            UpdateOperationSubMenu();
            m_OperationSubmenu.GetComponent<UIPanel>().StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
            m_subMenuStatus = SubMenuStatus.OPTION_MENU;

            if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
            {
                GameObject buttonObj;

                // Music
                buttonObj = m_OperationSubmenu.transform.FindChild("MusicButton").gameObject;
                if (buttonObj && buttonObj.activeInHierarchy)
                {
                    JoystickCtrl.Active.AddToButtonGroup(buttonObj, "ChangeMusic", null, JoystickCtrl.Active.menuBG);
                }

                // Language
                Transform buttonTransform;
                // Only language buttons present under the group are registered. The method names
                // must match the public ChangeLanguage handlers below, since the joystick invokes
                // them by name.
                if ((buttonTransform= m_OperationSubmenu.transform.FindChild("LanuageButtonGroup/" + m_strCh)) != null)
                {
                    JoystickCtrl.Active.AddToButtonGroup(buttonTransform.gameObject, "ChangeLanguageCh", null, JoystickCtrl.Active.menuBG);
                }
                if ((buttonTransform = m_OperationSubmenu.transform.FindChild("LanuageButtonGroup/" + m_strEn)) != null)
                {
                    JoystickCtrl.Active.AddToButtonGroup(buttonTransform.gameObject, "ChangeLanguageEn", null, JoystickCtrl.Active.menuBG);
                }
                if ((buttonTransform = m_OperationSubmenu.transform.FindChild("LanuageButtonGroup/" + m_strJp)) != null)
                {
                    JoystickCtrl.Active.AddToButtonGroup(buttonTransform.gameObject, "ChangeLanguageJp", null, JoystickCtrl.Active.menuBG);
                }
                if ((buttonTransform = m_OperationSubmenu.transform.FindChild("LanuageButtonGroup/" + m_strAr)) != null)
                {
                    JoystickCtrl.Active.AddToButtonGroup(buttonTransform.gameObject, "ChangeLanguageAr", null, JoystickCtrl.Active.menuBG);
                }
                if ((buttonTransform = m_OperationSubmenu.transform.FindChild("LanuageButtonGroup/" + m_strTu)) != null)
                {
                    JoystickCtrl.Active.AddToButtonGroup(buttonTransform.gameObject, "ChangeLanguageTk", null, JoystickCtrl.Active.menuBG);
                }
                if ((buttonTransform = m_OperationSubmenu.transform.FindChild("LanuageButtonGroup/" + m_strKr)) != null)
                {
                    JoystickCtrl.Active.AddToButtonGroup(buttonTransform.gameObject, "ChangeLanguageKo", null, JoystickCtrl.Active.menuBG);
                }
                if ((buttonTransform = m_OperationSubmenu.transform.FindChild("LanuageButtonGroup/" + m_strCht)) != null)
                {
                    JoystickCtrl.Active.AddToButtonGroup(buttonTransform.gameObject, "ChangeLanguageCht", null, JoystickCtrl.Active.menuBG);
                }

                JoystickCtrl.Active.SetButtonSequence(JoystickCtrl.Active.menuBG);

                // before define pos
                int pos = JoystickCtrl.Active.GetPosition("ShowOperation", null, JoystickCtrl.Active.characterBG);
                if (pos > -1)
                {
                    JoystickCtrl.Active.prevButton = (ButtonParams)JoystickCtrl.Active.characterBG[pos];                    
                }
                else if (JoystickCtrl.Active.characterBG.Count > 0)
                {
                    JoystickCtrl.Active.prevButton = (ButtonParams)JoystickCtrl.Active.characterBG[0];
                }
                JoystickCtrl.Active.prevButtonGroup = JoystickCtrl.Active.curButtonGroup;
                JoystickCtrl.Active.prevWindowState = JoystickCtrl.Active.curWindowState;

                // after define pos
                if (JoystickCtrl.Active.menuBG.Count > 0)
                {
                    JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.menuBG[0];
                }
                else
                {
                    JoystickCtrl.Active.curButton = null;
                }

                JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.MenuGroup;
                JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.OptionOpen;

                JoystickCtrl.Active.ShowArrow();
            }
        }
        if (m_SubmenuBG) { m_SubmenuBG.SetActiveRecursively(true); }
    }
    /// <summary>
    /// Hides the profile panels, the button list and the buy button, and stops taps from selecting
    /// a character until ShowGameUI or a closer enables selection again.
    /// </summary>
    public void HideGameUI()
    {
        if (m_ProfileUnlockGuner) { m_ProfileUnlockGuner.SetActiveRecursively(false); }
        if (m_ProfileUnlockExpload) { m_ProfileUnlockExpload.SetActiveRecursively(false); }
        if (m_Profilelocked) { m_Profilelocked.SetActiveRecursively(false); }
        if (m_buttonList) { m_buttonList.SetActiveRecursively(false); }
        if (m_buyExploadButton) { m_buyExploadButton.SetActiveRecursively(false); }
        m_CanSelectCharacter = false;
    }
    
    public void UpdateFacebookLabel()
    {
        return;
    }

    /// <summary>
    /// Restores the main screen after a submenu: profile panels, the four row buttons, the badge,
    /// the buy button while still needed, the characters, and the title and bottom group. It sets
    /// the status to NONE. With the joystick on, it empties menuBG and restores the saved cursor,
    /// group and window state.
    /// </summary>
    public void ShowGameUI()
    {
        if (m_ProfileUnlockGuner) { m_ProfileUnlockGuner.SetActiveRecursively(true); }
        if (m_ProfileUnlockExpload) { m_ProfileUnlockExpload.SetActiveRecursively(true); }
        if (m_Profilelocked) { m_Profilelocked.SetActiveRecursively(true); }
        if (m_buttonList)
        {
            m_buttonList.SetActiveRecursively(true);

            Transform jpFacebook = m_buttonList.transform.FindChild("JpFacebook");
            jpFacebook.gameObject.SetActiveRecursively(false);
            Transform jpAfreecaTv = m_buttonList.transform.FindChild("JpAfreecaTv");
            jpAfreecaTv.gameObject.SetActiveRecursively(false);

            Transform mfiDiscover = m_buttonList.transform.FindChild("MfiDiscover");
            mfiDiscover.gameObject.SetActiveRecursively(false);

			Transform videoButton = m_buttonList.transform.FindChild("Video");
            videoButton.gameObject.SetActiveRecursively(false);

            Transform facebook = m_buttonList.transform.FindChild("Facebook");
            UpdateFacebookLabel();

            Transform wPlus = m_buttonList.transform.FindChild("WPlus");
            EZScreenPlacement wPlusScript = null;
            if (wPlus) { wPlusScript = wPlus.GetComponent<EZScreenPlacement>(); }
            Transform wPlusInvite = m_buttonList.transform.FindChild("WPlusInvite");
            EZScreenPlacement wPlusInviteScript = null;
            if (wPlusInvite) { wPlusInviteScript = wPlusInvite.GetComponent<EZScreenPlacement>(); }
            Transform wPlusLeaderboard = m_buttonList.transform.FindChild("WPlusLeaderboard");
            EZScreenPlacement wPlusLeaderboardScript = null;
            if (wPlusLeaderboard) { wPlusLeaderboardScript = wPlusLeaderboard.GetComponent<EZScreenPlacement>(); }
            Transform wPlusInviteCode = m_buttonList.transform.FindChild("WPlusInviteCode");
            EZScreenPlacement wPlusInviteCodeScript = null;
            if (wPlusInviteCode) { wPlusInviteCodeScript = wPlusInviteCode.GetComponent<EZScreenPlacement>(); }

            // The whole list was activated recursively above. This switches every child off again
            // and re-enables only the list root, so just the four buttons below become visible.
            m_buttonList.SetActiveRecursively(false);
            m_buttonList.SetActive(true);
            EZScreenPlacement about = m_buttonList.transform.FindChild("About").GetComponent<EZScreenPlacement>();
            EZScreenPlacement option = m_buttonList.transform.FindChild("Option").GetComponent<EZScreenPlacement>();
			EZScreenPlacement video = m_buttonList.transform.FindChild("Video").GetComponent<EZScreenPlacement>();
            EZScreenPlacement achievement = m_buttonList.transform.FindChild("Achievement").GetComponent<EZScreenPlacement>();

            about.gameObject.SetActiveRecursively(true);
            option.gameObject.SetActiveRecursively(true);
            video.gameObject.SetActiveRecursively(true);
            achievement.gameObject.SetActiveRecursively(true);

            ShowRewardBadge();

            facebook.gameObject.SetActiveRecursively(false);
        }
        // The buy button returns only while the second character is still locked.
        if (!DataCache.CurrentPlayerInfo.IsCanSelectExpload() && m_buyExploadButton) { m_buyExploadButton.SetActiveRecursively(true); }

        m_CanSelectCharacter = true;
        ShowAllCharacter();
        ShowBgOther();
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
    /// <summary>
    /// Closes the option panel and its dim background before restoring the main screen.
    /// </summary>
    public void HideOperation()
    {
        if (m_OperationSubmenu) { m_OperationSubmenu.SetActiveRecursively(false); }
        if (m_SubmenuBG) { m_SubmenuBG.SetActiveRecursively(false); }
        ShowGameUI();
    }
    /// <summary>
    /// Fills the option labels once and hides the panel. Called from PlayBeginBGAnimation after the
    /// characters have been placed.
    /// </summary>
    public void InitOption()
    {
        UpdateOperationSubMenu();
        m_OperationSubmenu.SetActiveRecursively(false);
    }
    /// <summary>
    /// Sets the music toggle on and widens the submenu mask sprites to the screen width plus 10,
    /// then hides the background. The toggle's real state is applied later by
    /// UpdateOperationSubMenu from AudioListener.volume.
    /// </summary>
    public void InitMusic()
    {
        UIRadioBtn musicButton = m_OperationSubmenu.transform.FindChild("MusicButton").GetComponent<UIRadioBtn>();
        musicButton.Value = true;
        PackedSprite maskDown = m_SubmenuBG.transform.FindChild("MaskDown").GetComponent<PackedSprite>();
        PackedSprite maskUp = m_SubmenuBG.transform.FindChild("MaskUp").GetComponent<PackedSprite>();
        maskDown.Start(); maskUp.Start();
        maskDown.PixelSize = new Vector2(Screen.width + 10, maskDown.ImageSize.y);
        maskUp.PixelSize = new Vector2(Screen.width + 10, maskUp.ImageSize.y);
        m_SubmenuBG.SetActiveRecursively(false);
    }
    /// <summary>
    /// Every ChangeLanguage handler follows this pattern. If the stored language differs, it sets
    /// LanguageType, stores it and refreshes all texts. In every case, with the joystick on, it
    /// keeps the cursor on the pressed button, found in menuBG by the handler's own method name.
    /// </summary>
    public void ChangeLanguageEn()
    {
        int nowLanguage = DataCache.CurrentPlayerInfo.GetLanguage();
        if (nowLanguage != (int)TextDataEnum.ENGLISH)
        {
            LanguageType = TextDataEnum.ENGLISH;
            DataCache.CurrentPlayerInfo.SetLanguage((int)LanguageType);
            ChangeLanguageUpdate();
        }

        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            int pos = JoystickCtrl.Active.GetPosition("ChangeLanguageEn", null, JoystickCtrl.Active.menuBG);
            if (pos > -1)
            {
                JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.menuBG[pos];
            }
            else
            {
                JoystickCtrl.Active.curButton = null;
            }
            JoystickCtrl.Active.ShowArrow();
        }
    }
    /// <summary>
    /// Simplified Chinese; its button is the child named by m_strCh, which UpdateOperationSubMenu
    /// checks when TextDataEnum.CHINESE is current.
    /// </summary>
    public void ChangeLanguageCh()
    {
        int nowLanguage = DataCache.CurrentPlayerInfo.GetLanguage();
        if (nowLanguage != (int)TextDataEnum.CHINESE)
        {
            LanguageType = TextDataEnum.CHINESE;
            DataCache.CurrentPlayerInfo.SetLanguage((int)LanguageType);
            ChangeLanguageUpdate();
        }

        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            int pos = JoystickCtrl.Active.GetPosition("ChangeLanguageCh", null, JoystickCtrl.Active.menuBG);
            if (pos > -1)
            {
                JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.menuBG[pos];
            }
            else
            {
                JoystickCtrl.Active.curButton = null;
            }
            JoystickCtrl.Active.ShowArrow();
        }
    }
    /// <summary>
    /// Korean; its button is the child named by m_strKr and is shown only when
    /// Global.m_HaveLanguageKo is set.
    /// </summary>
    public void ChangeLanguageKo()
    {
        int nowLanguage = DataCache.CurrentPlayerInfo.GetLanguage();
        if (nowLanguage != (int)TextDataEnum.KOREAN)
        {
            LanguageType = TextDataEnum.KOREAN;
            DataCache.CurrentPlayerInfo.SetLanguage((int)LanguageType);
            ChangeLanguageUpdate();
        }

        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            int pos = JoystickCtrl.Active.GetPosition("ChangeLanguageKo", null, JoystickCtrl.Active.menuBG);
            if (pos > -1)
            {
                JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.menuBG[pos];
            }
            else
            {
                JoystickCtrl.Active.curButton = null;
            }
            JoystickCtrl.Active.ShowArrow();
        }
    }
    /// <summary>
    /// Turkish; its button is the child named by m_strTu and is shown only when
    /// Global.m_HaveLanguageTu is set.
    /// </summary>
    public void ChangeLanguageTk()
    {
        int nowLanguage = DataCache.CurrentPlayerInfo.GetLanguage();
        if (nowLanguage != (int)TextDataEnum.TURKEY)
        {
            LanguageType = TextDataEnum.TURKEY;
            DataCache.CurrentPlayerInfo.SetLanguage((int)LanguageType);
            ChangeLanguageUpdate();
        }

        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            int pos = JoystickCtrl.Active.GetPosition("ChangeLanguageTk", null, JoystickCtrl.Active.menuBG);
            if (pos > -1)
            {
                JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.menuBG[pos];
            }
            else
            {
                JoystickCtrl.Active.curButton = null;
            }
            JoystickCtrl.Active.ShowArrow();
        }
    }
    /// <summary>
    /// Arabic. Choosing it also reverses the play-time order in UpdateUnlockProfileText.
    /// </summary>
    public void ChangeLanguageAr()
    {
        int nowLanguage = DataCache.CurrentPlayerInfo.GetLanguage();
        if (nowLanguage != (int)TextDataEnum.ARABIC)
        {
            LanguageType = TextDataEnum.ARABIC;
            DataCache.CurrentPlayerInfo.SetLanguage((int)LanguageType);
            ChangeLanguageUpdate();
        }

        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            int pos = JoystickCtrl.Active.GetPosition("ChangeLanguageAr", null, JoystickCtrl.Active.menuBG);
            if (pos > -1)
            {
                JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.menuBG[pos];
            }
            else
            {
                JoystickCtrl.Active.curButton = null;
            }
            JoystickCtrl.Active.ShowArrow();
        }

    }
    /// <summary>
    /// Traditional Chinese; its button is the child named by m_strCht and is shown only when
    /// Global.m_HaveLanguageCht is set.
    /// </summary>
    public void ChangeLanguageCht()
    {
        int nowLanguage = DataCache.CurrentPlayerInfo.GetLanguage();
        if (nowLanguage != (int)TextDataEnum.CHINESETRA)
        {
            LanguageType = TextDataEnum.CHINESETRA;
            DataCache.CurrentPlayerInfo.SetLanguage((int)LanguageType);
            ChangeLanguageUpdate();
        }

        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            int pos = JoystickCtrl.Active.GetPosition("ChangeLanguageCht", null, JoystickCtrl.Active.menuBG);
            if (pos > -1)
            {
                JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.menuBG[pos];
            }
            else
            {
                JoystickCtrl.Active.curButton = null;
            }
            JoystickCtrl.Active.ShowArrow();
        }

    }
    /// <summary>
    /// Japanese; its button is the child named by m_strJp and is shown only when
    /// Global.m_HaveLanguageJp is set.
    /// </summary>
    public void ChangeLanguageJp()
    {
        int nowLanguage = DataCache.CurrentPlayerInfo.GetLanguage();
        if (nowLanguage != (int)TextDataEnum.JAPANESE)
        {
            LanguageType = TextDataEnum.JAPANESE;
            DataCache.CurrentPlayerInfo.SetLanguage((int)LanguageType);
            ChangeLanguageUpdate();
        }

        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            int pos = JoystickCtrl.Active.GetPosition("ChangeLanguageJp", null, JoystickCtrl.Active.menuBG);
            if (pos > -1)
            {
                JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.menuBG[pos];
            }
            else
            {
                JoystickCtrl.Active.curButton = null;
            }
            JoystickCtrl.Active.ShowArrow();
        }

    }
    /// <summary>
    /// Re-renders every language-dependent text on this screen with the new LanguageType.
    /// UpdateButtonList runs again, but its joystick registration is skipped after the first time.
    /// InitBuyExpoladerButton also re-checks the wave-level unlock.
    /// </summary>
    void ChangeLanguageUpdate()
    {
        UpdateUnlockProfileText(m_ProfileUnlockGuner, Global.CharIndex.Gunner);
        UpdateUnlockProfileText(m_ProfileUnlockExpload, Global.CharIndex.Explode);
        UpdateLockProfileText();
        UpdateTitleText();
        UpdateSelectButtonText();
        UpdateButtonList();
        UpdateOperationSubMenu();
        UpdateAboutText();
        InitBuyExpoladerButton();
    }
    /// <summary>
    /// Sets the music label and toggle from AudioListener.volume. It then counts the enabled
    /// languages, lays out their buttons in a centred row, hides the buttons for disabled
    /// languages, and shows the check mark only on the current language's button.
    /// </summary>
    public void UpdateOperationSubMenu()
    {
        SpriteText languageText = m_OperationSubmenu.transform.FindChild("LanguageText").GetComponent<SpriteText>();
        SpriteText musicText = m_OperationSubmenu.transform.FindChild("MusicText").GetComponent<SpriteText>();
        UIRadioBtn musicButton = m_OperationSubmenu.transform.FindChild("MusicButton").GetComponent<UIRadioBtn>();
        UIScrollList languageList = m_OperationSubmenu.transform.FindChild("LanguageButtonList").GetComponent<UIScrollList>();
        Transform buttonGroup = m_OperationSubmenu.transform.FindChild("LanuageButtonGroup");
        PackedSprite lanuageBgDown = m_OperationSubmenu.transform.FindChild("LanguageBG/LanguageLightUp").GetComponent<PackedSprite>();
        PackedSprite lanuageBgUp = m_OperationSubmenu.transform.FindChild("LanguageBG/LanguageLightBottom").GetComponent<PackedSprite>();

        // A volume of 0 counts as off; ChangeMusic only ever sets 0 or 1.
        if (AudioListener.volume == 0)
        {
            musicText.Text = DataTables.GetTextDataByID(101, LanguageType);
            musicButton.Value = false;
        }
        else
        {
            musicText.Text = DataTables.GetTextDataByID(100, LanguageType);
            musicButton.Value = true;
        }
        languageText.Text = DataTables.GetTextDataByID(102, LanguageType);
        // Defaults to the English button name for any language value the switch does not list.
        string str = m_strEn;
        switch (LanguageType)
        {
            case TextDataEnum.ENGLISH: str = m_strEn; break;
            case TextDataEnum.CHINESE: str = m_strCh; break;
            case TextDataEnum.KOREAN: str = m_strKr; break;
            case TextDataEnum.TURKEY: str = m_strTu; break;
            case TextDataEnum.ARABIC: str = m_strAr; break;
            case TextDataEnum.CHINESETRA: str = m_strCht; break;
            case TextDataEnum.JAPANESE: str = m_strJp; break;
        }
        // maxNumber counts the enabled languages and is used to centre the row. index counts the
        // enabled buttons seen so far in child order.
        int maxNumber = 0;
        int index = 0;
        if (Global.m_HaveLanguageEn) maxNumber++;
        if (Global.m_HaveLanguageKo) maxNumber++;
        if (Global.m_HaveLanguageCh) maxNumber++;
        if (Global.m_HaveLanguageTu) maxNumber++;
        if (Global.m_HaveLanguageAr) maxNumber++;
        if (Global.m_HaveLanguageCht) maxNumber++;
        if (Global.m_HaveLanguageJp) maxNumber++;
        // Children are visited in hierarchy order, and that order decides each button's place from
        // left to right.
        for (int i = 0, max = buttonGroup.transform.GetChildCount(); i < max; ++i)
        {
            Transform button = buttonGroup.transform.GetChild(i);
            if (button)
            {
                if ((button.name == m_strEn && Global.m_HaveLanguageEn)
                    || (button.name == m_strCh && Global.m_HaveLanguageCh)
                    || (button.name == m_strKr && Global.m_HaveLanguageKo)
                    || (button.name == m_strTu && Global.m_HaveLanguageTu)
                    || (button.name == m_strAr && Global.m_HaveLanguageAr)
                    || (button.name == m_strCht && Global.m_HaveLanguageCht)
                    || (button.name == m_strJp && Global.m_HaveLanguageJp))
                {
                    SetLanuageButtonPos(maxNumber, index, button.gameObject);
                    index++;
                }
                else
                {
                    // Buttons for disabled languages are switched off and skip the check-box step.
                    button.gameObject.SetActiveRecursively(false);
                    continue;
                }
                // The check mark is visible only on the button whose name matches the current
                // language.
                PackedSprite checkBox = button.FindChild("SelectActive").GetComponent<PackedSprite>();
                if (checkBox)
                {
                    string name = button.name;
                    if (name == str)
                    {
                        checkBox.SetHideForScroll(false);
                    }
                    else
                    {
                        checkBox.SetHideForScroll(true);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Centres MaxNum buttons around x = 0, spaced 80 units apart when more than five are shown and
    /// 100 otherwise. With 7 languages, index 0 goes to (0 - 3) * 80 = -240 and index 6 to 240.
    /// With 4, index 0 goes to -150 and index 3 to 150. Only x changes.
    /// </summary>
    void SetLanuageButtonPos(int MaxNum, int index, GameObject button)
    {
        if (button)
        {
            EZScreenPlacement buttonPos = button.GetComponent<EZScreenPlacement>();
            if (buttonPos)
            {
                Vector3 pos = buttonPos.screenPos;
                if (MaxNum > 5)
                {
                    pos.x = (index - (MaxNum - 1) / 2.0f) * 80;
                }
                else
                {
                    pos.x = (index - (MaxNum - 1) / 2.0f) * 100;
                }
                buttonPos.PositionOnScreen(pos);
            }
        }
    }
    /// <summary>
    /// Toggles the global listener volume between 0 and 1, redraws the option labels to match, and
    /// keeps the joystick cursor on the music button.
    /// </summary>
    public void ChangeMusic()
    {
        if (AudioListener.volume == 0)
        {
            AudioListener.volume = 1;
        }
        else
        {
            AudioListener.volume = 0;
        }
        UpdateOperationSubMenu();
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            int pos = JoystickCtrl.Active.GetPosition("ChangeMusic", null, JoystickCtrl.Active.menuBG);
            if (pos > -1)
            {
                JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.menuBG[pos];
            }
            else
            {
                JoystickCtrl.Active.curButton = null;
            }
            JoystickCtrl.Active.ShowArrow();
        }
    }
    /// <summary>
    /// Builds the about panel once. It caches the return button and both placements, sets the
    /// scroll start and end positions, and fills the texts. It then puts the whole submenu into the
    /// scroll list as its single item and hides both the submenu and the return button.
    /// </summary>
    public void InitAbout()
    {
        m_AboutReturn = m_AboutSubmenu.transform.FindChild("ReturnButton").gameObject;
        // Unparenting takes the return button out of the submenu's hierarchy before the submenu
        // becomes a scroll-list item. The button then no longer moves or deactivates with the
        // submenu, so ShowAbout and HideAbout toggle it separately.
        m_AboutReturn.transform.parent = null;
        m_ThankPlaySp = m_AboutSubmenu.transform.FindChild("SpecialThanks").GetComponent<EZScreenPlacement>();
        m_AboutManger = m_AboutSubmenu.transform.GetComponent<EZScreenPlacement>();
        m_AboutStarPos = new Vector3(0, -500, 50);
        // x and z come from the special-thanks placement, truncated to whole numbers; only y is
        // compared later.
        m_AboutEndPos = new Vector3((int)m_ThankPlaySp.screenPos.x, -75, (int)m_ThankPlaySp.screenPos.z);
        UpdateAboutText();
        m_AboutScollList.SetActiveRecursively(true);
        EZScreenPlacement uiposition = m_AboutScollList.GetComponent<EZScreenPlacement>();
        UIScrollList scroll = m_AboutScollList.GetComponent<UIScrollList>();
        scroll.AddItem(m_AboutSubmenu);
        scroll.ScrollToItem(0);
        scroll.PositionItems();
        m_AboutSubmenu.SetActiveRecursively(false);
        m_AboutReturn.SetActiveRecursively(false);
    }
    /// <summary>
    /// Unlocks the second character for free once GetWaveLevel(1) reaches
    /// Global.EXPLODE_UNLOCK_LEVEL. While it is still locked, the buy button shows its label and
    /// the price: white if GetRealSilicon covers 50, red otherwise. Once unlocked, the button is
    /// hidden.
    /// </summary>
    public void InitBuyExpoladerButton()
    {
        if (m_buyExploadButton)
        {
            int waveLevel = DataCache.CurrentPlayerInfo.GetWaveLevel(1);
            if (waveLevel >= Global.EXPLODE_UNLOCK_LEVEL && !DataCache.CurrentPlayerInfo.IsCanSelectExpload())
            {
                DataCache.CurrentPlayerInfo.SetCanSelectExpload(true);
            }

            if (!DataCache.CurrentPlayerInfo.IsCanSelectExpload())
            {
                SpriteText buyText = m_buyExploadButton.transform.FindChild("BuyText").GetComponent<SpriteText>();
                SpriteText numText = m_buyExploadButton.transform.FindChild("MoneyNumText").GetComponent<SpriteText>();
                buyText.Text = DataTables.GetTextDataByID(11, LanguageType);
                numText.Text = m_BuyExploadPrice.ToString();
                if (DataCache.CurrentPlayerInfo.GetRealSilicon() >= m_BuyExploadPrice)
                {
                    numText.SetColor(Color.white);
                }
                else
                {
                    numText.SetColor(Color.red);
                }
            }
            else
            {
                m_buyExploadButton.SetActiveRecursively(false);
            }
        }
    }
    /// <summary>
    /// Fills every about, credits and special-thanks label from the text table in the current
    /// language. It also sizes the hidden tap area to the full screen width and a tenth of the
    /// screen height.
    /// </summary>
    public void UpdateAboutText()
    {
        SpriteText aboutTitle = m_AboutSubmenu.transform.FindChild("AboutManger/AboutTitle").GetComponent<SpriteText>();
        SpriteText aboutText = m_AboutSubmenu.transform.FindChild("AboutManger/AboutText").GetComponent<SpriteText>();
        EZScreenPlacement aboutManger = m_AboutSubmenu.transform.FindChild("AboutManger").GetComponent<EZScreenPlacement>();
        EZScreenPlacement credits = m_AboutSubmenu.transform.FindChild("Credits").GetComponent<EZScreenPlacement>();
        EZScreenPlacement specialThanks = m_AboutSubmenu.transform.FindChild("SpecialThanks").GetComponent<EZScreenPlacement>();
        EZScreenPlacement thankPlayer = m_AboutSubmenu.transform.FindChild("ThankPlayer").GetComponent<EZScreenPlacement>();
        aboutText.Text = DataTables.GetTextDataByID(103, LanguageType).Replace("SUPPORT@STUDIO.EXAMPLE","PUBLISHING@PUBLISHER.EXAMPLE");
        aboutTitle.Text = DataTables.GetTextDataByID(512, LanguageType);
        SpriteText creditsTitle = m_AboutSubmenu.transform.FindChild("Credits/CreditsTitle").GetComponent<SpriteText>();
        SpriteText artWork = m_AboutSubmenu.transform.FindChild("Credits/ArtWork").GetComponent<SpriteText>();
        SpriteText artWorkName = m_AboutSubmenu.transform.FindChild("Credits/ArtWorkName").GetComponent<SpriteText>();
        SpriteText artWorkName2 = m_AboutSubmenu.transform.FindChild("Credits/ArtWorkName2").GetComponent<SpriteText>();
        SpriteText artWorkName3 = m_AboutSubmenu.transform.FindChild("Credits/ArtWorkName3").GetComponent<SpriteText>();
        SpriteText gameDesigner = m_AboutSubmenu.transform.FindChild("Credits/GameDesigner").GetComponent<SpriteText>();
        SpriteText gameDesignerName = m_AboutSubmenu.transform.FindChild("Credits/GameDesignerName").GetComponent<SpriteText>();
		SpriteText gameDesignerName2 = m_AboutSubmenu.transform.FindChild("Credits/GameDesignerName2").GetComponent<SpriteText>();
        SpriteText program = m_AboutSubmenu.transform.FindChild("Credits/Program").GetComponent<SpriteText>();
        SpriteText programName1 = m_AboutSubmenu.transform.FindChild("Credits/ProgramName1").GetComponent<SpriteText>();
        SpriteText programName2 = m_AboutSubmenu.transform.FindChild("Credits/ProgramName2").GetComponent<SpriteText>();
		SpriteText programName3 = m_AboutSubmenu.transform.FindChild("Credits/ProgramName3").GetComponent<SpriteText>();
		SpriteText programName4 = m_AboutSubmenu.transform.FindChild("Credits/ProgramName4").GetComponent<SpriteText>();
        SpriteText sound = m_AboutSubmenu.transform.FindChild("Credits/Sound").GetComponent<SpriteText>();
        SpriteText soundName = m_AboutSubmenu.transform.FindChild("Credits/SoundName").GetComponent<SpriteText>();
        SpriteText specialThanksName1 = m_AboutSubmenu.transform.FindChild("SpecialThanks/Name1").GetComponent<SpriteText>();
        SpriteText specialThanksName2 = m_AboutSubmenu.transform.FindChild("SpecialThanks/Name2").GetComponent<SpriteText>();
		SpriteText specialThanksName3 = m_AboutSubmenu.transform.FindChild("SpecialThanks/Name3").GetComponent<SpriteText>();
		SpriteText userThanksTitle = m_AboutSubmenu.transform.FindChild("ThankPlayer").GetComponent<SpriteText>();
		SpriteText specialThanksTitle = m_AboutSubmenu.transform.FindChild("SpecialThanks/SpecialThanksTitle").GetComponent<SpriteText>();
		specialThanksTitle.Text = DataTables.GetTextDataByID(257, LanguageType);
        creditsTitle.Text = DataTables.GetTextDataByID(105, LanguageType);
        artWork.Text = DataTables.GetTextDataByID(106, LanguageType);
        artWorkName.Text = DataTables.GetTextDataByID(107, LanguageType);
        gameDesigner.Text = DataTables.GetTextDataByID(108, LanguageType);
        gameDesignerName.Text = DataTables.GetTextDataByID(109, LanguageType);
        program.Text = DataTables.GetTextDataByID(110, LanguageType);
        programName1.Text = DataTables.GetTextDataByID(111, LanguageType);
        programName2.Text = DataTables.GetTextDataByID(112, LanguageType);
        sound.Text = DataTables.GetTextDataByID(113, LanguageType);
        soundName.Text = DataTables.GetTextDataByID(114, LanguageType);
        specialThanksName1.Text = DataTables.GetTextDataByID(259, LanguageType);
        specialThanksName2.Text = DataTables.GetTextDataByID(258, LanguageType);
        specialThanksName3.Text = DataTables.GetTextDataByID(260, LanguageType);
	   artWorkName2.Text = DataTables.GetTextDataByID(484, LanguageType);
	   programName3.Text = DataTables.GetTextDataByID(483, LanguageType);
		gameDesignerName2.Text = DataTables.GetTextDataByID(556, LanguageType);
		programName4.Text = DataTables.GetTextDataByID(557, LanguageType);
		artWorkName3.Text = DataTables.GetTextDataByID(558, LanguageType);
		// The thank-you line is padded with two newlines before it and three lines after it.
		userThanksTitle.Text = "\n\n" + DataTables.GetTextDataByID(511, LanguageType) + "\n \n \n";

        BoxCollider hiddenButton = m_AboutSubmenu.transform.FindChild("HiddenButton").GetComponent<BoxCollider>();
        if(hiddenButton)
        {
            hiddenButton.size = new Vector3(Screen.width, Screen.height / 10, hiddenButton.size.z);
        }
    }
    /// <summary>
    /// Acts only once LevelInfo has finished creating the characters; the list is copied by ToArray
    /// before the loop.
    /// </summary>
    public void HideAllCharacter()
    {
        if (LevelInfo.Active && LevelInfo.m_createDone)
        {
            foreach (var obj in LevelInfo.Active.m_currentCharObjects.ToArray())
            {
                obj.SetActiveRecursively(false);
            }
        }
    }
    /// <summary>
    /// Reactivates the models and resets every animation state to 0, so UpdateCharacter restarts
    /// each cycle from idle.
    /// </summary>
    public void ShowAllCharacter()
    {
        if (LevelInfo.Active && LevelInfo.m_createDone)
        {
            foreach (var obj in LevelInfo.Active.m_currentCharObjects.ToArray())
            {
                obj.SetActiveRecursively(true);
            }
        }
        for (int i = 0; i < m_playAnimationStats.Length; ++i)
        {
            m_playAnimationStats[i] = 0;
        }
    }
    /// <summary>
    /// Used by the full-screen menus to hide the bottom group and the title; ShowRewardMenu
    /// re-enables the bottom group right afterwards.
    /// </summary>
    public void HideBgOther()
    {
        m_BottonGroup.SetActiveRecursively(false);
        TitelText.SetActiveRecursively(false);
    }
    public void ShowBgOther()
    {
        m_BottonGroup.SetActiveRecursively(true);
        TitelText.SetActiveRecursively(true);
    }
    /// <summary>
    /// Opens the about panel. It refreshes the texts, scrolls to the top, hides the main UI,
    /// characters and title, starts the auto scroll, and hides the translation credit lines. With
    /// the joystick on, it saves the About entry as the return target and hides the cursor.
    /// </summary>
    public void ShowAbout()
    {
        UIScrollList uiScrollList = m_AboutScollList.GetComponent<UIScrollList>();
        UpdateAboutText();
        uiScrollList.ScrollToItem(0);
        HideGameUI();
        m_AboutStop = false;
        m_AboutIsShow = true;
        m_AboutSubmenu.SetActiveRecursively(true);
        m_AboutReturn.SetActiveRecursively(true);
        m_AboutScollList.gameObject.SetActiveRecursively(true);
        m_CanSelectCharacter = false;
        HideAllCharacter();
        HideBgOther();
		SpriteText translationTitle = m_AboutSubmenu.transform.FindChild("Credits/Translation").GetComponent<SpriteText>();
        SpriteText translationName = m_AboutSubmenu.transform.FindChild("Credits/TranslationName").GetComponent<SpriteText>();
		translationTitle.gameObject.active = false;
		translationName.gameObject.active = false;


        // Set before the joystick block, so escape closes this panel whether or not a controller
        // is on.
        m_subMenuStatus = SubMenuStatus.ABOUT_MENU;
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            int pos = JoystickCtrl.Active.GetPosition("ShowAbout", null, JoystickCtrl.Active.characterBG);
            if (pos > -1)
            {
                JoystickCtrl.Active.prevButton = (ButtonParams)JoystickCtrl.Active.characterBG[pos];
            }
            else
            {
                JoystickCtrl.Active.prevButton = (ButtonParams)JoystickCtrl.Active.characterBG[0];
            }
            JoystickCtrl.Active.prevButtonGroup = JoystickCtrl.Active.curButtonGroup;
            JoystickCtrl.Active.prevWindowState = JoystickCtrl.Active.curWindowState;

            JoystickCtrl.Active.curButton = null;
            JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.MenuGroup;
            JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.AboutOpen;

            JoystickCtrl.Active.HideArrow();
        }
    }
    /// <summary>
    /// Variant of ShowAbout that puts other text entries in the title and body and hides the
    /// credits, special thanks and thank-you line. It leaves m_subMenuStatus and the joystick state
    /// as they were.
    /// </summary>
    public void ShowCMGCAbout()
    {
        UIScrollList uiScrollList = m_AboutScollList.GetComponent<UIScrollList>();
        SpriteText aboutTitle = m_AboutSubmenu.transform.FindChild("AboutManger/AboutTitle").GetComponent<SpriteText>();
        SpriteText aboutText = m_AboutSubmenu.transform.FindChild("AboutManger/AboutText").GetComponent<SpriteText>();
        EZScreenPlacement aboutManger = m_AboutSubmenu.transform.FindChild("AboutManger").GetComponent<EZScreenPlacement>();
        EZScreenPlacement credits = m_AboutSubmenu.transform.FindChild("Credits").GetComponent<EZScreenPlacement>();
        EZScreenPlacement specialThanks = m_AboutSubmenu.transform.FindChild("SpecialThanks").GetComponent<EZScreenPlacement>();
        EZScreenPlacement thankPlayer = m_AboutSubmenu.transform.FindChild("ThankPlayer").GetComponent<EZScreenPlacement>();
        aboutTitle.Text = DataTables.GetTextDataByID(504, LanguageType);
        aboutText.Text = DataTables.GetTextDataByID(502, LanguageType);
        uiScrollList.ScrollToItem(0);
        HideGameUI();
        m_AboutStop = false;
        m_AboutIsShow = true;
        m_AboutSubmenu.SetActiveRecursively(true);
        m_AboutReturn.SetActiveRecursively(true);
        m_AboutScollList.gameObject.SetActiveRecursively(true);
        credits.gameObject.SetActiveRecursively(false);
        specialThanks.gameObject.SetActiveRecursively(false);
        thankPlayer.gameObject.SetActiveRecursively(false);
        m_CanSelectCharacter = false;
        HideAllCharacter();
        HideBgOther();
		SpriteText translationTitle = m_AboutSubmenu.transform.FindChild("Credits/Translation").GetComponent<SpriteText>();
        SpriteText translationName = m_AboutSubmenu.transform.FindChild("Credits/TranslationName").GetComponent<SpriteText>();
		translationTitle.gameObject.active = false;
		translationName.gameObject.active = false;
    }
    /// <summary>
    /// Same steps as ShowCMGCAbout, with a different pair of text entries for the title and body.
    /// </summary>
    public void ShowCMGCHelp()
    {
        UIScrollList uiScrollList = m_AboutScollList.GetComponent<UIScrollList>();
        SpriteText aboutTitle = m_AboutSubmenu.transform.FindChild("AboutManger/AboutTitle").GetComponent<SpriteText>();
        SpriteText aboutText = m_AboutSubmenu.transform.FindChild("AboutManger/AboutText").GetComponent<SpriteText>();
        EZScreenPlacement aboutManger = m_AboutSubmenu.transform.FindChild("AboutManger").GetComponent<EZScreenPlacement>();
        EZScreenPlacement credits = m_AboutSubmenu.transform.FindChild("Credits").GetComponent<EZScreenPlacement>();
        EZScreenPlacement specialThanks = m_AboutSubmenu.transform.FindChild("SpecialThanks").GetComponent<EZScreenPlacement>();
        EZScreenPlacement thankPlayer = m_AboutSubmenu.transform.FindChild("ThankPlayer").GetComponent<EZScreenPlacement>();
        aboutTitle.Text = DataTables.GetTextDataByID(505, LanguageType);
        aboutText.Text = DataTables.GetTextDataByID(503, LanguageType);
        uiScrollList.ScrollToItem(0);
        HideGameUI();
        m_AboutStop = false;
        m_AboutIsShow = true;
        m_AboutSubmenu.SetActiveRecursively(true);
        m_AboutReturn.SetActiveRecursively(true);
        m_AboutScollList.gameObject.SetActiveRecursively(true);
        credits.gameObject.SetActiveRecursively(false);
        specialThanks.gameObject.SetActiveRecursively(false);
        thankPlayer.gameObject.SetActiveRecursively(false);
        m_CanSelectCharacter = false;
        HideAllCharacter();
        HideBgOther();
		SpriteText translationTitle = m_AboutSubmenu.transform.FindChild("Credits/Translation").GetComponent<SpriteText>();
        SpriteText translationName = m_AboutSubmenu.transform.FindChild("Credits/TranslationName").GetComponent<SpriteText>();
		translationTitle.gameObject.active = false;
		translationName.gameObject.active = false;
    }
    /// <summary>
    /// Stops the auto scroll, hides the panel and its detached return button, and restores the main
    /// screen; ShowGameUI sets the status back to NONE.
    /// </summary>
    public void HideAbout()
    {
        m_AboutStop = true;
        m_AboutIsShow = false;
        m_AboutSubmenu.SetActiveRecursively(false);
        m_AboutReturn.SetActiveRecursively(false);
        m_CanSelectCharacter = true;
        ShowGameUI();
    }
    /// <summary>
    /// While the auto scroll runs, each call moves the about panel up by 2 screen units. It stops
    /// once the special-thanks transform's world y passes the end y of -75. Any press while the
    /// panel is shown also stops the scroll and records the press point.
    /// </summary>
    public void UpdateAboutPos()
    {
        if (!m_AboutStop)
        {
            Vector3 pos = m_AboutManger.screenPos;
            pos.y += 2f;

            m_AboutManger.PositionOnScreen(pos);
            pos = m_ThankPlaySp.transform.position;
            if (pos.y > m_AboutEndPos.y)
            {
                m_AboutStop = true;
            }
        }
        if (m_AboutIsShow && GameInput.OnPressed(0))
        {
            m_AboutStop = true;
            m_PressMousPoint = GameInput.GetMousePoint(0);
        }
    }
    /// <summary>
    /// Keeps the more-games object hidden from the start.
    /// </summary>
    public void InitMoreGames()
    {
        m_moreGames.SetActiveRecursively(false);
        return;
    }
    /// <summary>
    /// Reads the notification count from the WPlusBadge component and shows the badge with that
    /// number only when it is above zero. The badge is hidden first, so a missing component leaves
    /// it hidden. Expects a WPlus child with a Notification child.
    /// </summary>
    public void UpdateBadgeWPlus()
    {
        Transform wPlus = m_buttonList.transform.FindChild("WPlus");
        m_badgeWPlusObject = wPlus.FindChild("Notification").gameObject;
        SpriteText badgeWPlusNumber = m_badgeWPlusObject.transform.FindChild("Text").GetComponent<SpriteText>();
        m_badgeWPlusScript = m_badgeWPlusObject.GetComponent<WPlusBadge>();
        int wPlusNotifications = 0;
        m_badgeWPlusObject.SetActiveRecursively(false);
        if (m_badgeWPlusScript)
        {
            wPlusNotifications = m_badgeWPlusScript.GetNumber();
        }
        if (wPlusNotifications > 0)
        {
            badgeWPlusNumber.Text = wPlusNotifications.ToString();
            m_badgeWPlusObject.SetActiveRecursively(true);
        }
        else
        {
            m_badgeWPlusObject.SetActiveRecursively(false);
        }
    }
    public void ShowMoreGames()
    {
    }

    public void OpenWiHome()
    {
    }
	public void OpenWiGames()
    {
    }

    /// <summary>
    /// Entry point from the locked panel, the buy button and right-side taps. Opens the confirm
    /// dialog if real Silicon covers 50, otherwise the not-enough dialog.
    /// </summary>
    public void BuyExploader()
    {
        if (DataCache.CurrentPlayerInfo.GetRealSilicon() >= m_BuyExploadPrice)
        {
             ShowExploaderPurchaseConfirm();           
        }
        else
        {
            ShowNotEnough();            
        }
    }

    /// <summary>
    /// Confirm-button handler. If SubSilicon succeeds, it unlocks the character, swaps the locked
    /// panel for the unlocked profile, calls ShowExplod on the model, destroys the buy button and
    /// logs the spend. The dialog is closed whether or not the subtraction succeeded.
    /// </summary>
    public void PurchaseExploder()
    {
        if (DataCache.CurrentPlayerInfo.SubSilicon(m_BuyExploadPrice))
        {
            DataCache.CurrentPlayerInfo.SetCanSelectExpload(true);
            Destroy(m_Profilelocked);
            InitUnlockProfile(Global.CharIndex.Explode);

            for (int i = 0; i < LevelInfo.Active.m_currentCharObjects.Count; ++i)
            {
                Actor actor = LevelInfo.Active.m_currentCharObjects[i].GetComponent<Actor>();
                if (actor)
                {
                    if (actor.m_characterType == Global.CharIndex.Explode)
                    {
                        ShowExplod(LevelInfo.Active.m_currentCharObjects[i]);
                    }
                }
            }
            Destroy(m_buyExploadButton);

            FlurryManager.LogEventWithPara("SpendGems", m_BuyExploadPrice + "", "UnlockExploder");

            // Renaming the method in place keeps the entry's position in the sequence. Setting
            // prevButton makes HideExploaderPurchaseConfirm below return the cursor to it.
            if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
            {
                foreach (ButtonParams param in JoystickCtrl.Active.characterBG)
                {
                    if (param.method.Equals("BuyExploader"))
                    {
                        param.method = "SelectExplode";
                        JoystickCtrl.Active.prevButton = param;
                        break;
                    }
                }
            }
        }
        HideExploaderPurchaseConfirm();
        // Runs after the hide, which cleared the special check layer, so the layer set here is the
        // one left in place.
        UIManager.instance.SetSpecialCheckLayer(Global.UIFG_Layer);
    }
    /// <summary>
    /// Shows the not-enough dialog with the price in place of the first '#' in its text; a text of
    /// 'A#B' becomes 'A50B'. The Yes button is wired to HideNotEnough, taps on the main screen are
    /// blocked, and the status becomes NOT_ENOUGH.
    /// </summary>
    public void ShowNotEnough()
    {
        UIPanel panel = m_purchaseNotEnough.GetComponent<UIPanel>();
        SpriteText text = m_purchaseNotEnough.transform.FindChild("BG/Text").GetComponent<SpriteText>();
        string content = DataTables.GetTextDataByID(380, LanguageType);
        int index = content.IndexOf("#");
        if (index > -1)
        {
            content = content.Substring(0, index) + m_BuyExploadPrice + content.Substring(index + 1);
        }
        text.Text = content;
        UIButton no = m_purchaseNotEnough.transform.FindChild("Yes").GetComponent<UIButton>();
        no.methodToInvoke = "HideNotEnough";
        panel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
        UIManager.instance.SetSpecialCheckLayer(Global.UIFG_Layer);
        m_isInPurchaseConfirm = true;

        // Set SubMenu Status
        m_subMenuStatus = SubMenuStatus.NOT_ENOUGH;

        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.HideArrow();
            // Joystick registration waits 0.1 s. At that point the Yes button is added only if it
            // is active in the hierarchy.
            Invoke("InitNotEnoughButtomParams", 0.1f);
        }
    }
    /// <summary>
    /// Registers the Yes button and saves the BuyExploader entry, or characterBG's first entry, as
    /// the return target. It then puts the cursor on the dialog's first button with window state
    /// NotEnough.
    /// </summary>
    private void InitNotEnoughButtomParams()
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            // Yes
            GameObject buttonObj = m_purchaseNotEnough.transform.FindChild("Yes").gameObject;
            if (buttonObj && buttonObj.activeInHierarchy)
            {
                JoystickCtrl.Active.AddToButtonGroup(buttonObj, "HideNotEnough", null, JoystickCtrl.Active.menuBG);
            }

            // define sequence
            JoystickCtrl.Active.SetButtonSequence(JoystickCtrl.Active.menuBG);

            // First Button
            int pos = JoystickCtrl.Active.GetPosition("BuyExploader", null, JoystickCtrl.Active.characterBG);
            if (pos > -1)
            {
                JoystickCtrl.Active.prevButton = (ButtonParams)JoystickCtrl.Active.characterBG[pos];
            }
            else
            {
                JoystickCtrl.Active.prevButton = (ButtonParams)JoystickCtrl.Active.characterBG[0];
            }
            JoystickCtrl.Active.prevButtonGroup = JoystickCtrl.Active.curButtonGroup;
            JoystickCtrl.Active.prevWindowState = JoystickCtrl.Active.curWindowState;            

            // Select arrow on First Button
            if (JoystickCtrl.Active.menuBG.Count > 0)
            {
                JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.menuBG[0];
            }
            else
            {
                JoystickCtrl.Active.curButton = null;
            }

            JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.MenuGroup;
            JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.NotEnough;
            JoystickCtrl.Active.ShowArrow();
        }
    }
    /// <summary>
    /// Dismisses the dialog, clears the input layer and the purchase flag, and restores the saved
    /// joystick cursor. Does nothing if the dialog object is gone.
    /// </summary>
    public void HideNotEnough()
    {
        if (m_purchaseNotEnough)
        {
            UIPanel panel = m_purchaseNotEnough.GetComponent<UIPanel>();
            panel.StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
            UIManager.instance.UnSetSpecialCheckLayer();
            m_isInPurchaseConfirm = false;

            // Set SubMenu Status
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
    /// Opens the confirm dialog. With enough real Silicon, the text shows the price and Yes calls
    /// PurchaseExploder. Otherwise a different text is shown and Yes calls BuyExploaderProcess. In
    /// both cases input is held on the foreground layer, main-screen taps are blocked and the
    /// status becomes EXPLODER_UNLOCK.
    /// </summary>
    public void ShowExploaderPurchaseConfirm()
    {
        if (m_purchaseConfirmGameSubmenu)
        {
            if (DataCache.CurrentPlayerInfo.GetRealSilicon() >= m_BuyExploadPrice)
            {
                UIPanel panel = m_purchaseConfirmGameSubmenu.GetComponent<UIPanel>();
                SpriteText text = m_purchaseConfirmGameSubmenu.transform.FindChild("BG/Text").GetComponent<SpriteText>();
                
                string content = DataTables.GetTextDataByID(390, LanguageType);
                int index = content.IndexOf("#");
                if (index > -1)
                {
                    content = content.Substring(0, index) + m_BuyExploadPrice + content.Substring(index + 1);
                }

                text.Text = content;
                UIButton buyButton = m_purchaseConfirmGameSubmenu.transform.FindChild("Yes").GetComponent<UIButton>();
                buyButton.methodToInvoke = "PurchaseExploder";
                panel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
                UIManager.instance.SetSpecialCheckLayer(Global.UIFG_Layer);
                m_isInPurchaseConfirm = true;
            }
            else
            {
                UIPanel panel = m_purchaseConfirmGameSubmenu.GetComponent<UIPanel>();
                SpriteText text = m_purchaseConfirmGameSubmenu.transform.FindChild("BG/Text").GetComponent<SpriteText>();
                text.Text = DataTables.GetTextDataByID(382, LanguageType);
                UIButton buyButton = m_purchaseConfirmGameSubmenu.transform.FindChild("Yes").GetComponent<UIButton>();
                buyButton.methodToInvoke = "BuyExploaderProcess";
                panel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
                UIManager.instance.SetSpecialCheckLayer(Global.UIFG_Layer);
                m_isInPurchaseConfirm = true;
            }

            // Set SubMenu Status
            m_subMenuStatus = SubMenuStatus.EXPLODER_UNLOCK;

            if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
            {
                JoystickCtrl.Active.HideArrow();
                Invoke("InitBuyExploderButtomParams", 0.1f);
            }
        }        
    }
    /// <summary>
    /// Reads the Yes button's current methodToInvoke, so the joystick triggers the same action the
    /// touch button would in either dialog variant.
    /// </summary>
    private void InitBuyExploderButtomParams()
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            string action = m_purchaseConfirmGameSubmenu.transform.FindChild("Yes").GetComponent<UIButton>().methodToInvoke;

            GameObject buttonObj;
            buttonObj = m_purchaseConfirmGameSubmenu.transform.FindChild("Yes").gameObject;
            if (buttonObj && buttonObj.activeInHierarchy)
            {
                JoystickCtrl.Active.AddToButtonGroup(buttonObj, action, null, JoystickCtrl.Active.menuBG);
            }
            buttonObj = m_purchaseConfirmGameSubmenu.transform.FindChild("No").gameObject;
            if (buttonObj && buttonObj.activeInHierarchy)
            {
                JoystickCtrl.Active.AddToButtonGroup(buttonObj, "HideExploaderPurchaseConfirm", null, JoystickCtrl.Active.menuBG);
            }


            // define sequence
            JoystickCtrl.Active.SetButtonSequence(JoystickCtrl.Active.menuBG);

            // First Button
            int pos = JoystickCtrl.Active.GetPosition("BuyExploader", null, JoystickCtrl.Active.characterBG);
            if (pos > -1)
            {
                JoystickCtrl.Active.prevButton = (ButtonParams)JoystickCtrl.Active.characterBG[pos];
            }
            else
            {
                JoystickCtrl.Active.prevButton = (ButtonParams)JoystickCtrl.Active.characterBG[0];
            }
            JoystickCtrl.Active.prevButtonGroup = JoystickCtrl.Active.curButtonGroup;
            JoystickCtrl.Active.prevWindowState = JoystickCtrl.Active.curWindowState;

            // Select arrow on First Button
            if (JoystickCtrl.Active.menuBG.Count > 0)
            {
                JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.menuBG[0];
            }
            else
            {
                JoystickCtrl.Active.curButton = null;
            }

            JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.MenuGroup;
            JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.ExploderBuy;
            JoystickCtrl.Active.ShowArrow();
        }
    }
    /// <summary>
    /// Closes the confirm dialog and restores the joystick cursor. The status reset and joystick
    /// restore run even when the dialog object is missing.
    /// </summary>
    public void HideExploaderPurchaseConfirm()
    {
        if (m_purchaseConfirmGameSubmenu)
        {
            UIPanel panel = m_purchaseConfirmGameSubmenu.GetComponent<UIPanel>();
            panel.StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
            UIManager.instance.UnSetSpecialCheckLayer();            
            m_isInPurchaseConfirm = false;
        }

        // Set SubMenu Status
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
    /// <summary>
    /// With the joystick on, it returns at once. Otherwise it closes the dialog, keeps the
    /// foreground layer set, and starts a store purchase when GetIabSupported returns 1. In any
    /// other case, PurchaseConfirmFinished clears the layer and flag right away.
    /// </summary>
    public void BuyExploaderProcess()
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            return;
        }

        HideExploaderPurchaseConfirm();
        m_isInPurchaseConfirm = false;        
        UIManager.instance.SetSpecialCheckLayer(Global.UIFG_Layer);
        if (GooglePlay.Instance.GetIabSupported() == 1)
        {
            GooglePlay.Instance.BuyGoogleItem(UIShop.BankButtonType.HARD_1);
        }
        else
        {
            PurchaseConfirmFinished();
        }
    }
    public void PurchaseConfirmFinished()
    {
        UIManager.instance.UnSetSpecialCheckLayer();
        m_isInPurchaseConfirm = false;
    }
    /// <summary>
    /// On a successful result, calls BuyExploader again; it re-checks the balance and opens the
    /// confirm dialog if the balance now suffices.
    /// </summary>
    public void BuyIapItem(bool result)
    {
        if (result)
        {
            BuyExploader();
        }
    }
    /// <summary>
    /// Clears the static reference, so the next instance runs its setup in Start.
    /// </summary>
    public void OnDestroy()
    {
        Active = null;
    }

    /// <summary>
    /// Hides the quit dialog at startup; the field refers to the same object as m_quieGameSubmenu.
    /// </summary>
    void InitQuitGameSubMenu()
    {
        m_quieGameSubmenuObj = m_quieGameSubmenu;
        m_quieGameSubmenuObj.SetActiveRecursively(false);
    }
    /// <summary>
    /// Closes the quit dialog and its dim background, sets the status to NONE, and restores the
    /// joystick cursor saved by InitQuitMenuButtonParams.
    /// </summary>
    public void QuitGameCancell()
    {
        UIManager.instance.UnSetSpecialCheckLayer();
        m_quieGameSubmenuObj.SetActiveRecursively(false);

        if (m_SubmenuBG) { m_SubmenuBG.SetActiveRecursively(false); }

        // Set SubMenu Status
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
    /// <summary>
    /// Opens the quit dialog with its text and dim background and sets EXIT_MENU. Joystick setup is
    /// scheduled only when the window state is not already QuitOpen, so a repeat press neither
    /// registers the buttons twice nor overwrites the saved return target.
    /// </summary>
    public void ShowQuitGameSubmenu()
    {
        m_quieGameSubmenuObj.SetActiveRecursively(true);
        m_quieGameSubmenuObj.GetComponent<UIPanel>().StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
        UIManager.instance.SetSpecialCheckLayer(Global.UIFG_Layer);

        SpriteText text = m_quieGameSubmenuObj.transform.FindChild("BG/Text").GetComponent<SpriteText>();
        text.Text = DataTables.GetTextDataByID(286, LanguageType);

        if (m_SubmenuBG) { m_SubmenuBG.SetActiveRecursively(true); }

        // Set SubMenu Status
        m_subMenuStatus = SubMenuStatus.EXIT_MENU;

        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn && JoystickCtrl.Active.curWindowState != JoystickCtrl.WindowState.QuitOpen)
        {
            JoystickCtrl.Active.HideArrow();
            Invoke("InitQuitMenuButtonParams", 0.1f);
        }
    }
    /// <summary>
    /// Unlike the other dialogs, the return target here is simply the cursor, group and window
    /// state that are current when the dialog opens.
    /// </summary>
    private void InitQuitMenuButtonParams()
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            GameObject buttonObj;
            buttonObj = m_quieGameSubmenuObj.transform.FindChild("Yes").gameObject;
            if (buttonObj && buttonObj.activeInHierarchy)
            {
                JoystickCtrl.Active.AddToButtonGroup(buttonObj, "QuitGameYes", null, JoystickCtrl.Active.menuBG);
            }
            buttonObj = m_quieGameSubmenuObj.transform.FindChild("No").gameObject;
            if (buttonObj && buttonObj.activeInHierarchy)
            {
                JoystickCtrl.Active.AddToButtonGroup(buttonObj, "QuitGameCancell", null, JoystickCtrl.Active.menuBG);
            }

            // define sequence            
            JoystickCtrl.Active.SetButtonSequence(JoystickCtrl.Active.menuBG);

            JoystickCtrl.Active.prevButton = JoystickCtrl.Active.curButton;
            JoystickCtrl.Active.prevButtonGroup = JoystickCtrl.Active.curButtonGroup;
            JoystickCtrl.Active.prevWindowState = JoystickCtrl.Active.curWindowState;

            // Select arrow on First Button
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
    /// Invoked by name from the joystick entry registered as QuitGameYes; ends the application.
    /// </summary>
    void QuitGameYes()
    {
        Application.Quit();
    }
    
    /// <summary>
    /// Picks a character from a tap released in the middle band of the screen. The left half
    /// selects the gunner; the right half selects the second character or, while it is locked,
    /// starts the purchase. With a height of 640, the band is y between 120 and 520, exclusive, and
    /// x &lt;= Screen.width / 2 uses integer division.
    /// </summary>
    public void CheckMousePointer()
    {
        if (m_isInPurchaseConfirm)
        {
            return;
        }
        // In the editor, taps are ignored while the cheat flag is set.
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (Cheat.isCheat) return;
        }        

        int leftMenuWidth = 120;
        if (m_CanSelectCharacter && GameInput.OnReleased(0) )
        {
            if (m_quieGameSubmenuObj.active)
            {
                return;
            }       
            Vector2 mousePoint = GameInput.GetMousePoint(0);
            if (mousePoint.y > leftMenuWidth && mousePoint.y < Screen.height - leftMenuWidth)
            {
                if (mousePoint.x <= Screen.width / 2)
                {
                    SelectGun();
                }
                else
                {
                    if (!DataCache.CurrentPlayerInfo.IsCanSelectExpload())
                    {
                        BuyExploader();
                    }
                    else
                    {
                        SelectExplode();
                    }
                }
            }
        }
        
    }
    public void QuitGame()
    {
    }
    /// <summary>
    /// On pause the cached server time is replaced with "0"; on resume, GetServerTime sends a new
    /// request to refresh it.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            Global.ServerDateTime = "0";
        }
        else
        {
            StartCoroutine("GetServerTime");
        }
    }
    /// <summary>
    /// Appends a random query value so each request URL differs and a cache cannot serve an earlier
    /// reply. Only a completed response with no error and a non-empty body replaces the server
    /// time, and Time.time at that moment is stored beside it in Global.LocalTime.
    /// </summary>
    IEnumerator GetServerTime()
    {
        WWW httpRequest = new WWW(Global.ServerDateUrl + "?t=" + UnityEngine.Random.Range(0, 1234567890));
        yield return httpRequest;
        if (httpRequest.isDone && string.IsNullOrEmpty(httpRequest.error) && !string.IsNullOrEmpty(httpRequest.text))
        {
            Global.ServerDateTime = httpRequest.text;
            Global.LocalTime = Time.time;
            Debug.Log("Date:TimeStamp: " + Global.ServerDateTime + ", Parsed date: " + Global.GetRealDate() + ", bonus index: " + Global.GetDailyBonusIndex());
        }
    }


    /// <summary>
    /// On iPhone and Android players, plays the bundled intro movie fitted to the screen on black;
    /// a touch cancels it. Other platforms are skipped.
    /// </summary>
    void PlayVideo()
    {
        if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			iPhoneMovieControlMode controlMode = iPhoneMovieControlMode.CancelOnTouch;
			iPhoneUtils.PlayMovie("Intro.mp4", Color.black, controlMode, iPhoneMovieScalingMode.AspectFit);
		}
    }

    /// <summary>
    /// Shows the achievement button's badge with the number of achieved but unclaimed rewards, or
    /// hides it when the count is zero.
    /// </summary>
    void ShowRewardBadge()
    {
        if (m_achievementBadge)
        {
            int count = CountRewardNumber();
            if (count > 0)
            {
                SpriteText badgeText = m_achievementBadge.transform.FindChild("Text").GetComponent<SpriteText>();
                badgeText.Text = count.ToString();
                m_achievementBadge.SetActiveRecursively(true);
            }
            else
            {
                m_achievementBadge.SetActiveRecursively(false);
            }
        }
    }
    /// <summary>
    /// Counts the indices where the achievement is done and its reward not yet taken. Both status
    /// arrays must hold at least ACHIEVEMENT_COUNT entries.
    /// </summary>
    int CountRewardNumber()
    {
        int achievementCount = AchievementManager.ACHIEVEMENT_COUNT;
        int rewardCount = 0;
        for (int i = 0; i < achievementCount; i++)
        {
            if (DataCache.CurrentPlayerInfo.m_achievementStatus[i] == true && DataCache.CurrentPlayerInfo.m_achievementRewardStatus[i] == false)
            {
                rewardCount++;
            }
        }
        return rewardCount;
    }
    /// <summary>
    /// Caches the badge under the Achievement button; it must be set before any ShowRewardBadge
    /// call can update it.
    /// </summary>
    void InitRewardButton()
    {
        m_achievementBadge = m_buttonList.transform.FindChild("Achievement/Notification").gameObject;
    }
    void InitRewardMenu()
    {
        m_achievementSubmenu.SetActiveRecursively(false);
    }
    /// <summary>
    /// Opens the achievement list, sizes its scroll area and rebuilds the rows. With the joystick
    /// on, it saves the Achievement entry, or SelectGun, as the return target. It then registers
    /// the row buttons through ScrollAchievementPanelAuto and puts the cursor on the first one.
    /// </summary>
    void ShowRewardMenu()
    {
        m_CanSelectCharacter = false;
        HideGameUI();
        HideAllCharacter();
        HideBgOther();
        // HideBgOther just hid the bottom group; it is shown again because the achievement panel
        // is drawn over it.
        m_BottonGroup.SetActiveRecursively(true);
        if (m_achievementSubmenu)
        {
            m_achievementSubmenu.SetActiveRecursively(true);

            UIScrollList scrollList = m_achievementSubmenu.GetComponentInChildren<UIScrollList>();
            if (scrollList)
            {
                // The width is kept and the height becomes the screen height minus 150; with a
                // height of 768 the visible area is 618 units tall.
                scrollList.viewableArea = new Vector2(scrollList.viewableArea.x, Screen.height - 150);
            }

            UpdateRewardMenu();
        }
        m_subMenuStatus = SubMenuStatus.ACHIEVEMENT_MENU;

        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);
            int pos;
            pos = JoystickCtrl.Active.GetPosition("ShowAchievements", null, JoystickCtrl.Active.characterBG);
            int pos2 = JoystickCtrl.Active.GetPosition("SelectGun", null, JoystickCtrl.Active.characterBG);
            // before define pos
            if (pos > -1)
            {
                JoystickCtrl.Active.prevButton = (ButtonParams)JoystickCtrl.Active.characterBG[pos];                
            }
            else if (pos2 > -1)
            {
                JoystickCtrl.Active.prevButton = (ButtonParams)JoystickCtrl.Active.characterBG[pos2];
            }
            JoystickCtrl.Active.prevButtonGroup = JoystickCtrl.Active.curButtonGroup;
            JoystickCtrl.Active.prevWindowState = JoystickCtrl.Active.curWindowState;


            ScrollAchievementPanelAuto();
            // after define pos
            if (JoystickCtrl.Active.menuBG.Count > 0)
            {
                JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.menuBG[0];
            }
            else
            {
                JoystickCtrl.Active.curButton = null;
            }

            JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.MenuGroup;
            JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.AchievementOpen;

            JoystickCtrl.Active.ShowArrow();
        }

    }
    /// <summary>
    /// Closes the list, restores the main screen, and resets the joystick's achievement scroll
    /// index to the top.
    /// </summary>
    void HideRewardMenu()
    {
        if (m_achievementSubmenu)
        {
            m_achievementSubmenu.SetActiveRecursively(false);
        }
        ShowGameUI();
        m_CanSelectCharacter = true;

        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.AchievementScrollIndex = 0;
        }
    }
    /// <summary>
    /// Rebuilds the achievement rows from scratch. It clears the scroll list and creates one row
    /// per achievement, adding claimable rows first, then claimed and not-yet-achieved ones in
    /// index order. The footer shows the achieved count over the total, for example 7 / 20.
    /// </summary>
    void UpdateRewardMenu()
    {
        SpriteText title = m_achievementSubmenu.transform.FindChild("Title").GetComponent<SpriteText>();
        title.Text = DataTables.GetTextDataByID(433, LanguageType);
        Transform bottomPanelBg = m_achievementSubmenu.transform.FindChild("BottonBGBoard/BottomPanelBg");
        Transform bottomPanelEdge = m_achievementSubmenu.transform.FindChild("BottonBGBoard/BottomPanelEdge");
		// The x scale is the screen width over 240, so a 960-pixel-wide screen scales the bottom
		// panels by 4.
		bottomPanelBg.transform.localScale = new Vector3(Screen.width / 240.0f, bottomPanelBg.transform.localScale.y, bottomPanelBg.transform.localScale.z);
        bottomPanelEdge.transform.localScale = new Vector3(Screen.width / 240.0f, bottomPanelEdge.transform.localScale.y, bottomPanelEdge.transform.localScale.z);

        UIScrollList scrollList = m_achievementSubmenu.transform.FindChild("ScrollList").GetComponent<UIScrollList>();
        scrollList.ClearList(true);

        List<GameObject> list_1 = new List<GameObject>();
        List<GameObject> list_2 = new List<GameObject>();
        int ownNumber = 0;
        int maxNumber = AchievementManager.ACHIEVEMENT_COUNT;

        GameObject resObj = Resources.Load("UI/Global/Item_AchievementRewards") as GameObject;
        GameObject objContainer = null;

        for (int i = 0; i < maxNumber; ++i)
        {
            if (DataCache.CurrentPlayerInfo.m_achievementStatus[i])
            {
                ownNumber++;
                if (DataCache.CurrentPlayerInfo.m_achievementRewardStatus[i])
                {
                    CreateItemObject(ref objContainer, resObj, i, RewardStatus.HasGet);
                    if (objContainer)
                    {
                        list_2.Add(objContainer);
                    }
                }
                else
                {
                    CreateItemObject(ref objContainer, resObj, i, RewardStatus.NotGet);
                    if (objContainer)
                    {
                        list_1.Add(objContainer);
                    }
                }
            }
            else
            {
                CreateItemObject(ref objContainer, resObj, i, RewardStatus.NotOwn);
                if (objContainer)
                {
                    list_2.Add(objContainer);
                }
            }
        }

        // Claimable rows are added first so they appear at the top of the list.
        for (int index = 0, maxSize = list_1.Count; index < maxSize; ++index )
        {
            scrollList.AddItem(list_1[index]);
        }
        for (int index = 0, maxSize = list_2.Count; index < maxSize; ++index)
        {
            scrollList.AddItem(list_2[index]);
        }

        // Scrolls back to the first row and lays out the newly added items.
        scrollList.ScrollToItem(0);
        scrollList.PositionItems();

        SpriteText tipOne = m_achievementSubmenu.transform.FindChild("TipOne").GetComponent<SpriteText>();
        tipOne.Text = DataTables.GetTextDataByID(517, LanguageType)+":";
        SpriteText tipTwo = m_achievementSubmenu.transform.FindChild("TipTwo").GetComponent<SpriteText>();
        tipTwo.Text = ownNumber + " / " + maxNumber;
    }

    /// <summary>
    /// Claims the reward for one achievement index: adds its coins and gems, marks it claimed, then
    /// finds the row with the same ButtonParam and replaces its reward icons and button with the
    /// tip text. Values of 1000 or more are ignored. ScrollAchievementPanelAuto gives hidden
    /// buttons i + 1000, and claimed or unachieved rows carry 2000.
    /// </summary>
    public void TapRewardButton(int buttonParam)
    {
        if (buttonParam >= 1000)
        {
            return;
        }

        DataCache.CurrentPlayerInfo.AddGold(AchievementManager.AchievementRewardsCoins[buttonParam]);
        DataCache.CurrentPlayerInfo.AddSilicon(AchievementManager.AchievementRewardsGems[buttonParam]);
        DataCache.CurrentPlayerInfo.SetAchievementRewardStatus(buttonParam, true);

        UIScrollList scrollList = m_achievementSubmenu.transform.FindChild("ScrollList").GetComponent<UIScrollList>();

        for (int i = 0; i < scrollList.Count; i++)
        {
            GameObject possibleContainer = scrollList.GetItem(i).gameObject;
            
            // Only active list items with a UIListItemContainer are searched; each of their
            // children is a row prefab holding an ItemButton.
            if (possibleContainer && possibleContainer.activeInHierarchy && possibleContainer.GetComponent<UIListItemContainer>() != null)
            {                
                for (int j = 0, maxSize = possibleContainer.transform.GetChildCount(); j < maxSize; j++)
                {
                    Transform child = possibleContainer.transform.GetChild(j);
                    if (child)
                    {
                        UIButton button = child.FindChild("ItemButton").GetComponent<UIButton>();
                        if (buttonParam == button.ButtonParam)
                        {
                            SpriteText softNum = child.FindChild("SoftIcon/NumberText").GetComponent<SpriteText>();
                            SpriteText hardNum = child.FindChild("HardIcon/NumberText").GetComponent<SpriteText>();
                            PackedSprite hardIcon = child.FindChild("HardIcon").GetComponent<PackedSprite>();
                            PackedSprite softIcon = child.FindChild("SoftIcon").GetComponent<PackedSprite>();
                            SpriteText tipText = child.FindChild("TipText").GetComponent<SpriteText>();
                            
                            tipText.SetHideForScroll(false);

                            hardNum.SetHideForScroll(true);
                            hardIcon.SetHideForScroll(true);
                            softNum.SetHideForScroll(true);
                            softIcon.SetHideForScroll(true);

                            button.SetHideForScroll(true);
                        }
                    }
                }

            }
        }

        // Adding 1000 to the cursor entry's argument makes a repeated joystick press on this row
        // arrive as 1000 or more, so it is ignored. The entry's button references are cleared as
        // well.
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.curButton.args = buttonParam + 1000;
            JoystickCtrl.Active.curButton.commonButton = null;
            JoystickCtrl.Active.curButton.radioButton = null;
        }
    }
    /// <summary>
    /// Builds one scroll row: a new container with UIListItemContainer and EZScreenPlacement, edge
    /// control at y 80 and -80, and an instance of the row prefab filled with title, description
    /// and reward. Only one reward is shown: coins if the coin reward is above zero, gems
    /// otherwise. With no prefab, it logs an error and returns before assigning ItemContainer.
    /// </summary>
    void CreateItemObject(ref GameObject ItemContainer, GameObject resObj, int achievementIndex, RewardStatus status)
    {
        if(resObj==null)
        {
            Debug.LogError("GetItemObject:resObj == null");
            return;
        }
        ItemContainer = new GameObject("ItemContainer");
        ItemContainer.AddComponent("UIListItemContainer");
        ItemContainer.AddComponent("EZScreenPlacement");
        ItemContainer.GetComponent<EZScreenPlacement>().relativeTo.horizontal = EZScreenPlacement.HORIZONTAL_ALIGN.NONE;
        ItemContainer.GetComponent<EZScreenPlacement>().relativeTo.vertical = EZScreenPlacement.VERTICAL_ALIGN.NONE;
        UIListItemContainer container = ItemContainer.GetComponent<UIListItemContainer>();
        container.IsNeedControlEdge = true;
        container.ControlEdgeTopY = 80;
        container.ControlEdgeBottomY = -80;


        GameObject ItemObject = (GameObject)Instantiate(resObj);

        if (ItemObject)
        {
            AchievementManager.Achievement achievement = (AchievementManager.Achievement)achievementIndex;
            string achievementTitle = AchievementManager.GetAchievementIdString(achievement);
            string achievementDescModified = AchievementManager.GetAchievementDescription(achievement);
            int achievementRewardCoins = AchievementManager.AchievementRewardsCoins[achievementIndex];
            int achievementRewardGems = AchievementManager.AchievementRewardsGems[achievementIndex];
            
            SpriteText tagname = ItemObject.transform.FindChild("NameText").GetComponent<SpriteText>();
            tagname.Text = achievementTitle;

            SpriteText desc = ItemObject.transform.FindChild("DescText").GetComponent<SpriteText>();
            desc.Text = achievementDescModified;

            SpriteText tipText = ItemObject.transform.FindChild("TipText").GetComponent<SpriteText>();
            tipText.Text = DataTables.GetTextDataByID(517, LanguageType);

            SpriteText softNum = ItemObject.transform.FindChild("SoftIcon/NumberText").GetComponent<SpriteText>();
            SpriteText hardNum = ItemObject.transform.FindChild("HardIcon/NumberText").GetComponent<SpriteText>();
            PackedSprite hardIcon = ItemObject.transform.FindChild("HardIcon").GetComponent<PackedSprite>();
            PackedSprite softIcon = ItemObject.transform.FindChild("SoftIcon").GetComponent<PackedSprite>();
            UIButton button = ItemObject.transform.FindChild("ItemButton").GetComponent<UIButton>();
            switch (status)
            {
                case RewardStatus.NotGet:
                    {
                        tipText.SetHideForScroll(true);
                        if (achievementRewardCoins > 0)
                        {
                            softNum.Text = achievementRewardCoins.ToString();                        
                            hardNum.SetHideForScroll(true);
                            hardIcon.SetHideForScroll(true);
                        }
                        else
                        {
                            hardNum.Text = achievementRewardGems.ToString();
                            softNum.SetHideForScroll(true);
                            softIcon.SetHideForScroll(true);
                        }
                        // The claimable row's button carries the achievement index, which
                        // TapRewardButton uses to look up the rewards and to find this row again.
                        button.ButtonParam = achievementIndex;
                        break;
                    }
                case RewardStatus.HasGet:
                    {
                        hardNum.SetHideForScroll(true);
                        hardIcon.SetHideForScroll(true);
                        softNum.SetHideForScroll(true);
                        softIcon.SetHideForScroll(true);
                        button.SetHideForScroll(true);
                        button.ButtonParam = 2000;
                        break;
                    }
                case RewardStatus.NotOwn:
                    {
                        button.SetHideForScroll(true);
                        tipText.SetHideForScroll(true);
                        EZScreenPlacement hardIconEZ = ItemObject.transform.FindChild("HardIcon").GetComponent<EZScreenPlacement>();
                        EZScreenPlacement softIconEZ = ItemObject.transform.FindChild("SoftIcon").GetComponent<EZScreenPlacement>();
                        // Without a tip or button in this state, both reward icons are moved 12
                        // units up.
                        hardIconEZ.screenPos += new Vector3(0, 12, 0);
                        softIconEZ.screenPos += new Vector3(0, 12, 0);
                        if (achievementRewardCoins > 0)
                        {
                            softNum.Text = achievementRewardCoins.ToString();                        
                            hardNum.SetHideForScroll(true);
                            hardIcon.SetHideForScroll(true);
                        }
                        else
                        {
                            hardNum.Text = achievementRewardGems.ToString();
                            softNum.SetHideForScroll(true);
                            softIcon.SetHideForScroll(true);
                        }
                        button.ButtonParam = 2000;
                        break;
                    }
            }

            // Parenting the prefab to the container and placing it at 0,0 relative to it keeps the
            // row content on the container that the scroll list positions.
            EZScreenPlacement placeComponent = ItemObject.GetComponent<EZScreenPlacement>();
            if (placeComponent)
            {
                ItemObject.transform.parent = ItemContainer.transform;
                placeComponent.relativeObject = ItemContainer.transform;
                placeComponent.relativeTo.horizontal = EZScreenPlacement.HORIZONTAL_ALIGN.OBJECT;
                placeComponent.relativeTo.vertical = EZScreenPlacement.VERTICAL_ALIGN.OBJECT;

                placeComponent.PositionOnScreen(new Vector3(0, 0, 0));
            }
        }
    }
	
	
	#region SOFT-001
    /// <summary>
    /// The first three calls only count; the fourth closes the about panel, disables character
    /// selection, resets the name field and its error label, and brings in the input panel. The
    /// focus delegate is removed before it is added, so repeated openings do not register it twice.
    /// </summary>
    public void ShowUserInfoInputMenu()
    {
		if(m_tapCount < 3)
		{
			m_tapCount++;
			return;
		}        
		
        HideAbout();
        m_CanSelectCharacter = false;

        UITextField nameBar = m_userInfoInputSubmenu.transform.FindChild("NameBar").GetComponent<UITextField>();
        SpriteText inCorrect = m_userInfoInputSubmenu.transform.FindChild("NameBar/Text_Incorrect").GetComponent<SpriteText>();
        SpriteText title = m_userInfoInputSubmenu.transform.FindChild("NameBar/Text_Title").GetComponent<SpriteText>();
        title.Text = DataTables.GetTextDataByID(610, LanguageType);
        inCorrect.Text = DataTables.GetTextDataByID(611, LanguageType);
        inCorrect.Hide(true);

        nameBar.Text = "";
        nameBar.RemoveFocusDelegate(InputGetFouces);
        nameBar.AddFocusDelegate(InputGetFouces);

        PlayShowSubMenuAnimation(m_userInfoInputSubmenu);
    }

    /// <summary>
    /// Hides the error label whenever the name field gains focus.
    /// </summary>
    private void InputGetFouces(UITextField field)
    {
        SpriteText inCorrect = m_userInfoInputSubmenu.transform.FindChild("NameBar/Text_Incorrect").GetComponent<SpriteText>();
        inCorrect.Hide(true);        
    }

    /// <summary>
    /// Passes the typed name to NativeCodeListener.Active, then closes the panel.
    /// </summary>
    private void ConfirmUserInfo()
    {
        UITextField nameBar = m_userInfoInputSubmenu.transform.FindChild("NameBar").GetComponent<UITextField>();
        string userName = nameBar.Text;

        NativeCodeListener.Active.StartRojoServerPackage(userName);
        
        HideUserInfoInputMenu();
    }

    /// <summary>
    /// Resets the tap counter, so four more calls are needed to reopen, and allows character
    /// selection again.
    /// </summary>
    private void HideUserInfoInputMenu()
    {
        m_tapCount = 0;
        m_CanSelectCharacter = true;
        PlayHideSubMenuAnimation(m_userInfoInputSubmenu);
    }


    /// <summary>
    /// Brings in a submenu panel and holds input on the foreground layer; if the object has no
    /// UIPanel, nothing happens.
    /// </summary>
    private void PlayShowSubMenuAnimation(GameObject subMenu)
    {
        if (subMenu)
        {
            //Show            
            UIPanel panel = subMenu.GetComponent<UIPanel>();
            if (panel)
            {
                panel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
                UIManager.instance.SetSpecialCheckLayer(Global.UIFG_Layer);
            }
        }
    }
    /// <summary>
    /// Reverse of PlayShowSubMenuAnimation: dismisses the panel and clears the input layer
    /// restriction.
    /// </summary>
    private void PlayHideSubMenuAnimation(GameObject subMenu)
    {
        if (subMenu)
        {
            //Hide
            UIPanel panel = subMenu.GetComponent<UIPanel>();
            if (panel)
            {
                panel.StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
                UIManager.instance.UnSetSpecialCheckLayer();
            }
        }
    }
	#endregion
	
	
    /// <summary>
    /// Handles the escape button.
    /// </summary>
    /// <param name="isKeyB">If set to <c>true</c> is key b.</param>
    public void HandleEscapeButton(bool isKeyB)
    {
        switch (m_subMenuStatus)
        {
            case SubMenuStatus.NONE: ShowQuitGameSubmenu(); break;
            case SubMenuStatus.OPTION_MENU: HideOperation(); break;
            case SubMenuStatus.ABOUT_MENU: HideAbout(); break;
            case SubMenuStatus.ACHIEVEMENT_MENU: HideRewardMenu(); break;
            case SubMenuStatus.EXPLODER_UNLOCK: HideExploaderPurchaseConfirm(); break;
            case SubMenuStatus.NOT_ENOUGH: HideNotEnough(); break;
            case SubMenuStatus.EXIT_MENU: QuitGameCancell(); break;
        }
    }
    
    /// <summary>
    /// Rebuilds menuBG from the active rows of the achievement list, one entry per row, each
    /// calling TapRewardButton. A visible button passes its ButtonParam. A hidden one passes its
    /// list position plus 1000, which TapRewardButton ignores, so such rows can be navigated but
    /// not claimed.
    /// </summary>
    public void ScrollAchievementPanelAuto()
    {

        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);

            UIScrollList scrollList = m_achievementSubmenu.transform.FindChild("ScrollList").GetComponent<UIScrollList>();
            for (int i = 0; i < scrollList.Count; i++)
            {
                GameObject possibleContainer = scrollList.GetItem(i).gameObject;
                if (possibleContainer && possibleContainer.activeInHierarchy && possibleContainer.GetComponent<UIListItemContainer>() != null)
                {
                    for (int j = 0, maxSize = possibleContainer.transform.GetChildCount(); j < maxSize; j++)
                    {
                        GameObject child = possibleContainer.transform.GetChild(j).gameObject;
                        if (child && child.activeInHierarchy)
                        {
                            UIButton button = child.transform.FindChild("ItemButton").GetComponent<UIButton>();
                            GameObject buttonBG = child.transform.FindChild("ItemBG").gameObject;

                            string method = "TapRewardButton";
                            object args = i + 1000;
                            if (!button.IsHidden())
                            {
                                args = button.GetComponent<UIButton>().ButtonParam;
                            }
                            JoystickCtrl.Active.AddToButtonGroup(button.gameObject, method, args, JoystickCtrl.Active.menuBG);
                        }
                    }
                }
            }
            JoystickCtrl.Active.SetButtonSequence(JoystickCtrl.Active.menuBG);
        }
    }
    /// <summary>
    /// Turns the B-key hint icons on the option, about and achievement return buttons on or off by
    /// enabling their renderers; any icon that is not found is skipped.
    /// </summary>
    private void ShowJoystickTipIcon(bool show)
    {
        Transform operationTip = m_OperationSubmenu.transform.FindChild("ReturnButton/KB_B");
        Transform aboutTip = m_AboutReturn.transform.FindChild("KB_B");
        Transform achievementTip = m_achievementSubmenu.transform.FindChild("ReturnButton/KB_B");

        if (show == true)
        {
            if (operationTip)
            {
                operationTip.renderer.enabled = true;
            }
            if (aboutTip)
            {
                aboutTip.renderer.enabled = true;
            }
            if (achievementTip)
            {
                achievementTip.renderer.enabled = true;
            }
        }
        else
        {
            if (operationTip)
            {
                operationTip.renderer.enabled = false;
            }
            if (aboutTip)
            {
                aboutTip.renderer.enabled = false;
            }
            if (achievementTip)
            {
                achievementTip.renderer.enabled = false;
            }
        }
    }
}
