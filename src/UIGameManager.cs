/*
 * Runs the in-game HUD for one level. Start creates every HUD prefab once, then Update and
 * LateUpdate refresh it each frame from shared state such as LevelInfo.Active,
 * LevelInfo.GAME_PAUSE and JoystickCtrl.Active. Health bars follow characters and enemies on
 * screen; when a target is off screen, RadarScan pins its bar or icon to the screen edge. Integer
 * and enum state machines run the wave-start banner, the dying pulse and the wave-end result
 * screen. Pause, tutorials, revive prompts and wave end all hide and restore the same HUD objects
 * through HidePauseButton and ShowPauseButton. Other scripts reach the live instance through the
 * static Active field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIGameManager : MonoBehaviour {

	/// <summary>
	/// The live instance. It is assigned at the end of Start and cleared in OnDestroy. Start does
	/// nothing while another instance already holds it, and several methods here call back through
	/// it.
	/// </summary>
	public static UIGameManager Active;

	public GameObject m_playerHpPerfab;
	public GameObject m_playerHpSinglePerfab;
	public GameObject m_enmeyHpPerfab;
	public GameObject m_progressBar;
	/// <summary>
	/// Enemy total for the level, summed from the scene's spawners by InitProgressBar or
	/// ResetEndlessEnemyNum. CalcTrunValue divides killedEnemyNum by it to get the bar fraction.
	/// </summary>
	public int totalEnemyNum;
	public int killedEnemyNum;
	/// <summary>
	/// The last fraction computed by CalcTrunValue, capped at 1.
	/// </summary>
	public float trunValue;
	/// <summary>
	/// The bar's left end on screen and its length in pixels, set by InitProgressBar.
	/// UpdateProgressBar places the head at beginX + beginLength × fraction.
	/// </summary>
	public float beginX;
	public float beginY;
	public float beginLength;
	/// <summary>
	/// Countdown in seconds for the progress-bar blink while a mission is ending. When it reaches
	/// zero, Update flips hideFlag and reloads it with 0.2.
	/// </summary>
	private float hideTime;
	
	/// <summary>
	/// One health-bar object per character slot, created on first need by processMainCharHpFollow.
	/// Only the first four characters in the list get a bar.
	/// </summary>
	private GameObject[] m_playerHpList = new GameObject[4];
	/// <summary>
	/// Per-slot cache of a character health bar's child sprites and placement. Each is looked up
	/// once with FindChild and then reused every frame. The last* values record what was last
	/// drawn, so an unchanged fill is not truncated again.
	/// </summary>
	struct MainPlayerTemp{
		public Vector3 lastPos;
		public Vector3 lastScreenPos;
		public float lastHpScal;
		public float lastHpDyingScal;
		
		public PackedSprite	Hp;
		public PackedSprite	HpBg;
		public PackedSprite	HpHurtBg;
		public PackedSprite	HpLittle;
		
		public EZScreenPlacement	HpscrenPlace;
		public EZScreenPlacement	HpLittlescrenPlace;
		public EZScreenPlacement	screnPlace;
		
		public float lastPowerPortion;
		public PackedSprite Power;
		public SpriteText 	PowerLevelText;
		public SpriteText 	PowerUpText;
		public GameObject	PowerUpObject;
		public Animation	PowerUpAnimation;
	}
	/// <summary>
	/// Indexed the same way as m_playerHpList, one entry per character slot.
	/// </summary>
	MainPlayerTemp[] m_mainPlayerTemp = new MainPlayerTemp[4];

	public GameObject m_playerDiyingPerfab;
	private GameObject m_playerDiying;

	public GameObject m_changeEquipPerfab;
	private GameObject m_changeEquip;
	private GameObject m_changeEquipActive;
	
	/// <summary>
	/// Pool of enemy health bars, all created up front by InitEnemyHp. Each frame the visible
	/// enemies are packed into the first slots, and the remaining slots are deactivated.
	/// </summary>
	private GameObject[] m_enmeyHpList = new GameObject[Global.MAX_ENEMY_NUM];
	/// <summary>
	/// Per-slot cache for an enemy bar. iconChild, icon and iconName are looked up again whenever
	/// the enemy in that slot uses a different icon name.
	/// </summary>
	struct EnemyTemp{
		public Vector3 lastPos;
		public Vector3 lastScreenPos;
		public float lastHpScal;
		
		public EZScreenPlacement	screnPlace;

		public PackedSprite	EnmeyBg;
		public PackedSprite	EnmeyHp;
		public PackedSprite	EnmeyIcon;
		
		public Transform	iconChild;
		public PackedSprite	icon;
		public string iconName;
	}
	EnemyTemp[] m_enemyTemp = new EnemyTemp[Global.MAX_ENEMY_NUM];
	
	public GameObject m_enemyIconPerfab;
	private GameObject m_enemyIconList;
	
	public GameObject m_robotPerfab;	
	
	public GameObject m_ItemCollectPerfab;
	private GameObject m_ItemCollect;
	public GameObject m_SkillCollectPerfab;
	private GameObject m_SkillCollect;
	public GameObject m_FacilitiesCollectPerfab;
	private GameObject m_FacilitiesCollect;
	public GameObject m_LostEquipCollectPerfab;
	private GameObject m_LostEquipCollect;
	/// <summary>
	/// Set by InitSkillCollect once the local character's skill buttons are laid out. Until then
	/// Update retries the layout every frame, and processSkillUpdate returns at once.
	/// </summary>
	private bool m_InitSkill = false;
	
	struct ItemTemp{
		public Transform	itemTR;
		public UIButton		button;
		public PackedSprite ItemActive;
		public PackedSprite ItemNoActive;
		public SpriteText 	ItemText;
		public SpriteText 	ItemText1;
		public PackedSprite ItemIcon;
		
		public string StringText;
		public string StringText1;
	}
	
	#region SkillTemp
	/// <summary>
	/// Cached parts of each skill button, one entry per skill of the local character in GetSkill
	/// order. InitSkillCollect creates it; processSkillUpdate and the HUD show and hide methods
	/// read it. Those methods check for null because it stays null until the layout succeeds.
	/// </summary>
	private SkillTemp[] m_skillTemp;
	struct SkillTemp{
		public Transform	skillTR;
		public UIButton		button;

		public PackedSprite SkillActive;
		public PackedSprite SkillNoActive;
		public SpriteText 	SkillText;
		public PackedSprite SkillIcon;
		
		public string StringText;
	}
	#endregion
	
	public GameObject UI_PLAYER_HEADPerfab;
	private GameObject UI_PLAYER_HEAD;
	
	public GameObject m_pausePerfab;
	private GameObject m_pause;
	private GameObject m_pauseActive;
	public GameObject m_gameMenuPerfab;
	private GameObject m_gameMenu;
	
	/// <summary>
	/// Phase of the progress-bar blink. While true, the lower fill Fg is hidden and the upper fill
	/// Fg2 is shown; false does the reverse.
	/// </summary>
	private bool hideFlag = true;
	/// <summary>
	/// Per-skill flag read by processSkillUpdate. When it is set for a ready skill, that skill's
	/// icon pulse plays. The array has ten entries, so skill indexes must stay below ten.
	/// </summary>
	private bool[] m_playSkillCoolDown = new bool[10];
	/// <summary>
	/// Gate for UseSkill, UseItem and the countdown text in processSkillUpdate.
	/// EnableAllSkillAndItem and DisableAllSkillAndItem switch both flags together.
	/// </summary>
	private bool m_enableAllSkill = false;
	private bool m_enableAllItem  = false;
	/// <summary>
	/// When true, processGameMenu keeps the pause menu hidden even while the game is paused.
	/// </summary>
	public bool m_IsNeedNoShowPauseMenu = false;
	
	private SpriteText MusicText;
	private UIRadioBtn MusicButton;

	#region ComBos Params
	/// <summary>
	/// RightHpXfix is added to the right-hand clamp position of player bars, shifting it that many
	/// pixels right. HpOffset is the margin in pixels kept from each screen edge.
	/// </summary>
	private static float RightHpXfix;
	private static float HpOffset = 20f;
	/// <summary>
	/// Health fraction at or below which a character's bar switches to the small HpLittle fill and
	/// the shared dying overlay starts. For example, 25 of 100 HP gives 0.25, which qualifies.
	/// </summary>
	private static float m_DyingHpScale = 0.3f;
	
	public GameObject m_CombosCollectPerfab;
	private GameObject m_CombosCollect;
	/// <summary>
	/// Per-language "new record" badges placed beside the combo title. processComBos picks one by
	/// UICharacterSelect.LanguageType, and m_CombosNewRecodeE serves every language not matched by
	/// name.
	/// </summary>
	PackedSprite  m_CombosNewRecodeE = null;
	PackedSprite  m_CombosNewRecodeC = null;
	PackedSprite  m_CombosNewRecodeT = null;
	PackedSprite  m_CombosNewRecodeA = null;
	PackedSprite  m_CombosNewRecodeCht = null;
	/// <summary>
	/// Combo display tiers chosen by processComBos: SMALL below 20, MIDDLE from 20 to 49, BIG from
	/// 50 up. MAX_NUM is the tier count and sizes m_CombosTemp.
	/// </summary>
	public enum COMBOS{
		SMALL = 0,
		MIDDLE,
		BIG,
		MAX_NUM
	}
	/// <summary>
	/// Title and number texts of one combo tier plus their screen placements. NumString holds the
	/// last number drawn, so a change can be detected and animated.
	/// </summary>
	struct CombosTemp{
		public EZScreenPlacement	Title;
		public SpriteText 			TitleText;
		
		public EZScreenPlacement 	Num;
		public SpriteText 			NumText;
		
		public string				NumString;
	}
	CombosTemp[] m_CombosTemp = new CombosTemp[(int)COMBOS.MAX_NUM];
	
	/// <summary>
	/// True while a combo number is sliding into place. One flag is shared by all tiers. It clears
	/// when the slide ends or when the combo drops to zero.
	/// </summary>
	private bool m_isPlayAnimation = false;
	#endregion
	
	#region joyStick
	public GameObject m_joyStickPerfab;
	private GameObject m_joyStick;
	/// <summary>
	/// Whether the on-screen stick is shown. EnableJoystick keeps it false while a hardware pad is
	/// attached and pad control is on.
	/// </summary>
	private bool m_enableJoystick = false;
	private EZScreenPlacement m_joyStickSP;
	private EZScreenPlacement m_joyStickBGSP;
	/// <summary>
	/// Screen positions of the stick and its background when the prefab was created; ResetJoyStick
	/// restores them.
	/// </summary>
	private Vector3 m_JoystickBgInitPos;
	private Vector3 m_JoystickInitPos;
	private PackedSprite m_joyStickBGPS;
	#endregion
	
	#region GameBg
	public GameObject m_gameBgPerfab;
	private GameObject m_gameBg;
	#endregion
	
	#region StartWave
	public GameObject m_startWavePerfab;
	/// <summary>
	/// Wave banner shown at level start. It is kept between calls so InitWaveStart can reactivate
	/// it instead of creating a new one.
	/// </summary>
	[HideInInspector]
	public GameObject m_startWave;
	/// <summary>
	/// Banner sequence for non-endless levels. 0 is idle; 1 is set by PlayWaveStarAnimation and
	/// starts the lights; 2 and 3 wait for the light moves; 4 waits for the banner fade; 5 means
	/// finished. Unless the level is endless, PauseGame only works in state 5.
	/// </summary>
	private int m_startWaveState = 0;
	/// <summary>
	/// Distance in pixels from the centre anchor at which the banner lights stop: -80 for the left
	/// light and +80 for the right.
	/// </summary>
	private int m_WaveStartXfix = 80;
	PackedSprite StartBg;
	PackedSprite LightLeft;
	PackedSprite LightRight;
	SpriteText WaveText;
	SpriteText StartText;
	PackedSprite GameBeginBg;
	
	EZScreenPlacement LightLeftSp;
	EZScreenPlacement LightRightSp;
	#endregion
	
	#region Effect
	BlurEffect m_blurEffect;
	PostEffectsBase m_colorCorrectionCurves;
	/// <summary>
	/// Bloom and fisheye effects found on the main camera by InitEffect, which switches both off at
	/// level start.
	/// </summary>
	BloomAndLensFlares m_BloomAndLensFlares;
	Fisheye m_Fisheye;

	/// <summary>
	/// Full-screen backdrops for pause, success and failure. InitEffect sizes each to the screen
	/// plus 10 pixels and keeps it inactive until needed.
	/// </summary>
	public GameObject m_pauseBgPerfab;
	public GameObject m_finishedBgPerfab;
	public GameObject m_failBgPerfab;
	private GameObject m_pauseBg;
	private GameObject m_finishedBg;
	private GameObject m_failBg;
	#endregion
	
	#region WaveEndUI
	public GameObject m_WaveEndPerfab;
	public GameObject m_WaveEndPerfabAndroid;
	private GameObject m_WaveEnd;
	
	SpriteText WaveAwardText;
	SpriteText WaveAwardNumText;
	SpriteText CollectedText;
	SpriteText CollectedNumText;
	SpriteText ComboBonusText;
	SpriteText ComboBonusNumText;
	SpriteText WaveTotalText;
	SpriteText WaveTotalNumText;
	SpriteText CurTotalText;
	SpriteText CurTotalNumText;
	
	SpriteText StoreButtonText;
	SpriteText NextRetrtButtonText;
	SpriteText Unlock1Text;
	UIPanel Unlock1Panel;
	SpriteText Unlock2Text;
	UIPanel Unlock2Panel;
	SpriteText Unlock3Text;
	UIPanel Unlock3Panel;
	SpriteText UnlockBonusText;
	PackedSprite UnlockBonusIcon;
	UIPanel UnlockBonusPanel;
	SpriteText WaveEndShopTip;
	
	SpriteText WaveEndText;
	UIPanel WaveEndPanel;
	UIButton StoreButton;
	UIButton NextRetryButton;
	PackedSprite DownLight;
	PackedSprite UpLight;
	
	/// <summary>
	/// True from StartWaveEnd until ClearWaveEnd. While set, LateUpdate runs only UpdateWaveEnd and
	/// skips every running-game HUD update.
	/// </summary>
	[HideInInspector]
	public bool m_waveIsEnd = false;
	/// <summary>
	/// The outcome passed to StartWaveEnd. It decides whether the finished music plays, which
	/// unlock branch state 12 takes and whether the shop tip appears.
	/// </summary>
	private bool m_waveEndResult = false;
	/// <summary>
	/// Current step of the built-in result screen, advanced by UpdateWaveEnd; that method describes
	/// the order.
	/// </summary>
	private int m_waveEndState = 0;
	
	/// <summary>
	/// Seconds left before CheckWaveEndWaitOk reports true; UpdateWaveEnd counts it down each
	/// frame.
	/// </summary>
	private float m_waveEndTime = 0;
	
	/// <summary>
	/// Row counter for stacking unlock lines on the result screen. It starts at 1, and each shown
	/// bonus or unlock line raises it, so the next line sits 30 pixels lower.
	/// </summary>
	private int m_unlockCount = 0;
	/// <summary>
	/// Popup data gathered by StartWaveEnd and used by state 0 of UpdateWaveEnd. m_unlockType 0
	/// means a skill and 1 a facility; the two ids are text ids for name and description.
	/// </summary>
	private int m_unlockType = 0;
	private int m_unlockNameId = 0;
	private int m_unlockDescribeId = 0;
	/// <summary>
	/// Pending-popup flags. UpdateWaveEnd clears each when its popup opens, checking them in the
	/// order skill or facility, character, mission, one popup per pass.
	/// </summary>
	private bool m_isHaveUnlockSkillOrFacilities = false;
	private bool m_isHaveUnlockExploader        = false;
	private bool m_isHaveUnlockRuinMission      = false;
					
	private AudioSource m_sfxSource;
	public AudioClip WaveFinishedMusic;
	public AudioClip WaveFailedMusic;
	#endregion
	
	#region playerDyingState
	public enum PLAYER_DIYING_SATET{
		NONE = 0,
		INIT,
		FADE,
		WAIT_FADE,
		SHOW,
		WAIT_SHOW
	}
	/// <summary>
	/// Current step of the dying overlay pulse; UpdatePlayerDiying describes the order.
	/// </summary>
	private PLAYER_DIYING_SATET m_palyerDiyingState = PLAYER_DIYING_SATET.NONE;
	#endregion
	
	#region Revive
	public GameObject m_reviveMenu;
	private GameObject m_reviveObject;
	/// <summary>
	/// How many times the revive popup has opened this level. The value is passed to UIRevive.Popup
	/// and then incremented.
	/// </summary>
	private int m_reviveTime = 0;
	public GameObject m_reviveButtonPrefab;
	private GameObject m_reviveButton;
	private EZScreenPlacement m_reviveButtonSP;
	private GameObject m_reviveArrow;
	private Animation m_reviveArrowAnim;
	private GameObject m_reviveSoft;
	private GameObject m_reviveHard;
	private SpriteText m_reviveText;
	private SpriteText m_reviveCostNumText;
	private GameObject m_revivePartner;
	public GameObject m_retreatButtonPrefab;
	private GameObject m_retreatButton;
	private SpriteText m_retreatButtonText;
	/// <summary>
	/// Set while the partner revive button is on screen and pad control is on, so Update lets the
	/// LB key call HandleRevivePartner. It is cleared after a paid partner revive.
	/// </summary>
	public bool canGetKeyLB;
	#endregion
	
	#region Unlock
	public GameObject m_UnlockPerfab;
	public GameObject m_UnlockExploaderPerfab;
	public GameObject m_UnlockPerfabAndroid;
	public GameObject m_UnlockExploaderPerfabAndroid;
	private GameObject m_UnlockObject;
	private GameObject m_UnlockTapContinue;
	private GameObject m_UnlockExploader;	
	private float m_unlockFixX = -60.0f;
	private float m_unlockFixY = -30.0f;
	
	private string m_unlockIconName = string.Empty;
	
	public GameObject m_MissionUnlockPerfab;
	private string m_unlockRuinMissionText = string.Empty;
	#endregion
	
	#region AD
	/// <summary>
	/// Seconds until the next periodic play-time save. It is reloaded with m_saveTimeInterval, 60
	/// seconds, each time it passes zero.
	/// </summary>
	private float m_saveTimeCoolDonw = 0.0f;
	private float m_saveTimeInterval = 60.0f;

	/// <summary>
	/// True while skill buttons are held back for the skill tutorial. InitSkillCollect sets it,
	/// EnableSkillAfterTutorial clears it, and HideTutorial checks it.
	/// </summary>
	private bool m_skillTutorialHanging = false;
	#endregion
	
	public int frameFreq = 30;

	
	/// <summary>
	/// Animation components of the endless-mode banner, each played once by PlayWaveStarAnimation.
	/// </summary>
	[HideInInspector]
    public Animation[] m_waveStartAnimations;

	/// <summary>
	/// Result-screen controllers for endless and mission levels, taken from the wave-end prefab by
	/// InitWaveEnd. When one is set, UpdateWaveEnd hands each frame to it instead of running the
	/// built-in result steps.
	/// </summary>
	[HideInInspector]
	public EndlessLevelEnd m_endlessWaveEndScript = null;
	
	[HideInInspector]
	public MissionLevelEnd m_MissionWaveEndScript = null;
	
	private GameObject RateAppObj;
	
	// Use this for initialization
	void Start () {
		// The guard stops a second instance from building another HUD. Active is assigned only
		// after every Init call, so anything reading UIGameManager.Active during this setup still
		// sees null.
		if (Active == null) {
			m_IsNeedNoShowPauseMenu = false;
			InitEffect();
			// Choice of banner number: endless levels always show 1. Missions pass
			// SELECT_MISSION_INDEX, which InitWaveStart displays plus one. Normal levels use the
			// selected character's saved wave.
			if(EndlessLevel.Active)
			{
				InitWaveStart(1);
			}
			else if(MissionLevel.Active)
			{
				InitWaveStart(UIShop.SELECT_MISSION_INDEX);
			}
			else
			{
				InitWaveStart(DataCache.CurrentPlayerInfo.GetWaveLevel((int)UICharacterSelect.SelectCharacterType));
			}
			
			// The skill collection is created by the last Init call here. The skill buttons
			// themselves are laid out later from Update, once LevelInfo.Active holds a local
			// character that has skills.
			InitWaveEnd();
			InitMainCharacterHp();
			InitEnemyHp();
			InitProgressBar();
			InitPlayerDiying();
			InitEnemyIcon();
			InitPause();
			InitGameMenu();
			InitChangeEquip();
			InitCombosCollect();
			InitJoyStick();
			InitGameBg();
			EnableAllSkillAndItem();
			InitSavePlayTime();
			InitRevive();
			InitSkillAndFacilitiesCollect();
			
			Active = this;
			
			// With a pad attached, the on-screen stick is hidden and pad letters appear on the
			// skill buttons. Without one, the stick is shown instead. Update repeats this switch
			// whenever a pad is plugged in or removed during play.
			if (JoystickCtrl.Active)
			{
				JoystickCtrl.Active.TurnOn = true;
				JoystickCtrl.Active.InitArrow();
				JoystickCtrl.Active.CanPressSkillButton = true;
				if (JoystickCtrl.Active.ExistJoystick())
				{
					JoystickCtrl.Active.HasJoystick = true;
					DisableJoystick();
					ShowJoystickTipIcon(true);
				}
				else
				{
					JoystickCtrl.Active.HasJoystick = false;
					EnableJoystick();
					ShowJoystickTipIcon(false);
				}
				
			}
		}
	}
	
	public void PlaySfx(AudioClip sound)
	{
		AudioManager.PlaySfx(m_sfxSource, sound);
	}
	
	void Update(){
		// The layout is retried every frame until InitSkillCollect succeeds. The one-second
		// delayed collider enlargement is scheduled only on the frame it succeeds, so it runs
		// once.
		if(m_InitSkill == false){
			InitSkillCollect();
			if(m_InitSkill){
				Invoke("ModifySkillBoxcollider", 1.0F);
			}
		}
		
		UpdateWaveStartAnimation();
		
		// Pad handling runs whether or not the game is paused. The on-screen stick is only swapped
		// while unpaused, because pausing has already hidden it through HidePauseButton.
		if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			// 若原先未插入手把，之後插入了手把，則顯示搖桿與按鈕的提示符號
			if (!JoystickCtrl.Active.HasJoystick && JoystickCtrl.Active.ExistJoystick())
			{
				JoystickCtrl.Active.HasJoystick = true;
				JoystickCtrl.Active.ShowArrow();
				ShowJoystickTipIcon(true);
				if (! LevelInfo.GAME_PAUSE)
					DisableJoystick();
			}
			// 若原先有插入手把，之後拔除了手把，則隱藏搖桿與按鈕的提示符號並顯示代替的 UI
			if (JoystickCtrl.Active.HasJoystick && !JoystickCtrl.Active.ExistJoystick())
			{
				JoystickCtrl.Active.HasJoystick = false;
				JoystickCtrl.Active.HideArrow();
				ShowJoystickTipIcon(false);
				if (! LevelInfo.GAME_PAUSE)
					EnableJoystick();
			}
			
			JoystickCtrl.Active.UpdateControlDirection();
			JoystickCtrl.Active.UpdateControlJoystickPluginTest();
			// While the level or its end script has canGetKeyA set, A and B input is left to the
			// end-of-level screen. Otherwise UpdateControlAB routes A and B to gameplay. Normal
			// levels always route them.
			if (EndlessLevel.Active)
			{
				if (EndlessLevel.Active.canGetKeyA){
				}
				else if(!(m_endlessWaveEndScript && m_endlessWaveEndScript.canGetKeyA)){
					JoystickCtrl.Active.UpdateControlAB();	
				}
			}
			else if (MissionLevel.Active)
			{
				if(MissionLevel.Active.canGetKeyA){
				}
				else if(!(m_MissionWaveEndScript && m_MissionWaveEndScript.canGetKeyA)){
					JoystickCtrl.Active.UpdateControlAB();	
				}
			}
			else
				JoystickCtrl.Active.UpdateControlAB();
			
			if(canGetKeyLB && InputAdapter.GetKeyLB())
			{
				HandleRevivePartner();
			}
		}
		
		// While a mission is ending and the result screen has not started, the bar alternates its
		// two fills every 0.2 seconds.
		if(m_waveIsEnd == false && MissionManager.Active && MissionManager.Active.IsEnding){
			if(m_progressBar){
				PackedSprite downPs=m_progressBar.transform.FindChild("Fg").GetComponent<PackedSprite>();
				PackedSprite upPs=m_progressBar.transform.FindChild("Fg2").GetComponent<PackedSprite>();
				downPs.Hide(hideFlag);
				upPs.Hide(!hideFlag);
			}
			
			hideTime -= Time.deltaTime;
			if(hideTime <= 0){
				hideFlag = !hideFlag;
				hideTime = 0.2F;
			}
		}
	}
	
	void LateUpdate(){
		// While a tutorial is active, everything is skipped, including the play-time save and the
		// discount countdown.
		if(TutorialManager.Active && TutorialManager.Active.IsActive()){
			return;
		}
		
		if(m_waveIsEnd == false){
			// GetKey is true on every frame the key is held. PauseGame ignores calls once the game
			// is paused, so holding the key does not pause again.
			if(Input.GetKey(KeyCode.Escape)){
				PauseGame();

				if(Global.IsNetWork && NetworkLevelLoad.ACTIVE){
					NetworkLevelLoad.ACTIVE.CallGamePause();
				}
			}
			
			// While paused, only the menu is kept in step. The running branch also calls
			// processGameMenu, so the menu closes on the first frame after unpausing.
			if(LevelInfo.GAME_PAUSE){
				processGameMenu();
			}
			else{
				processComBos();
				processMainCharHpFollow();
				processEnemyCharHpFollow();
				processSkillUpdate();
				
				UpdatePlayerDiying();
				processChangeEquip();
				processPause();
				processGameMenu();
				processRevivePartnerButton();
			}
		}
		else{
			UpdateWaveEnd();
		}
		
		// These two updates run on every frame that reaches this point, paused or not, and also
		// during the result screen.
		UpdateSavePlayTime();
		
		// 更新頭盔折扣狀態
        UpdateHalfPriceTime();
		
	}
	
	#region Save Play Time
	/// <summary>
	/// The first save happens one full interval after level start.
	/// </summary>
	public void InitSavePlayTime(){
		m_saveTimeCoolDonw = m_saveTimeInterval;
	}
	
	/// <summary>
	/// When the countdown drops below zero (with the default, after 60 seconds), play time is saved
	/// and the countdown restarts from the full interval.
	/// </summary>
	public void UpdateSavePlayTime(){
		m_saveTimeCoolDonw -= Time.deltaTime;
		if(m_saveTimeCoolDonw < 0){
			m_saveTimeCoolDonw = m_saveTimeInterval;
			SavePlayTime();
		}
	}
	#endregion
	
	#region Revive
	/// <summary>
	/// Creates the revive popup, the revive button and the retreat button, each guarded by a null
	/// check so repeat calls add nothing. All three stay inactive until StartReviveMenu,
	/// EndReviveMenu or ShowRevivePartnerButton shows them.
	/// </summary>
	public void InitRevive(){
		if(m_reviveMenu && m_reviveObject == null){
			m_reviveObject = Instantiate(m_reviveMenu) as GameObject;
			m_reviveObject.SetActiveRecursively(false);
		}
		
		if(m_reviveButtonPrefab && m_reviveButton == null){
			m_reviveButton = Instantiate(m_reviveButtonPrefab) as GameObject;
			m_reviveButtonSP = m_reviveButton.GetComponent<EZScreenPlacement>();
			// The Arrow child marks the button as a partner revive (see PartnerReviveButton). The
			// two currency icons are switched per cost type when the button is shown.
			m_reviveArrow = m_reviveButton.transform.FindChild("Arrow").gameObject;
			m_reviveArrowAnim = m_reviveButton.transform.FindChild("Arrow/Arrow").GetComponent<Animation>();
			m_reviveSoft = m_reviveButton.transform.FindChild("IconMoney").gameObject;
			m_reviveHard = m_reviveButton.transform.FindChild("IconRocks").gameObject;
			m_reviveText = m_reviveButton.transform.FindChild("Text_Revive").GetComponent<SpriteText>();
			m_reviveText.Text = DataTables.GetTextDataByID(351, UICharacterSelect.LanguageType);
			m_reviveCostNumText = m_reviveButton.transform.FindChild("Text_Number").GetComponent<SpriteText>();
			m_reviveButton.SetActiveRecursively(false);
		}
		
		if(m_retreatButtonPrefab && m_retreatButton == null){
			m_retreatButton = Instantiate(m_retreatButtonPrefab) as GameObject;
			m_retreatButtonText = m_retreatButton.transform.FindChild("RetreatText").GetComponent<SpriteText>();
			m_retreatButtonText.Text = DataTables.GetTextDataByID(121, UICharacterSelect.LanguageType);
			m_retreatButton.SetActiveRecursively(false);
		}
	}
	#endregion

	#region Unlock
	/// <summary>
	/// Builds the popup shown by wave-end state 0. Type 0 copies the skill's icon UVs from the
	/// skill collection, type 1 copies the facility icon from the facility collection, and any
	/// other type shows no icon. The tap-to-continue line starts hidden; state 23 reveals it after
	/// its wait.
	/// </summary>
	public void InitUnlock(int type, string iconName, int nameId, int DescripttionId){
		if(m_UnlockPerfab){
			m_UnlockObject = Instantiate(m_UnlockPerfab) as GameObject;
			SpriteText titleText = m_UnlockObject.transform.FindChild("Text_Unlock").GetComponent<SpriteText>();
			SpriteText nameText = m_UnlockObject.transform.FindChild("Text_Name").GetComponent<SpriteText>();
			SpriteText goToStoreText = m_UnlockObject.transform.FindChild("Text_GoToStore").GetComponent<SpriteText>();
			SpriteText descriptionText = m_UnlockObject.transform.FindChild("Text_Description").GetComponent<SpriteText>();
			SpriteText tapContinueText = m_UnlockObject.transform.FindChild("Text_TapToContinue").GetComponent<SpriteText>();
			PackedSprite iconSpriteSkill = m_UnlockObject.transform.FindChild("ICON_Skill").GetComponent<PackedSprite>();
			PackedSprite iconSpriteTurret = m_UnlockObject.transform.FindChild("ICON_Turret").GetComponent<PackedSprite>();
			
			if(type == 0){// skill
				titleText.Text = DataTables.GetTextDataByID(135, UICharacterSelect.LanguageType);

				// Depends on InitSkillAndFacilitiesCollect having created m_SkillCollect. The icon
				// is found under the path iconName followed by /SkillIcon.
				PackedSprite skillSprite = m_SkillCollect.transform.FindChild(iconName+"/SkillIcon").GetComponent<PackedSprite>();
				iconSpriteSkill.SetUVs(skillSprite.GetUVs());
				iconSpriteTurret.Hide(true);
			}
			else if(type == 1){// facilities
				titleText.Text = DataTables.GetTextDataByID(137, UICharacterSelect.LanguageType);

				PackedSprite turretSprite = m_FacilitiesCollect.transform.FindChild(iconName).GetComponent<PackedSprite>();
				iconSpriteTurret.SetUVs(turretSprite.GetUVs());
				iconSpriteSkill.Hide(true);
			}
			else{
				titleText.Text = DataTables.GetTextDataByID(387, UICharacterSelect.LanguageType);
				iconSpriteSkill.Hide(true);
				iconSpriteTurret.Hide(true);
			}

			nameText.Text = DataTables.GetTextDataByID(nameId, UICharacterSelect.LanguageType);
			descriptionText.Text = DataTables.GetTextDataByID(DescripttionId, UICharacterSelect.LanguageType);
			goToStoreText.Text = DataTables.GetTextDataByID(253, UICharacterSelect.LanguageType);
			tapContinueText.Text = DataTables.GetTextDataByID(237, UICharacterSelect.LanguageType);
			m_UnlockTapContinue = tapContinueText.gameObject;
			m_UnlockTapContinue.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Mission variant of the unlock popup. Its description is the text IsMap3MissonUnlock prepared
	/// in m_unlockRuinMissionText, so that check must run first.
	/// </summary>
	public void InitMissionUnlock(){
		if(m_MissionUnlockPerfab){
			m_UnlockObject = Instantiate(m_MissionUnlockPerfab) as GameObject;
			SpriteText titleText = m_UnlockObject.transform.FindChild("Text_Unlock").GetComponent<SpriteText>();
			SpriteText descriptionText = m_UnlockObject.transform.FindChild("Text_Description").GetComponent<SpriteText>();
			SpriteText tapContinueText = m_UnlockObject.transform.FindChild("Text_TapToContinue").GetComponent<SpriteText>();
			
			titleText.Text = DataTables.GetTextDataByID(388, UICharacterSelect.LanguageType);
			descriptionText.Text = m_unlockRuinMissionText;
			tapContinueText.Text = DataTables.GetTextDataByID(237, UICharacterSelect.LanguageType);
			m_UnlockTapContinue = tapContinueText.gameObject;
			m_UnlockTapContinue.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Popup for the newly selectable character, queued when IsCharacterUnlcok returned true at
	/// wave end.
	/// </summary>
	public void InitUnlockExploader(){
		if(m_UnlockExploaderPerfab){
			m_UnlockObject = Instantiate(m_UnlockExploaderPerfab) as GameObject;
			SpriteText titleText = m_UnlockObject.transform.FindChild("Text_Unlock").GetComponent<SpriteText>();
			SpriteText tapContinueText = m_UnlockObject.transform.FindChild("Text_TapToContinue").GetComponent<SpriteText>();
			SpriteText goToStoreText = m_UnlockObject.transform.FindChild("Text_GoToStore").GetComponent<SpriteText>();
			
			titleText.Text = DataTables.GetTextDataByID(138, UICharacterSelect.LanguageType);
			tapContinueText.Text = DataTables.GetTextDataByID(237, UICharacterSelect.LanguageType);
			goToStoreText.Text = DataTables.GetTextDataByID(255, UICharacterSelect.LanguageType);
			m_UnlockTapContinue = tapContinueText.gameObject;
			m_UnlockTapContinue.SetActiveRecursively(false);
		}
	}
	#endregion
	
	#region InitGameBg
	/// <summary>
	/// The background is made 40 pixels wider and taller than the screen. Start runs on the sprite
	/// before PixelSize is changed.
	/// </summary>
	public void InitGameBg(){
		m_gameBg = Instantiate(m_gameBgPerfab) as GameObject;
		PackedSprite gameBgPs = m_gameBg.GetComponent<PackedSprite>();
		gameBgPs.Start();
		gameBgPs.PixelSize = new Vector2(Screen.width+40, Screen.height+40);
	}
	#endregion
	#region InitGameDemo
	public void InitGameDemo()
	{
		// Loads and spawns the Logo_Lite prefab from Resources. The spawned object is not kept in
		// a field.
		GameObject gameDemo = Resources.Load("UI/SHOP/Logo_Lite") as GameObject;
		gameDemo = Instantiate(gameDemo) as GameObject;
	}
	#endregion
	#region InitJoyStick
	/// <summary>
	/// Caches the stick and background placements and records their starting screen positions for
	/// ResetJoyStick.
	/// </summary>
	public void InitJoyStick(){
		m_joyStick = Instantiate(m_joyStickPerfab) as GameObject;
		m_joyStickSP=m_joyStick.transform.FindChild("Joystick").GetComponent<EZScreenPlacement>();
		m_joyStickBGSP=m_joyStick.transform.FindChild("BG").GetComponent<EZScreenPlacement>();
		m_joyStickBGPS=m_joyStick.transform.FindChild("BG").GetComponent<PackedSprite>();
		
		m_JoystickBgInitPos = m_joyStickBGSP.screenPos;
		m_JoystickInitPos = m_joyStickSP.screenPos;
	}
	#endregion
	
	#region  InitProgressBar
	/// <summary>
	/// Moves the bar's head to the bar's left end, truncates both fills to empty and hides the
	/// upper fill, then counts the level's enemies. Example: a head at x 400 with a 200-pixel fill
	/// at scale 1 gives beginLength 200 and beginX 300.
	/// </summary>
	public void InitProgressBar(){
		GameObject progressBarPerfab = Resources.Load("UI/Global/UI_ProgressBar") as GameObject;
		m_progressBar = Instantiate(progressBarPerfab) as GameObject;
		if(m_progressBar){
			PackedSprite upPs=m_progressBar.transform.FindChild("Fg2").GetComponent<PackedSprite>();
			upPs.TruncateRight(0.0f);
			upPs.Hide(true);
			
			PackedSprite ps=m_progressBar.transform.FindChild("Fg").GetComponent<PackedSprite>();
			EZScreenPlacement head=m_progressBar.transform.FindChild("Head").GetComponent<EZScreenPlacement>();
			beginLength = ps.ImageSize.x * ps.transform.localScale.x;
			beginX = head.screenPos.x - beginLength/2;
			beginY = head.screenPos.y;
			
			head.PositionOnScreen((int)beginX,(int)beginY,-2.0F);
			ps.TruncateRight(0.0f);
		}
		
		// totalEnemyNum is added to here, not reset first. A looping spawner counts five times its
		// numbers: a loop with counts 3 and 2 adds 25, while the same counts without looping add
		// 5. Empty prefab slots are skipped.
		GameObject[] go;
		go=GameObject.FindGameObjectsWithTag(Global.SPAWNER_TAG);
		for(int i=0;i<go.Length;i++){
			Spawner s=go[i].GetComponent<Spawner>();
			if(s){
				for(int j=0;j<s.m_enemyPrefabs.Length;j++){
					if(s.m_enemyPrefabs[j]){
						if(s.m_loop){
							totalEnemyNum += 5 * s.m_enemyNumber[j];
						}
						else{
							totalEnemyNum += s.m_enemyNumber[j];
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Fraction of enemies killed, capped at 1: 30 of 40 gives 0.75, and 50 of 40 gives 1. The
	/// division is done in float, so with totalEnemyNum 0 it yields infinity, capped to 1, or NaN
	/// when killedEnemyNum is also 0.
	/// </summary>
	public float CalcTrunValue(){
		trunValue = 1.0f * killedEnemyNum / totalEnemyNum;
		trunValue = (trunValue > 1.0f)?1.0f:trunValue;
		return trunValue;
	}
	
	/// <summary>
	/// val is expected between 0 and 1. With beginX 300 and beginLength 200, a val of 0.5 puts the
	/// head at x 400 and truncates both fills to half.
	/// </summary>
	public void UpdateProgressBar(float val){
		if(m_progressBar){
			int x = (int)(beginX + beginLength * val);
			int y = (int)beginY;
			
			EZScreenPlacement head=m_progressBar.transform.FindChild("Head").GetComponent<EZScreenPlacement>();
			head.PositionOnScreen(x,y,-2.0F);
			
			PackedSprite downPs=m_progressBar.transform.FindChild("Fg").GetComponent<PackedSprite>();
			downPs.TruncateRight(val);
			
			PackedSprite upPs=m_progressBar.transform.FindChild("Fg2").GetComponent<PackedSprite>();
			upPs.TruncateRight(val);
		}
	}
	
	/// <summary>
	/// Returns the bar to empty with the lower fill visible and the head at the left end, undoing
	/// the blink that Update runs while a mission ends.
	/// </summary>
	public void ResetProgressBar(){
		if(m_progressBar){
			PackedSprite downPs=m_progressBar.transform.FindChild("Fg").GetComponent<PackedSprite>();
			downPs.TruncateRight(0.0f);
			downPs.Hide(false);
			
			PackedSprite upPs=m_progressBar.transform.FindChild("Fg2").GetComponent<PackedSprite>();
			upPs.TruncateRight(0.0f);
			upPs.Hide(true);
			
			EZScreenPlacement head=m_progressBar.transform.FindChild("Head").GetComponent<EZScreenPlacement>();
			head.PositionOnScreen((int)beginX,(int)beginY,-2.0F);
		}
	}
	
	/// <summary>
	/// Recounts enemies for the current endless spawner group only. Kills and total are reset
	/// first, and the same looping rule as InitProgressBar applies, so the fraction restarts at 0.
	/// </summary>
	public void ResetEndlessEnemyNum()
	{
		killedEnemyNum = 0;
		totalEnemyNum = 0;
		
		if (EndlessLevel.Active != null)
		{
			if (EndlessLevel.Active.m_currentSpawner != null)
			{
				Spawner[] Spawners = EndlessLevel.Active.m_currentSpawner.GetComponentsInChildren<Spawner>();
				foreach (Spawner s in Spawners){
					if(s){
						for(int j=0;j<s.m_enemyPrefabs.Length;j++){
							if(s.m_enemyPrefabs[j]){
								if(s.m_loop){
									totalEnemyNum += 5 * s.m_enemyNumber[j];
								}
								else{
									totalEnemyNum += s.m_enemyNumber[j];
								}
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Shows the lower fill and hides the upper one without changing how far either is filled.
	/// </summary>
	public void FixProgressBar(){
		if(m_progressBar){
			PackedSprite downPs=m_progressBar.transform.FindChild("Fg").GetComponent<PackedSprite>();
			downPs.Hide(false);

			PackedSprite upPs=m_progressBar.transform.FindChild("Fg2").GetComponent<PackedSprite>();
			upPs.Hide(true);
		}
	}
	#endregion
	
	#region InitEnemyHp
	/// <summary>
	/// Every slot is filled here. processEnemyCharHpFollow and ShowPauseButton then use the slots
	/// without a null check, so this must run before either of them.
	/// </summary>
	public void InitEnemyHp(){
		for(int i=0;i<Global.MAX_ENEMY_NUM;i++){
			m_enmeyHpList[i] = Instantiate(m_enmeyHpPerfab) as GameObject;
		}
	}
	#endregion
	
	#region InitPlayerDiying
	/// <summary>
	/// The overlay stays inactive until StarPlayerDiying activates it.
	/// </summary>
	public void InitPlayerDiying(){
		m_playerDiying = Instantiate(m_playerDiyingPerfab) as GameObject;
		m_playerDiying.SetActiveRecursively(false);
	}
	#endregion
	
	#region InitEnemyIcon
	public void InitEnemyIcon(){
		m_enemyIconList = Instantiate(m_enemyIconPerfab) as GameObject;
		m_enemyIconList.SetActiveRecursively(false);
	}
	#endregion
	
	#region InitReBot
	public void InitRobot(){
		if(m_robotPerfab){
			
		}
	}
	#endregion
	
	#region InitPause
	/// <summary>
	/// The Active child is the pause button's highlight, shown and hidden by processPause.
	/// </summary>
	public void InitPause(){
		m_pause = Instantiate(m_pausePerfab) as GameObject;
		if(m_pause){
			Transform activeTR = m_pause.transform.FindChild("Active");
			if(activeTR){
				m_pauseActive = activeTR.gameObject;
				m_pauseActive.SetActiveRecursively(false);
			}
		}
	}
	#endregion
	
	#region InitGameMenu
	/// <summary>
	/// Labels are text ids from DataTables in the selected language. The music toggle reflects the
	/// current AudioListener volume, where 0 means off, and the radio button calls ChangeMusic on
	/// this script by name.
	/// </summary>
	public void InitGameMenu(){
		m_gameMenu = Instantiate(m_gameMenuPerfab) as GameObject;
		MusicText = m_gameMenu.transform.FindChild("MusicText").GetComponent<SpriteText>();
		SpriteText pauseText = m_gameMenu.transform.FindChild("PauseText").GetComponent<SpriteText>();
		SpriteText storeText = m_gameMenu.transform.FindChild("StoreText").GetComponent<SpriteText>();
		SpriteText resumeText = m_gameMenu.transform.FindChild("ResumeText").GetComponent<SpriteText>();
		pauseText.Text = DataTables.GetTextDataByID(123, UICharacterSelect.LanguageType);
		storeText.Text = DataTables.GetTextDataByID(121, UICharacterSelect.LanguageType);
		resumeText.Text = DataTables.GetTextDataByID(122, UICharacterSelect.LanguageType);
		
		MusicButton = m_gameMenu.transform.FindChild("MusicButton").GetComponent<UIRadioBtn>();
		if(AudioListener.volume == 0.0F){
			MusicText.Text = DataTables.GetTextDataByID(101, UICharacterSelect.LanguageType);
			MusicButton.Value = false;
		}
		else{
			MusicText.Text = DataTables.GetTextDataByID(100, UICharacterSelect.LanguageType);
			MusicButton.Value = true;
		}
		MusicButton.scriptWithMethodToInvoke = this;
		MusicButton.methodToInvoke = "ChangeMusic";
		
		m_gameMenu.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Toggles the master volume between 0 and 1; a volume that was anything other than 0 comes
	/// back as 1. When a pad drives the menu, the cursor is then put back on the music button in
	/// menuBG.
	/// </summary>
	public void ChangeMusic(){
		if(AudioListener.volume == 0.0F){
			MusicText.Text = DataTables.GetTextDataByID(100, UICharacterSelect.LanguageType);
			MusicButton.Value = true;
			AudioListener.volume = 1.0F;
		}
		else{
			MusicText.Text = DataTables.GetTextDataByID(101, UICharacterSelect.LanguageType);
			MusicButton.Value = false;
			AudioListener.volume = 0.0F;
		}
		
		if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			int index = JoystickCtrl.Active.GetPosition("ChangeMusic", null, JoystickCtrl.Active.menuBG);
			if (index > -1)
				JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.menuBG[index];
			else
				JoystickCtrl.Active.curButton = null;
			JoystickCtrl.Active.ShowArrow();
		}
	}
	#endregion
	
	#region InitChangeEquip
	/// <summary>
	/// The Active child highlights the change-equip button and is shown and hidden by
	/// processChangeEquip.
	/// </summary>
	public void InitChangeEquip(){
		m_changeEquip = Instantiate(m_changeEquipPerfab) as GameObject;
		if(m_changeEquip){
			Transform activeTR = m_changeEquip.transform.FindChild("Active");
			if(activeTR){
				m_changeEquipActive = activeTR.gameObject;
				m_changeEquipActive.SetActiveRecursively(false);
			}
		}
	}
	#endregion
	
	#region InitSkillAndFacilitiesCollect
	/// <summary>
	/// Creates the skill, facility and lost-equipment collections once each, all inactive.
	/// InitSkillCollect later activates the skill collection, and InitUnlock copies icons from the
	/// first two.
	/// </summary>
	public void InitSkillAndFacilitiesCollect(){
		if(m_SkillCollect == null && m_SkillCollectPerfab){
			m_SkillCollect = Instantiate(m_SkillCollectPerfab) as GameObject;
			m_SkillCollect.SetActiveRecursively(false);
		}
		
		if(m_FacilitiesCollect == null && m_FacilitiesCollectPerfab){
			m_FacilitiesCollect = Instantiate(m_FacilitiesCollectPerfab) as GameObject;
			m_FacilitiesCollect.SetActiveRecursively(false);
		}
		
		if(m_LostEquipCollect == null && m_LostEquipCollectPerfab){
			m_LostEquipCollect = Instantiate(m_LostEquipCollectPerfab) as GameObject;
			m_LostEquipCollect.SetActiveRecursively(false);
		}
	}
	#endregion
	
	#region InitCollect
	/// <summary>
	/// Lays out owned items from the right, one button per item type 0 to 8 with a positive count.
	/// With 60-pixel items, the first gets x -(60 + 190) = -250 and the second -(120 + 190 + 45) =
	/// -355. Each y is the item's height.
	/// </summary>
	public void InitItemCollect(){
		m_ItemCollect= Instantiate(m_ItemCollectPerfab) as GameObject;
		m_ItemCollect.SetActiveRecursively(false);
		
		int index = 1;
		int realfixx = 45;
		int realfixy = 0;
		
		for(int i=0;i<9;i++){
			Item item=UserPack.GetItemByType((Item.ItemType)i);
			if(item.GetItemNum() <= 0){
				continue;
			}
			
			Transform itemTR = m_ItemCollect.transform.FindChild(item.UI_NAME);
			if(itemTR){
				itemTR.gameObject.SetActiveRecursively(true);
				EZScreenPlacement ezP=itemTR.GetComponent<EZScreenPlacement>();
				PackedSprite itemActive = itemTR.FindChild("ItemActive").GetComponent<PackedSprite>();
				
				float fixx = -(itemActive.width*index+190+realfixx*(index-1));
				float fixy = itemActive.height+realfixy;
				Vector3 screenPos = new Vector3(fixx,fixy,ezP.screenPos.z);
				ezP.PositionOnScreen(screenPos);
				
				index++;
			}
		}
	}
	
	/// <summary>
	/// Finds the title and number texts for the small, middle and big tiers, all titled with text
	/// 241. The BIG title's width becomes titlePos.x, and each record badge is placed from it: the
	/// C badge 30 pixels further right, the others 80. For a 120-pixel title that is x 150 and 200.
	/// Every badge starts hidden.
	/// </summary>
	public void InitCombosCollect(){
		if(m_CombosCollectPerfab){
			m_CombosCollect = Instantiate(m_CombosCollectPerfab) as GameObject;
			
			Transform TransformTemp = m_CombosCollect.transform.Find("small");
			if(TransformTemp){
				Transform ChildTransform = TransformTemp.Find("TitleText");
				if(ChildTransform){
					m_CombosTemp[(int)COMBOS.SMALL].Title = ChildTransform.GetComponent<EZScreenPlacement>();
					m_CombosTemp[(int)COMBOS.SMALL].TitleText = ChildTransform.GetComponent<SpriteText>();
					m_CombosTemp[(int)COMBOS.SMALL].TitleText.Text = DataTables.GetTextDataByID(241, UICharacterSelect.LanguageType);
				}
				ChildTransform = TransformTemp.Find("NumText");
				if(ChildTransform){
					m_CombosTemp[(int)COMBOS.SMALL].Num = ChildTransform.GetComponent<EZScreenPlacement>();
					m_CombosTemp[(int)COMBOS.SMALL].NumText = ChildTransform.GetComponent<SpriteText>();
				}
			}
			
			TransformTemp = m_CombosCollect.transform.Find("middle");
			if(TransformTemp){
				Transform ChildTransform = TransformTemp.Find("TitleText");
				if(ChildTransform){
					m_CombosTemp[(int)COMBOS.MIDDLE].Title = ChildTransform.GetComponent<EZScreenPlacement>();
					m_CombosTemp[(int)COMBOS.MIDDLE].TitleText = ChildTransform.GetComponent<SpriteText>();
					m_CombosTemp[(int)COMBOS.MIDDLE].TitleText.Text = DataTables.GetTextDataByID(241, UICharacterSelect.LanguageType);
				}
				ChildTransform = TransformTemp.Find("NumText");
				if(ChildTransform){
					m_CombosTemp[(int)COMBOS.MIDDLE].Num = ChildTransform.GetComponent<EZScreenPlacement>();
					m_CombosTemp[(int)COMBOS.MIDDLE].NumText = ChildTransform.GetComponent<SpriteText>();
				}
			}
			Vector3 titlePos = Vector3.zero;
			TransformTemp  = m_CombosCollect.transform.Find("big");
			if(TransformTemp){
				Transform ChildTransform = TransformTemp.Find("TitleText");
				if(ChildTransform){
					m_CombosTemp[(int)COMBOS.BIG].Title = ChildTransform.GetComponent<EZScreenPlacement>();
					m_CombosTemp[(int)COMBOS.BIG].TitleText = ChildTransform.GetComponent<SpriteText>();
					m_CombosTemp[(int)COMBOS.BIG].TitleText.Text = DataTables.GetTextDataByID(241, UICharacterSelect.LanguageType);

					// Start runs on the text before its screen width is measured.
					m_CombosTemp[(int)COMBOS.BIG].TitleText.Start();
					titlePos = m_CombosTemp[(int)COMBOS.BIG].Title.screenPos;
					titlePos.x = m_CombosTemp[(int)COMBOS.BIG].TitleText.GetScreenWidth(m_CombosTemp[(int)COMBOS.BIG].TitleText.Text);
					titlePos.z = 0.0f;
				}
				
				ChildTransform = TransformTemp.Find("NumText");
				if(ChildTransform){
					m_CombosTemp[(int)COMBOS.BIG].Num = ChildTransform.GetComponent<EZScreenPlacement>();
					m_CombosTemp[(int)COMBOS.BIG].NumText = ChildTransform.GetComponent<SpriteText>();
				}
			}

			TransformTemp = m_CombosCollect.transform.Find("NewRecod_C");
			if( TransformTemp )
			{
				Vector3		fixPos = titlePos;
				m_CombosNewRecodeC = TransformTemp.GetComponent<PackedSprite>();
				fixPos.x += 30;
				EZScreenPlacement ezPlace = TransformTemp.GetComponent<EZScreenPlacement>();
				fixPos.z = ezPlace.screenPos.z;
				ezPlace.PositionOnScreen(fixPos);
				
				m_CombosNewRecodeC.Hide(true);
			}
			
			TransformTemp = m_CombosCollect.transform.Find("NewRecod_E");
			if( TransformTemp )
			{
				Vector3		fixPos = titlePos;
				m_CombosNewRecodeE = TransformTemp.GetComponent<PackedSprite>();
				fixPos.x += 80;
				EZScreenPlacement ezPlace = TransformTemp.GetComponent<EZScreenPlacement>();
				fixPos.z = ezPlace.screenPos.z;
				ezPlace.PositionOnScreen(fixPos);
				
				m_CombosNewRecodeE.Hide(true);
			}
			
			TransformTemp = m_CombosCollect.transform.Find("NewRecod_Turkey");
			if( TransformTemp )
			{
				Vector3		fixPos = titlePos;
				m_CombosNewRecodeT = TransformTemp.GetComponent<PackedSprite>();
				fixPos.x += 80;
				EZScreenPlacement ezPlace = TransformTemp.GetComponent<EZScreenPlacement>();
				fixPos.z = ezPlace.screenPos.z;
				ezPlace.PositionOnScreen(fixPos);
				
				m_CombosNewRecodeT.Hide(true);
			}
			
			TransformTemp = m_CombosCollect.transform.Find("NewRecod_A");
			if( TransformTemp )
			{
				Vector3		fixPos = titlePos;
				m_CombosNewRecodeA = TransformTemp.GetComponent<PackedSprite>();
				fixPos.x += 80;
				EZScreenPlacement ezPlace = TransformTemp.GetComponent<EZScreenPlacement>();
				fixPos.z = ezPlace.screenPos.z;
				ezPlace.PositionOnScreen(fixPos);
				
				m_CombosNewRecodeA.Hide(true);
			}
			
			TransformTemp = m_CombosCollect.transform.Find("NewRecod_Taiwan");
			if( TransformTemp )
			{
				Vector3		fixPos = titlePos;
				m_CombosNewRecodeCht = TransformTemp.GetComponent<PackedSprite>();
				fixPos.x += 80;
				EZScreenPlacement ezPlace = TransformTemp.GetComponent<EZScreenPlacement>();
				fixPos.z = ezPlace.screenPos.z;
				ezPlace.PositionOnScreen(fixPos);
				
				m_CombosNewRecodeCht.Hide(true);
			}
		}
		m_isPlayAnimation = false;
	}
	
	/// <summary>
	/// Invoked one second after InitSkillCollect succeeds. It grows each skill's SkillBg collider
	/// by 1.3 in x and y. InitSkillCollect had already grown the same colliders by 1.3, so they end
	/// at 1.69 times their prefab size.
	/// </summary>
	private void ModifySkillBoxcollider()
	{
		if (LevelInfo.Active == null)
			return;
		
		for(int i = 0 ; i < LevelInfo.Active.m_currentCharObjects.Count ;++i)
		{
			GameObject chracter = LevelInfo.Active.m_currentCharObjects[i];
			if(chracter)
			{
				// In network play only the locally owned character counts. The scan stops after
				// the first owned character, whether or not it has skills.
				if(Global.IsNetWork && chracter.networkView.isMine == false)
				{
					continue;
				}
				
				Actor actor=chracter.GetComponent<Actor>();
				int skillNum=actor.GetSkillNum(false);
				if(skillNum <= 0){
					break;
				}
				
				for(int j = 0 ; j < skillNum ; ++j)
				{
					Skill skill=actor.GetSkill(j);
					if(skill){
						Transform skillTR=m_SkillCollect.transform.FindChild(skill.UI_NAME);
						if(skillTR){
							BoxCollider boxCol = skillTR.FindChild("SkillBg").GetComponent<BoxCollider>();
							if(boxCol != null)
							{
								boxCol.size = new Vector3(boxCol.size.x*1.3F,boxCol.size.y*1.3F,boxCol.size.z);
							}
						}
					}
					
				}
				
				break;
			}
		}
	}
	
	// 因插入手把而取代搖桿與技能的地方，顯示提示符號
	private void ShowJoystickTipIcon(bool show)
	{
		// Walks the buttons the same way InitSkillCollect does: first owned character only,
		// passive skills skipped. Every keyboard and pad hint on each button is hidden first; if
		// show is true, one pad letter is then revealed. The R hint on the change-equip button
		// follows show as well.
		if (LevelInfo.Active == null)
			return;
		for(int i = 0 ; i < LevelInfo.Active.m_currentCharObjects.Count ;++i)
		{
			GameObject chracter = LevelInfo.Active.m_currentCharObjects[i];
			if(chracter)
			{
				if(Global.IsNetWork && chracter.networkView.isMine == false)
				{
					continue;
				}
				
				Actor actor=chracter.GetComponent<Actor>();
				int skillNum=actor.GetSkillNum(false);
				if(skillNum <= 0){
					break;
				}
				
				for(int j = 0 ; j < skillNum ; ++j)
				{
					Skill skill=actor.GetSkill(j);
					if(skill){
						Transform skillTR=m_SkillCollect.transform.FindChild(skill.UI_NAME);
						if(skillTR){
							if (skill.m_isPassiveSkill)
								continue;
							
							#region 鎖住遊戲時虛擬鍵盤與按鈕
							UIButton btnJ = null;
							UIButton btnK = null;
							UIButton btnL = null;
							UIButton btnSemicolon = null;
							Transform btnJTrans = skillTR.FindChild("KB_J");
							Transform btnKTrans = skillTR.FindChild("KB_K");
							Transform btnLTrans = skillTR.FindChild("KB_L");
							Transform btnSemicolonTrans = skillTR.FindChild("KB_Semicolon");
							if (btnJTrans != null)
								btnJ = btnJTrans.GetComponent<UIButton>();
							if (btnKTrans != null)
								btnK = btnKTrans.GetComponent<UIButton>();
							if (btnLTrans != null)
								btnL = btnLTrans.GetComponent<UIButton>();
							if(btnSemicolonTrans != null)
								btnSemicolon = btnSemicolonTrans.GetComponent<UIButton>();
							if (btnJ != null)
								btnJ.Hide(true);
							if (btnK != null)
								btnK.Hide(true);
							if (btnL != null)
								btnL.Hide(true);
							if (btnSemicolon != null)
								btnSemicolon.Hide(true);
							#endregion
							#region 鎖住遊戲時搖桿按鈕
							UIButton btnA = null;
							UIButton btnB = null;
							UIButton btnX = null;
							UIButton btnY = null;
							Transform btnATrans = skillTR.FindChild("KB_A");
							Transform btnBTrans = skillTR.FindChild("KB_B");
							Transform btnXTrans = skillTR.FindChild("KB_X");
							Transform btnYTrans = skillTR.FindChild("KB_Y");
							if (btnATrans != null)
								btnA = btnATrans.GetComponent<UIButton>();
							if (btnBTrans != null)
								btnB = btnBTrans.GetComponent<UIButton>();
							if (btnXTrans != null)
								btnX = btnXTrans.GetComponent<UIButton>();
							if (btnYTrans != null)
								btnY = btnYTrans.GetComponent<UIButton>();
							if (btnA != null)
								btnA.Hide(true);
							if (btnB != null)
								btnB.Hide(true);
							if (btnX != null)
								btnX.Hide(true);
							if (btnY != null)
								btnY.Hide(true);
							#endregion
							if (show)
							{
								if (skillNum >= 1)
								{
									// Buttons are laid out right to left in skill order, so
									// skillNum - 1 - j counts from the leftmost button. With four
									// skills, the leftmost (j 3) gets X, then A, then B, and the
									// rightmost (j 0) gets Y. Any fifth or later skill gets no
									// letter.
									switch (skillNum - 1 - j)
									{
									  case 0:
									    if (btnX != null)
									       btnX.Hide(false);
									    break;
									  case 1:
									    if (btnA != null)
									       btnA.Hide(false);
									    break;
									  case 2:
									    if (btnB != null)
									       btnB.Hide(false);
									    break;
									  case 3:
									    if (btnY != null)
									       btnY.Hide(false);
									    break;
									}
								}
								
								continue;
							}
						}
					}
				}
				
				break;
			}
		}
		
		
		if (m_changeEquip != null)
		{
			Transform t = m_changeEquip.transform.FindChild("KB_R");
			if (t != null)
			{
				PackedSprite ps = t.GetComponent<PackedSprite>();
				if (show)
					ps.Hide(false);
				else
					ps.Hide(true);
			}
		}
	}
	
	/// <summary>
	/// Lays out the local character's skill buttons right to left and builds m_skillTemp. It
	/// returns without setting m_InitSkill when there is no level, no owned character or no skills,
	/// so Update calls it again next frame.
	/// </summary>
	public void InitSkillCollect(){
		if (LevelInfo.Active == null)
			return;
		for(int i = 0 ; i < LevelInfo.Active.m_currentCharObjects.Count ;++i)
		{
			GameObject chracter = LevelInfo.Active.m_currentCharObjects[i];
			if(chracter)
			{
				if(Global.IsNetWork && chracter.networkView.isMine == false)
				{
					continue;
				}
				
				Actor actor=chracter.GetComponent<Actor>();

				int skillNum=actor.GetSkillNum(false);
				if(skillNum <= 0){
					break;
				}
				
				// Skill buttons are held back when a tutorial manager exists, the skill tutorial
				// is not yet done and no pad is attached. EnableSkillAfterTutorial shows them
				// again.
				if(TutorialManager.Active && !DataCache.CurrentPlayerInfo.m_tutorialStatus[(int)TutorialManager.TutorialIndex.Tutorial_Skill] && (JoystickCtrl.Active == null || !JoystickCtrl.Active.ExistJoystick())){
					m_skillTutorialHanging = true;
				}
				
				int index = 1;
				// The gap between buttons is a tenth of the screen width, fixed at 102 above 1024
				// pixels. On an 800-pixel screen with 64-pixel buttons, the first lands at x 800 -
				// 20 - 64 = 716 and the second at 800 - 20 - 128 - 80 = 572. y is the button
				// height plus 30.
				int realfixxw = (Screen.width > 1024)?102:(Screen.width/10);
				int realfixxh = -30;
				int realfixRight = 20;
				// Sized to the skill count at layout time. processSkillUpdate later indexes it
				// with the same skill indexes.
				m_skillTemp = new SkillTemp[skillNum];
				int waveLevelSave = DataCache.CurrentPlayerInfo.GetWaveLevel((int)UICharacterSelect.SelectCharacterType);
				// Only the buttons of equipped skills are activated below; every other child of
				// the collection stays inactive.
				m_SkillCollect.active = true;
				for(int j = 0 ; j < skillNum ; ++j)
				{
					Skill skill=actor.GetSkill(j);
					if(skill){
						Transform skillTR=m_SkillCollect.transform.FindChild(skill.UI_NAME);
						m_skillTemp[j].skillTR = skillTR;
						if(skillTR){
							skillTR.gameObject.SetActiveRecursively(true);
							EZScreenPlacement ezP=skillTR.GetComponent<EZScreenPlacement>();
							
							PackedSprite skillActive = skillTR.FindChild("SkillActive").GetComponent<PackedSprite>();
							m_skillTemp[j].SkillNoActive = skillTR.FindChild("SkillNoActive").GetComponent<PackedSprite>();
							m_skillTemp[j].SkillText = skillTR.FindChild("SkillText").GetComponent<SpriteText>();
							m_skillTemp[j].SkillActive = skillActive;
							
							BoxCollider boxCol = skillTR.FindChild("SkillBg").GetComponent<BoxCollider>();
							if( boxCol != null )
							{
								boxCol.size = new Vector3(boxCol.size.x*1.3F,boxCol.size.y*1.3F,boxCol.size.z);
							}
							
							float fixx = Screen.width -  realfixRight - skillActive.width*index - realfixxw*(index-1);
							float fixy = skillActive.height - realfixxh;
							Vector3 screenPos = new Vector3(fixx,fixy,ezP.screenPos.z);
							ezP.PositionOnScreen(screenPos);
							index++;
							// Logs one analytics event per equipped skill, using the instance name
							// with the text Clone removed and the saved wave.
							FlurryManager.LogEventWithPara("EquippedSkill", ((skill.gameObject.name.Replace("Clone", string.Empty))), "Wave_"+waveLevelSave);
							if(m_skillTutorialHanging){
								m_skillTemp[j].skillTR.gameObject.SetActiveRecursively(false);
							}

							// Passive skills show text 196, have neither overlay and get no input
							// hints.
							if(skill.m_isPassiveSkill){
								m_skillTemp[j].SkillText.Text = DataTables.GetTextDataByID(196, UICharacterSelect.LanguageType);
								m_skillTemp[j].SkillNoActive.Hide(true);
								m_skillTemp[j].SkillActive.Hide(true);
							}
							else{
								#region 鎖住遊戲時虛擬鍵盤與按鈕
								UIButton btnJ = null;
								UIButton btnK = null;
								UIButton btnL = null;
								UIButton btnSemicolon = null;
								Transform btnJTrans = skillTR.FindChild("KB_J");
								Transform btnKTrans = skillTR.FindChild("KB_K");
								Transform btnLTrans = skillTR.FindChild("KB_L");
								Transform btnSemicolonTrans = skillTR.FindChild("KB_Semicolon");
								if (btnJTrans != null)
									btnJ = btnJTrans.GetComponent<UIButton>();
								if (btnKTrans != null)
									btnK = btnKTrans.GetComponent<UIButton>();
								if (btnLTrans != null)
									btnL = btnLTrans.GetComponent<UIButton>();
								if(btnSemicolonTrans != null)
									btnSemicolon = btnSemicolonTrans.GetComponent<UIButton>();
								if (btnJ != null)
									btnJ.Hide(true);
								if (btnK != null)
									btnK.Hide(true);
								if (btnL != null)
									btnL.Hide(true);
								if (btnSemicolon != null)
									btnSemicolon.Hide(true);
								#endregion
								#region 鎖住遊戲時搖桿按鈕
								UIButton btnA = null;
								UIButton btnB = null;
								UIButton btnX = null;
								UIButton btnY = null;
								Transform btnATrans = skillTR.FindChild("KB_A");
								Transform btnBTrans = skillTR.FindChild("KB_B");
								Transform btnXTrans = skillTR.FindChild("KB_X");
								Transform btnYTrans = skillTR.FindChild("KB_Y");
								if (btnATrans != null)
									btnA = btnATrans.GetComponent<UIButton>();
								if (btnBTrans != null)
									btnB = btnBTrans.GetComponent<UIButton>();
								if (btnXTrans != null)
									btnX = btnXTrans.GetComponent<UIButton>();
								if (btnYTrans != null)
									btnY = btnYTrans.GetComponent<UIButton>();
								if (btnA != null)
									btnA.Hide(true);
								if (btnB != null)
									btnB.Hide(true);
								if (btnX != null)
									btnX.Hide(true);
								if (btnY != null)
									btnY.Hide(true);
								#endregion
								// Pad letters follow the same leftmost-first mapping as
								// ShowJoystickTipIcon, shown only when a pad is attached at layout
								// time.
								if (JoystickCtrl.Active && JoystickCtrl.Active.ExistJoystick() && skillNum >= 1)
								{
									switch (skillNum - 1 - j)
									{
									  case 0:
									    if (btnX != null)
									       btnX.Hide(false);
									    break;
									  case 1:
									    if (btnA != null)
									       btnA.Hide(false);
									    break;
									  case 2:
									    if (btnB != null)
									       btnB.Hide(false);
									    break;
									  case 3:
									    if (btnY != null)
									       btnY.Hide(false);
									    break;
									}
								}
							}
						}
					}
		
				}
				// The wave-start event is logged only when layout succeeds, which happens once per
				// manager instance.
				FlurryManager.LogEventWithPara("WaveStart", ("Wave_"+waveLevelSave), Global.CharString[(int)actor.m_characterType]);
				m_InitSkill = true;
				
				break;
			}
		}
	}
	#endregion
	
	#region InitMainCharacterHp
	public void InitMainCharacterHp(){
	}
	#endregion
	
	#region InitEffect
	/// <summary>
	/// Creates the three full-screen backdrops, each sized to the screen plus 10 pixels and left
	/// inactive. It also switches off bloom and fisheye on the main camera when those components
	/// exist. Start runs on each sprite before its PixelSize is set.
	/// </summary>
	public void InitEffect(){
		m_pauseBg = Instantiate(m_pauseBgPerfab) as GameObject;
		m_finishedBg = Instantiate(m_finishedBgPerfab) as GameObject;
		m_failBg = Instantiate(m_failBgPerfab) as GameObject;
		
		PackedSprite pauseBgPs = m_pauseBg.GetComponent<PackedSprite>();
		pauseBgPs.Start();
		pauseBgPs.PixelSize = new Vector2(Screen.width+10f, Screen.height+10f);

		PackedSprite finishedBgPs = m_finishedBg.GetComponent<PackedSprite>();
		finishedBgPs.Start();
		finishedBgPs.PixelSize = new Vector2(Screen.width+10f, Screen.height+10f);
		
		PackedSprite failBgPs = m_failBg.GetComponent<PackedSprite>();
		failBgPs.Start();
		failBgPs.PixelSize = new Vector2(Screen.width+10f, Screen.height+10f);
		
		m_pauseBg.SetActiveRecursively(false);
		m_finishedBg.SetActiveRecursively(false);
		m_failBg.SetActiveRecursively(false);
			
		m_BloomAndLensFlares = Camera.mainCamera.gameObject.GetComponent(typeof(BloomAndLensFlares)) as BloomAndLensFlares;
		m_Fisheye = Camera.mainCamera.gameObject.GetComponent(typeof(Fisheye)) as Fisheye;
		
		if(m_BloomAndLensFlares){
			m_BloomAndLensFlares.TurnUnEnable();
		}
		
		if(m_Fisheye){
			m_Fisheye.TurnUnEnable();
		}
	}
	#endregion
	
	#region WaveStart
	/// <summary>
	/// Shows the wave banner for level. Endless levels play the prefab's own Animation clips under
	/// text 42 plus the level. Other levels build the sliding-light banner, numbering missions as
	/// level + 1, and reset alphas and scales. In every case PlayWaveStarAnimation fires one second
	/// later.
	/// </summary>
	public void InitWaveStart(int level){
		if(m_startWavePerfab){
			
			if(m_startWave == null)
			{
				m_startWave = Instantiate(m_startWavePerfab) as GameObject;
			}
			else
			{
				m_startWave.SetActiveRecursively(true);
			}
			
			if(EndlessLevel.Active){
				
				this.m_waveStartAnimations = m_startWave.GetComponentsInChildren<Animation>();	
				StartText = m_startWave.transform.FindChild("Text/Text").GetComponent<SpriteText>();
				StartText.Text = DataTables.GetTextDataByID(42, UICharacterSelect.LanguageType)+level;
				Invoke("PlayWaveStarAnimation", 1.0F);
			}
			else{
				Transform gameBegin = m_startWave.transform.FindChild("GameBeginBg");
				if(gameBegin){
					GameBeginBg = gameBegin.GetComponent<PackedSprite>();
					GameBeginBg.Start();
					// The dimming layer covers the whole screen; DestroyGameBeginBg removes it at
					// the end of the sequence.
					GameBeginBg.SetSize(Screen.width, Screen.height);
				}
				
				StartBg = m_startWave.transform.FindChild("StartBg").GetComponent<PackedSprite>();
				LightLeft = StartBg.gameObject.transform.FindChild("LightLeft").GetComponent<PackedSprite>();
				LightRight = StartBg.gameObject.transform.FindChild("LightRight").GetComponent<PackedSprite>();
				
				LightLeftSp = m_startWave.transform.FindChild("StartBg/LightLeft").GetComponent<EZScreenPlacement>();
				LightRightSp = m_startWave.transform.FindChild("StartBg/LightRight").GetComponent<EZScreenPlacement>();
				
				LightLeft.Start();
				LightLeft.Hide(true);
				LightRight.Hide(true);
				StartBg.Start();
				
				// The banner's size comes from the light sprite: twice its width and 35 times its
				// height.
				StartBg.SetSize(LightLeft.width*2, LightLeft.height*35);

				WaveText = StartBg.gameObject.transform.FindChild("WaveText").GetComponent<SpriteText>();
				if(MissionLevel.Active){
					WaveText.Text = DataTables.GetTextDataByID(422, UICharacterSelect.LanguageType)+(level+1);
				}
				else{
					WaveText.Text = DataTables.GetTextDataByID(42, UICharacterSelect.LanguageType)+level;
				}
				
				StartText = StartBg.gameObject.transform.FindChild("StartText").GetComponent<SpriteText>();
				StartText.Text = DataTables.GetTextDataByID(120, UICharacterSelect.LanguageType);
				
				InitWaveStarAnimation();
				Invoke("PlayWaveStarAnimation", 1.0F);
			}
		}
	}

	/// <summary>
	/// Restores the banner sprites and texts to full opacity, and the texts to the scales that the
	/// state-3 zoom starts from (start text 1.5, wave text 2). This lets a reused banner replay
	/// with the same look.
	/// </summary>
	public void InitWaveStarAnimation(){
		Color color = StartBg.Color;
		color.a = 1.0F;
		StartBg.Color = color;
		
		color = StartText.Color;
		color.a = 1.0F;
		StartText.Color = color;
		
		color = WaveText.Color;
		color.a = 1.0F;
		WaveText.Color = color;
		
		if(GameBeginBg){
			color = GameBeginBg.Color;
			color.a = 1.0F;
			GameBeginBg.Color = color;
		}
		
		StartText.transform.localScale = new Vector3(1.5F,1.5F,1.5F);
		WaveText.transform.localScale = new Vector3(2.0F,2.0F,2.0F);
	}
	
	/// <summary>
	/// In endless levels every clip plays once. In other levels, setting state 1 starts the light
	/// sequence on the next Update.
	/// </summary>
	public void PlayWaveStarAnimation(){
		if (EndlessLevel.Active){
			foreach (Animation anim in m_waveStartAnimations)
            {
                anim.wrapMode = WrapMode.Once;
                anim.Play();
            }
		}
		else{
			m_startWaveState = 1;
		}
	}
	
	/// <summary>
	/// Completion callback of the final dimming fade started in state 3.
	/// </summary>
	public void DestroyGameBeginBg(EZAnimation ani){
		if(GameBeginBg){
			Destroy(GameBeginBg.gameObject);
		}
	}
	
	/// <summary>
	/// Advances the banner at most one step per frame. State 1: lights slide in over 0.5 s to x -80
	/// and +80 while the dimming fades to half. State 2: once both arrive, a 1.5 s move. State 3:
	/// lights slide out, the banner fades over 1 s, and texts fade and double in scale over 0.3 s.
	/// State 4: when the banner fade ends, it is deactivated and the move tutorial starts.
	/// </summary>
	public void UpdateWaveStartAnimation(){
		if (EndlessLevel.Active)
			return;
		
		switch(m_startWaveState){
		case 0:
			break;
		case 1:
			// The left light starts one light width plus half a screen left of its anchor, off
			// screen.
			Vector3 from = new Vector3(-(LightLeft.width + Screen.width/2), LightLeftSp.screenPos.y, LightLeftSp.screenPos.z);
			Vector3 to = new Vector3(-m_WaveStartXfix, LightLeftSp.screenPos.y, LightLeftSp.screenPos.z);
		
			LightLeft.Hide(false);
			LightRight.Hide(false);
			
			AnimateScreenPosition.Do(LightLeft.gameObject,
									 EZAnimation.ANIM_MODE.FromTo, from,
									 to,
									 EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.Linear ),
									 0.5F,
									 0.0F,
									 null,
									 LightLeft.PositionFinish);
			LightLeft.AnimatePositionFinish = false;
			
			from = new Vector3(Screen.width + LightLeft.width, LightRightSp.screenPos.y, LightRightSp.screenPos.z);
			to = new Vector3(m_WaveStartXfix, LightRightSp.screenPos.y, LightRightSp.screenPos.z);
			AnimateScreenPosition.Do(LightRight.gameObject, 
									 EZAnimation.ANIM_MODE.FromTo, from, 
									 to, 
									 EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.Linear ), 
									 0.5F, 
									 0.0F, 
									 null, 
									 LightRight.PositionFinish);
			LightRight.AnimatePositionFinish = false;
			
			m_startWaveState = 2;
			
			if(GameBeginBg){
				Color from1 = GameBeginBg.Color;
				Color to1 = GameBeginBg.Color;
				from1.a = 1.0F;
				to1.a = 0.5F;
				FadeSprite.Do(GameBeginBg, EZAnimation.ANIM_MODE.FromTo, from1, to1, EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.Linear ), 0.5F, 0.0F, null, null);
			}
			
			// Tutorial checks run as the banner appears. The stick is hidden for a pending move
			// tutorial. The change-equip button is hidden for a pending switch tutorial that is
			// not the one running.
			if(TutorialManager.Active){
				if(TutorialManager.Active.IsNeedTutorial(TutorialManager.TutorialIndex.Tutorial_Move)){
					DisableJoystick();
				}
				
				if(TutorialManager.Active.IsNeedTutorial(TutorialManager.TutorialIndex.Tutorial_Switch) && TutorialManager.Active.GetActiveType() != TutorialManager.TutorialIndex.Tutorial_Switch){
					m_changeEquip.SetActiveRecursively(false);
				}
			}
			
			break;
		case 2:
			if(LightLeft.AnimatePositionFinish == true &&
			   LightRight.AnimatePositionFinish == true
			   ){
				
				from = new Vector3(m_WaveStartXfix, LightLeftSp.screenPos.y, LightLeftSp.screenPos.z);
				to = new Vector3(-m_WaveStartXfix, LightRightSp.screenPos.y, LightRightSp.screenPos.z);
				AnimateScreenPosition.Do(LightLeft.gameObject, 
										 EZAnimation.ANIM_MODE.FromTo, from, 
										 EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.Linear ), 
										 1.5F, 
										 0.0F, 
										 null, 
										 LightLeft.PositionFinish);
				LightLeft.AnimatePositionFinish = false;
				
				AnimateScreenPosition.Do(LightRight.gameObject, 
										 EZAnimation.ANIM_MODE.FromTo, to, 
										 EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.Linear ), 
										 1.5F, 
										 0.0F, 
										 null, 
										 LightRight.PositionFinish);
				LightRight.AnimatePositionFinish = false;
				
				m_startWaveState = 3;
			}
			break;
		case 3:
			if(LightLeft.AnimatePositionFinish == true &&
			   LightRight.AnimatePositionFinish == true
			   ){
				
				// The lights exit the opposite way from how they entered: the left light moves
				// past the right edge, the right light past the left edge.
				to = new Vector3(Screen.width + LightLeft.width, LightLeftSp.screenPos.y, LightLeftSp.screenPos.z);
				AnimateScreenPosition.Do(LightLeft.gameObject, 
				                         EZAnimation.ANIM_MODE.FromTo, to, 
				                         EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.Linear ), 
				                         0.5F, 
				                         0.0F, 
				                         null, 
				                         LightLeft.PositionFinish);
				LightLeft.AnimatePositionFinish = false;
				
				to = new Vector3(-(Screen.width + LightLeft.width), LightRightSp.screenPos.y, LightRightSp.screenPos.z);
				AnimateScreenPosition.Do(LightRight.gameObject, 
				                         EZAnimation.ANIM_MODE.FromTo, to, 
				                         EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.Linear ), 
				                         0.5F, 
				                         0.0F, 
				                         null, 
				                         LightRight.PositionFinish);
				LightRight.AnimatePositionFinish = false;
				
				Color from1 = StartBg.Color;
				Color to1 = StartBg.Color;
				from1.a = 1.0F;
				to1.a = 0.0F;
				FadeSprite.Do(StartBg, EZAnimation.ANIM_MODE.FromTo, from1, to1, EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.Linear ), 1.0F, 0.0F, null, StartBg.AlphaFinish);
				StartBg.AnimateAlphaFinish = false;
				
				from1 = WaveText.Color;
				to1 = WaveText.Color;
				from1.a = 1.0F;
				to1.a = 0.0F;
				FadeText.Do(WaveText, EZAnimation.ANIM_MODE.FromTo, from1, to1, EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.Linear ), 0.3F, 0.0F, null, null);
				AnimateScale.Do(WaveText.gameObject,EZAnimation.ANIM_MODE.FromTo, new Vector3(2,2,2), new Vector3(4,4,4), EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.Linear ), 0.3F, 0.0F, null, null);
				
				from1 = StartText.Color;
				to1 = StartText.Color;
				from1.a = 1.0F;
				to1.a = 0.0F;
				FadeText.Do(StartText, EZAnimation.ANIM_MODE.FromTo, from1, to1, EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.Linear ), 0.3F, 0.0F, null, null);
				AnimateScale.Do(StartText.gameObject,EZAnimation.ANIM_MODE.FromTo, new Vector3(1.5F,1.5F,1.5F), new Vector3(3.0F,3.0F,3.0F), EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.Linear ), 0.3F, 0.0F, null, null);
				
				if(GameBeginBg){
					from1 = GameBeginBg.Color;
					to1 = GameBeginBg.Color;
					from1.a = 0.5F;
					to1.a = 0.0F;
					FadeSprite.Do(GameBeginBg, EZAnimation.ANIM_MODE.FromTo, from1, to1, EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.Linear ), 0.3F, 0.0F, null, DestroyGameBeginBg);
				}
				
				m_startWaveState = 4;
			}
			break;
		case 4:
			if(StartBg.AnimateAlphaFinish == true){
				m_startWaveState = 5;
				m_startWave.SetActiveRecursively(false);
				
				if(TutorialManager.Active){
					TutorialManager.Active.StartTutorial(TutorialManager.TutorialIndex.Tutorial_Move);
				}
			}
			break;
		case 5:
			break;
		}
	}
	#endregion
	
	#region UpdateMainCharacterHp
	#region HpFollow
	/// <summary>
	/// Each frame, places a bar above each of the first four characters and sets its fill from HP.
	/// The bar switches to the small fill at 30 percent or less. It is hidden at zero HP and while
	/// the character teleports or vanishes. Bars are created on first need from the network or
	/// single-player prefab, and slots past the end of the character list are deactivated.
	/// </summary>
	void processMainCharHpFollow(){
		
		if (LevelInfo.Active == null)
			return;
		
		for(int i = 0 ; i < LevelInfo.Active.m_currentCharObjects.Count ;++i)
		{
			if (i >= 4)
			{
				break;
			}
			
			GameObject chracter = LevelInfo.Active.m_currentCharObjects[i];
			if(chracter)
			{
				Actor actor = chracter.GetComponent<Actor>();
				if(actor){
					//do not show hp bar when teleporting
					if (actor.IsTeleporting() || actor.IsVanishing())
					{
						if(m_playerHpList[i] != null)
						{
							if(m_playerHpList[i].active == true)
							{
								m_playerHpList[i].SetActiveRecursively(false);
							}
						}
						
						continue;
					}
					
					CharacterAi cai = chracter.GetComponent<CharacterAi>();
					
					if(m_playerHpList[i] == null){
						GameObject hpTemp;
						if (Global.IsNetWork)
						{
							hpTemp = m_playerHpPerfab;
						}
						else
						{
							hpTemp = m_playerHpSinglePerfab;
						}
						
						if (hpTemp == null)
						{
							// With no prefab for the current mode, the whole method stops for this
							// frame, including the cleanup loop at the end.
							return;
						}
						
						m_playerHpList[i] = Instantiate(hpTemp) as GameObject;
					}
					else{
						if(m_playerHpList[i].active == false){
							m_playerHpList[i].SetActiveRecursively(true);
						}
					}
					
					if(m_mainPlayerTemp[i].screnPlace == null)
					{
						m_mainPlayerTemp[i].screnPlace = m_playerHpList[i].GetComponent<EZScreenPlacement>();
					}
					EZScreenPlacement screnPlace = m_mainPlayerTemp[i].screnPlace;
					
					// set the pos
					Vector3 pos = chracter.transform.position;
					// Takes the world point at the top of the character's collider and converts it
					// to top-relative placement coordinates. On a 600-pixel screen, a screen y of
					// 450 becomes 600 - 450 = 150 and then -150, meaning 150 pixels below the top.
					// x is moved 8 pixels right.
					pos.y += chracter.collider.bounds.size.y;
					pos = Camera.main.WorldToScreenPoint(pos);
					pos.y = Screen.height - pos.y;
					pos.y = -pos.y;
					pos.x += 8;
			
					// set the scal
					float maxHp = actor.GetActorAttr(Attribute.AttributeEnum.MaxHP);
					float hp = actor.Hitpoint;
					float scal = 1.0F;
					
					if(m_mainPlayerTemp[i].Hp == null){
						m_mainPlayerTemp[i].Hp =  m_playerHpList[i].transform.FindChild("Hp").GetComponent<PackedSprite>();
					}		
					PackedSprite hpPicP = m_mainPlayerTemp[i].Hp;
					
					if(m_mainPlayerTemp[i].HpHurtBg == null){
						m_mainPlayerTemp[i].HpHurtBg = m_playerHpList[i].transform.FindChild("HpHurtBg").GetComponent<PackedSprite>();
					}
					PackedSprite hpHurtBgP =  m_mainPlayerTemp[i].HpHurtBg;
					
					if(m_mainPlayerTemp[i].HpLittle == null){
						m_mainPlayerTemp[i].HpLittle = m_playerHpList[i].transform.FindChild("HpLittle").GetComponent<PackedSprite>();
					}
					PackedSprite hpLittlePicP =  m_mainPlayerTemp[i].HpLittle;
					
					#region Power
					// Network games also show a power bar. The level text is refreshed when the AI
					// flags a power change, and the power-up text animation plays once. Both flags
					// are reset here after being handled. The fill is m_currentPowerPercentage
					// divided by 100, so 40 gives 0.4.
					if(Global.IsNetWork == true){
						if(m_mainPlayerTemp[i].Power == null){
							m_mainPlayerTemp[i].Power = m_playerHpList[i].transform.FindChild("ConnectBar/Fill").GetComponent<PackedSprite>();
						}
						PackedSprite powerP = m_mainPlayerTemp[i].Power;
							
						if(m_mainPlayerTemp[i].PowerLevelText == null){
							m_mainPlayerTemp[i].PowerLevelText = m_playerHpList[i].transform.FindChild("ConnectBar/Text_Level").GetComponent<SpriteText>();
							m_mainPlayerTemp[i].PowerLevelText.Text = string.Empty + cai.m_powerLevel;
							// -1 guarantees the fill is drawn on the first frame.
							m_mainPlayerTemp[i].lastPowerPortion = -1;
						}
						
						if(m_mainPlayerTemp[i].PowerUpText == null){
							m_mainPlayerTemp[i].PowerUpText = m_playerHpList[i].transform.FindChild("ConnectBar/Text_PowerUp/Text_PowerUp").GetComponent<SpriteText>();
							m_mainPlayerTemp[i].PowerUpAnimation = m_mainPlayerTemp[i].PowerUpText.animation;
						}
						
						if(m_mainPlayerTemp[i].PowerUpObject == null){
							m_mainPlayerTemp[i].PowerUpObject = m_playerHpList[i].transform.FindChild("ConnectBar/Text_PowerUp").gameObject;
						}
						
						if(cai.m_isPowerUp || cai.m_isPowerDown){							
							int level = cai.m_powerLevel;
							m_mainPlayerTemp[i].PowerLevelText.Text = string.Empty + level;
							
							if(cai.m_isPowerUp){
								m_mainPlayerTemp[i].PowerUpObject.SetActiveRecursively(true);
								m_mainPlayerTemp[i].PowerUpText.Text = cai.m_powerUpText;
								Animation ani = m_mainPlayerTemp[i].PowerUpAnimation;
								string aniName = "ConnectBarAttackUp";
								ani[aniName].wrapMode = WrapMode.Once;
								ani.Play(aniName);
								cai.m_isPowerUp = false;
							}
							else if(cai.m_isPowerDown){
								cai.m_isPowerDown = false;
							}
						}
						else if(!m_mainPlayerTemp[i].PowerUpAnimation.isPlaying){
							if(m_mainPlayerTemp[i].PowerUpObject != null){
								m_mainPlayerTemp[i].PowerUpObject.SetActiveRecursively(false);
							}
						}
						
						float portion = (float)cai.m_currentPowerPercentage/100f;
						if(powerP.IsHidden() == false){
							if(m_mainPlayerTemp[i].lastPowerPortion != portion){
								m_mainPlayerTemp[i].lastPowerPortion = portion;
								powerP.TruncateRight(portion);
							}
						}
					}
					#endregion
					
					pos.z = screnPlace.screenPos.z;
					// The bar is anchored by its hurt background: moved left by half its width and
					// down by its height. RadarScan then keeps it within half a bar width plus
					// HpOffset of each screen edge.
					pos.x -= hpHurtBgP.width/2;
					pos.y += hpHurtBgP.height;
					
					float HpOffsetTemp = hpHurtBgP.width/2+HpOffset;
					float leftW = HpOffsetTemp;
					float rightW = Screen.width - (hpHurtBgP.width + HpOffset - RightHpXfix);
					float topH = -(hpHurtBgP.height/2+HpOffset);
					float bottomH = - Screen.height + hpHurtBgP.height/2 + HpOffset;
					Vector2 posScreen = pos;
					
					if (RadarScan(ref posScreen, leftW, rightW, topH, bottomH))
					{
						pos = posScreen;
						pos.z = screnPlace.screenPos.z;
					}
					
					screnPlace.PositionOnScreen(pos);
					
					// With maxHp 0 or less, the fill stays full.
					if(maxHp > 0){
						scal = hp/maxHp;
					}
					
					// The fill is only truncated again when the fraction has changed since the
					// last drawn frame; 80 of 100 HP draws 0.8 once.
					if(hpPicP.IsHidden() == false){
						if(m_mainPlayerTemp[i].lastHpScal != scal){
							m_mainPlayerTemp[i].lastHpScal = scal;
							hpPicP.TruncateRight(scal);
						}
					}
					
					if(hpLittlePicP.IsHidden() == false){
						if(m_mainPlayerTemp[i].lastHpDyingScal != scal){
							m_mainPlayerTemp[i].lastHpDyingScal = scal;
							hpLittlePicP.TruncateRight(scal);
						}
					}
					
					// A dead character's bar is hidden. Otherwise, above 0.3 the normal fill shows
					// and the dying overlay stops; at or below 0.3 the small fill shows and the
					// overlay starts. Both calls act on one shared overlay, so with several
					// characters the last one handled in the frame decides its state.
					if(hp <= 0){
						if(m_playerHpList[i].active == true){
							m_playerHpList[i].SetActiveRecursively(false);
						}
					}
					else{
						if(scal > m_DyingHpScale){
							hpLittlePicP.Hide(true);
							hpPicP.Hide(false);
						
							StopPlayerDiying();
						}
						else{
							hpPicP.Hide(true);
							hpLittlePicP.Hide(false);
						
							StarPlayerDiying();
						}
					}
				}
			}
			else{
				if(m_playerHpList[i] && m_playerHpList[i].active == true){
					m_playerHpList[i].SetActiveRecursively(false);
				}
			}
		}
		
		// When fewer than four characters remain, the bars of the missing slots are hidden here.
		int count=LevelInfo.Active.m_currentCharObjects.Count;
		for(int i = count ; i <m_playerHpList.Length;i++){
			if(m_playerHpList[i] && m_playerHpList[i].active == true){
				m_playerHpList[i].SetActiveRecursively(false);
			}
		}
	}
	#endregion
	
	#region ChangeEquip
	/// <summary>
	/// The highlight is shown while the button is in the OVER state. It is only toggled when its
	/// active state differs, so it is not reactivated every frame.
	/// </summary>
	void processChangeEquip(){
		if(m_changeEquipActive){
			UIButton button=m_changeEquip.GetComponent<UIButton>();
			if(button){
				if(button.controlState == UIButton.CONTROL_STATE.OVER){
					if(m_changeEquipActive.active == false){
						m_changeEquipActive.SetActiveRecursively(true);
					}
				}
				else{
					if(m_changeEquipActive.active == true){
						m_changeEquipActive.SetActiveRecursively(false);
					}
				}
			}
		}
	}
	#endregion
	
	/// <summary>
	/// Same highlight rule as processChangeEquip, applied to the pause button.
	/// </summary>
	void processPause(){
		if(m_pause){
			UIButton button=m_pause.GetComponent<UIButton>();
			if(button){
				if(button.controlState == UIButton.CONTROL_STATE.OVER){
					if( m_pauseActive.active== false){
						m_pauseActive.SetActiveRecursively(true);
					}
				}
				else{
					if(m_pauseActive.active == true){
						m_pauseActive.SetActiveRecursively(false);
					}
				}
			}
		}
	}

	/// <summary>
	/// Outside the editor, any pause notification, true or false, requests a game pause; PauseGame
	/// does nothing if already paused. In network play the other peer is told as well.
	/// </summary>
	public void OnApplicationPause(bool pause){
		if(Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor)
		{
			PauseGame();
			if(Global.IsNetWork && NetworkLevelLoad.ACTIVE){
				NetworkLevelLoad.ACTIVE.CallGamePause();
			}
		}
	}
	private void Pause(string s){}
	
	/// <summary>
	/// Toggles only while the pause button or the pause menu is active.
	/// </summary>
	public void SwitchPause() {
		if (m_pause.active || m_gameMenu.active) {
			if(LevelInfo.GAME_PAUSE==false){
				PauseGame();
			}else{
				UnPauseGame();
			}
		}
	}

	/// <summary>
	/// Pauses only when not already paused, Active is set, a level exists, and the level is endless
	/// or the banner is finished. The pause flag is set before the revive and retreat checks, so
	/// with either on screen the game still pauses but the HUD, ads and backdrop are left
	/// unchanged.
	/// </summary>
	public void PauseGame() {
		if(LevelInfo.GAME_PAUSE == false){
			if(Active && LevelInfo.Active){
				if(EndlessLevel.Active != null || m_startWaveState == 5){
					LevelInfo.GAME_PAUSE = true;
					if (m_reviveObject != null && m_reviveObject.active)
						return;
					if (m_retreatButton != null && m_retreatButton.active)
						return;
					HidePauseButton(true);
					AdMobManager.ShowAdMob();
					TapjoyPlugin.GetDisplayAd();

					if(m_pauseBg){
						m_pauseBg.SetActiveRecursively(true);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Pad menu navigation is reset even when the game was not paused. The rest undoes PauseGame:
	/// it restores the HUD, removes the blur and backdrop and hides the ads.
	/// </summary>
	public void UnPauseGame(){
		if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);
			JoystickCtrl.Active.curButton = null;
			JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.None;
			JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.GameScene;
			JoystickCtrl.Active.HideArrow();
		}
		
		if(LevelInfo.GAME_PAUSE == true){
			if(LevelInfo.Active){
				LevelInfo.GAME_PAUSE = false;
				ShowPauseButton(true);
				AdMobManager.HideAdMob();
				TapjoyPlugin.HideDisplayAd();
				
				if(m_pauseBg){
					m_pauseBg.SetActiveRecursively(false);
				}
			}
		}
	}
	
	#region EnemyHpFollow
	/// <summary>
	/// Packs bars for live enemies into slots 0 upward. Enemies that are missing, teleporting,
	/// vanishing or have a negative HP fraction get no slot. An enemy on screen shows its bar. An
	/// enemy off screen shows only its icon, pinned to the edge by RadarScan and faded by distance.
	/// Unused slots are deactivated at the end.
	/// </summary>
	void processEnemyCharHpFollow(){

		List<GameObject> enemyList = LevelInfo.Active.m_currentEnemyObjects;
		// The loop runs over a copy of the list taken at this point.
		GameObject[] list = enemyList.ToArray();
		int count=0;
		
		foreach(GameObject go in list){
			Actor actor = null;
			
			if(go){
				actor = go.GetComponent<Actor>();
			}
			
			//do not show hp bar when teleporting
			if (actor == null || actor.IsTeleporting() || actor.IsVanishing())
			{
				continue;
			}
			
			// Uses the actor's LastPos rather than its transform, converted to top-relative
			// placement coordinates as for the player bars. The unclamped point is kept in
			// actualScreenPos for the fade below.
			Vector3 pos=actor.LastPos;
			pos.y += go.collider.bounds.size.y;

			pos = Camera.main.WorldToScreenPoint(pos);
			pos.y = Screen.height - pos.y;
			pos.y = -pos.y;
			Vector3 actualScreenPos=pos;

			// set the scal
			float maxHp = actor.GetActorAttrOnlyBase(Attribute.AttributeEnum.MaxHP);
			float hp = actor.Hitpoint;
			float scal = 1f;
			if(maxHp > 0){
				scal = hp/maxHp;
			}
			if(scal < 0)
				continue;
			// Once count reaches the pool size it stops growing, so every later enemy in the list
			// is skipped.
			if(count < 0 || count >= Global.MAX_ENEMY_NUM)
				continue;
			
			if(!m_enmeyHpList[count].active){
				m_enmeyHpList[count].SetActiveRecursively(true);
			}
			
			if(m_enemyTemp[count].screnPlace == null)
			{
				m_enemyTemp[count].screnPlace = m_enmeyHpList[count].GetComponent<EZScreenPlacement>();
			}
			EZScreenPlacement screnPlace = m_enemyTemp[count].screnPlace;
			
			if(m_enemyTemp[count].EnmeyBg == null)
			{
				m_enemyTemp[count].EnmeyBg = m_enmeyHpList[count].transform.FindChild("EnmeyBg").GetComponent<PackedSprite>();
			}
			PackedSprite picPScreenFramP = m_enemyTemp[count].EnmeyBg;
			
			if(m_enemyTemp[count].EnmeyHp == null)
			{
				m_enemyTemp[count].EnmeyHp = m_enmeyHpList[count].transform.FindChild("EnmeyHp").GetComponent<PackedSprite>();
			}
			PackedSprite picPScreenCanvasP = m_enemyTemp[count].EnmeyHp;
			
			if(m_enemyTemp[count].EnmeyIcon == null)
			{
				m_enemyTemp[count].EnmeyIcon =  m_enmeyHpList[count].transform.FindChild("EnmeyIcon").GetComponent<PackedSprite>();
			}
			PackedSprite picPColorP = m_enemyTemp[count].EnmeyIcon;

			pos.z = screnPlace.screenPos.z;
			
			// The fill is truncated only when the fraction differs from what this slot last drew.
			if(m_enemyTemp[count].lastHpScal != scal){
				m_enemyTemp[count].lastHpScal = scal;
				picPScreenCanvasP.TruncateRight(scal);
			}

			float leftW = picPColorP.width;
			float rightW = Screen.width - picPColorP.width; 
			float topH = -picPColorP.height;
			float bottomH = - Screen.height + picPColorP.height;
			Vector2 posScreen = pos;
			// Off screen, the frame and fill are hidden and the icon shows instead, its UVs copied
			// from the child of m_enemyIconList named by CharacterHpIcon.
			if(RadarScan(ref posScreen, leftW, rightW, topH, bottomH))
			{
				picPScreenFramP.Hide(true);
				picPScreenCanvasP.Hide(true);
				picPColorP.Hide(false);
				
				pos = posScreen;
				pos.z = screnPlace.screenPos.z;

				if(m_enemyIconList){
					Transform iconChildTR;
					string cHpIcon = actor.CharacterHpIcon;
					// The icon lookup is cached per slot and redone only when the enemy in the
					// slot uses a different icon name.
					if(m_enemyTemp[count].iconChild == null || m_enemyTemp[count].iconName != cHpIcon)
					{
						m_enemyTemp[count].iconChild = m_enemyIconList.transform.FindChild(cHpIcon);
					}
					iconChildTR = m_enemyTemp[count].iconChild;
					if(iconChildTR){
						if(m_enemyTemp[count].icon == null || m_enemyTemp[count].iconName != cHpIcon)
						{
							m_enemyTemp[count].icon = iconChildTR.GetComponent<PackedSprite>();
							m_enemyTemp[count].iconName = cHpIcon;
						}
						PackedSprite childP = m_enemyTemp[count].icon;
						
						if(picPColorP.GetUVs() != childP.GetUVs()){
							picPColorP.SetUVs(childP.GetUVs());
						}
						
						#region alpha
						// The spawn point is converted the same way as pos. Alpha is the unclamped
						// distance from spawn divided by the pinned distance, so 150 over 300
						// gives 0.5. When the pinned distance is zero, alpha stays 1.
						Vector3 bornScreenPos = actor.GetBornScreenPos();
						bornScreenPos.y = Screen.height - bornScreenPos.y;
						bornScreenPos.y = -bornScreenPos.y;
						float distanceTo = Vector3.Distance(posScreen, bornScreenPos);
						float distanceToActualPos=Vector3.Distance(actualScreenPos,bornScreenPos);
						Color color = picPColorP.Color;
						color.a = 1.0F;
						if(distanceTo > 0){
							color.a = (distanceToActualPos/distanceTo);
						}
							
						picPColorP.Color = color;
						#endregion
					}
				}
				
				screnPlace.PositionOnScreen(pos);
			}
			else
			{
				picPScreenFramP.Hide(false);
				picPScreenCanvasP.Hide(false);
				picPColorP.Hide(true);
				
				screnPlace.PositionOnScreen(pos);
			}
			
			count++;
		}
		
		for(int i=count;i<Global.MAX_ENEMY_NUM;i++){
			if(m_enmeyHpList[i].active == true){
				m_enmeyHpList[i].SetActiveRecursively(false);
			}
		}
		
	}
	#endregion
	#endregion
	
	#region CharacterHurt
	/// <summary>
	/// Flashes the hurt background of the character's bar from opaque to clear over 0.5 s. A new
	/// flash starts only after the previous one has reported done. Indexes outside 0 to 3, or slots
	/// without a bar, are ignored.
	/// </summary>
	public void CharacterHurt(Global.CharIndex charType){
		int Type = (int)charType;
		if(Type >= 0 && Type < 4 && m_playerHpList[Type]){
			PackedSprite pic = m_playerHpList[Type].transform.FindChild("HpHurtBg").GetComponent<PackedSprite>();
			if(pic.AnimateAlphaFinish == true){
				Color from = pic.Color;
				Color to = pic.Color;
				from.a = 1.0F;
				to.a = 0.0F;
				
				// we should hide before fade anim
				// then the anim could reset alpha
				pic.Hide(false);
				FadeSprite.Do(pic, EZAnimation.ANIM_MODE.FromTo, from, to, EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.Linear ), 0.5F, 0.0F, null, pic.AlphaFinish);
			}
		}
	}
	#endregion

	#region PlayerDying
	/// <summary>
	/// Only starts from NONE, so repeated calls while the pulse runs leave it undisturbed.
	/// </summary>
	public void StarPlayerDiying(){
		if(m_palyerDiyingState == PLAYER_DIYING_SATET.NONE && m_playerDiying){
			m_palyerDiyingState = PLAYER_DIYING_SATET.INIT;
			m_playerDiying.SetActiveRecursively(true);
		}
	}
	
	/// <summary>
	/// Sets every child sprite to half opacity before the first fade begins.
	/// </summary>
	public void processInitPlayerDiying(){
		if(m_playerDiying){
			int max=m_playerDiying.transform.GetChildCount();
			for(int i=0;i<max;i++){
				PackedSprite pic=m_playerDiying.transform.GetChild(i).GetComponent<PackedSprite>();
				if(pic && m_playerDiying){
					Color color = pic.Color;
					color.a = 0.5F;
					pic.Color = color;
				}
			}
			
			m_palyerDiyingState = PLAYER_DIYING_SATET.FADE;
		}
	}
	
	/// <summary>
	/// Starts a 0.5 s fade from opaque down to half on each child, clears each completion flag,
	/// then waits.
	/// </summary>
	public void processFadePlayerDiying(){
		if(m_playerDiying){
			int max=m_playerDiying.transform.GetChildCount();
			for(int i=0;i<max;i++){
				PackedSprite pic=m_playerDiying.transform.GetChild(i).GetComponent<PackedSprite>();
				if(pic && m_playerDiying){
					Color from = pic.Color;
					Color to = pic.Color;
					from.a = 1.0F;
					to.a = 0.5F;
					FadeSprite.Do(pic, EZAnimation.ANIM_MODE.FromTo, from, to, EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.Linear ), 0.5F, 0.0F, null, pic.AlphaFinish);
					pic.AnimateAlphaFinish = false;
				}
			}
			
			m_palyerDiyingState = PLAYER_DIYING_SATET.WAIT_FADE;
		}
	}
	
	/// <summary>
	/// Advances only when no child sprite has an unfinished fade. Children without a PackedSprite
	/// are ignored.
	/// </summary>
	public void processFadeWaitPlayerDiying(){
		if(m_playerDiying){
			bool isFinish = true;
			
			int max=m_playerDiying.transform.GetChildCount();
			for(int i=0;i<max;i++){
				PackedSprite pic=m_playerDiying.transform.GetChild(i).GetComponent<PackedSprite>();
				if(pic && m_playerDiying){
					if(pic.AnimateAlphaFinish == false){
						isFinish = false;
						break;
					}
				}
			}
			
			if(isFinish == true){
				m_palyerDiyingState = PLAYER_DIYING_SATET.SHOW;
			}
		}
	}
	
	/// <summary>
	/// Starts the 0.5 s fade from half back up to opaque, skipping any sprite whose previous fade
	/// is still running.
	/// </summary>
	public void processShowPlayerDiying(){
		if(m_playerDiying){
			int max=m_playerDiying.transform.GetChildCount();
			for(int i=0;i<max;i++){
				PackedSprite pic=m_playerDiying.transform.GetChild(i).GetComponent<PackedSprite>();
				if(pic && m_playerDiying && pic.AnimateAlphaFinish){
					Color from = pic.Color;
					Color to = pic.Color;
					from.a = 0.5F;
					to.a = 1.0F;
					FadeSprite.Do(pic, EZAnimation.ANIM_MODE.FromTo, from, to, EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.Linear ), 0.5F, 0.0F, null, pic.AlphaFinish);
					pic.AnimateAlphaFinish = false;
				}
			}
			
			m_palyerDiyingState = PLAYER_DIYING_SATET.WAIT_SHOW;
		}
	}
	
	/// <summary>
	/// Going back to FADE makes the pulse repeat about once a second (0.5 s down plus 0.5 s up)
	/// until StopPlayerDiying.
	/// </summary>
	public void processShowWaitPlayerDiying(){
		if(m_playerDiying){
			bool isFinish = true;
			
			int max=m_playerDiying.transform.GetChildCount();
			for(int i=0;i<max;i++){
				PackedSprite pic=m_playerDiying.transform.GetChild(i).GetComponent<PackedSprite>();
				if(pic && m_playerDiying){
					if(pic.AnimateAlphaFinish == false){
						isFinish = false;
						break;
					}
				}
			}
			
			if(isFinish == true){
				m_palyerDiyingState = PLAYER_DIYING_SATET.FADE;
			}
		}
	}
	
	/// <summary>
	/// Called from LateUpdate while unpaused. The order is INIT, FADE, WAIT_FADE, SHOW, WAIT_SHOW,
	/// then back to FADE.
	/// </summary>
	public void UpdatePlayerDiying(){
		switch(m_palyerDiyingState){
		case PLAYER_DIYING_SATET.NONE:
			break;
		case PLAYER_DIYING_SATET.INIT:
			processInitPlayerDiying();
			break;
		case PLAYER_DIYING_SATET.FADE:
			processFadePlayerDiying();
			break;
		case PLAYER_DIYING_SATET.WAIT_FADE:
			processFadeWaitPlayerDiying();
			break;
		case PLAYER_DIYING_SATET.SHOW:
			processShowPlayerDiying();
			break;
		case PLAYER_DIYING_SATET.WAIT_SHOW:
			processShowWaitPlayerDiying();
			break;
		}
	}
	
	/// <summary>
	/// Resets the state to NONE, so the next StarPlayerDiying begins again from INIT.
	/// </summary>
	public void StopPlayerDiying(){
		if(m_playerDiying){
			m_palyerDiyingState = PLAYER_DIYING_SATET.NONE;
			m_playerDiying.SetActiveRecursively(false);
		}
	}
	#endregion
	#region BoxScreen
	/// <summary>
	/// Bit positions RadarScan uses to record which sides the target lies beyond: LEFT 1, RIGHT 2,
	/// TOP 4, BOTTOM 8.
	/// </summary>
	public enum DirectionFlag
	{
		LEFT,
		RIGHT,
		TOP,
		BOTTOM
	}
	
	/// <summary>
	/// Clamps pos to the given margins when it lies off screen, and returns whether it did.
	/// Coordinates are top-relative: x runs from 0 to Screen.width, y from 0 at the top down to
	/// -Screen.height. The coordinate along the crossed edge then comes from the point
	/// Global.GetPointIntersection returns for the centre-to-target line and that edge. The result
	/// is clamped to the margins again.
	/// </summary>
	bool RadarScan(ref Vector2 pos,float left,float right, float top, float bottom)
	{
		Vector2 center = new Vector2(Screen.width/2, -Screen.height/2);
		Vector2 ppos = new Vector2(pos.x, pos.y);
		Vector2 topLeft = new Vector2(0,0);
		Vector2 topRight = new Vector2( Screen.width, 0 );
		Vector2 bottomLeft = new Vector2( 0, -Screen.height);
		Vector2 bottomRight = new Vector2(Screen.width, -Screen.height );
		// Target and screen corners are expressed relative to the screen centre, the frame used
		// for the edge intersections.
		Vector2 start = ppos - center;
		Vector2 start1 = topLeft - center;
		Vector2 start2 = topRight - center;
		Vector2 start3 = bottomLeft - center;
		Vector2 start4 = bottomRight - center;
		bool result=false;
		
		int direction = 0;
		// Worked case on a 1000 by 600 screen: a target at (1200, -300) lies past the right side,
		// so x becomes right and the RIGHT bit, value 2, is set. Its y is inside the screen and
		// stays until the edge step.
		if(pos.x < 0)
		{
			pos.x = left; 
			result = true;
			direction |= 1 << (int)DirectionFlag.LEFT;
		}
		else if(pos.x > Screen.width)
		{
			pos.x = right;
			result = true;
			direction |= 1 << (int)DirectionFlag.RIGHT;
		}
		if(pos.y > 0)
		{
			pos.y = top;
			result = true;
			direction |= 1 << (int)DirectionFlag.TOP;
		}
		else if(pos.y < -Screen.height)
		{
			pos.y = bottom;
			result = true;
			direction |= 1 << (int)DirectionFlag.BOTTOM;
		}

		if(result == true)
		{
			//enemy_out
			Vector2 p = Vector2.zero;
			DirectionFlag side = DirectionFlag.LEFT;
			// Sides are tried in the order top, right, bottom, left, and only flagged sides are
			// computed. An intersection outside that edge's corners is dropped as zero. The first
			// non-zero result wins and ends the loop.
			for(int i = 0; i < 4; ++i)
			{
				switch(i)
				{
				case 0:// top
					if((direction & (1 << (int)DirectionFlag.TOP)) != 0)
					{
						p = Global.GetPointIntersection(Vector2.zero, start,start1,start2);
						if(p.x < start1.x || p.x > start2.x)
							p = Vector2.zero;
						side = DirectionFlag.TOP;
					}
					break;
				case 1:// right
					if((direction & (1 << (int)DirectionFlag.RIGHT)) != 0)
					{
						p = Global.GetPointIntersection(Vector2.zero, start,start2,start4);
						if(p.y > start2.y || p.y < start4.y)
							p = Vector2.zero;
						side = DirectionFlag.RIGHT;
					}
					break;
				case 2: // bottom
					if((direction & (1 << (int)DirectionFlag.BOTTOM)) != 0)
					{
						p = Global.GetPointIntersection(Vector2.zero, start,start4,start3);
						if(p.x < start3.x || p.x > start4.x)
							p = Vector2.zero;
						side = DirectionFlag.BOTTOM;
					}
					break;
				case 3:// left
					if((direction & (1 << (int)DirectionFlag.LEFT)) != 0)
					{
						p = Global.GetPointIntersection(Vector2.zero, start,start3,start1);
						if(p.y > start1.y || p.y < start3.y)
							p = Vector2.zero;
						side = DirectionFlag.LEFT;
					}
					break;
				}
				if(p != Vector2.zero)
				{
					if(side == DirectionFlag.TOP || side == DirectionFlag.BOTTOM)
					{
						// Top and bottom keep their clamped y and take x from the intersection;
						// left and right keep x and take y.
						pos.x = (center + p).x;
					}
					else
					{
						pos.y = (center + p).y;
					}
					if(pos.x < left) pos.x= left;
					else if(pos.x > right) pos.x= right;
					if(pos.y > top) pos.y = top;
					else if(pos.y < bottom) pos.y = bottom;
					break;
				}
			}
		}
		
		return result;
	}
	
	#endregion
	
	#region UpdateSkill
	/// <summary>
	/// Refreshes the local character's skill buttons on each unpaused frame. The inactive overlay
	/// shows when a skill is in use, when IsCoolDown returns false, or when skills are disabled;
	/// the countdown text shows only if skills are enabled. Otherwise the active overlay follows
	/// the button's press state. Parts are looked up once into m_skillTemp.
	/// </summary>
	private void processSkillUpdate()
	{
		if (m_InitSkill == false){
			return;
		}
		
		Actor actor = null;
		
		if (LevelInfo.Active == null)
			return;
		for(int i = 0 ; i < LevelInfo.Active.m_currentCharObjects.Count ;++i)
		{
			GameObject chracter = LevelInfo.Active.m_currentCharObjects[i];
			if(chracter)
			{
				if(Global.IsNetWork && chracter.networkView.isMine == false)
				{
					continue;
				}
				
				actor = chracter.GetComponent<Actor>();
				if(actor)
				{
					break;
				}
			}
		}
		
		if(actor){
			// m_skillTemp was sized from the skill count at layout time, so this loop relies on
			// that count not having grown since.
			for(int i = 0 ; i < actor.GetSkillNum(false) ; ++i)
			{
				Skill skill=actor.GetSkill(i);
				if(skill){
					if(m_skillTemp[i].skillTR == null)
					{
						m_skillTemp[i].skillTR = m_SkillCollect.transform.FindChild(skill.UI_NAME);
					}
					Transform skillTR = m_skillTemp[i].skillTR;
					
					if(skillTR){
						if(m_skillTemp[i].button == null)
						{
							m_skillTemp[i].button = skillTR.FindChild("SkillBg").GetComponent<UIButton>();
						}
						UIButton button = m_skillTemp[i].button;
					
						if(m_skillTemp[i].SkillActive == null)
						{
							m_skillTemp[i].SkillActive = skillTR.FindChild("SkillActive").GetComponent<PackedSprite>();
						}
						PackedSprite skillActive = m_skillTemp[i].SkillActive;
						
						if(m_skillTemp[i].SkillNoActive == null)
						{
							m_skillTemp[i].SkillNoActive = skillTR.FindChild("SkillNoActive").GetComponent<PackedSprite>();
						}
						PackedSprite skillNoActive = m_skillTemp[i].SkillNoActive;
						
						if(m_skillTemp[i].SkillText == null)
						{
							m_skillTemp[i].SkillText = skillTR.FindChild("SkillText").GetComponent<SpriteText>();
						}
						SpriteText skillText = m_skillTemp[i].SkillText;
						
						if(m_skillTemp[i].SkillIcon == null)
						{
							m_skillTemp[i].SkillIcon = skillTR.FindChild("SkillIcon").GetComponent<PackedSprite>();
						}
						PackedSprite skillIcon = m_skillTemp[i].SkillIcon;
						
						// An icon left scaled up by playSkillCoolDonwAnim is eased back to scale 1
						// once both its animations have finished.
						if(skillIcon.transform.localScale != Vector3.one){
							if(skillIcon.AnimateAlphaFinish == true
								&& skillIcon.AnimateScaleFinish == true){
								playSkillCoolDownBackAnim(skill.UI_NAME);
							}
						}
						
						if(skill.m_isPassiveSkill){
							continue;
						}
						
						if(skill.IsUsing() == true || skill.IsCoolDown() == false ||m_enableAllSkill == false){
							int leftCoolDown = 0;
							// While the skill runs, the text shows its current cool-down cast to
							// int (3.7 shows 3). Otherwise it shows GetLeftCoolDown.
							if(skill.IsUsing()){
								leftCoolDown = (int)skill.GetCurrentCoolDown();
							}
							else{
								leftCoolDown = skill.GetLeftCoolDown();
							}
							
							if(m_enableAllSkill == true){
								if(skillText.Text != leftCoolDown.ToString())
									skillText.Text = leftCoolDown.ToString();
								skillText.Hide(false);
							}
							else{
								skillText.Hide(true);
							}
							
							skillNoActive.Hide(false);
							
							// The active overlay is hidden only after any use burst from
							// playUseSkillAnim has finished, so the burst plays to its end.
							if(skillActive.AnimateAlphaFinish == true && skillActive.AnimateScaleFinish == true){
								skillActive.Hide(true);
							}
						}
						else{
							// The ready pulse plays only when this skill's entry in
							// m_playSkillCoolDown is set.
							if(m_playSkillCoolDown[i] == true){
								playSkillCoolDonwAnim(skill.UI_NAME);
							}
							
							skillText.Hide(true);
							skillNoActive.Hide(true);
							
							// When ready and pressed, the overlay shows at full size and opacity.
							// Its scale and alpha are reset only after any running use animation
							// has ended.
							if(button.controlState == UIButton.CONTROL_STATE.NORMAL || button.controlState == UIButton.CONTROL_STATE.DISABLED){
								skillActive.Hide(true);
							}
							else{
								if(skillActive.AnimateAlphaFinish == true && skillActive.AnimateScaleFinish == true){
									if(skillActive.transform.localScale != Vector3.one){
										skillActive.transform.localScale = Vector3.one;
									}
									Color color = skillActive.Color;
									if(color.a != 1.0F){
										color.a = 1.0F;
										skillActive.Color = color;
									}
								}
								
								skillActive.Hide(false);
							}
						}
					}
				}
			}
		}
	}
	#endregion
	
	#region playItemAnim
	/// <summary>
	/// Pulses an item's icon: it fades from 0.5 to 1 and grows to 1.5 over 0.2 s, with completion
	/// flags cleared so callers can wait on them. playMpEnoughItemBackAnim shrinks it back to 1
	/// over 0.1 s.
	/// </summary>
	void playMpEnoughItemAnim(string name){
		if(m_ItemCollect){
			Transform item = m_ItemCollect.transform.FindChild(name);
			if(item && item.gameObject.active){
				PackedSprite ItemIcon = item.transform.FindChild("ItemIcon").GetComponent<PackedSprite>();
				
				ItemIcon.Hide(false);
				
				Color from = ItemIcon.Color;
				Color to = ItemIcon.Color;
				from.a = 0.5F;
				to.a = 1.0F;
				
				FadeSprite.Do(ItemIcon, EZAnimation.ANIM_MODE.FromTo, from, to, EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.Linear ), 0.2F, 0.0F, null, ItemIcon.AlphaFinish);
				AnimateScale.Do(ItemIcon.gameObject, EZAnimation.ANIM_MODE.FromTo, Vector3.one, Vector3.one*1.5F, EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.Linear ), 0.2F, 0.0F, null, ItemIcon.ScaleFinish);

				ItemIcon.AnimateAlphaFinish = false;
				ItemIcon.AnimateScaleFinish = false;
			}
		}
	}
	
	void playMpEnoughItemBackAnim(string name){
		if(m_ItemCollect){
			Transform item = m_ItemCollect.transform.FindChild(name);
			if(item && item.gameObject.active){
				PackedSprite ItemIcon = item.transform.FindChild("ItemIcon").GetComponent<PackedSprite>();
				ItemIcon.Hide(false);
				AnimateScale.Do(ItemIcon.gameObject, EZAnimation.ANIM_MODE.To, Vector3.one, EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.Linear ), 0.1F, 0.0F, null, ItemIcon.ScaleFinish);

				ItemIcon.AnimateScaleFinish = false;
			}
		}
	}
	#endregion
	
	#region playUseItemAnim
	/// <summary>
	/// Use burst on an item: its active sprite fades out while growing to 1.5 over 0.5 s. Nothing
	/// happens if the item's button is not active.
	/// </summary>
	void playUseItemAnim(string name){
		if(m_ItemCollect){
			Transform item = m_ItemCollect.transform.FindChild(name);
			if(item && item.gameObject.active){
				PackedSprite ItemIcon = item.transform.FindChild("ItemActive").GetComponent<PackedSprite>();
				ItemIcon.Hide(false);
				
				Color from = ItemIcon.Color;
				Color to = ItemIcon.Color;
				from.a = 1.0F;
				to.a = 0.0F;
				FadeSprite.Do(ItemIcon, EZAnimation.ANIM_MODE.FromTo, from, to, EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.Linear ), 0.5F, 0.0F, null, ItemIcon.AlphaFinish);
				AnimateScale.Do(ItemIcon.gameObject, EZAnimation.ANIM_MODE.FromTo, Vector3.one, Vector3.one*1.5F, EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.Linear ), 0.5F, 0.0F, null, ItemIcon.ScaleFinish);
				
				ItemIcon.AnimateAlphaFinish = false;
				ItemIcon.AnimateScaleFinish = false;
			}
		}
	}
	
	/// <summary>
	/// The same burst on a skill's active overlay. processSkillUpdate waits for its completion
	/// flags before hiding or resetting that overlay.
	/// </summary>
	void playUseSkillAnim(string name){
		if(m_SkillCollect){
			Transform skillTR = m_SkillCollect.transform.FindChild(name);
			if(skillTR && skillTR.gameObject.active){
				PackedSprite skillActive = skillTR.transform.FindChild("SkillActive").GetComponent<PackedSprite>();
				skillActive.Hide(false);
				
				Color from = skillActive.Color;
				Color to = skillActive.Color;
				from.a = 1.0F;
				to.a = 0.0F;
				FadeSprite.Do(skillActive, EZAnimation.ANIM_MODE.FromTo, from, to, EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.Linear ), 0.5F, 0.0F, null, skillActive.AlphaFinish);
				AnimateScale.Do(skillActive.gameObject, EZAnimation.ANIM_MODE.FromTo, Vector3.one, Vector3.one*1.5F, EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.Linear ), 0.5F, 0.0F, null, skillActive.ScaleFinish);

				skillActive.AnimateAlphaFinish = false;
				skillActive.AnimateScaleFinish = false;
			}
		}
	}
	
	/// <summary>
	/// Ready pulse on a skill icon. processSkillUpdate undoes it through playSkillCoolDownBackAnim
	/// once both flags report done.
	/// </summary>
	void playSkillCoolDonwAnim(string name){
		if(m_SkillCollect){
			Transform skillTR = m_SkillCollect.transform.FindChild(name);
			if(skillTR && skillTR.gameObject.active){
				PackedSprite skillIcon = skillTR.transform.FindChild("SkillIcon").GetComponent<PackedSprite>();
				
				Color from = skillIcon.Color;
				Color to = skillIcon.Color;
				from.a = 0.5F;
				to.a = 1.0F;
				
				FadeSprite.Do(skillIcon, EZAnimation.ANIM_MODE.FromTo, from, to, EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.Linear ), 0.2F, 0.0F, null, skillIcon.AlphaFinish);
				AnimateScale.Do(skillIcon.gameObject, EZAnimation.ANIM_MODE.FromTo, Vector3.one, Vector3.one*1.5F, EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.Linear ), 0.2F, 0.0F, null, skillIcon.ScaleFinish);

				skillIcon.AnimateAlphaFinish = false;
				skillIcon.AnimateScaleFinish = false;
			}
		}
	}
	
	void playSkillCoolDownBackAnim(string name){
		if(m_SkillCollect){
			Transform skillTR = m_SkillCollect.transform.FindChild(name);
			if(skillTR && skillTR.gameObject.active){
				PackedSprite skillIcon = skillTR.transform.FindChild("SkillIcon").GetComponent<PackedSprite>();
				AnimateScale.Do(skillIcon.gameObject, EZAnimation.ANIM_MODE.To, Vector3.one, EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.Linear ), 0.1F, 0.0F, null, skillIcon.ScaleFinish);
				skillIcon.AnimateScaleFinish = false;
			}
		}
	}
	
	/// <summary>
	/// Half-second fades used to blink the combo record badge. Each clears AnimateAlphaFinish so
	/// the caller can tell when the fade ends.
	/// </summary>
	void playFadeOutAnim(PackedSprite sprite)
	{
		if(sprite != null)
		{
			Color from = sprite.Color;
			Color to = sprite.Color;
			from.a = 1.0F;
			to.a = 0.0F;
			FadeSprite.Do(sprite, EZAnimation.ANIM_MODE.FromTo, from, to, EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.Linear ), 0.5F, 0.0F, null, sprite.AlphaFinish);
			sprite.AnimateAlphaFinish = false;
		}
	}
	
	void playFadeInAnim(PackedSprite sprite)
	{
		if(sprite != null)
		{
			Color from = sprite.Color;
			Color to = sprite.Color;
			from.a = 0.0F;
			to.a = 1.0F;
			FadeSprite.Do(sprite, EZAnimation.ANIM_MODE.FromTo, from, to, EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.Linear ), 0.5F, 0.0F, null, sprite.AlphaFinish);
			sprite.AnimateAlphaFinish = false;
		}
	}
	#endregion
	
	/// <summary>
	/// Skills fire only while enabled. The first owned character with an Actor tries the skill by
	/// UI name; only a successful use plays the button burst and ends the skill tutorial.
	/// </summary>
	public void UseSkill(string skillUiName)
	{
		if (m_enableAllSkill == false){
			return;
		}
		
		if (LevelInfo.Active == null)
			return;
		for(int i = 0 ; i < LevelInfo.Active.m_currentCharObjects.Count ;++i)
		{
			GameObject chracter = LevelInfo.Active.m_currentCharObjects[i];
			if(chracter)
			{
				if(Global.IsNetWork && chracter.networkView.isMine == false)
				{
					continue;
				}
				
				Actor actor = chracter.GetComponent<Actor>();
				if(actor){
					if(actor.UseSkill(skillUiName)){

						playUseSkillAnim(skillUiName);
						
						if(TutorialManager.Active){
							TutorialManager.Active.EndTutorial(TutorialManager.TutorialIndex.Tutorial_Skill);
						}
					}
					
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// index counts from the leftmost button: with four skills, 0 maps to skill 3 and 3 maps to
	/// skill 0. An index at or beyond the skill count falls back to skill 0.
	/// </summary>
	public void UseSkill(int index)
	{
		if (m_enableAllSkill == false){
			return;
		}
		
		if (LevelInfo.Active == null)
			return;
		for(int i = 0 ; i < LevelInfo.Active.m_currentCharObjects.Count ;++i)
		{
			GameObject chracter = LevelInfo.Active.m_currentCharObjects[i];
			if(chracter)
			{
				if(Global.IsNetWork && chracter.networkView.isMine == false)
				{
					continue;
				}
				
				Actor actor = chracter.GetComponent<Actor>();
				if(actor){
					int usedIndex = 0;
					if(actor.GetSkillNum(false) > index){
						usedIndex = actor.GetSkillNum(false) - index - 1;
					}
					
					Skill skill = actor.GetSkill(usedIndex);
					if(skill){
						UseSkill(skill.UI_NAME);
					}
					
					break;
				}
			}
		}
	}
	
	#region use item
	/// <summary>
	/// Uses an item for the first owned character. Passive items are refused, and the burst plays
	/// only when UserPack reports success. ownerCharacter stays null if no owned character exists.
	/// </summary>
	public void UseItem(string ItemUiName)
	{
		if (LevelInfo.Active == null)
			return;
		
		if (m_enableAllItem == false){
			return;
		}
		
		Item item = UserPack.GetItem(ItemUiName);
		
		GameObject ownerCharacter = null;
		for(int i = 0 ; i < LevelInfo.Active.m_currentCharObjects.Count ;++i)
		{
			GameObject chracter = LevelInfo.Active.m_currentCharObjects[i];
			if(chracter == null)
			{
				continue;
			}
			
			if(Global.IsNetWork && chracter.networkView.isMine == false)
			{
				continue;
			}
			
			ownerCharacter = chracter;
			break;
		}
		
		if(item){
			if(item.IsPassive()){
				return;
			}
			
			if(UserPack.UserItem(item.GetItemType(), ownerCharacter))
			{
				playUseItemAnim(ItemUiName);
			}
		}
	}
	#endregion
	
	#region processGameMenu
	/// <summary>
	/// Keeps the pause menu in step with the pause flag. While paused, it is not opened over the
	/// revive popup or the retreat button. Pad navigation is set up 0.1 s after opening, once the
	/// menu's children are active.
	/// </summary>
	public void processGameMenu(){
		if(m_IsNeedNoShowPauseMenu){
			if(m_gameMenu.active == true){
				m_gameMenu.SetActiveRecursively(false);
			}
			
			return;
		}

		if (LevelInfo.GAME_PAUSE)
		{
			if (! m_gameMenu.active)
			{
				if (m_retreatButton != null && m_retreatButton.active)
					return;
				if (m_reviveObject != null && m_reviveObject.active)
					return;
				m_gameMenu.SetActiveRecursively(true);
				if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
				{
					Invoke("InitWavePauseMenuButtonParams", 0.1f);
				}
			}
		}
		else
		{
			if (m_gameMenu.active)
			{
				m_gameMenu.SetActiveRecursively(false);
			}
		}
	}
	
	/// <summary>
	/// Registers each active menu button in the pad group together with the method it calls,
	/// selects the first one and shows the cursor arrow.
	/// </summary>
	private void InitWavePauseMenuButtonParams()
	{
		if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			GameObject btnResume = m_gameMenu.transform.FindChild("ResumeButton").gameObject;
			GameObject btnStore = m_gameMenu.transform.FindChild("StoreButton").gameObject;
			GameObject btnMusic = m_gameMenu.transform.FindChild("MusicButton").gameObject;
			if (btnResume != null && btnResume.activeInHierarchy)
			{
				JoystickCtrl.Active.AddToButtonGroup(btnResume, "UnPauseGame", null, JoystickCtrl.Active.menuBG);
			}
			if (btnStore != null && btnStore.activeInHierarchy)
			{
				JoystickCtrl.Active.AddToButtonGroup(btnStore, "WavePauseStore", null, JoystickCtrl.Active.menuBG);
			}
			if (btnMusic != null && btnMusic.activeInHierarchy)
			{
				JoystickCtrl.Active.AddToButtonGroup(btnMusic, "ChangeMusic", null, JoystickCtrl.Active.menuBG);
			}
			JoystickCtrl.Active.SetButtonSequence(JoystickCtrl.Active.menuBG);
			if (JoystickCtrl.Active.menuBG.Count > 0)
				JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.menuBG[0];
			else
				JoystickCtrl.Active.curButton = null;
			JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.MenuGroup;
			JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.GameScene;
			JoystickCtrl.Active.ShowArrow();
		}
	}
	
	/// <summary>
	/// Same registration for the result screen's store and next/retry buttons; state 21 of
	/// UpdateWaveEnd invokes it.
	/// </summary>
	private void InitWaveEndMenuButtonParams()
	{
		if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			GameObject btnNextRetry = m_WaveEnd.transform.FindChild("NextRetryButton").gameObject;
			GameObject btnStore = m_WaveEnd.transform.FindChild("StoreButton").gameObject;
						
			if (btnStore != null && btnStore.activeInHierarchy)
			{
				JoystickCtrl.Active.AddToButtonGroup(btnStore, "WaveEndStore", null, JoystickCtrl.Active.menuBG);
			}
			if (btnNextRetry != null && btnNextRetry.activeInHierarchy)
			{
				JoystickCtrl.Active.AddToButtonGroup(btnNextRetry, "WaveEndNext", null, JoystickCtrl.Active.menuBG);
			}
			JoystickCtrl.Active.SetButtonSequence(JoystickCtrl.Active.menuBG);
			if (JoystickCtrl.Active.menuBG.Count > 0)
				JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.menuBG[0];
			else
				JoystickCtrl.Active.curButton = null;
			JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.MenuGroup;
			JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.GameScene;
			JoystickCtrl.Active.ShowArrow();
		}
	}
	
	/// <summary>
	/// Pad path for the result screen's store button. The ending scene takes precedence, then the
	/// rate prompt, otherwise the shop loads. Nothing happens while a level is loading.
	/// </summary>
	private void WaveEndStore()
	{
		if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);
			JoystickCtrl.Active.curButton = null;
			JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.None;
			JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.ShopScene;
			JoystickCtrl.Active.HideArrow();
			if (!Application.isLoadingLevel)
			{
				if (Ending.NeedShowEnding())
				{
					Ending.m_action = Ending.EndingAction.Enter_Store;
					Global.LoadScene("Ending");
				}
				else if (RateApp.NeedShowRateApp())
				{
					RateApp.m_action = RateApp.RateAppAction.Enter_Store;
					if (UIGameManager.Active)
						UIGameManager.Active.ShowRate();
					
				}
				else
				{
					Global.LoadScene(Global.ShopSceneName);
				}
			}
		}
	}
	
	/// <summary>
	/// Pad path for next/retry, with the same precedence; when neither the ending nor the rate
	/// prompt applies, Global.LoadNextLevel runs.
	/// </summary>
	private void WaveEndNext()
	{
		if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);
			JoystickCtrl.Active.curButton = null;
			JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.None;
			JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.GameScene;
			JoystickCtrl.Active.HideArrow();
			if (Ending.NeedShowEnding())
			{
				Ending.m_action = Ending.EndingAction.Enter_NextWave;
				Global.LoadScene("Ending");
			}
			else if (RateApp.NeedShowRateApp())
			{
				RateApp.m_action = RateApp.RateAppAction.Enter_NextWave;
				if (UIGameManager.Active)
						UIGameManager.Active.ShowRate();
			}
			else
			{
				Global.LoadNextLevel();
			}
		}
	}
	
	/// <summary>
	/// Store button from the pause menu. In network play it flags a retreat and leaves the session;
	/// otherwise it hides the banner ad and loads the shop.
	/// </summary>
	private void WavePauseStore()
	{
		if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);
			JoystickCtrl.Active.curButton = null;
			JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.None;
			JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.ShopScene;
			JoystickCtrl.Active.HideArrow();
			if (!Application.isLoadingLevel)
			{
				if(Global.IsNetWork){
					NetworkLevelLoad.ACTIVE.FlagRetreat();
					NetworkLevelLoad.ACTIVE.QuitNetworkPlay();
				}
				else{
					AdMobManager.HideAdMob();
					Global.LoadScene(Global.ShopSceneName);
				}
			}
		}
	}
	#endregion
	
	public void DisableAllSkillAndItem(){
		m_enableAllSkill = false;
		m_enableAllItem = false;
	}
	
	public void EnableAllSkillAndItem(){
		m_enableAllSkill = true;
		m_enableAllItem = true;
	}
	
	#region processComBos
	/// <summary>
	/// Shows the current combo in one tier. While a record is being set, it blinks the badge for
	/// the current language. When the number changes, it slides the number in.
	/// </summary>
	public void processComBos()
	{
		int combos = LevelInfo.GetCombos();
		string cString = combos.ToString();
		int posStart = -20;
		int posEnd = 20;
		int posFix = 4;
		
		//do not show animation when combos is zero
		if(combos <= 0)
		{
			// A combo of zero hides every tier and clears each NumString, so the next non-zero
			// combo counts as a change and animates.
			for(int i = 0 ; i < m_CombosTemp.Length ; ++i)
			{
				m_CombosTemp[i].NumText.Hide(true);
				m_CombosTemp[i].TitleText.Hide(true);
				m_CombosTemp[i].NumString = string.Empty;
			}
			m_isPlayAnimation = false;
			
			//Hide new recode image
			m_CombosNewRecodeC.Hide(true);
			m_CombosNewRecodeE.Hide(true);
			m_CombosNewRecodeT.Hide(true);
			m_CombosNewRecodeA.Hide(true);
			m_CombosNewRecodeCht.Hide(true);
		}
		else
		{		
			// Show new recore if current combos breaks the record
			if(LevelInfo.IsCombosNewRecord())
			{
				if(UICharacterSelect.LanguageType == TextDataEnum.CHINESE)
				{
					if(m_CombosNewRecodeC.AnimateAlphaFinish)
					{
						// While the badge is idle, it fades in from clear or out from opaque, so
						// it blinks in half-second steps.
						if (m_CombosNewRecodeC.Color.a == 0.0F)
						{	
							playFadeInAnim(m_CombosNewRecodeC);
						}
						else
						{
							playFadeOutAnim(m_CombosNewRecodeC);
						}
					}
					
					m_CombosNewRecodeC.Hide(false);
				}
				else if(UICharacterSelect.LanguageType == TextDataEnum.TURKEY)
				{
					if(m_CombosNewRecodeT.AnimateAlphaFinish)
					{
						if (m_CombosNewRecodeT.Color.a == 0.0F)
						{	
							playFadeInAnim(m_CombosNewRecodeT);
						}
						else
						{
							playFadeOutAnim(m_CombosNewRecodeT);
						}
					}
					
					m_CombosNewRecodeT.Hide(false);
				}
				else if(UICharacterSelect.LanguageType == TextDataEnum.ARABIC)
				{
					if(m_CombosNewRecodeA.AnimateAlphaFinish)
					{
						if (m_CombosNewRecodeA.Color.a == 0.0F)
						{	
							playFadeInAnim(m_CombosNewRecodeA);
						}
						else
						{
							playFadeOutAnim(m_CombosNewRecodeA);
						}
					}
					
					m_CombosNewRecodeA.Hide(false);
				}
				else if(UICharacterSelect.LanguageType == TextDataEnum.CHINESETRA)
				{
					if(m_CombosNewRecodeCht.AnimateAlphaFinish)
					{
						if (m_CombosNewRecodeCht.Color.a == 0.0F)
						{	
							playFadeInAnim(m_CombosNewRecodeCht);
						}
						else
						{
							playFadeOutAnim(m_CombosNewRecodeCht);
						}
					}
					
					m_CombosNewRecodeCht.Hide(false);
				}
				else
				{
					if(m_CombosNewRecodeE.AnimateAlphaFinish)
					{
						if (m_CombosNewRecodeE.Color.a == 0.0F)
						{	
							playFadeInAnim(m_CombosNewRecodeE);
						}
						else
						{
							playFadeOutAnim(m_CombosNewRecodeE);
						}
					}
					
					m_CombosNewRecodeE.Hide(false);
				}
			}
			else
			{
				//Hide new recode image
				m_CombosNewRecodeC.Hide(true);
				m_CombosNewRecodeE.Hide(true);
				m_CombosNewRecodeT.Hide(true);
				m_CombosNewRecodeA.Hide(true);
				m_CombosNewRecodeCht.Hide(true);
			}
			
			int showType = 0;
			// For example, 25 combos picks MIDDLE and 50 picks BIG.
			if(combos < 20){
				showType = (int)COMBOS.SMALL;
			}
			else if(combos < 50){
				showType = (int)COMBOS.MIDDLE;
			}
			else{
				showType = (int)COMBOS.BIG;
			}
		
			for(int i = 0 ; i < m_CombosTemp.Length ; ++i)
			{
				if(i == showType){
					m_CombosTemp[i].NumText.Hide(false);
					m_CombosTemp[i].TitleText.Hide(false);
					
					// Each frame the number moves 4 pixels right. From -20 it reaches 20 on the
					// tenth frame, goes past on the eleventh and is clamped, ending the slide. A
					// count that changes during the slide is drawn only after the slide ends.
					if(m_isPlayAnimation == true){
						Vector3 pos=m_CombosTemp[i].Num.screenPos;
						pos.x += posFix;
						if(pos.x > posEnd){
							pos.x = posEnd;
							m_isPlayAnimation = false;
						}
						m_CombosTemp[i].Num.PositionOnScreen(pos);
					}
					else if(m_CombosTemp[i].NumString != cString){
						m_CombosTemp[i].NumString = cString;
						
						m_CombosTemp[i].NumText.Text = cString;
						
						Vector3 pos=m_CombosTemp[i].Num.screenPos;
						pos.x = posStart;
						m_CombosTemp[i].Num.PositionOnScreen(pos);
					
						m_isPlayAnimation = true;
					}
				}
				else{
					m_CombosTemp[i].NumText.Hide(true);
					m_CombosTemp[i].TitleText.Hide(true);
				}
			}
		}
	}
	#endregion

	#region joyStick
	/// <summary>
	/// Positions are truncated to whole pixels, and z keeps its current value.
	/// </summary>
	public void ChangeJoyStickPos(Vector2 newPos){
		if (m_joyStickSP != null)
		{
			m_joyStickSP.PositionOnScreen((int)newPos.x, (int)newPos.y, m_joyStickSP.screenPos.z);
		}
	}
	
	public void ChangeJoyStickBGPos(Vector3 newPos){
		if (m_joyStickBGSP != null)
		{
			m_joyStickBGSP.PositionOnScreen((int)newPos.x, (int)newPos.y, m_joyStickBGSP.screenPos.z);
		}
	}
	
	/// <summary>
	/// The stick uses ForcePositionOnScreen, while the background uses PositionOnScreen.
	/// </summary>
	public void ResetJoyStick(){
		if (m_joyStickBGSP != null && m_joyStickSP != null)
		{
			m_joyStickBGSP.PositionOnScreen(m_JoystickBgInitPos);
			m_joyStickSP.ForcePositionOnScreen(m_JoystickInitPos);
		}
	}
	
	public void ShowJoyStick(){
		EnableJoystick();
	}
	
	public Vector2 GetJoyStickBGPos(){
		if (m_joyStickBGSP != null)
		{
			Vector2 result = new Vector2(m_joyStickBGSP.screenPos.x, m_joyStickBGSP.screenPos.y);
			return result;
		}
		return Vector2.zero;
	}
	
	/// <summary>
	/// The width is truncated to whole pixels before being returned as float. 0 is returned when
	/// the sprite is missing.
	/// </summary>
	public float GetJoyStickBGWidth(){
		if(m_joyStickBGPS){
			float result = (int)m_joyStickBGPS.width;
			return result;
		}
		return 0;
	}
	
	public float GetJoyStickBGHight(){
		if(m_joyStickBGPS){
			float result = (int)m_joyStickBGPS.height;
			return result;
		}
		return 0;
	}
	
	/// <summary>
	/// Half the background width: 128 gives 64.
	/// </summary>
	public float GetMaxJoyStickOffset()
	{
		return GetJoyStickBGWidth() * 0.5f;
	}
	#endregion
	
	/// <summary>
	/// Clears the static reference so the next scene's instance can initialise in its Start.
	/// </summary>
	public void OnDestroy(){
		Active = null;
	}
	
	#region HidePauseButton
	private void EnableSkillButton()
	{
		if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			JoystickCtrl.Active.CanPressSkillButton = true;
		}
	}
	
	/// <summary>
	/// Hides the playing HUD and blocks pad skill presses. It is used by pause, revive, tutorials
	/// and wave end. blur calls EnableBlurEffect, which only acts when m_blurEffect is set.
	/// </summary>
	public void HidePauseButton(bool blur){
		if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			JoystickCtrl.Active.CanPressSkillButton = false;
		}

		if(m_skillTemp != null){
			for(int i = 0 ; i < m_skillTemp.Length ; ++i)
			{
				if(m_skillTemp[i].skillTR){
					m_skillTemp[i].skillTR.gameObject.SetActiveRecursively(false);
				}
			}
		}
		
		for(int i = 0; i<m_enmeyHpList.Length; i++){
			if(m_enmeyHpList[i]){
				m_enmeyHpList[i].SetActiveRecursively(false);
			}
		}
		
		for(int i=0;i<m_playerHpList.Length;i++){
			if(m_playerHpList[i]){
				m_playerHpList[i].SetActiveRecursively(false);
			}
		}
		
		DisableJoystick();
		
		if(m_CombosCollect){
			m_CombosCollect.SetActiveRecursively(false);
		}
		
		if(m_changeEquip){
			m_changeEquip.SetActiveRecursively(false);
		}
		
		if(m_pause){
			m_pause.SetActiveRecursively(false);
		}
		
		if(m_gameMenu){
			m_gameMenu.SetActiveRecursively(false);
		}
		
		if(m_progressBar){
			m_progressBar.SetActiveRecursively(false);
		}
		
		if(blur){
			EnableBlurEffect();
		}
	}
	#endregion
	#region ShowPauseButton
	/// <summary>
	/// Reverses HidePauseButton. It activates every enemy slot and the pause menu: the next
	/// LateUpdate deactivates unused enemy slots, and processGameMenu closes the menu when not
	/// paused. Change-equip stays hidden while the switch tutorial is pending.
	/// </summary>
	public void ShowPauseButton(bool blur){
		// the skill button may still be pressed, so enable it a little later
		if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			Invoke("EnableSkillButton", 0.1F);
		}
		
		if(m_skillTemp != null){
			for(int i = 0 ; i < m_skillTemp.Length ; ++i)
			{
				if(m_skillTemp[i].skillTR){
					m_skillTemp[i].skillTR.gameObject.SetActiveRecursively(true);
				}
			}
		}
		
		for(int i = 0; i<m_enmeyHpList.Length; i++){
			m_enmeyHpList[i].SetActiveRecursively(true);
		}
		
		for(int i=0;i<m_playerHpList.Length;i++){
			if(m_playerHpList[i]){
				m_playerHpList[i].SetActiveRecursively(true);
			}
		}
		
		EnableJoystick();
		
		if(m_CombosCollect){
			m_CombosCollect.SetActiveRecursively(true);
		}
		
		if(m_changeEquip){
			if(TutorialManager.Active){
				if(TutorialManager.Active.IsNeedTutorial(TutorialManager.TutorialIndex.Tutorial_Switch)){
					m_changeEquip.SetActiveRecursively(false);
				}
				else{
					m_changeEquip.SetActiveRecursively(true);
				}
			}
			else{
				m_changeEquip.SetActiveRecursively(true);
			}
		}
		
		if(m_pause){
			m_pause.SetActiveRecursively(true);
		}
		
		if(m_gameMenu){
			m_gameMenu.SetActiveRecursively(true);
		}
		
		if(m_progressBar){
			m_progressBar.SetActiveRecursively(true);
		}
		
		if(blur){
			DisableBlurEffect();
		}
	}
	#endregion

	#region joyStick
	// JoyStick
	public bool IsJoystickEnabled()
	{
		return m_enableJoystick;
	}
	
	/// <summary>
	/// With a pad attached and pad control on, the stick is forced off instead. Callers can
	/// therefore always use this method to restore the HUD.
	/// </summary>
	public void EnableJoystick()
	{
		if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn && JoystickCtrl.Active.HasJoystick)
		{
			DisableJoystick();
			return;
		}
		m_enableJoystick = true;
		
		if(m_joyStick){
			m_joyStick.SetActiveRecursively(true);
		}
	}
	
	public void DisableJoystick()
	{
		m_enableJoystick = false;
		if(m_joyStick){
			m_joyStick.SetActiveRecursively(false);
		}
	}
	#endregion
	
	#region enemySelect
	/// <summary>
	/// Flag read by IsEnemySelectEnabled. ShowTutorial turns it off and HideTutorial turns it back
	/// on.
	/// </summary>
	bool m_enableEnemySelect = true;
	// EnemySelect
	public bool IsEnemySelectEnabled()
	{
		return m_enableEnemySelect;
	}
	
	public void EnableEnemySelect()
	{
		m_enableEnemySelect = true;
	}
	
	public void DisableEnemySelect()
	{
		m_enableEnemySelect = false;
	}
	#endregion
	
	#region Tutorial
	public bool IsSkillTutorialHanging(){
		return m_skillTutorialHanging;
	}
	
	public void SavePlayTime(){
		Global.SavePlayTime();
	}
	
	/// <summary>
	/// Shows the skill buttons that InitSkillCollect held back for the skill tutorial.
	/// </summary>
	public void EnableSkillAfterTutorial(){
		m_skillTutorialHanging = false;
		if(m_skillTemp != null){
			for(int i = 0 ; i < m_skillTemp.Length ; ++i)
			{
				if(m_skillTemp[i].skillTR){
					m_skillTemp[i].skillTR.gameObject.SetActiveRecursively(true);
				}
			}
		}
	}
	
	/// <summary>
	/// Hides the HUD for tutorial ti, then shows again only the part being taught: the combo
	/// counter for the combo tutorial, the change-equip button for the switch tutorial.
	/// </summary>
	public void ShowTutorial(TutorialManager.TutorialIndex ti){
		if(m_skillTemp != null){
			for(int i = 0 ; i < m_skillTemp.Length ; ++i)
			{
				if(m_skillTemp[i].skillTR){
					m_skillTemp[i].skillTR.gameObject.SetActiveRecursively(false);
				}
			}
		}
		
		DisableJoystick();
		DisableEnemySelect();
		
		if(m_CombosCollect){
			m_CombosCollect.SetActiveRecursively(false);
		}
		
		if(m_changeEquip){
			m_changeEquip.SetActiveRecursively(false);
		}
		
		if(m_pause){
			m_pause.SetActiveRecursively(false);
		}
		
		if(m_progressBar){
			m_progressBar.SetActiveRecursively(false);
		}
		
		if(ti == TutorialManager.TutorialIndex.Tutorial_Combo){
			if(m_CombosCollect){
				m_CombosCollect.SetActiveRecursively(true);
			}
		}
		else if(ti == TutorialManager.TutorialIndex.Tutorial_Switch){
			if(m_changeEquip){
				m_changeEquip.SetActiveRecursively(true);
			}
		}
	}
	
	/// <summary>
	/// Restores the HUD after a tutorial. Skill buttons stay hidden while the skill tutorial is
	/// pending, and change-equip stays hidden while the switch tutorial is.
	/// </summary>
	public void HideTutorial(TutorialManager.TutorialIndex ti){
		if(m_skillTemp != null && m_skillTutorialHanging == false){
			for(int i = 0 ; i < m_skillTemp.Length ; ++i)
			{
				if(m_skillTemp[i].skillTR){
					m_skillTemp[i].skillTR.gameObject.SetActiveRecursively(true);
				}
			}
		}
		
		EnableJoystick();
		EnableEnemySelect();
		
		if(m_CombosCollect){
			m_CombosCollect.SetActiveRecursively(true);
		}
		
		if(TutorialManager.Active && m_changeEquip){
			if(TutorialManager.Active.IsNeedTutorial(TutorialManager.TutorialIndex.Tutorial_Switch)){
				m_changeEquip.SetActiveRecursively(false);
			}
			else{
				m_changeEquip.SetActiveRecursively(true);
			}
		}
		else{
			m_changeEquip.SetActiveRecursively(true);
		}
		
		if(m_pause){
			m_pause.SetActiveRecursively(true);
		}
		
		if(m_progressBar){
			m_progressBar.SetActiveRecursively(true);
		}
	}
	#endregion
	
	#region Effect
	public void EnableBlurEffect(){
		if(m_blurEffect){
			m_blurEffect.enabled = true;
		}
	}
	
	public void DisableBlurEffect(){
		if(m_blurEffect){
			m_blurEffect.enabled = false;
		}
	}
	
	public void EnableBooldEffect(){
		if(m_colorCorrectionCurves){
			m_colorCorrectionCurves.TurnEnable();
		}
	}
	
	public void UpdateBlurEffect(){
		
	}
	#endregion
	
	#region Revive
	/// <summary>
	/// Revive is offered from saved wave 12 onward, or in any mission level.
	/// </summary>
	public bool isCanRevive(){
		int waveLevel = DataCache.CurrentPlayerInfo.GetWaveLevel((int)UICharacterSelect.SelectCharacterType);
		if(waveLevel >= 12){
			return true;
		}
		
		if(MissionLevel.Active){
			return true;
		}
		
		return false;
	}
	
	public void StartReviveMenu(){
		StartReviveMenu(false);
	}
	
	/// <summary>
	/// Opens the revive popup over a hidden HUD. With tapOK, as on the pad path, the popup's OK is
	/// pressed at once and the revive and retreat buttons are removed. The art for the character
	/// not being played is hidden.
	/// </summary>
	public void StartReviveMenu(bool tapOK){
		if(m_reviveMenu){
			HidePauseButton(false);
			
			if(m_reviveObject){
				m_reviveObject.SetActiveRecursively(true);
			
				UIRevive revive = m_reviveObject.GetComponentInChildren<UIRevive>();
				if(revive){
					revive.Popup(m_reviveTime++);
					
					if (tapOK)
					{
						revive.TapOK();
					    EndReviveButton();
					}
				}
				
				if(UICharacterSelect.SelectCharacterType == Global.CharIndex.Gunner){
					m_reviveObject.transform.FindChild("Explode").gameObject.active=false;
				}
				else if(UICharacterSelect.SelectCharacterType == Global.CharIndex.Explode){
					m_reviveObject.transform.FindChild("Gunner").gameObject.active=false;
				}
			}
		}
	}
	
	/// <summary>
	/// Closes the popup and clears pad navigation. With showButton, the self-revive button appears
	/// top-centre, 50 pixels down, without the partner arrow; the other currency's icon is hidden
	/// and the cost is shown, together with the retreat button.
	/// </summary>
	public void EndReviveMenu(bool showButton, Global.CurrencyType type, int number){
		if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);
			JoystickCtrl.Active.curButton = null;
			JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.None;
			JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.GameScene;
			JoystickCtrl.Active.HideArrow();
		}
		if(m_reviveObject){
			m_reviveObject.SetActiveRecursively(false);
		}
		
		if(showButton){
			if(m_reviveButton){
				m_reviveButton.SetActiveRecursively(true);
				m_reviveArrow.SetActiveRecursively(false);
				
				if(type == Global.CurrencyType.Coin){
					m_reviveHard.SetActiveRecursively(false);
				}
				else if(type == Global.CurrencyType.Walnutrium){
					m_reviveSoft.SetActiveRecursively(false);
				}
				
				m_reviveCostNumText.Text = string.Empty + number;
				
				m_reviveButtonSP.relativeTo.horizontal = EZScreenPlacement.HORIZONTAL_ALIGN.SCREEN_CENTER;
				m_reviveButtonSP.relativeTo.vertical = EZScreenPlacement.VERTICAL_ALIGN.SCREEN_TOP;
				m_reviveButtonSP.PositionOnScreen(0, -50, m_reviveButtonSP.screenPos.z);
			}
			
			ShowRetreatButton();
		}
	}
	
	public void EndReviveButton(){
		if(m_reviveButton){
			m_reviveButton.SetActiveRecursively(false);
		}
		
		EndRetreatButton();
		
		if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);
			JoystickCtrl.Active.curButton = null;
			JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.None;
			JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.GameScene;
			JoystickCtrl.Active.HideArrow();
		}
	}
	
	/// <summary>
	/// Shows the revive button over a remote partner. In endless and mission levels it first checks
	/// that the player can afford the cost, and returns without showing anything if not. The first
	/// tagged character owned by another peer becomes m_revivePartner, and the bouncing arrow marks
	/// the button as a partner revive.
	/// </summary>
	public void ShowRevivePartnerButton(Global.CurrencyType type, int number){
		if(m_reviveButton){
			if(EndlessLevel.Active || MissionLevel.Active){
				int cost = 0;
				Global.CurrencyType ctype = Global.CurrencyType.Walnutrium;
				
				if(EndlessLevel.Active){
					EndlessLevel.Active.GetCurrencyTypeNumber(ref ctype, ref cost, true);
				}
				if(MissionLevel.Active){
					MissionLevel.Active.GetCurrencyTypeNumber(ref ctype, ref cost, true);
				}
				
				if(ctype == Global.CurrencyType.Walnutrium && DataCache.CurrentPlayerInfo.GetRealSilicon() < cost){
					return;
				}
				
				if(ctype == Global.CurrencyType.Coin && DataCache.CurrentPlayerInfo.GetRealGold() < cost){
					return;
				}
			}
			
			GameObject[] chracters=GameObject.FindGameObjectsWithTag(Global.CHARACTER_TAG);
			foreach(GameObject chracter in chracters){
				if(chracter.networkView && chracter.networkView.isMine == false){
					Actor actor = chracter.GetComponent<Actor>();
					if(actor){
						m_revivePartner = chracter;
						
						m_reviveButton.SetActiveRecursively(true);
						m_reviveArrow.SetActiveRecursively(true);
						
						if(type == Global.CurrencyType.Coin){
							m_reviveHard.SetActiveRecursively(false);
						}
						else if(type == Global.CurrencyType.Walnutrium){
							m_reviveSoft.SetActiveRecursively(false);
						}
						
						m_reviveCostNumText.Text = string.Empty + number;
						
						m_reviveArrowAnim.wrapMode = WrapMode.PingPong;
						m_reviveArrowAnim.Play();
						
						break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Each frame the partner button follows the top of the partner's collider, in
	/// top-left-relative placement coordinates. With a pad, it also enables the LB shortcut.
	/// </summary>
	public void processRevivePartnerButton(){
		if(PartnerReviveButton()){
			if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn && canGetKeyLB == false)
				canGetKeyLB = true;
			
			m_reviveButtonSP.relativeTo.horizontal = EZScreenPlacement.HORIZONTAL_ALIGN.SCREEN_LEFT;
			m_reviveButtonSP.relativeTo.vertical = EZScreenPlacement.VERTICAL_ALIGN.SCREEN_TOP;
			
			Vector3 pos = m_revivePartner.transform.position;
			pos.y += m_revivePartner.collider.bounds.size.y;
			pos = Camera.main.WorldToScreenPoint(pos);
			pos.y = Screen.height - pos.y;
			pos.y = -pos.y;
			pos.z = m_reviveButtonSP.screenPos.z;
			
			m_reviveButtonSP.PositionOnScreen(pos);
		}
	}
	
	/// <summary>
	/// The arrow tells the two uses of the one button apart: visible without the arrow means self
	/// revive; with the arrow, partner revive.
	/// </summary>
	public bool SelfReviveButton(){
		if(m_reviveButton && m_reviveButton.active){
			if(m_reviveArrow.active){
				return false;
			}
			
			return true;
		}
		
		return false;
	}
	
	public bool PartnerReviveButton(){
		if(m_reviveButton && m_reviveButton.active){
			if(m_reviveArrow.active){
				return true;
			}
			
			return false;
		}
		
		return false;
	}
	
	/// <summary>
	/// Pad navigation for the revive and retreat buttons is set up half a second after the retreat
	/// button appears.
	/// </summary>
	public void ShowRetreatButton(){
		if(m_retreatButton){
			m_retreatButton.SetActiveRecursively(true);
			if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
			{
				Invoke("InitReviveAndRetreatButtonParams",0.5f);
			}
		}
	}
	
	private void InitReviveAndRetreatButtonParams()
	{
		if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);
			if (m_reviveButton != null && m_reviveButton.activeInHierarchy)
			{
				JoystickCtrl.Active.AddToButtonGroup(m_reviveButton, "HandleReviveSelf", null, JoystickCtrl.Active.menuBG);
			}
			if (m_reviveButton != null && m_retreatButton.activeInHierarchy)
			{
				JoystickCtrl.Active.AddToButtonGroup(m_retreatButton, "HandleRetreat", null, JoystickCtrl.Active.menuBG);
			}
			JoystickCtrl.Active.SetButtonSequence(JoystickCtrl.Active.menuBG);
			if (JoystickCtrl.Active.menuBG.Count > 0)
				JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.menuBG[0];
			else
				JoystickCtrl.Active.curButton = null;
			JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.MenuGroup;
			JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.GameScene;
			JoystickCtrl.Active.ShowArrow();
		}
	}
	
	public void EndRetreatButton(){
		
		if(m_retreatButton){
			m_retreatButton.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Passes the purchase result to the revive popup so it can close its connecting state.
	/// </summary>
	public void ReviveBuySuccess(bool succeeded){
		UIRevive revive = m_reviveObject.GetComponentInChildren<UIRevive>();
		if(revive){
			revive.HideConnectingIAP(succeeded);
		}
	}
	#endregion
	
	#region WaveEndUI
	/// <summary>
	/// Creates the result screen. Endless and mission levels only fetch their end script and
	/// return, leaving the built-in texts unset and the screen active. Other levels cache every
	/// text, panel and button, shift labels and lights for Arabic, reset the state and hide the
	/// screen.
	/// </summary>
	public void InitWaveEnd(){
		m_WaveEnd = Instantiate(m_WaveEndPerfab) as GameObject;
		
		if(EndlessLevel.Active){
			m_endlessWaveEndScript = m_WaveEnd.GetComponent<EndlessLevelEnd>();
			
			return;
		}
		else if(MissionLevel.Active){
			m_MissionWaveEndScript = m_WaveEnd.GetComponent<MissionLevelEnd>();
			return;
		}
		
		WaveEndText = m_WaveEnd.transform.FindChild("WaveEndText").GetComponent<SpriteText>();				
		WaveEndPanel = m_WaveEnd.transform.FindChild("WaveEndText").GetComponent<UIPanel>();
		WaveAwardText = m_WaveEnd.transform.FindChild("WaveAwardText").GetComponent<SpriteText>();
		// For Arabic, labels are anchored middle-left and some x positions are changed directly in
		// their placements.
		if(UICharacterSelect.LanguageType == TextDataEnum.ARABIC)
		{
			WaveAwardText.Anchor = SpriteText.Anchor_Pos.Middle_Left;
			EZScreenPlacement ezPosition = WaveAwardText.GetComponent<EZScreenPlacement>();
			ezPosition.screenPos.x = 70;
		}
		WaveAwardNumText = m_WaveEnd.transform.FindChild("WaveAwardNumText").GetComponent<SpriteText>();
		if(UICharacterSelect.LanguageType == TextDataEnum.ARABIC)
		{
			EZScreenPlacement ezPosition = WaveAwardNumText.GetComponent<EZScreenPlacement>();
			ezPosition.screenPos.x = -220;
		}
		CollectedText = m_WaveEnd.transform.FindChild("CollectedText").GetComponent<SpriteText>();
		if(UICharacterSelect.LanguageType == TextDataEnum.ARABIC)
		{
			CollectedText.Anchor = SpriteText.Anchor_Pos.Middle_Left;
		}
		CollectedNumText = m_WaveEnd.transform.FindChild("CollectedNumText").GetComponent<SpriteText>();
		ComboBonusText = m_WaveEnd.transform.FindChild("ComboBonusText").GetComponent<SpriteText>();
		if(UICharacterSelect.LanguageType == TextDataEnum.ARABIC)
		{
			ComboBonusText.Anchor = SpriteText.Anchor_Pos.Middle_Left;
		}
		ComboBonusNumText = m_WaveEnd.transform.FindChild("ComboBonusNumText").GetComponent<SpriteText>();
		WaveTotalText = m_WaveEnd.transform.FindChild("WaveTotalText").GetComponent<SpriteText>();
		if(UICharacterSelect.LanguageType == TextDataEnum.ARABIC)
		{
			WaveTotalText.Anchor = SpriteText.Anchor_Pos.Middle_Left;
		}

		WaveTotalNumText = m_WaveEnd.transform.FindChild("WaveTotalNumText").GetComponent<SpriteText>();
		CurTotalText = m_WaveEnd.transform.FindChild("CurTotalText").GetComponent<SpriteText>();
		if(UICharacterSelect.LanguageType == TextDataEnum.ARABIC)
		{
			CurTotalText.Anchor = SpriteText.Anchor_Pos.Middle_Left;
		}
		CurTotalNumText = m_WaveEnd.transform.FindChild("CurTotalNumText").GetComponent<SpriteText>();
		
		StoreButtonText = m_WaveEnd.transform.FindChild("StoreButton/Text").GetComponent<SpriteText>();
		NextRetrtButtonText = m_WaveEnd.transform.FindChild("NextRetryButton/Text").GetComponent<SpriteText>();
		WaveEndShopTip = m_WaveEnd.transform.FindChild("Text_ShopTip").GetComponent<SpriteText>();
		
		Unlock1Text = m_WaveEnd.transform.FindChild("Unlock1Text").GetComponent<SpriteText>();
		Unlock1Panel = m_WaveEnd.transform.FindChild("Unlock1Text").GetComponent<UIPanel>();
		Unlock2Text = m_WaveEnd.transform.FindChild("Unlock2Text").GetComponent<SpriteText>();
		Unlock2Panel = m_WaveEnd.transform.FindChild("Unlock2Text").GetComponent<UIPanel>();
		Unlock3Text = m_WaveEnd.transform.FindChild("Unlock3Text").GetComponent<SpriteText>();
		Unlock3Panel = m_WaveEnd.transform.FindChild("Unlock3Text").GetComponent<UIPanel>();
		UnlockBonusPanel = m_WaveEnd.transform.FindChild("UnlockBonus").GetComponent<UIPanel>();
		UnlockBonusIcon = m_WaveEnd.transform.FindChild("UnlockBonus/UnlockBonusIcon").GetComponent<PackedSprite>();
		UnlockBonusText = m_WaveEnd.transform.FindChild("UnlockBonus/UnlockBonusText").GetComponent<SpriteText>();
		
		StoreButton = m_WaveEnd.transform.FindChild("StoreButton").GetComponent<UIButton>();
		NextRetryButton = m_WaveEnd.transform.FindChild("NextRetryButton").GetComponent<UIButton>();
		DownLight = m_WaveEnd.transform.FindChild("DownLight").GetComponent<PackedSprite>();
		UpLight = m_WaveEnd.transform.FindChild("UpLight").GetComponent<PackedSprite>();
		if(UICharacterSelect.LanguageType == TextDataEnum.ARABIC)
		{
			EZScreenPlacement placement =  DownLight.GetComponent<EZScreenPlacement>();
			placement.screenPos.x = -50;
			placement =  UpLight.GetComponent<EZScreenPlacement>();
			placement.screenPos.x = -50;
		}
		
		ClearWaveEnd();
		m_WaveEnd.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// In endless levels only the end flag is reset; the built-in result state is left as it is.
	/// </summary>
	public void ClearWaveEnd(){
		m_waveIsEnd = false;
		
		if(EndlessLevel.Active){
			return;
		}
		
		m_waveEndResult = false;
		m_waveEndState = 0;
	}
	
	public void StartWaveEnd(bool resultValue)
	{
		// Endless and mission levels close any revive UI, hand over to their end script, pause the
		// game, idle every character and save kill counts. In this branch the failure backdrop is
		// shown whatever the outcome.
		if(EndlessLevel.Active || MissionLevel.Active)
		{
			Active.EndReviveMenu(false, Global.CurrencyType.Walnutrium, 0);
			Active.EndReviveButton();
			
			m_waveIsEnd = true;
			
			m_WaveEnd.SetActiveRecursively(false);
			m_WaveEnd.active = true;
			
			if(m_endlessWaveEndScript != null)
			{
				m_endlessWaveEndScript.Activate();
				if(Global.IsNetWork && resultValue == true){
					// This peer's slot is 1 on the server and 0 otherwise. It is marked as quit
					// and not ready to restart.
					int index = Network.isServer?1:0;
					m_endlessWaveEndScript.m_quitAlready[index] = true;
					m_endlessWaveEndScript.m_restartReady[index] = false;
				}
			}
			else if(m_MissionWaveEndScript != null){
				m_MissionWaveEndScript.Activate(resultValue);
				
				if(Global.IsNetWork && MissionLevel.Active.m_isDisconect == true){
					int index = Network.isServer?1:0;
					m_MissionWaveEndScript.m_quitAlready[index] = true;
					m_MissionWaveEndScript.m_restartReady[index] = false;
				}
			}
			
			HidePauseButton(true);
			AdMobManager.HideAdMob();
			TapjoyPlugin.HideDisplayAd();
			LevelInfo.GAME_PAUSE = true;
			if(LevelInfo.Active && LevelInfo.Active.m_currentCharObjects.Count > 0){
				foreach(GameObject go in LevelInfo.Active.m_currentCharObjects){
					if(go){
						AnimationManager.PlayAnimation(go.transform, Global.Animation_Idle,WrapMode.Loop);
						CharacterAi cai = go.GetComponent<CharacterAi>();
						if(cai){
							cai.SetWalkBumpAnimWeight(Global.Animation_Walk_Bump, AnimationBlendMode.Blend);
						}
					}
				}
			}
			DataCache.CurrentPlayerInfo.SaveEnemyKillNum();
			if(!resultValue){
				EnableBooldEffect();
			}
			if(m_failBg){
				m_failBg.SetActiveRecursively(true);
			}
			return;
		}
		
		EndReviveMenu(false, Global.CurrencyType.Walnutrium, 0);
		
		// Collected gold is read and then cleared, so it is counted once.
		int gainNum = LevelInfo.GetGainGlod();
		LevelInfo.ClearGainGlod();
		
		int gManium = 0;
		int gManiumMax = 0;
		int waveLevel = DataCache.CurrentPlayerInfo.GetWaveLevel((int)UICharacterSelect.SelectCharacterType);
		int waveLevelShow = waveLevel;
		WaveData wave = DataTables.GetWaveData(waveLevel);
		if(wave != null){
			if(resultValue){
				gManium = wave.m_GainMoney;
			}
			else{
				gManium = 0;
			}
			gManiumMax = wave.m_GainMoney;
			
			// Past MAX_LEVEL, collected gold is scaled by this wave's prize over the prize of the
			// wave MAX_LEVEL earlier, then halved. With 100 collected and prizes 300 and 100, that
			// gives 100 × 3 / 2 = 150.
			if(waveLevel > Global.MAX_LEVEL){
				WaveData waveFirst = DataTables.GetWaveData(waveLevel - Global.MAX_LEVEL);
				gainNum = (int)(gainNum * ((float)wave.m_GainMoney / waveFirst.m_GainMoney) / 2);
			}
		}
		
		int wBonus = 0;
		int combo = LevelInfo.GetCurLevelMaxCombos();
		wBonus = Global.GetComboBonus(gManiumMax, resultValue, combo);
		
		TextDataEnum l = UICharacterSelect.LanguageType;
		if(resultValue){
			WaveEndText.Text = DataTables.GetTextDataByID(261, l) + " " + waveLevelShow + " " + DataTables.GetTextDataByID(262, l);
			WaveEndText.SetColor(UIShop.MenuColorYellow);
			
			if(m_finishedBg){
				m_finishedBg.SetActiveRecursively(true);
			}
			
		}
		else{
			WaveEndText.Text = DataTables.GetTextDataByID(261, l) + " " + waveLevelShow + " " + DataTables.GetTextDataByID(263, l);
			WaveEndText.SetColor(UIShop.MenuColorWhite);

			if(m_failBg){
				m_failBg.SetActiveRecursively(true);
			}
		}
		
		WaveEndShopTip.Text = DataTables.GetTextDataByID(292, l);
		
		WaveAwardText.Text = DataTables.GetTextDataByID(127, l);
		WaveAwardNumText.Text = gManium.ToString();
		
		CollectedText.Text = DataTables.GetTextDataByID(128, l);
		CollectedNumText.Text = gainNum.ToString();
		
		ComboBonusText.Text = DataTables.GetTextDataByID(129, l);
		ComboBonusNumText.Text = wBonus.ToString();
		
		WaveTotalText.Text = DataTables.GetTextDataByID(130, l);
		WaveTotalNumText.Text = string.Empty + (gManium+gainNum+wBonus);
		// The gold credited is the wave prize (success only), plus the collected gold, plus the
		// combo bonus; for example 200 + 150 + 30 = 380.
		DataCache.CurrentPlayerInfo.AddGold(gManium+gainNum+wBonus);
		
		CurTotalText.Text = DataTables.GetTextDataByID(131, l);
		CurTotalNumText.Text = DataCache.CurrentPlayerInfo.GetRealGold().ToString();
		
		StoreButtonText.Text = DataTables.GetTextDataByID(6, l);
		if(resultValue){
			NextRetrtButtonText.Text = DataTables.GetTextDataByID(66, l);
		}
		else{
			NextRetrtButtonText.Text = DataTables.GetTextDataByID(133, l);
			EnableBooldEffect();
		}
		
		Unlock1Text.Text = string.Empty;
		Unlock2Text.Text = string.Empty;
		Unlock3Text.Text = string.Empty;
		UnlockBonusText.Text = string.Empty;
		
		if(resultValue){
			// The wave level is raised before the unlock checks, so they compare unlock levels
			// against the new level.
			DataCache.CurrentPlayerInfo.WaveLevelUp((int)UICharacterSelect.SelectCharacterType);
			
			List<string> unlockListStr = new List<string>();
			unlockListStr.Clear();
			GameObject perfab = null;
			
			if(IsWeaponUnlock()){
			}
			
			// If a skill and a facility both unlock, the facility's data overwrites the skill's,
			// because only one popup of type 0 or 1 is shown.
			if(IsSkillUnlock(ref perfab)){
				Skill skill = perfab.GetComponent<Skill>();
				if(skill){
					m_unlockType = 0;
					m_unlockIconName = skill.UI_NAME;
					m_unlockNameId = skill.m_nameTextId;
					m_unlockDescribeId = skill.m_describeId;
					
					m_isHaveUnlockSkillOrFacilities = true;
				}
			}
			
			if(IsOutfitUnlcok()){
			}
			
			if(IsFacilitiesUnlock(ref perfab)){
				FacilitiesBase facil = perfab.GetComponent<FacilitiesBase>();
				if(facil){
					m_unlockType = 1;
					m_unlockIconName = facil.iconName;
					m_unlockNameId = facil.NameTextId;
					m_unlockDescribeId = facil.DescribeTextId;
					
					m_isHaveUnlockSkillOrFacilities = true;
				}
			}
			
			if(IsMap3MissonUnlock()){
				m_isHaveUnlockRuinMission = true;
			}
			
			if(IsCharacterUnlcok()){
				m_isHaveUnlockExploader = true;
			}
			
			// bonus
			int bonusWalnutriumNum = 0;
			// For the bonus line, the icon is placed half the text's scaled width to the left of
			// centre.
			if(IsGotWalnutrium(ref bonusWalnutriumNum) && bonusWalnutriumNum > 0){
				DataCache.CurrentPlayerInfo.AddSilicon(bonusWalnutriumNum);
				
				UnlockBonusText.Text = DataTables.GetTextDataByID(198, l) + " " + bonusWalnutriumNum + DataTables.GetTextDataByID(199, l);
				
				int wordWidth = (int)(UnlockBonusText.TotalScreenWidth * UnlockBonusText.transform.localScale.x);
				EZScreenPlacement ezPoistion = UnlockBonusIcon.GetComponent<EZScreenPlacement>();
				ezPoistion.PositionOnScreen(-wordWidth/2, 0, 0);
			}
			
			// Entries fill the lines from Unlock3Text upward; entries beyond the third are
			// ignored.
			for(int i = 0 ; i < unlockListStr.Count; ++i){
				switch(i){
				case 0:
					Unlock3Text.Text = unlockListStr[i];
					break;
				case 1:
					Unlock2Text.Text = unlockListStr[i];
					break;
				case 2:
					Unlock1Text.Text = unlockListStr[i];
					break;
				}
			}
		}
		
		m_WaveEnd.SetActiveRecursively(true);
		
		// The top and bottom masks stretch to the screen width plus 10 pixels, keeping their image
		// height.
		PackedSprite picPColorTop = m_WaveEnd.transform.FindChild("MaskUp").GetComponent<PackedSprite>();
		PackedSprite picPColorBottom = m_WaveEnd.transform.FindChild("MaskDown").GetComponent<PackedSprite>();
		picPColorTop.Start();
		picPColorBottom.Start();
		
		picPColorTop.PixelSize = new Vector2(Screen.width + 10, picPColorTop.ImageSize.y);
		picPColorBottom.PixelSize = new Vector2(Screen.width + 10, picPColorBottom.ImageSize.y);
		
		// Everything starts hidden. UpdateWaveEnd reveals it step by step after the 1 s wait set
		// below.
		WaveEndText.Hide(true);
		WaveAwardText.Hide(true);
		WaveAwardNumText.Hide(true);
		CollectedText.Hide(true);
		CollectedNumText.Hide(true);
		ComboBonusText.Hide(true);
		ComboBonusNumText.Hide(true);
		WaveTotalText.Hide(true);
		WaveTotalNumText.Hide(true);
		CurTotalText.Hide(true);
		CurTotalNumText.Hide(true);
		StoreButtonText.Hide(true);
		NextRetrtButtonText.Hide(true);
		Unlock1Text.Hide(true);
		Unlock2Text.Hide(true);
		Unlock3Text.Hide(true);
		UnlockBonusText.Hide(true);
		UnlockBonusIcon.Hide(true);
		StoreButton.Hide(true);
		NextRetryButton.Hide(true);
		DownLight.Hide(true);
		UpLight.Hide(true);
		
		m_waveEndState = 0;
		m_waveIsEnd = true;
		m_waveEndResult = resultValue;
		
		HidePauseButton(true);
		((SpriteText)WaveEndShopTip).gameObject.SetActiveRecursively(false);
		
		AdMobManager.HideAdMob();
		SetWaveEndWaitTime(1.0F);
		TapjoyPlugin.HideDisplayAd();
		
		LevelInfo.GAME_PAUSE = true;
		if(LevelInfo.Active){
			// Only the failure music plays here. The success music plays in state 0 of
			// UpdateWaveEnd, after any unlock popups.
			if(!resultValue){
				AudioManager.PlayMusicOneShot(LevelInfo.Active.GetAudioSource(), WaveFailedMusic);
			}
			
			if(LevelInfo.Active.m_currentCharObjects.Count > 0){
				// In this branch only the first character in the list is set to idle.
				AnimationManager.PlayAnimation(LevelInfo.Active.m_currentCharObjects[0].transform, Global.Animation_Idle, WrapMode.Loop);
				
				CharacterAi cai = LevelInfo.Active.m_currentCharObjects[0].GetComponent<CharacterAi>();
				if(cai){
					cai.SetWalkBumpAnimWeight(Global.Animation_Walk_Bump, AnimationBlendMode.Blend);
				}
			}
		}
		
		DataCache.CurrentPlayerInfo.SaveEnemyKillNum();
	}
	
	/// <summary>
	/// True once the timer is strictly below zero.
	/// </summary>
	public bool CheckWaveEndWaitOk(){
		if(m_waveEndTime < 0){
			return true;
		}
		
		return false;
	}
	
	public void SetWaveEndWaitTime(float time){
		m_waveEndTime = time;
	}
	
	public void UpdateWaveEndWaitTime(){
		m_waveEndTime -= Time.deltaTime;
	}
	
	// Wave End
	public void UpdateWaveEnd(){
		// Endless and mission levels run their own end script each frame. The built-in steps are:
		// 0 waits, shows each pending unlock popup through 23, then brings in the title panel; 1
		// waits for the panel; 12 goes to the bonus line (13, 14), the unlock lines (15 to 19, or
		// 22), or directly to 2; 2 to 11 reveal labels, then each number 0.3 s apart; 20 waits; 21
		// shows the buttons and parks in 100.
		if(EndlessLevel.Active){
			m_endlessWaveEndScript.UpdateLevelEnd();
			return;
		}
		else if(MissionLevel.Active){
			m_MissionWaveEndScript.UpdateLevelEnd();
			return;
		}
		
		float interval = 0.3F;

		if(m_waveIsEnd == true){
			UpdateWaveEndWaitTime();
			
			switch(m_waveEndState){
			case 0:
				
				if(CheckWaveEndWaitOk()){
					// unlock info
					if(m_isHaveUnlockSkillOrFacilities){
						InitUnlock(m_unlockType, m_unlockIconName, m_unlockNameId, m_unlockDescribeId);
						// State 23 waits 2 s, shows the tap prompt, and on a tap or any pad key
						// returns to 0, which shows the next popup or the title.
						m_waveEndState = 23;
						SetWaveEndWaitTime(2.0F);
						m_isHaveUnlockSkillOrFacilities = false;
					}
					else if(m_isHaveUnlockExploader){
						InitUnlockExploader();
						m_waveEndState = 23;
						SetWaveEndWaitTime(2.0F);
						m_isHaveUnlockExploader = false;
					}
					else if(m_isHaveUnlockRuinMission){
						InitMissionUnlock();
						m_waveEndState = 23;
						SetWaveEndWaitTime(2.0F);
						m_isHaveUnlockRuinMission = false;
					}
					else{
						if(m_waveEndResult){
							AudioManager.PlayMusicOneShot(LevelInfo.Active.GetAudioSource(), WaveFinishedMusic);
						}
						
						WaveEndText.Hide(false);
						WaveEndPanel.BringIn();
						m_waveEndState = 1;
						
						// Stacking of unlock lines starts from row 1.
						m_unlockCount = 1;
					}
				}
				break;
			case 1:
				if(!WaveEndPanel.IsTransitioning){
					SetWaveEndWaitTime(interval);
					
					m_waveEndState = 12;
				}
				break;
			case 2:
				if(CheckWaveEndWaitOk()){
					WaveAwardText.Hide(false);
					CollectedText.Hide(false);
					ComboBonusText.Hide(false);
					WaveTotalText.Hide(false);
					CurTotalText.Hide(false);
					DownLight.Hide(false);
					UpLight.Hide(false);
					
					m_waveEndState = 3;
				}
				break;
			case 3:
				WaveAwardNumText.Hide(false);
				SetWaveEndWaitTime(interval);
				m_waveEndState = 4;
				break;
			case 4:
				if(CheckWaveEndWaitOk()){
					m_waveEndState = 5;
				}
				break;
			case 5:
				CollectedNumText.Hide(false);
				SetWaveEndWaitTime(interval);
				m_waveEndState = 6;
				break;
			case 6:
				if(CheckWaveEndWaitOk()){
					m_waveEndState = 7;
				}
				break;
			case 7:
				ComboBonusNumText.Hide(false);
				SetWaveEndWaitTime(interval);
				m_waveEndState = 8;
				break;
			case 8:
				if(CheckWaveEndWaitOk()){
					m_waveEndState = 9;
				}
				break;
			case 9:
				WaveTotalNumText.Hide(false);
				SetWaveEndWaitTime(interval);
				m_waveEndState = 10;
				break;
			case 10:
				if(CheckWaveEndWaitOk()){
					m_waveEndState = 11;
				}
				break;
			case 11:
				CurTotalNumText.Hide(false);
				SetWaveEndWaitTime(interval);
				m_waveEndState = 20;
				break;
			case 12:
				if(CheckWaveEndWaitOk()){
					if(m_waveEndResult){
						if(UnlockBonusText.Text != string.Empty){
							m_waveEndState = 13;
						}
						else if(Unlock3Text.Text != string.Empty){
							m_waveEndState = 22;
						}
						else{
							SetWaveEndWaitTime(interval);
							m_waveEndState = 2;
						}
					}
					else{
						SetWaveEndWaitTime(interval);
						m_waveEndState = 2;
					}
				}
				break;
			case 13:
				SetWaveEndWaitTime(interval);
				
				UnlockBonusIcon.Hide(false);
				UnlockBonusText.Hide(false);
				UnlockBonusPanel.BringIn();
				m_waveEndState = 14;
				break;
			case 14:
				if(!UnlockBonusPanel.IsTransitioning){
					m_waveEndState = 15;
					m_unlockCount++;
				}
				break;
			case 15:
				if(Unlock3Text.Text != string.Empty){
					Unlock3Text.Hide(false);
					Unlock3Panel.BringIn();
					m_waveEndState = 16;
				}
				else{
					SetWaveEndWaitTime(interval);
					m_waveEndState = 2;
				}
				break;
			case 16:
				if(!Unlock3Panel.IsTransitioning){
					int wordWidth = (int)Unlock3Text.GetScreenWidth(Unlock3Text.Text);
					// Worked placement on a 960 by 640 screen: a 200-pixel line with m_unlockCount
					// 2 goes to x 480 - 100 - 60 = 320 and y -(320 - 60) = -260.
					Vector3 pos = new Vector3(Screen.width/2 - wordWidth/2 + m_unlockFixX, -(Screen.height/2 + m_unlockFixY * m_unlockCount), -1.0F);
					AnimateScreenPosition.Do(Unlock3Text.gameObject, 
					                         EZAnimation.ANIM_MODE.To, pos, 
					                         EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.Linear ), 
					                         0.5F, 
					                         0.0F, 
					                         null, 
					                         Unlock3Text.AnimationFinish);
					Unlock3Text.m_AnimateFinish = false;
					
					m_waveEndState = 17;
					m_unlockCount++;
				}
				break;
			case 17:
				if(Unlock3Text.m_AnimateFinish){
					if(Unlock2Text.Text != string.Empty){
						Unlock2Text.Hide(false);
						Unlock2Panel.BringIn();
						m_waveEndState = 18;
					}
					else{
						SetWaveEndWaitTime(interval);
						m_waveEndState = 2;
					}
				}
				break;
			case 18:
				if(!Unlock2Panel.IsTransitioning){
					int wordWidth = (int)Unlock3Text.GetScreenWidth(Unlock2Text.Text);
					Vector3 pos = new Vector3(Screen.width/2 - wordWidth/2 + m_unlockFixX, -(Screen.height/2 + m_unlockFixY * m_unlockCount), -1.0F);
					AnimateScreenPosition.Do(Unlock2Text.gameObject, 
					                         EZAnimation.ANIM_MODE.To, pos, 
					                         EZAnimation.GetInterpolator( EZAnimation.EASING_TYPE.Linear ), 
					                         0.5F, 
					                         0.0F, 
					                         null, 
					                         Unlock2Text.AnimationFinish);
					Unlock2Text.m_AnimateFinish = false;
					m_waveEndState = 19;
					m_unlockCount++;
				}
				break;
			case 19:
				if(Unlock2Text.m_AnimateFinish){
					SetWaveEndWaitTime(interval);
					m_waveEndState = 2;
				}
				break;
			case 20:
				if(CheckWaveEndWaitOk()){
					m_waveEndState = 21;
				}
				break;
			case 21:
				StoreButton.Hide(false);
				StoreButtonText.Hide(false);
				NextRetryButton.Hide(false);
				NextRetrtButtonText.Hide(false);
				
				if(!m_waveEndResult){
					((SpriteText)WaveEndShopTip).gameObject.SetActiveRecursively(true);
				}
				
				// No case handles 100, so the screen waits there for a button press.
				m_waveEndState = 100;
				if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
				{
					Invoke("InitWaveEndMenuButtonParams",0.1f);
				}
				break;
			case 22:
				if(Unlock3Text.Text != string.Empty){
					Unlock3Text.Hide(false);
					Unlock3Panel.BringIn();
					m_waveEndState = 16;
				}
				else{
					SetWaveEndWaitTime(interval);
					m_waveEndState = 2;
				}
				break;
			case 23:
				if(CheckWaveEndWaitOk())
				{
					if(m_UnlockTapContinue.active == false){
						m_UnlockTapContinue.SetActiveRecursively(true);
					}
					
					// Any touch press, or any pad key, closes the popup.
					if(GameInput.OnPressed(0) || (JoystickCtrl.Active && JoystickCtrl.Active.PressAnyKey()))
					{
						m_waveEndState = 0;
						m_UnlockObject.SetActiveRecursively(false);
					}
				}
				
				break;
			}
		}
	}
	
	/// <summary>
	/// Finds the first skill of the selected character whose unlock level equals the current wave
	/// level. It equips that skill, records it as new and returns its prefab through perfab.
	/// </summary>
	public bool IsSkillUnlock(ref GameObject perfab){
		int waveLevel = DataCache.CurrentPlayerInfo.GetWaveLevel((int)UICharacterSelect.SelectCharacterType);
		List<string> skillList = DataCache.m_stringSkill[(int)UICharacterSelect.SelectCharacterType];
		for(int i = 0 ; i < skillList.Count ; ++i){
			GameObject skillPerfab = Actor.GetSkillPerfabObject(skillList[i]);
			if(skillPerfab){
				Skill skill = skillPerfab.GetComponent<Skill>();
				if(skill && skill.m_unlockLevel == waveLevel){
					perfab = skillPerfab;
					DataCache.CurrentPlayerInfo.AddEquippedSkill(UICharacterSelect.SelectCharacterType, skillList[i]);
					DataCache.CurrentPlayerInfo.AddNewSkill(UICharacterSelect.SelectCharacterType, (short)skill.m_skillType);
					return true;
				}
			}
		}
		
		return false;
	}

	/// <summary>
	/// Scans Global.MissionData rows of the form [unlock wave, text id]. On the first row matching
	/// the wave level, it prepares the mission text, replacing the first # with the row number
	/// counted from 1. Row index 2 turns "Mission #" into "Mission 3".
	/// </summary>
	public bool IsMap3MissonUnlock()
	{
		int waveLevel = DataCache.CurrentPlayerInfo.GetWaveLevel((int)UICharacterSelect.SelectCharacterType);
		bool result = false;
		for(int i = 0; i < Global.MissionData.GetLength(0); ++i)
		{
			int unlockwave = Global.MissionData[i, 0];
			if(waveLevel == unlockwave)
			{
				int missionstringid = Global.MissionData[i, 1];
				m_unlockRuinMissionText = DataTables.GetTextDataByID(missionstringid, UICharacterSelect.LanguageType);
				int index = m_unlockRuinMissionText.IndexOf("#");
				if(index > -1)
				{
					m_unlockRuinMissionText = m_unlockRuinMissionText.Substring(0, index) + (i+1) + m_unlockRuinMissionText.Substring(index+1);
				}
				
				result = true;
				return result;
			}
		}
		
		return result;
	}
	
	/// <summary>
	/// Checks facility indexes 1 to 3, skipping 0. The first facility whose unlock level is the
	/// current wave is added to the character's placeable types, recorded as new and returned
	/// through perfab.
	/// </summary>
	public bool IsFacilitiesUnlock(ref GameObject perfab){
		int waveLevel = DataCache.CurrentPlayerInfo.GetWaveLevel((int)UICharacterSelect.SelectCharacterType);
		
		if(FacilitiesManager.Active != null){
			for(int i = 0; i < 4; ++i){
				if(i == 0){
					continue;
				}

				GameObject facilPerfab = FacilitiesManager.Active.GetFacilitiesPerfab(i);
				if(facilPerfab){
					FacilitiesBase facil = facilPerfab.GetComponent<FacilitiesBase>();
					if(facil && facil.unlockLevel == waveLevel){
						perfab = facilPerfab;
						DataCache.CurrentPlayerInfo.AddFacilitiesPosType((int)facil.m_type, (int)UICharacterSelect.SelectCharacterType);
						DataCache.CurrentPlayerInfo.AddNewFacilities(UICharacterSelect.SelectCharacterType, (short)facil.m_type);
						return true;
					}
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Records every weapon of the selected character that unlocks at this wave as new. It returns
	/// false in every case.
	/// </summary>
	public bool IsWeaponUnlock(){
		int waveLevel = DataCache.CurrentPlayerInfo.GetWaveLevel((int)UICharacterSelect.SelectCharacterType);
		List<string> weaponList = DataCache.m_stringWeapon[(int)UICharacterSelect.SelectCharacterType];
		for(int i = 0 ; i < weaponList.Count ; ++i){
			string name = weaponList[i];
			GameObject weaponPerfab = Actor.GetEquipPerfabObject(name, Actor.EquipEnum.Weapon, UICharacterSelect.SelectCharacterType);
			if(weaponPerfab){
				Equipment weapon = weaponPerfab.GetComponent<Equipment>();
				if(weapon && weapon.m_unlockLevel == waveLevel){
					DataCache.CurrentPlayerInfo.AddNewWeapon(UICharacterSelect.SelectCharacterType, name);
				}
			}
		}
		
		return false;
	}

	/// <summary>
	/// Does the same for the three armour slots, passing EquipEnum 1 + slot for each. It returns
	/// false in every case.
	/// </summary>
	public bool IsOutfitUnlcok(){
		int waveLevel = DataCache.CurrentPlayerInfo.GetWaveLevel((int)UICharacterSelect.SelectCharacterType);
		int sct = (int)UICharacterSelect.SelectCharacterType;
		for(int i = 0; i < 3;++i){
			for(int j = 0 ; j < DataCache.m_stringArmor[sct, i].Count; ++j){
				string name = DataCache.m_stringArmor[sct, i][j];
				GameObject equipPerfab = Actor.GetEquipPerfabObject(name, (Actor.EquipEnum)(1+i), (Global.CharIndex)sct);
				if(equipPerfab){
					Equipment equip = equipPerfab.GetComponent<Equipment>();
					if(equip && equip.m_unlockLevel == waveLevel){
						DataCache.CurrentPlayerInfo.AddNewOutfit(UICharacterSelect.SelectCharacterType, name);
					}
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// True only once: at EXPLODE_UNLOCK_LEVEL it makes the character selectable, and later calls
	/// find it already selectable.
	/// </summary>
	public bool IsCharacterUnlcok(){
		int waveLevel = DataCache.CurrentPlayerInfo.GetWaveLevel((int)UICharacterSelect.SelectCharacterType);
								
		if(waveLevel == Global.EXPLODE_UNLOCK_LEVEL && DataCache.CurrentPlayerInfo.IsCanSelectExpload() == false){
			DataCache.CurrentPlayerInfo.SetCanSelectExpload(true);
			return true;
		}
		return false;
	}
	#endregion
	
	#region WalnutriumBouns
	/// <summary>
	/// Pays a one-time bonus for the wave one below the current level: 3 at wave 1, 5 at wave 5,
	/// and 2 at each multiple of 5 from 10 to 50. The stored bonus level prevents paying twice: at
	/// level 11 the wave is 10, which pays 2 unless the stored level is already 10 or more.
	/// </summary>
	public bool IsGotWalnutrium(ref int num)
	{
		int waveLevel = DataCache.CurrentPlayerInfo.GetWaveLevel((int)UICharacterSelect.SelectCharacterType);
		waveLevel--;
		int oldLevel = DataCache.CurrentPlayerInfo.GetBonusWalnutriumLevel();
		
		bool result = false;
		num = 0;
		
		if(oldLevel >= waveLevel){
			return result;
		}
		
		switch(waveLevel)
		{
		case 1:
			result = true;
			num = 3;
			DataCache.CurrentPlayerInfo.SetBonusWalnutriumLevel(waveLevel);
			break;
		case 5:
			result = true;
			num = 5;
			DataCache.CurrentPlayerInfo.SetBonusWalnutriumLevel(waveLevel);
			break;
		case 10:
		case 15:
		case 20:
		case 25:
		case 30:
		case 35:
		case 40:
		case 45:
		case 50:
			result = true;
			num = 2;
			DataCache.CurrentPlayerInfo.SetBonusWalnutriumLevel(waveLevel);
			break;		
		}
		
		return result;
	}
	#endregion
	
	#region Rate
	/// <summary>
	/// Hides the banner and the result screen and opens the rate prompt, hiding the art of the
	/// character not selected in the shop.
	/// </summary>
	public void ShowRate()
	{
		m_startWave.SetActiveRecursively(false);
		m_WaveEnd.SetActiveRecursively(false);
		
		GameObject rateAppPrefab = Resources.Load("GameUI/RateApp") as GameObject;
		GameObject rate = Instantiate(rateAppPrefab) as GameObject;
		GameObject explode = rate.transform.FindChild("Explode").gameObject;
		GameObject gunner = rate.transform.FindChild("Gunner").gameObject;
		
		if(UIShop.SelectCharacterType == Global.CharIndex.Gunner){
			explode.SetActiveRecursively(false);
		}
		else{
			gunner.SetActiveRecursively(false);
		}
		if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			Invoke("InitShowRateButtonParams",0.1f);
		}
	}
	
	private void InitShowRateButtonParams()
	{
		if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);
			// An instantiated prefab's name carries the (Clone) suffix, and this lookup depends on
			// it.
			RateAppObj = GameObject.Find("RateApp(Clone)");
			if (RateAppObj != null)
			{
				GameObject btnOK = RateAppObj.transform.FindChild("Button_OK").gameObject;
				GameObject btnNo = RateAppObj.transform.FindChild("Button_No").gameObject;
				if (btnOK != null && btnOK.activeInHierarchy)
				{
					JoystickCtrl.Active.AddToButtonGroup(btnOK, "ShowRateOK", null, JoystickCtrl.Active.menuBG);
				}
				if (btnNo != null && btnNo.activeInHierarchy)
				{
					JoystickCtrl.Active.AddToButtonGroup(btnNo, "ShowRateNo", null, JoystickCtrl.Active.menuBG);
				}
				JoystickCtrl.Active.SetButtonSequence(JoystickCtrl.Active.menuBG);
				if (JoystickCtrl.Active.menuBG.Count > 0)
					JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.menuBG[0];
				else
					JoystickCtrl.Active.curButton = null;
				JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.MenuGroup;
				JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.GameScene;
				JoystickCtrl.Active.ShowArrow();
			}
		}
	}
	
	/// <summary>
	/// Pad OK on the rate prompt clears pad navigation and forwards to the prompt's RateApp.
	/// ShowRateNo does the same without clearing the button group.
	/// </summary>
	private void ShowRateOK()
	{
		if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn && RateAppObj != null)
		{
			GameObject objRateApp = RateAppObj.transform.FindChild("ButtonAction").gameObject;
			if (objRateApp != null)
			{
				RateApp rateApp = objRateApp.GetComponent<RateApp>();
				if (rateApp != null)
				{
					JoystickCtrl.Active.HideArrow();
					JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);
					JoystickCtrl.Active.curButton = null;
					JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.None;
					JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.GameScene;
					rateApp.TapOK();
				}
			}
		}
	}
	
	private void ShowRateNo()
	{
		if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn && RateAppObj != null)
		{
			GameObject objRateApp = RateAppObj.transform.FindChild("ButtonAction").gameObject;
			if (objRateApp != null)
			{
				RateApp rateApp = objRateApp.GetComponent<RateApp>();
				if (rateApp != null)
				{
					JoystickCtrl.Active.HideArrow();
					JoystickCtrl.Active.curButton = null;
					JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.None;
					JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.GameScene;
					rateApp.TapNo();
				}
			}
		}
	}
	#endregion
	
	#region Level Package
	/// <summary>
	/// Hides the banner and the result screen, then spawns the level-package prefab if it loads.
	/// </summary>
	public void ShowLevelPackage()
	{
		m_startWave.SetActiveRecursively(false);
		m_WaveEnd.SetActiveRecursively(false);
		
		GameObject levelPackagePrefab = Resources.Load("GameUI/LevelPackage") as GameObject;
		
		if(levelPackagePrefab){
			Instantiate(levelPackagePrefab);
		}
	}
	#endregion

	#region ShowFacebookPost
	/// <summary>
	/// Hides the banner and the result screen, then spawns the post prefab if it loads.
	/// </summary>
	public void ShowFacebookPost()
	{
		m_startWave.SetActiveRecursively(false);
		m_WaveEnd.SetActiveRecursively(false);
		
		GameObject levelPackagePrefab = Resources.Load("GameUI/FacebookPost") as GameObject;
		
		if(levelPackagePrefab){
			Instantiate(levelPackagePrefab);
		}
	}
	#endregion
	
	public void PlayNvidiaEffect(string aniName)
	{
	}
	
	#region Android DoublePause
	/// <summary>
	/// Like OnApplicationPause: outside the editor, any focus change, gained or lost, requests a
	/// pause.
	/// </summary>
	void OnApplicationFocus(bool pause){
		if(Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor)
		{
			PauseGame();
			if(Global.IsNetWork && NetworkLevelLoad.ACTIVE){
				NetworkLevelLoad.ACTIVE.CallGamePause();
			}
		}
	}
	#endregion
	
    #region Half_Price
    /// <summary>
    /// 更新頭盔折扣狀態（倒數）
    /// </summary>
    public void UpdateHalfPriceTime()
    {
        // The time accumulates in a static UIShop field. Once it reaches a second, the whole sum
        // (for example 1.02 s) is taken off the discount timer and the sum restarts at 0.
        UIShop.m_accumDeltaTime += Time.deltaTime;
        if (UIShop.m_accumDeltaTime >= 1.0F)
        {
            DataCache.CurrentPlayerInfo.ReduceHalfPriceTime(UIShop.SelectCharacterType, UIShop.m_accumDeltaTime);
            UIShop.m_accumDeltaTime = 0.0F;
        }
    }
	#endregion
	
	#region
	/// <summary>
	/// Coroutine that acts only while the player record's AdActiveGame is 0. It sends one request
	/// to Global.ActiveGameUrl with ~ replaced by the value of Global.GetMacAddress. It sets
	/// AdActiveGame to 1 only when the reply text equals the fixed expected string.
	/// </summary>
	IEnumerator ActiveGameForAD()
    {
		if(DataCache.CurrentPlayerInfo != null &&
			DataCache.CurrentPlayerInfo.AdActiveGame == 0){
		
			string url = Global.ActiveGameUrl.Replace ("~", Global.GetMacAddress());
			WWW httpRequest = new WWW (url);
			
			Debug.Log(url);
			yield return httpRequest;
            
			if (httpRequest.isDone) {
				Debug.Log("ActiveGameForAD:"+url+"Text:"+httpRequest.text);
				if (httpRequest.text != null && httpRequest.text == "{\"c\":0}<br/>"){
					DataCache.CurrentPlayerInfo.AdActiveGame = 1;
					Debug.Log("Save Ok!");
				}
			}
		}
	}
	#endregion
	
	/// <summary>
	/// Pad path of the self-revive button: it opens the popup with OK already pressed, then clears
	/// pad navigation half a second later.
	/// </summary>
	private void HandleReviveSelf()
	{
		if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			Active.StartReviveMenu(true);
			Invoke("ClearHandleReviveSelf", 0.5f);
		}
	}
	
	public void ClearHandleReviveSelf()
	{
		if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
		{
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);
			JoystickCtrl.Active.curButton = null;
			JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.None;
			JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.GameScene;
			JoystickCtrl.Active.HideArrow();
		}
	}
	
	// KeyLB = 幫忙隊友復活
	private void HandleRevivePartner()
	{
		// Acts only with pad control on and the partner button showing. In endless and mission
		// levels the cost is taken through SubSilicon or SubGold; only if that succeeds is the
		// button removed, the partner revived over the network and LB disabled. In other levels
		// nothing happens.
		if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn && Active.PartnerReviveButton())
		{
			if(EndlessLevel.Active || MissionLevel.Active){
				int cost = 0;
				Global.CurrencyType ctype = Global.CurrencyType.Walnutrium;
				
				if(EndlessLevel.Active){
					EndlessLevel.Active.GetCurrencyTypeNumber(ref ctype, ref cost, true);
				}
				else{
					MissionLevel.Active.GetCurrencyTypeNumber(ref ctype, ref cost, true);
				}
				
				if ((ctype == Global.CurrencyType.Walnutrium && DataCache.CurrentPlayerInfo.SubSilicon(cost)) ||
					(ctype == Global.CurrencyType.Coin && DataCache.CurrentPlayerInfo.SubGold(cost)))
				{
					
					Active.EndReviveButton();
					if (NetworkLevelLoad.ACTIVE != null)
					{
						NetworkLevelLoad.ACTIVE.CallRevivePartner();
					}
					canGetKeyLB = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Pad path of the retreat button. In network play it flags the retreat and leaves the session;
	/// otherwise it loads the shop, unless a level is already loading.
	/// </summary>
	private void HandleRetreat()
	{
		if (JoystickCtrl.Active != null && JoystickCtrl.Active.TurnOn)
		{
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);
			JoystickCtrl.Active.curButton = null;
			JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.None;
			JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.ShopScene;
			JoystickCtrl.Active.HideArrow();
			if (!Application.isLoadingLevel)
			{
				if(Global.IsNetWork){
					NetworkLevelLoad.ACTIVE.FlagRetreat();
					NetworkLevelLoad.ACTIVE.QuitNetworkPlay();
				}
				else{
					Global.LoadScene(Global.ShopSceneName);
				}
			}
		}
	}
}
