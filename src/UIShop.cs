/*
 * Builds and runs the game's shop screen. Start locks EZ GUI input, turns on gamepad control, runs
 * Init, loads the store, spawns the free-gem button, requests product details and starts fetching
 * the server time. Init does its work only while the static Active is null, then registers this
 * instance as Active, so a later UIShop started while Active is still set skips the whole setup.
 * LateUpdate keeps calling InitCharacter until the character is ready. After that, each frame it
 * tracks gamepad connection, snaps both scroll lists when a scroll ends, handles Escape, runs the
 * per-frame updates and shows the ad banner once. Static fields hold the chosen character,
 * language, bank list and colour presets for every instance.
 */
using UnityEngine;
using System.Collections.Generic;

using Money = System.Int32;

public partial class UIShop : MonoBehaviour 
{
	#region [=== Define ===]
	private const float m_networkSearchTime = 8f;
	private const int m_ShopPanleScrollistItemWidth = 174;
	private const float m_connectingTime = 10f;
	/// <summary>
	/// These are public static and not const, so the exchange values can be changed at runtime, and
	/// a change is seen by every UIShop instance.
	/// </summary>
	public static int HARD_TO_SOFT_RATE = 600;
	public static int SOFT_TO_HARD_RATE = 15000;
	public static int MAX_EXCHANGE_NUM = 9999;

	/// <summary>
	/// These are shared colour presets. They are static and mutable, so assigning to one changes it
	/// for all code that reads it afterwards.
	/// </summary>
	public static Color MenuColorBlue = new Color(0.8235f, 0.8235f, 0.8235f, 1f);
	public static Color MenuColorYellow = new Color(1f, 0.77f, 0f, 1f);
	public static Color MenuColorRed = new Color(0.8117f, 0f, 0f, 1f);
	
	public static Color MenuColorWhite = new Color(0.8235f, 0.8235f, 0.8235f, 1f);
	public static Color MenuColorGray = new Color(1f, 0f, 0f, 1f);
	public static Color MenuColorLightBlue = new Color(0.3922f, 0.7843f, 0.8235f, 1f);

	/// <summary>
	/// Static, so both values keep their state across shop instances and scene loads for as long as
	/// the process runs.
	/// </summary>
	public static int SingleDiffLeve = 0;
	public static int MultiDiffLeve = 0;
	/// <summary>
	/// The bank array has a fixed 16 slots. It and its init flag are static, so they outlive any
	/// single shop instance.
	/// </summary>
	public static BankStruct[] m_bankList = new BankStruct[16];
	public static bool m_hasInitBankList = false;
	public static float m_accumDeltaTime = 0f;
	#endregion


	#region [=== Public (Editor) ===]
    /// <summary>
    /// When assigned, Init instantiates this prefab into m_BeginBg.
    /// </summary>
    public GameObject	m_BeginBgPerfab;
    public GameObject   m_levelInfoObj;
    public Camera 	    m_bgCamera;
	#endregion
	
	
	#region [=== Private (Perivate) ===]
	private GameObject 	m_BeginBg;
	/// <summary>
	/// LateUpdate keeps calling InitCharacter every frame while this is false and skips all other
	/// per-frame work until then. Init resets it to false.
	/// </summary>
	private bool 		m_isInitCharacter;
	
	

	//==================  Character  ==================
	private Vector3 	m_lastPressPos;
	private GameObject 	m_selectCharacter;
	private GameObject 	m_selectCharacterCopy;
	private Vector3     m_selectCharacterStarPos;
	private Vector3     m_selectCharacterEndPos;
	public GameObject 	m_dummy;
	private bool 		m_RotateCharacter;
    public Camera 		m_ViewScrennCamara;
	//==================  Character  ==================
	
	//==================  Moeny & ADI  ==================
	public GameObject 	m_MoneyAndADI;
	private SpriteText 	m_Money_num_1;
	private SpriteText 	m_Money_num_2;
	//==================  Moeny & ADI  ==================
	
	//==================  Button  ==================
	public GameObject 	m_PanelButtons;
	public GameObject 	m_buttonListGameObjct;
	public GameObject 	m_TapNameText;
	public GameObject 	m_EquipNameText;
	public GameObject 	m_WaveText;
    private UIPanel     m_buttonListPanel;
    private UIScrollList m_buttonList;


	private GameObject 	m_BankButton;
    private GameObject 	m_OutfitButton;
    private GameObject 	m_SkillButton;
    private GameObject 	m_TurretButton;
    private GameObject 	m_WeaponButton;
    private GameObject 	m_ComponentButton;
	// Button 文字 Bg
	private GameObject 	m_TapNameBg;
	private List<UIPanel> m_lastSelectPanels=new List<UIPanel>();
	private List<UIPanel> m_curSelectPanels = new List<UIPanel>();
    private string m_TapNameAniIn = "TabNameIn";
    private string m_TapNameAniOut = "TabNameOut";
    private string m_TapNameBgAniIn = "TabNameBGIn";
    private string m_TapNameBgAniOut = "TabNameBGOut";
	//==================  Button  ==================


    //==================  Panel  ==================
    public UIPanel      m_characterPanel;
    public UIPanel      m_WeaponPanel;
    public UIPanel      m_OutfitsPanel;
    public UIPanel      m_ShopPanel;
    public GameObject   m_BGBoard;
    /// <summary>
    /// LateUpdate reads this to pick the callback name it passes to ScrollShopPanelAuto when the
    /// middle scroll list stops.
    /// </summary>
    private TapState    m_curTap;
    private TapState    m_lastTap;
    private bool        m_IsNeedPlayPanelAnim;
    private bool        m_IsNeedPlayMoneyPanelAnim;
    private bool        m_IsNeedCheckTapAnim;
    private UISlider    m_shopSlider;
    private PackedSprite m_shopSliderArrowBleow;
    private PackedSprite m_shopSliderArrowUp;
    public MapSelectState m_MapSelectState;
    private StartButtonState m_StartButtonState;
   

    //==================  Panel  ==================


    //==================  CharacterLevelUp  ==================
    public GameObject   m_CharacterLevelUp;
	public GameObject	m_CharacterSwitch;
    private UIPanel     m_CharacterLevelUpPanel;
    private UIPanel     m_CharacterSwitchPanel;
    private UIButton    m_CharacterLevelUpButton;
    private SpriteText  m_CharacterLevelUpMoneyText;
    private SpriteText  m_CharacterLevelUpUpgradText;
    private SpriteText  m_CharacterLevelUpMaxText;
    private PackedSprite m_CharacterLevelUpMoneyIcon;
    private SpriteText  m_CharacterLevelText;
    private SpriteText  m_CharacterHpText;
    
    
    //==================  CharacterLevelUp  ==================


    //==================  SimpleLevelUpSubmenu  ==================
    public GameObject   m_SimpleLevelUpSubmenu;
    private UIButton    m_SimpleLevelUpSubmenuBankButton;
    private SpriteText  m_SimpleLevelUpSubmenuMoneyText;
    private SpriteText  m_SimpleLevelUpSubmenuUpgradeText;
    private PackedSprite m_SimpleLevelUpSubmenuUpgradeIcon;
    private SpriteText  m_SimpleLevelUpSubmenuLvText;
    private UIButton    m_SimpleLevelUpSubmenuUpgradeButton;
    private GameObject  m_SimpleLevelUpSubmenuRecode;

    //==================  SimpleLevelUpSubmenu  ==================


    //==================  Bank  ==================
    private GameObject  m_bankIconCollect;
    private UIScrollList m_bankScroll;
    public GameObject   m_bankExchangeSubMenu;
    private SpriteText  m_bankExchangeSubMenuLeftNum;
    private SpriteText  m_bankExchangeSubMenuRightNum;
    private Vector3     m_bankExchangeSubMenuLightStarV;
    private Vector3     m_bankExchangeSubMenuLightEndV;
    private int         m_bankExchangeNum;
    private BankButtonType m_curSelectBankButtonType = BankButtonType.NONE;
    private PackedSprite    m_CurSubMenuBgLight;
    private Vector3         m_CurSubMenuBgLightStartV;
    private Vector3         m_CurSubMenuBgLightEndV;
    public GameObject       m_bankLoading;
    public GameObject       m_IapReslut;
    //==================  Bank  ==================


    //==================  WeaponPrevie & Levevl up  ==================
    public GameObject   m_weaponPrevieSubmenu;
    private GameObject  m_weaponCollect;
    private GameObject  m_weaponTypeIconCollect;
    private UIScrollList m_weaponScroll;
    private SpriteText  m_weaponLevelText;
    private SpriteText  m_weaponAtkText;
    private SpriteText  m_weaponMoneyText;
    private SpriteText  m_weaponMaxText;
    private SpriteText  m_weaponUpgradText;
    private PackedSprite m_weaponArrow;
    private PackedSprite m_weaponIconMoney;
	private UpgradeType m_curSelectUpgradeType;
  
    private bool        m_isNeedAttack;
    private Vector3     m_weaponPrevieSubMenuLightStarV;
    private Vector3     m_weaponPrevieSubMenuLightEndV;
	private Global.WeaponType m_weaponPrevieType;
    private string      m_curPreviewWeaponName;
    //==================  WeaponPrevie & Levevl up  ==================


    //==================  Ader  ==================
    public GameObject   m_bestBuySubmenu;
    public GameObject   m_paySubmenu;
    public GameObject   m_payPromptSubmenu;
    //==================  Ader  ==================


    //==================  Outfits  ==================
    public GameObject   m_outfitesSubmenu;
	private GameObject  m_outfitsIconGameobject;
    private UIScrollList m_outfitsScroll;
    private GameObject  m_outfitsCollect;
    private string      m_curEquipOutfitsName;
    private string      m_curPreviewOutfitsName;
    //==================  Outfits  ==================


    
    //==================  Facilities  ==================
    private UIScrollList m_facilitiesScroll;
    private GameObject  m_facilitiesIconCollect;
    public GameObject   m_facilitiesManger;
    public GameObject   m_facilitiesSubMenu;
    //==================  Facilities  ==================
    

    //==================  Skill  ==================
    public GameObject   m_skillSubMenu;
    private GameObject  m_skillButtonPanel;
    private GameObject  m_skillCollect;
    private UIScrollList m_skillScroll;
    //==================  Skill  ==================


    //==================  Component  ==================
    public GameObject   m_componentPreviewSubmenu;
    public GameObject   m_componentSubMenu;
    private GameObject  m_componentButtonPanel;
    private GameObject  m_componentCollect;
    private GameObject  m_componentCollectPreview;
    private UIScrollList m_componentScroll;
    private string      m_curPreviewComponentName;
    //==================  Component  ==================

    
    //==================  MainGroup SubMenu Status  ==================
    public SubMenuStatus    m_subMenuStatus;
    //Select Skill
    public GameObject   m_selectSkill;
    public GameObject   m_selectFacilities;
	public GameObject	m_SM_EquipFacilities;
	public GameObject	m_EquipBG;
    private UIPanel     m_selectSkillPanel;
    private UIScrollList m_selectSkillScrollListUp;
    private UIScrollList m_selectMissionScrollList;
    private UIScrollList m_selectSkillScrollListDown;
    private List<string> m_selectSkillNameListUp = new List<string>();
    private int         m_CurSelectSkillIndex;
    //Select Facilities
    private int         m_CurSelectFacilitiesIndex;
    private UIPanel     m_selectFacilitiesPanel;
    private UIScrollList m_selectFacilitiesScrollList;
    private List<GameObject> m_selectPosList;
    private bool        isFacilitiesUnlock;
    //==================  MainGroup SubMenu Status  ==================
    

    //==================  MenuBG  ==================
    public SimpleSprite m_menuBG;
    private Color m_menuBGColor;
    //==================  MenuBG  ==================


    //==================  NormalButton  ==================
    public GameObject nextGroupButton;
    public GameObject returnGroupButton;
    public GameObject moreGamesButton;
    public GameObject startGroupButton;

    public GameObject   m_SubMenuMask;
    public GameObject   m_LoadingObj;
	public GameObject 	m_IapConfirmSubMenu;
	public GameObject 	m_skillSlotUnlockSubMenu;
	public GameObject 	m_DailyBonus;
    //==================  Normal button  ==================


    //==================  PanelGroup  ==================
    private UIButton m_lastPressButton;
    public static int SELECT_MISSION_INDEX;

    //============ 難度 ============
    public GameObject   m_MultiPlayer_Host;
    public GameObject   m_MultiPlayer_Search;
    public GameObject   m_SinglePlayer_Difficulty;
    public GameObject   m_SelectMap;
    AnimateScreenPosition m_SelectMapDesAni;
	
	// map type
	public GameObject m_MissionSelectMap;
	// Multiplayer 主機大廳的畫面	
	public GameObject	m_SM_MultiPlayerMessage;
    //==================  PanelGroup  ==================


    //==================  MultiplayNetwork  ==================
    public GameObject m_SM_Naming;
    public GameObject m_SM_LanNaming;
    public GameObject m_SM_Password;
    public GameObject m_SM_SearchPlayer;
	public GameObject m_SM_GoToMainMenu;

    private GameObject m_networkPlayerTempObject;
    private MultiState m_MultiState;
    private MultiType m_MultiType;

    private float   m_equipOutfitsTime;
    private float   m_equipWeaponfitsTime;
    private float   m_networkSearchTimer;
    private SelectEquipType m_SelectEquipType;
    private SelectEquipType m_LastSelectWeaponType;
    private PanelGroupState m_panelGroupState;
    private float m_characterSelectDragMove;
    //==================  MultiplayNetwork  ==================

	#region [== ShopGuide2 ===]
	public GameObject m_shopGuideManager;
	private GameObject m_shopGuideObject;
	
	#endregion
	
	#region [=== Quite Game Sub menu ===]
	public GameObject m_quieGameSubmenu;
	private GameObject m_quieGameSubmenuObj;
	
	#endregion
	
	#region [=== unlock map Sub menu ===]
	public GameObject m_unlockMapSubmenu;
	private GameObject m_unlockMapSubmenuObj;
	
	#endregion
	
	#endregion
	
	
	#region [=== Debug ===]
	/// <summary>
	/// Init resets all four entries to zero.
	/// </summary>
	private int[] m_playAnimationStats = new int[4];
	//0 : TAP NAME
	//1 : TAP WEAPON
	//2 : TAP OUTFITES
	//3 : TAP COMPONENT
	public static Global.CharIndex SelectCharacterType = Global.CharIndex.Gunner;
	public static TextDataEnum LanguageType = TextDataEnum.ENGLISH;
	/// <summary>
	/// Init runs its body only while this is null and assigns it at the end. A second UIShop that
	/// starts while it is still set therefore skips all initialization.
	/// </summary>
	public static UIShop Active = null;
	int SingleHighScroe = 889648;
	#endregion
    
    
	#region [=== Save Data ===]
	public string m_lastInputName = "";
	private string m_lastPasswordName = "1234";
	private string m_lastSearchName = "Player";
	private string m_searchHostName = string.Empty;		// the host an online search by name lists; empty: every host

	#endregion
    
	private bool        m_IsMissionSingle = true;
    
    private int m_ShopPanleScrollistWidth;
    /// <summary>
    /// This is public, so the inspector value replaces the GROUP_SHOP default.
    /// </summary>
    public PanelGroupState NextState = PanelGroupState.GROUP_SHOP;	
		
//==================  FreeGem  ==================
    public GameObject m_freeGemPrefab;
    private GameObject m_freeGem;
//==================  FreeGem  ==================

	
//==================  AD  ==================
	public GameObject m_globalFreeAdBg;

    public GameObject m_hkAdBg;
  

    /// <summary>
    /// Start resets this to false. LateUpdate sets it true after the first banner request, so
    /// ShowAdMob and GetDisplayAd are called at most once per Start.
    /// </summary>
    private bool     m_hasShowAdBanner;
//==================  AD  ==================



//==================  Mutliplayer  ==================
    private float m_connectingTimer;
	private bool IsServerRemove;
	private int m_lastSelectServer;
	private bool m_needUpdateHostWaiting;
	private SpriteText m_UpdateHostWaitingText;
	private float m_lastUpdateHostWaitingTime;
	
	private bool m_isJoinPassWord;
	private bool m_isSearchName;
	private LANBroadcastService m_lanBS;
	
	private string m_lastEffectPassword;
	private List<UnityEngine.Ping> m_searchPlayerPingList = new List<UnityEngine.Ping>();
	private string connectIP;
	private string connectGUID;
	private string connectPassword; //for nat private id
	private int connectPort;
	private bool m_isAlreadyLost;
	private string m_iapConfirmItemId;
	private string m_iapConfirmItemStr;
//==================  Mutliplayer  ==================

    
    //==================  Else  ==================
	private float m_equipCoolDownTime = 0.5f;
	private float m_characterDefaultAngles = 200f;
	private float m_characterSelectAngles = 200f;
	private bool m_firstStar = true;
	/// <summary>
	/// InitBlueDescription fills this, keyed by each entry of Global.BlueprintString.
	/// </summary>
	public Dictionary<string, string> m_blueDescription = new Dictionary<string, string>();


	#region [=== Debug Functions ===]

	private void Pause(string s)
	{

	}

	#endregion

	#region [=== Unity  Launcher ===]
	
	void Awake()
	{
	}

	/// <summary>
	/// Order matters here. Gamepad control is turned on before Init, so Init's TurnOn check passes
	/// and the return and next buttons get registered. The store loads only after the panels exist.
	/// </summary>
	void Start () 
	{
		// Locks EZ GUI input while the shop is built. Nothing in this method unlocks it.
		UIManager.instance.LockInput();
		if (JoystickCtrl.Active) {
			JoystickCtrl.Active.TurnOn = true;
			JoystickCtrl.Active.InitArrow();
		}
		
		Init();
		
		PurchaseManager.LoadStore();
		// Creates a new free-gem button on every Start. Its label is looked up by ID in
		// LanguageType, which Init has just copied from the character select scene on its first
		// run.
		m_freeGem = (GameObject)Instantiate(m_freeGemPrefab);
		SpriteText tempText = m_freeGem.transform.FindChild("Text_Free").GetComponent<SpriteText>();
		tempText.Text = DataTables.GetTextDataByID(12, LanguageType); 
		UIButton tempUiButton = m_freeGem.GetComponent<UIButton>();
		tempUiButton.ButtonParam = 0;
		EZScreenPlacement tempEzPlace = m_freeGem.GetComponent<EZScreenPlacement>();	
		// The button is hidden on screens 800 pixels wide or narrower. For example, an 800x480
		// screen hides it and a 1280x720 screen keeps it.
		if (Screen.width <= 800)
		{
			tempUiButton.gameObject.SetActive(false);
		}
		// The global ad background is not hidden; only its Pro_Icon child is. That child must
		// exist, because FindChild returns null and reading .gameObject from null throws.
		if (m_hkAdBg) m_hkAdBg.SetActiveRecursively(false);
		if (m_globalFreeAdBg) m_globalFreeAdBg.transform.FindChild("Pro_Icon").gameObject.SetActiveRecursively(false);
		
		#region === ShopGuide ===
		// The guide is created only when a prefab is assigned and this instance has none yet.
		if (m_shopGuideManager && m_shopGuideObject == null)
		{
			m_shopGuideObject = (GameObject)Instantiate(m_shopGuideManager);
		}
		#endregion

		m_hasShowAdBanner = false;

		// Asks Google Play billing for product details. The store itself was loaded above.
		GooglePlay.Instance.QuerySkuDetails();

        // Both address strings are lowercased and then compared. If one is empty, the other is
        // sent. If they match, one copy is sent. If they differ, both are sent. So
        // StartRojoServerPackage runs once or twice, and when both are empty it gets the empty
        // Unity reading once.
        if (NativeCodeListener.Active)
        {
            string macAddress = Global.GetMacAddress().ToLower();
            string macAddrViaUnity = Global.GetMacAddressViaUnity().ToLower();

            if (string.IsNullOrEmpty(macAddress))
            {
                NativeCodeListener.Active.StartRojoServerPackage(macAddrViaUnity);
            }
            else if (string.IsNullOrEmpty(macAddrViaUnity))
            {
                NativeCodeListener.Active.StartRojoServerPackage(macAddress);
            }
            else if (macAddrViaUnity.Equals(macAddress))
            {
                NativeCodeListener.Active.StartRojoServerPackage(macAddress);
            }
            else
            {
                NativeCodeListener.Active.StartRojoServerPackage(macAddress);
                NativeCodeListener.Active.StartRojoServerPackage(macAddrViaUnity);
            }
        }

        // The string "0" marks the server time as unknown. OnApplicationPause sets it on pause, so
        // this fetch runs only when no time is held yet. Starting the coroutine by name requires a
        // GetServerTime method on this component.
        if (Global.ServerDateTime == "0")
        {
            StartCoroutine("GetServerTime");
        }


        //Check Controller Connect / Disconnect
        if (JoystickCtrl.Active)
        {
            // Sets the starting connection state. After this, LateUpdate updates HasJoystick only
            // when the connection changes.
            if (JoystickCtrl.Active.ExistJoystick() == true)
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
	/// On pause, the server time is cleared and NetworkAfterPauseProcess runs. On resume,
	/// GetServerTime runs again. Tap points are refreshed on both pause and resume unless a shop
	/// guide is active.
	/// </summary>
	public void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			Global.ServerDateTime = "0";
            NetworkAfterPauseProcess();            
		}
		else
		{
            StartCoroutine("GetServerTime");
		}
		
		if (ShopGuideManager.Active == null || ShopGuideManager.Active.IsActive() == false)
        {
            TapjoyPlugin.GetTapPoints();
        }
	}

	/// <summary>
	/// Hides both ad networks' banners.
	/// </summary>
	public void OnExit()
	{
		AdMobManager.HideAdMob();
		TapjoyPlugin.HideDisplayAd();
	}

	/// <summary>
	/// Runs in LateUpdate, after every Update call, so the scroll lists' IsScrolling flags already
	/// hold this frame's values when they are compared with last frame's.
	/// </summary>
	void LateUpdate () 
	{	
		if (!m_isInitCharacter)
			InitCharacter();
		else
		{
        
			#region *** Joystick Visual Feedback ***
			if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn == true)
			{
				// HasJoystick holds last frame's connection state. So the tip icon and arrow
				// change only on the frame a gamepad connects or disconnects, not every frame.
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
                    
				// These calls poll the gamepad's direction, A/B and shoulder input each frame
				// while gamepad control is on.
				JoystickCtrl.Active.UpdateControlDirection();
				JoystickCtrl.Active.UpdateControlAB();
				JoystickCtrl.Active.UpdateControlShoulder();
				JoystickCtrl.Active.UpdateControlJoystickPluginTest(); //use the joystick plugin to test all joystick keys and logs the key codes to console.
				
				// The panel is looked up by name every frame. If the ScrollList child is missing,
				// GetComponent is called on null and throws.
				UIScrollList scrollList = m_ShopPanel.transform.FindChild("ScrollList").GetComponent<UIScrollList>();
				// IsMiddleScrolling still holds the previous frame's value, because it is
				// overwritten after this block. True before and false now means the list has just
				// stopped.
				if (!scrollList.IsScrolling && JoystickCtrl.Active.IsMiddleScrolling)
				{
					// If the current tab matches none of the listed ones, an empty name is passed.
					string methodstring = "";
					if (m_curTap == TapState.BANK)
						methodstring = "TapBankButton";
					else if (m_curTap == TapState.WEAPON)
						methodstring = "TapWeaponItem";
					else if (m_curTap == TapState.OUTFITS)
						methodstring = "TapOutfitsItem";
					else if (m_curTap == TapState.COMPONENTS)
						methodstring = "ShowComponentSubmenu";
					else if (m_curTap == TapState.SKILLS)
						methodstring = "ShowSkillSubmenu";
					else if (m_curTap == TapState.FACILITIES)
						methodstring = "ShowFacilitiesSubmenu";
					
					ScrollShopPanelAuto(methodstring);

					// After the snap, the first entry of scrollBG becomes the reference button.
					// The cursor moves there only if it was already in the scroll group, and the
					// remembered middle button and scroll line index are recomputed from it. If
					// the list is empty, the index resets to 0 and the remembered button is
					// cleared.
					if (JoystickCtrl.Active.scrollBG.Count > 0)
					{
						if (JoystickCtrl.Active.curButtonGroup == JoystickCtrl.ButtonGroup.ScrollGroup)
						{
							JoystickCtrl.Active.curButton = (ButtonParams) JoystickCtrl.Active.scrollBG[0];
							JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.ScrollGroup;
							JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.ShopScene;
							JoystickCtrl.Active.ShowArrow();
						}
						JoystickCtrl.Active.prevButtonMiddle = (ButtonParams) JoystickCtrl.Active.scrollBG[0];

						ButtonParams prevBD = (ButtonParams) JoystickCtrl.Active.scrollBG[0];
						int row = JoystickCtrl.Active.GetPosition(prevBD.method, prevBD.args, JoystickCtrl.Active.scrollBG);
						JoystickCtrl.Active.MiddleScrollIndex = JoystickCtrl.Active.GetScrollLineNum(row);
					}
					else
					{
						JoystickCtrl.Active.MiddleScrollIndex = 0;
						JoystickCtrl.Active.prevButtonMiddle = null;
					}
					
				}
				else if (scrollList.IsScrolling && !JoystickCtrl.Active.IsMiddleScrolling)//detect scrolling, but no joystick rolling.
				{
					if (JoystickCtrl.Active.curButtonGroup == JoystickCtrl.ButtonGroup.ScrollGroup)
					{
						JoystickCtrl.Active.HideArrow();
					}
				}
				// Stored for the next frame's stop check.
				JoystickCtrl.Active.IsMiddleScrolling = scrollList.IsScrolling;
                           

				UIScrollList scrollListLeft = m_buttonListGameObjct.transform.FindChild("ScrollList").GetComponent<UIScrollList>();
				// Same stop check for the left button list. Here the first entry of leftBG is read
				// without checking the list's count, so the list must not be empty.
				if (!scrollListLeft.IsScrolling && JoystickCtrl.Active.IsLeftScrolling)
				{
					ScrollButtonListPanelAuto();

					if (JoystickCtrl.Active.curButtonGroup == JoystickCtrl.ButtonGroup.LeftGroup)
					{
						JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.leftBG[0];
						JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.LeftGroup;
						JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.ShopScene;
						JoystickCtrl.Active.ShowArrow();
					}

					JoystickCtrl.Active.prevButtonLeft = (ButtonParams)JoystickCtrl.Active.leftBG[0];

					ButtonParams prevBD = (ButtonParams)JoystickCtrl.Active.leftBG[0];
					int newRow = JoystickCtrl.Active.GetPosition(prevBD.method, prevBD.args, JoystickCtrl.Active.leftBG);
					JoystickCtrl.Active.LeftScrollIndex = JoystickCtrl.Active.GetScrollLineNum(newRow);
				}
				else if (scrollListLeft.IsScrolling && !JoystickCtrl.Active.IsLeftScrolling)
				{
					if (JoystickCtrl.Active.curButtonGroup == JoystickCtrl.ButtonGroup.LeftGroup)
					{
						JoystickCtrl.Active.HideArrow();
					}
				}
				JoystickCtrl.Active.IsLeftScrolling = scrollListLeft.IsScrolling;
			}
			#endregion


   
		// In Unity, the Android back key reports as KeyCode.Escape.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			HandleEscapeButton(false);
		}

		
		// These updates run every frame in this order once the character is ready.
		UpdateCharacter();
		UpdatePanelAniamtion();
        UpdateDebug();
		UpdateNetworkSearch();

        UpdateSubMenuBgLigt();
        UpdateAttack();

		UpdatePanelGroup();
		UpdateCoolDown();
		UpdateSearchListPing();
		UpdateHostWaitingText();
        UpdateHalfPriceTime();
		// UpdateNewPrice runs only on frames whose frame count is a multiple of 50, for example
		// frames 50, 100 and 150.
		if (Time.frameCount%50 == 0) UpdateNewPrice();

    
        // UpdateShopGuide returns true while ads must stay hidden. The banner is requested only on
        // the first frame it returns false, and the Tapjoy ad only if no guide is active then.
        bool hideAdMob = UpdateShopGuide();
        if (!hideAdMob)
        {
            if (!m_hasShowAdBanner)
            {
                AdMobManager.ShowAdMob();
                
				if (ShopGuideManager.Active == null || ShopGuideManager.Active.IsActive() == false)
				{
					TapjoyPlugin.GetDisplayAd();
				}

                m_hasShowAdBanner = true;
            }
        }
		}
	}

	#endregion
    #region [=== Initial ===]
    /// <summary>
    /// Does nothing once Active is set, so repeated calls are harmless. Gamepad buttons are
    /// registered only when gamepad control is already on.
    /// </summary>
    private void Init()
    {
        if (Active == null)
        {
            m_CurSubMenuBgLight = null;
            //inherit the selected character from character loading scene
            SelectCharacterType = UICharacterSelect.SelectCharacterType;
            LanguageType = UICharacterSelect.LanguageType;
            m_isInitCharacter = false;
            m_RotateCharacter = false;

            if (m_BeginBgPerfab)
            {
                m_BeginBg = (GameObject)Instantiate(m_BeginBgPerfab);
            }

            for (int i = 0; i < m_playAnimationStats.Length; i++)
            {
                m_playAnimationStats[i] = 0;
            }
            // The setup calls run in a fixed order. TapWeapon runs only after every panel, list
            // and menu above exists.
            AutoAddSkillAndFacilities();
            InitLevelInfo();
            InitMoneyPanelPerfab();
            InitPanels();
            InitCharacterLevelUp();
            InitButtonList();
            InitOther();
            InitQuitGameSubMenu();
            InitUnlockMapSubMenu();
            
            InitBankListStruct();
            InitDailyBonusUI();
            InitMultiPlayerUI();
            InitBlueDescription();
            UpdateMapSelect();
            CheckFacilitiesUnlock();	
            TapWeapon();
			// Active is assigned before the gamepad mapping, so any further Init call returns at
			// once even while buttons are being registered.
			Active = this;
			
			//Here we will add the key mappings after the shop is loaded.
			//This mappings of the buttons is equivalent to their relative position to the arrow buttons.
			//YOU MUST CALL THIS SetButtonSequence() at the end of all initializations.
			
			if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
			{
				// Only buttons that are currently active in the hierarchy join downBG, each tied
				// to the method name ReturnGroup or NextGroup. SetButtonSequence then orders that
				// group.
				if (returnGroupButton && returnGroupButton.activeInHierarchy)
				{
					JoystickCtrl.Active.AddToButtonGroup(returnGroupButton, "ReturnGroup", null, JoystickCtrl.Active.downBG );							
				}
				
				if (nextGroupButton && nextGroupButton.activeInHierarchy)
				{
					JoystickCtrl.Active.AddToButtonGroup(nextGroupButton, "NextGroup", null, JoystickCtrl.Active.downBG );												
				}
				
				JoystickCtrl.Active.SetButtonSequence(JoystickCtrl.Active.downBG);
			}

		}
	}
	
	void AutoAddSkillAndFacilities()
	{
	}
	
	/// <summary>
	/// For each blueprint, the first '#' in the text template is replaced by that blueprint's
	/// unlock level. With a template of "Reach level #" and level 5, the text becomes "Reach level
	/// 5". A template with no '#' is stored unchanged. A repeated key overwrites the earlier text.
	/// Global.BlueprintUnlockLevel must have at least as many entries as Global.BlueprintString.
	/// </summary>
	void InitBlueDescription()
	{
		for (int i=0;i<Global.BlueprintString.Length;i++)
		{
			string key = Global.BlueprintString[i];
			string desTemp = DataTables.GetTextDataByID(437, LanguageType);
			int index = desTemp.IndexOf("#");
			if (index > -1)
			{
				desTemp = desTemp.Substring(0, index) + Global.BlueprintUnlockLevel[i] + desTemp.Substring(index+1);
			}			
			m_blueDescription[key] = desTemp;
		}
	}

    /// <summary>
    /// Saves the background's starting colour, then stretches the sprite to the screen size plus
    /// one pixel of height. For example, a 1280x720 screen gives 1280x721.
    /// </summary>
    void InitOther()
    {
        m_menuBGColor = m_menuBG.Color;
        SimpleSprite menuBGSimpleSprite = m_menuBG.GetComponent<SimpleSprite>();
        menuBGSimpleSprite.PixelSize = new Vector2(Screen.width, Screen.height + 1);
    }

    #endregion
}
