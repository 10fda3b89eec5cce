/*
 * Sets up and runs a level. Awake picks which of the four character templates to load and fills in
 * default bounds and music. Start runs as a coroutine: it waits until the character generator
 * accepts the chosen meshes, then publishes itself as the static Active instance and caches the
 * wall bounds. Update spawns the characters once the generator and player data are ready. Static
 * fields hold the level's gold, gems, combos and perfect-level flag. The current character and
 * enemy lists back the sphere queries and the boss-music switching.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class LevelInfo : MonoBehaviour {
	private GameObject m_createWarrior;
	private GameObject m_createMedic;
	private GameObject m_createGunner;
	private GameObject m_createExplode;
	public bool m_isCreateWarrior = true;
	public bool m_isCreateMedic = true;
	public bool m_isCreateGunner = true;
	public bool m_isCreateExplode = true;
	public bool m_UserSelectChararcterNum;
	public Vector3 m_WarriorPos = Vector3.zero;
	public Vector3 m_MedicPos = Vector3.zero;
	public Vector3 m_GunnerPos = Vector3.zero;
	public Vector3 m_ExplodePos = Vector3.zero;
	
	/// <summary>
	/// Static, so spawning state is shared across instances. Awake and OnLevelWasLoaded reset it to
	/// false, and Update sets it to true after the single Create pass.
	/// </summary>
	public static bool m_createDone = false;
	[HideInInspector]
	public GameObject[] m_charObject = new GameObject[4];
	[HideInInspector]
	public int m_charNum;
	[HideInInspector]
	public List<GameObject> m_currentCharObjects;
	[HideInInspector]
	public List<Actor> m_currentCharActors;
	
	[HideInInspector]
	public List<GameObject> m_currentEnemyObjects;
	[HideInInspector]
	public List<Actor> m_currentEnemyActors;
	
	[HideInInspector]
	public List<GameObject> m_currentCollectableObjects = new List<GameObject>();
	private AudioSource m_audioSource;
	public AudioClip m_bgMusic;
	public AudioClip m_bossMusic;
	public AudioClip m_bossSfx;
	public AudioClip m_bossEndMusic;
	
	public static bool m_showGUI = true;
	
	/// <summary>
	/// Shared by the whole level and keyed by int. Awake and OnDestroy clear both pools so pooled
	/// animations don't carry over into the next level.
	/// </summary>
	public static Dictionary<int, Animation> BaseAnimationPool = new Dictionary<int, Animation>();
	public static Dictionary<int, Animation> TorsoAnimationPool = new Dictionary<int, Animation>();

	private static bool m_GAME_PAUSE = false;
	public static bool NO_SHOW_GAME_PAUSE_MENU = false;
	/// <summary>
	/// Reads as paused whenever an active tutorial is running, whatever the stored flag says. The
	/// setter changes only the stored flag.
	/// </summary>
	public static bool GAME_PAUSE {
		get
		{
			if(TutorialManager.Active && TutorialManager.Active.IsActive())
			{
				return true;
			}
			return m_GAME_PAUSE;
		}
		set
		{
			m_GAME_PAUSE = value;
		}
	}
	//game start to static
	//------------------------------------------
	public static int m_GainGlod = 0;
	/// <summary>
	/// Earnings for this level. Start zeroes both, and AddGainGlod and AddGemGain only ever
	/// increase them.
	/// </summary>
	public static int m_gainGem = 0;
	
	/// <summary>
	/// Set at the end of Start's first pass and cleared in OnDestroy. Start initialises only while
	/// this is null, so a second LevelInfo alive at the same time skips setup.
	/// </summary>
	public static LevelInfo Active = null;
	
	private bool m_hasBoss;
	public bool HasBoss
	{
		get
		{
			return m_hasBoss;
		}
		set
		{
			m_hasBoss = value;
		}
	}
	
	[HideInInspector]
	public Robot ActiveBlackHole;
	[HideInInspector]
	public Robot ActiveTimeFreeze;
	[HideInInspector]
	public int m_killNumberDuringTimeFreeze;
	[HideInInspector]
	public int m_selectEnemyTime;
	[HideInInspector]
	public int m_switchWeaponTime;

	public GameObject m_tutorialManager;
	private GameObject m_tutorialObject;

	private static int m_combos = 0; 
	private static bool m_combosNewRecord = false;

	/// <summary>
	/// Highest m_combos reached in this level. ClearCombos does not reset it; only Start does.
	/// </summary>
	private static int m_curLevelMaxCombos = 0;

	//For BoundLimit
	//-----------------------------------

	//Backgound
	public float BoundMinX = -100.0f;
	public float BoundMaxX = 100.0f;
	public float BoundMinZ = -100.0f;
	public float BoundMaxZ = 100.0f;
	private GameObject[] m_WallColliders;
	
	//For Character
	public float CharMinX = -100.0f;
	public float CharMaxX = 100.0f;
	public float CharMinZ = -100.0f;
	public float CharMaxZ = 100.0f;
	
	//For Camera
	public float CameraMinX = -100.0f;
	public float CameraMaxX = 100.0f;
	public float CameraMinZ = -100.0f;
	public float CameraMaxZ = 100.0f;

	//-----------------------------------

	private NetworkLevelLoad m_netWorkLevelLoad;
	private Bounds[] m_WallCollidersList;
	private static bool m_isPerfectLevel = true;
	public bool m_CreateCharYFix = true;
	
	void Awake()
	{
		//For Camera and show Character BGs
		if(Screen.width >= 1024 || Screen.height >= 1024)
		{
			// The ±100 values mark limits left unset in the Inspector. The built-in limits apply
			// only when all four values are still at these markers; for example, setting CharMaxX
			// to 50 leaves all four char values as they are.
			if(CharMinX == -100.0f && CharMaxX == 100.0f && CharMinZ == -100.0f && CharMaxZ == 100.0f)
			{
				CharMinX = -13.0f;
				CharMaxX = 19.0f;
				CharMinZ = -24.0f;
				CharMaxZ = 25.0f;
			}
			
			// Camera limits depend on screen size. A screen of 1024 or more in either dimension
			// gets X -23..-2 and Z -17..17; smaller screens get X -21..2 and Z -18..18.
			if(CameraMinX == -100.0f && CameraMaxX == 100.0f && CameraMinZ == -100.0f && CameraMaxZ == 100.0f)
			{
				CameraMinX = -23.0f;
				CameraMaxX = -2.0f;
				CameraMinZ = -17.0f;
				CameraMaxZ = 17.0f;
			}
		}
		else
		{
			if(CharMinX == -100.0f && CharMaxX == 100.0f && CharMinZ == -100.0f && CharMaxZ == 100.0f)
			{
				CharMinX = -13.0f;
				CharMaxX = 19.0f;
				CharMinZ = -24.0f;
				CharMaxZ = 25.0f;
			}
			
			if(CameraMinX == -100.0f && CameraMaxX == 100.0f && CameraMinZ == -100.0f && CameraMaxZ == 100.0f)
			{
				CameraMinX = -21.0f;
				CameraMaxX = 2.0f;
				CameraMinZ = -18.0f;
				CameraMaxZ = 18.0f;
			}
		}
 
		// Resets static flags left over from any previous level before this one starts.
		GAME_PAUSE = false;
		m_createDone = false;
		m_selectEnemyTime = 0;
		m_switchWeaponTime = 0;
		// With single-character selection on, exactly one template flag stays set: Gunner if
		// Gunner was selected, otherwise Explode, whichever other character was chosen.
		if(m_UserSelectChararcterNum)
		{
			//load one---------------------------
			if(UICharacterSelect.SelectCharacterType == Global.CharIndex.Gunner)
			{
				m_isCreateWarrior = false;
				m_isCreateMedic = false;
				m_isCreateGunner = true;
				m_isCreateExplode = false;
			}
			else
			{
				m_isCreateWarrior = false;
				m_isCreateMedic = false;
				m_isCreateGunner = false;
				m_isCreateExplode = true;
			}
			//load one---------------------------
		}
		// Networked play and the shop scene force Gunner and Explode back on after the selection
		// above. Create later skips whichever one does not match the selected character.
		if(Global.IsNetWork|| Application.loadedLevelName == Global.ShopSceneName)
		{
			m_isCreateGunner = true;
			m_isCreateExplode = true;
		}
		
		// Templates that are not flagged stay null. Start, Create and CreateMainActorByCharIndex
		// test these references to decide what to build.
		if(m_isCreateWarrior)
		{
            m_createWarrior = (GameObject)Resources.Load("Character_Template/WarriorBehaviour", typeof(GameObject));
		}
		
		if(m_isCreateMedic)
		{
            m_createMedic = (GameObject)Resources.Load("Character_Template/DoctorBehaviour", typeof(GameObject));
		}
		
		if(m_isCreateGunner)
		{
            m_createGunner = (GameObject)Resources.Load("Character_Template/GirlBehaviour", typeof(GameObject));
		}
		
		if(m_isCreateExplode)
		{
            m_createExplode = (GameObject)Resources.Load("Character_Template/ExplodeBehaviour", typeof(GameObject));
		}
		
		// The fallback clips apply only when the Inspector left a clip empty, and only for scene
		// names containing Scene2 or Scene3. Other scenes keep whatever was assigned.
		if(UILoading.LOAD_SCENE.Contains("Scene2"))
		{
			if(m_bgMusic == null)
			{
				m_bgMusic = Resources.Load("Sound/Power_Plant") as AudioClip;
			}
			if(m_bossMusic == null)
			{
				m_bossMusic = Resources.Load("Sound/Boss1_1") as AudioClip;
			}
			if(m_bossSfx == null)
			{
				m_bossSfx = Resources.Load("Sound/BattletoBoss") as AudioClip;
			}
			if(m_bossEndMusic == null)
			{
				m_bossEndMusic = Resources.Load("Sound/BosstoBattle") as AudioClip;
			}
		}

        if (UILoading.LOAD_SCENE.Contains("Scene3"))
		{
			if(m_bgMusic == null)
			{
				m_bgMusic = Resources.Load("Sound/Factory_Ruin") as AudioClip;
			}
			if(m_bossMusic == null)
			{
				m_bossMusic = Resources.Load("Sound/Boss1_1") as AudioClip;
			}
			if(m_bossSfx == null)
			{
				m_bossSfx = Resources.Load("Sound/BattletoBoss") as AudioClip;
			}
			if(m_bossEndMusic == null)
			{
				m_bossEndMusic = Resources.Load("Sound/BosstoBattle") as AudioClip;
			}
		}
        //-------------------------------
        
        BaseAnimationPool.Clear();
        TorsoAnimationPool.Clear();
    }
	
	/// <summary>
	/// Runs as a coroutine so it can wait frame by frame for the character generator without
	/// blocking.
	/// </summary>
	IEnumerator Start () 
	{
		NO_SHOW_GAME_PAUSE_MENU = false;
		// Only the first LevelInfo to start initialises. Active is set near the end, after the
		// generator wait has finished.
		if(Active == null)
		{
			m_currentCharObjects.Clear();
			m_currentCharActors.Clear();
			m_currentEnemyObjects.Clear();
			m_currentEnemyActors.Clear();
			if(Global.IsNetWork)
			{
				m_netWorkLevelLoad = GameObject.FindObjectOfType(typeof(NetworkLevelLoad)) as NetworkLevelLoad;
			}
			CreateChar.ConfigReady = false;
			// Collects the base and torso meshes of each loaded template for the generator. A
			// template without an Actor, or an Actor without meshes, adds nothing.
			List<GameObject> listBase = new List<GameObject>();
			List<GameObject> listTorso = new List<GameObject>();
			if(m_createWarrior)
			{
				Actor actor = m_createWarrior.GetComponent<Actor>();
				if(actor)
				{
					if(actor.m_meshPrefab)
					{
						listBase.Add(actor.m_meshPrefab);
					}
					if(actor.m_meshTorso)
					{
						listTorso.Add(actor.m_meshTorso);
					}
				}
			}
			if(m_createMedic)
			{
				Actor actor = m_createMedic.GetComponent<Actor>();
				if(actor)
				{
					if(actor.m_meshPrefab)
					{
						listBase.Add(actor.m_meshPrefab);
					}
					if(actor.m_meshTorso)
					{
						listTorso.Add(actor.m_meshTorso);
					}
				}
			}
			if(m_createGunner)
			{
				Actor actor = m_createGunner.GetComponent<Actor>();
				if(actor)
				{
					if(actor.m_meshPrefab)
					{
						listBase.Add(actor.m_meshPrefab);
					}
					if(actor.m_meshTorso)
					{
						listTorso.Add(actor.m_meshTorso);
					}
				}
			}
			if(m_createExplode)
			{
				Actor actor = m_createExplode.GetComponent<Actor>();
				if(actor)
				{
					if(actor.m_meshPrefab)
					{
						listBase.Add(actor.m_meshPrefab);
					}
					if(actor.m_meshTorso)
					{
						listTorso.Add(actor.m_meshTorso);
					}
				}
			}
			// With no base meshes no new generator is created here, and Update keeps returning
			// early while CreateChar.generator is null.
			if(listBase.Count > 0)
			{
				while(!CharacterGenerator.ReadyToUse(listBase.ToArray(), listTorso.ToArray()))
				{
					yield return 0;
				}
				CreateChar.generator = CharacterGenerator.Create();
			}
			
			// Set even when no generator was built. Update needs both this flag and a non-null
			// generator before it calls Create.
			CreateChar.ConfigReady = true;

			AudioManager.PlayMusic(m_audioSource, m_bgMusic, 0.8f);
			
			m_GainGlod = 0;
			m_gainGem = 0;
			m_isPerfectLevel = true;

			ClearCombos();
			m_curLevelMaxCombos = 0;

			Active = this;
			
			// The tutorial object is created only once, and only when the selected character's
			// wave level is 1.
			int WaveLevel = DataCache.CurrentPlayerInfo.GetWaveLevel((int)UICharacterSelect.SelectCharacterType);
			//New Tutorial
			if(m_tutorialManager && m_tutorialObject == null && WaveLevel == 1)
			{
				m_tutorialObject = (GameObject)Instantiate(m_tutorialManager);
			}

			// Wall bounds are captured once here, so walls moved later are not reflected in
			// IsInWalls. Every object with the wall tag must have a collider.
			m_WallColliders = GameObject.FindGameObjectsWithTag(Global.WALL_TAG);
			m_WallCollidersList = new Bounds[m_WallColliders.Length];
			for(int i = 0; i < m_WallColliders.Length; i++)
			{
				m_WallCollidersList[i] = m_WallColliders[i].collider.bounds;
			}

			// Cached for IsCollideBackGound. It stays null if no object has the background tag,
			// and then that check always returns false.
			backGround = GameObject.FindGameObjectWithTag(Global.BACKGROUND_TAG);
		}
	}
	
	/// <summary>
	/// Tests pos against the axis-aligned wall bounds cached in Start. Before Start has filled the
	/// list it is null, and the result is false.
	/// </summary>
	public bool IsInWalls(Vector3 pos)
	{
		if(m_WallCollidersList != null)
		{
			for(int i = 0; i < m_WallCollidersList.Length; i ++)
			{
				if(m_WallCollidersList[i].Contains (pos))
				{
					return true;
				}
			}
		}
		return false;
	}

	private float m_musicTimer = 0.0f;
	/// <summary>
	/// In networked play nothing runs, including the music countdown, until enough players are
	/// ready.
	/// </summary>
	void Update()
	{
		if(Global.IsNetWork && !Global.IsReadyPlayerNumEnough())
		{
			return;
		}

		// Counts down the boss-end clip length set by Event_RefreshBoss, then resumes the
		// background music. For example, a 3 s clip at 60 fps resumes after about 180 frames.
		if(m_musicTimer > 0)
		{
			m_musicTimer -= Time.deltaTime;
			if(m_musicTimer <= 0)
			{
				m_musicTimer = 0;
				AudioManager.PlayMusic(m_audioSource, m_bgMusic, 0.8f);
			}
		}
		
		if(CreateChar.generator == null)
		{
			return;
		}
		if(!DataCache.m_dataLoadReady)
		{
			return;
		}
		// Characters are spawned once. m_charNum then counts the filled slots in Active's
		// m_charObject.
		if(!m_createDone)
		{
			if(CreateChar.ConfigReady)
			{
				Create();
				for(int i = 0; i < m_charObject.Length; i ++)
				{
					if(Active.m_charObject[i])
					{
						m_charNum ++;
					}
				}
				m_createDone = true;
			}
		}
	}
	
	/// <summary>
	/// Rejects negative amounts and any sum that wraps past int.MaxValue, returning false and
	/// leaving the total unchanged. For example, 2147483000 + 1000 wraps to a negative number, so
	/// the call fails.
	/// </summary>
	public static bool AddGainGlod(int num)
	{
		if(num >= 0)
		{
			int i = m_GainGlod + num;
			if(i < 0)
			{
				return false;
			}
			else
			{
				m_GainGlod = i;
			}
		}
		else
		{
			return false;
		}
		return true;
	}

	public static int GetGainGlod()
	{
		return m_GainGlod;
	}

	public static void ClearGainGlod()
	{
		m_GainGlod = 0;
	}

	/// <summary>
	/// Once cleared, the flag stays false until Start resets it for the next level.
	/// </summary>
	public static void SetPerfectLevelFailed()
	{
		m_isPerfectLevel = false;
	}

	public static bool GetPerfectLevelState()
	{
		return m_isPerfectLevel;
	}

	/// <summary>
	/// Records the blueprint for the currently selected character and always reports success.
	/// </summary>
	public static bool AddBlueprint(string equipName)
	{
		DataCache.CurrentPlayerInfo.SetBlueprintStatus(UICharacterSelect.SelectCharacterType, equipName, true);
		return true;
	}

	public static bool HasBlueprint(string equipName)
	{
		return DataCache.CurrentPlayerInfo.GetBlueprintStatus(UICharacterSelect.SelectCharacterType, equipName);
	}
	
	/// <summary>
	/// Same rules as AddGainGlod: a negative amount or an overflow returns false and leaves the
	/// total unchanged.
	/// </summary>
	public static bool AddGemGain(int num)
	{
		if(num >= 0)
		{
			int i = m_gainGem + num;
			if(i < 0)
			{
				return false;
			}
			else
			{
				m_gainGem = i;
			}
		}
		else
		{
			return false;
		}
		return true;
	}
	
	public static int GetGemGain()
	{
		return m_gainGem;
	}
	
	public static void ClearGemGain()
	{
		m_gainGem = 0;
	}
	
	public static int GetCombos()
	{
		return m_combos;
	}


	public static int GetCurLevelMaxCombos()
	{
		return m_curLevelMaxCombos;
	}

	/// <summary>
	/// Resets the running combo and the new-record flag but keeps m_curLevelMaxCombos, so the level
	/// best survives a broken combo.
	/// </summary>
	public static void ClearCombos()
	{
		m_combos = 0;
		m_combosNewRecord = false;
	}

	/// <summary>
	/// Adds to the running combo and raises the level best when it is beaten. On a new best, the
	/// value is copied to each character's Endless_BestCombo; in networked play only locally owned
	/// characters are updated. Every character object needs a CharacterAi.
	/// </summary>
	public static void AddCombos(int number)
	{
		m_combos += number;
		if(m_curLevelMaxCombos < m_combos)
		{
			m_curLevelMaxCombos = m_combos;
			if(Active && Active.m_currentCharObjects.Count > 0)
			{
				if(Global.IsNetWork)
				{
					foreach(GameObject obj in Active.m_currentCharObjects)
					{
						if(obj.networkView && obj.networkView.isMine)
						{
							CharacterAi ai = obj.GetComponent<CharacterAi>();
							ai.Endless_BestCombo = m_curLevelMaxCombos;
						}
					}
				}
				else
				{
					foreach(GameObject obj in Active.m_currentCharObjects)
					{
						CharacterAi ai = obj.GetComponent<CharacterAi>();
						ai.Endless_BestCombo = m_curLevelMaxCombos;
					}
				}
			}
		}

		//combo10 best Reward
		if(TutorialManager.Active)
		{
			// Requests the combo tutorial at 10 combos, or at 5 when Explode is selected. The
			// request repeats on every call that meets the threshold.
			if(m_combos >= 10 || (UICharacterSelect.SelectCharacterType == Global.CharIndex.Explode && m_combos >= 5))
			{
				TutorialManager.Active.StartTutorial(TutorialManager.TutorialIndex.Tutorial_Combo);
			}
		}

		// Only sets the new-record flag against the saved best; SaveCombos is what writes the
		// value.
		int historyRecord = DataCache.CurrentPlayerInfo.GetCombos();
		if(historyRecord < m_combos)
		{
			m_combosNewRecord = true;
		}

		// The thresholds are checked independently. Reaching 2000 reports all three achievements
		// in one call, and every later call above a threshold reports it again.
		if(m_combos >= 2000)
		{
			AchievementManager.ReportAchievement(AchievementManager.Achievement.Achievement_Master);
		}
		if(m_combos >= 1000)
		{
			AchievementManager.ReportAchievement(AchievementManager.Achievement.Achievement_Expert);
		}
		if(m_combos >= 500)
		{
			AchievementManager.ReportAchievement(AchievementManager.Achievement.Achievement_Skilled);
		}
	}

	/// <summary>
	/// Saves the running m_combos, not m_curLevelMaxCombos, and only when it beats the stored best.
	/// </summary>
	public static void SaveCombos()
	{
		int historyRecord = DataCache.CurrentPlayerInfo.GetCombos();
		if(historyRecord < m_combos)
		{
			DataCache.CurrentPlayerInfo.SetCombos(m_combos);
			m_combosNewRecord = true;
		}
	}

	public static bool IsCombosNewRecord()
	{
		return m_combosNewRecord;
	}

	/// <summary>
	/// Scans the enemy list for a boss and compares the result with m_hasBoss. When a boss appears
	/// it plays the boss track and sting. When the boss leaves it plays the end clip and sets
	/// m_musicTimer so Update returns to the background track, or plays the background directly if
	/// there is no end clip. An empty enemy list leaves m_hasBoss unchanged. Every enemy object
	/// needs an Enemy component.
	/// </summary>
	public void Event_RefreshBoss()
	{
        if(m_bossMusic)
		{
			bool state = false;
			if(m_currentEnemyObjects.Count > 0)
			{
				foreach(GameObject item in m_currentEnemyObjects)
				{
					if(item && item.GetComponent<Enemy>().m_isBoss)
					{
						state = true;
					}
				}
				if(state)
				{
					if(!m_hasBoss)
					{
						AudioManager.PlayMusic(m_audioSource, m_bossMusic);
						AudioManager.PlaySfx(m_audioSource, m_bossSfx);
					}
				}
				else
				{
					if(m_hasBoss)
					{
						if(m_bossEndMusic)
						{
							AudioManager.PlayMusic(m_audioSource, m_bossEndMusic);
							m_musicTimer = m_bossEndMusic.length;
						}
						else
						{
							AudioManager.PlayMusic(m_audioSource, m_bgMusic, 0.8f);
						}
					}
				}
				m_hasBoss = state;
			}
		}
		// In networked play the refresh is forwarded through NetworkLevelLoad whether or not boss
		// music is set.
		if (Global.IsNetWork)
		{
			if(m_netWorkLevelLoad)
			{
				m_netWorkLevelLoad.CallRefeshBossMusic();
			}
		}
	}
	
	/// <summary>
	/// The loop index is the character index, matching Global.CharString and m_charObject: 0
	/// Warrior, 1 Gunner, 2 Medic, 3 Explode. Templates that were not loaded are skipped.
	/// </summary>
	void Create()
	{
		for(int b = 0; b < 4; b++)
		{
			bool isCreate = false;
			Vector3 tmpPos = Vector3.zero;
			GameObject createPrefab = null;
			if(b == 0)
			{
				if(m_createWarrior)
				{
					createPrefab = m_createWarrior;
					isCreate = true;
					tmpPos = m_WarriorPos;
				}
			}
			else if(b == 2)
			{
				if(m_createMedic)
				{
					createPrefab = m_createMedic;
					isCreate = true;
					tmpPos = m_MedicPos;
				}
			}
			else if(b == 1)
			{
				if(m_createGunner)
				{
					createPrefab = m_createGunner;
					isCreate = true;
					tmpPos = m_GunnerPos;
				}
			}
			else if(b == 3)
			{
				if(m_createExplode)
				{
					createPrefab = m_createExplode;
					isCreate = true;
					tmpPos = m_ExplodePos;
				}
			}

			if(isCreate)
			{
				// In networked play and in the shop, only the selected character spawns.
				if((Global.IsNetWork || Application.loadedLevelName == Global.ShopSceneName) && (int)UICharacterSelect.SelectCharacterType != b)
				{
					continue;
				}
				// The generator must switch to this character's elements before CreateNewChar
				// builds the meshes.
				CreateChar.generator.ChangeElements(Global.CharString[b]);
				//Original fix y
				if(m_CreateCharYFix)
				{
	                tmpPos.y = Global.BackGroundY;
				}
                // Network clients spawn 0.5 units further along X than the configured position.
                if (Network.isClient)
                {
					tmpPos.x += 0.5f;
                }
				CreateNewChar(createPrefab, tmpPos, (Global.CharIndex)b);
			}
		}
	}

	/// <summary>
	/// Spawns one character outside the Create pass. It always snaps Y to the background height and
	/// skips Create's network, shop and client-offset rules. It does nothing if the template was
	/// not loaded.
	/// </summary>
	public void CreateMainActorByCharIndex(Global.CharIndex type, Vector3 pos)
	{
		GameObject model = null;
		switch(type)
		{
		case Global.CharIndex.Warrior:
			model = m_createWarrior;
			break;
		case Global.CharIndex.Medic:
			model = m_createMedic;
			break;
		case Global.CharIndex.Gunner:
			model = m_createGunner;
			break;
		case Global.CharIndex.Explode:
			model = m_createExplode;
			break;
		}
		if(model)
		{
			CreateChar.generator.ChangeElements(Global.CharString[(int)type]);
            //Original fix y
            pos.y = Global.BackGroundY;
			CreateNewChar(model, pos, type);
		}
	}

	/// <summary>
	/// Instantiates over the network with interpolation enabled when networked, otherwise locally
	/// with interpolation disabled. It then attaches the generated base and torso meshes as
	/// children, stores the object in its m_charObject slot and appends it and its Actor to the
	/// current lists. An object without an Actor is left out of both lists.
	/// </summary>
	void CreateNewChar(GameObject model, Vector3 pos, Global.CharIndex type)
	{
		GameObject newChar = null;
		if(Global.IsNetWork)
		{
		    newChar = (GameObject)Network.Instantiate(model, pos, Quaternion.identity, 0);
		    NetworkInterpolatedTransform ServerPlayerTransform = newChar.GetComponent<NetworkInterpolatedTransform>();
		    if (ServerPlayerTransform)
		    {
				ServerPlayerTransform.enabled = true;
		    }
		}
		else
		{
			newChar = (GameObject)Instantiate(model, pos, Quaternion.identity);
		    NetworkInterpolatedTransform ServerPlayerTransform = newChar.GetComponent<NetworkInterpolatedTransform>();
		    if (ServerPlayerTransform)
		    {
				ServerPlayerTransform.enabled = false;
		    }
		}
		if(newChar)
		{
			Actor mesh = newChar.GetComponent<Actor>();
			if(mesh)
			{
				if(mesh.m_meshPrefab)
				{
					GameObject[] go = CreateChar.CreateGameObject(mesh.m_meshPrefab, mesh.m_meshTorso, pos, Quaternion.identity);
					foreach(GameObject item in go)
					{
						item.transform.parent = newChar.transform;
						item.SetActiveRecursively(true);
					}
				}
				if(type == Global.CharIndex.Warrior)
				{
					m_charObject[0] = newChar;
				}
				else if(type == Global.CharIndex.Medic)
				{
					m_charObject[2] = newChar;
				}
				else if(type == Global.CharIndex.Gunner)
				{
					m_charObject[1] = newChar;
				}
				else if(type == Global.CharIndex.Explode)
				{
					m_charObject[3] = newChar;
				}
				
				m_currentCharObjects.Add(newChar);
				m_currentCharActors.Add(mesh);
			}
		}
	}

	/// <summary>
	/// Resets spawning so Update runs Create again. In networked play it also tells
	/// NetworkLevelLoad that this player is ready.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		m_createDone = false;
		if (Global.IsNetWork)
		{
			m_netWorkLevelLoad = GameObject.FindObjectOfType(typeof(NetworkLevelLoad)) as NetworkLevelLoad;
			if(m_netWorkLevelLoad)
			{
				m_netWorkLevelLoad.Call_PlayerReady();
			}
		}
		return;
	}
	
	/// <summary>
	/// Swaps each player character to its prepared weapon. While the switch tutorial's reading time
	/// is still running, the request is ignored; otherwise that tutorial is ended and started
	/// again.
	/// </summary>
	public void ChangeEquip()
	{
		if(m_currentCharObjects.Count > 0)
		{
			if(TutorialManager.Active)
			{
				if(TutorialManager.Active.GetActiveType() == TutorialManager.TutorialIndex.Tutorial_Switch && !TutorialManager.Active.IsReadTimeOver())
				{
					return;
				}
				TutorialManager.Active.EndTutorial(TutorialManager.TutorialIndex.Tutorial_Switch);
				TutorialManager.Active.StartTutorial(TutorialManager.TutorialIndex.Tutorial_Switch);
			}
			if(Global.IsNetWork)
			{
				for(int a = 0; a < m_currentCharObjects.Count; a++)
				{
					if(m_currentCharObjects[a].networkView.isMine)
					{
						Actor ActorCs = m_currentCharObjects[a].GetComponent<Actor>();
						string preweapon = DataCache.CurrentPlayerInfo.GetPreparedWeapon(ActorCs.m_characterType);
						
						// The weapon slot comes from the name: an id containing "_B_" is the
						// second weapon, and anything else is the first.
						Global.WeaponType type = Global.WeaponType.Weapon_1;
						if(preweapon.Contains("_B_"))
						{
							type = Global.WeaponType.Weapon_2;
						}
						int level = DataCache.CurrentPlayerInfo.GetWeaponLevel(ActorCs.m_characterType, type);

						// Applies the change locally, then calls CallCharacterChangeWeapon with
						// the weapon and its level.
						Event_ChangeWeapon(preweapon, ActorCs);
						//local control
						
						ActorCs.CallCharacterChangeWeapon(preweapon, level);
					}
				}
			}
			else
			{
				// Offline, only the first character in the list is changed.
				Actor ActorCs = m_currentCharObjects[0].GetComponent<Actor>();
				string preweapon = DataCache.CurrentPlayerInfo.GetPreparedWeapon(ActorCs.m_characterType);
				Event_ChangeWeapon(preweapon, ActorCs);
			}
		}
	}

	/// <summary>
	/// Counts each switch in m_switchWeaponTime. A null actor is ignored and not counted.
	/// </summary>
	private void Event_ChangeWeapon(string weapon, Actor actor)
	{
		if(actor)
		{
			actor.ChangeEquip(weapon, Actor.EquipEnum.Weapon, true);
			m_switchWeaponTime ++;
		}
	}
	
	/// <summary>
	/// Clears the shared animation pools and releases Active so the next level's LevelInfo can
	/// initialise in Start.
	/// </summary>
	void OnDestroy()
	{
		if(BaseAnimationPool != null)
		{
			BaseAnimationPool.Clear();
		}
		if(TorsoAnimationPool != null)
		{
			TorsoAnimationPool.Clear();
		}
		Active = null;
	}
	
	public AudioSource GetAudioSource()
	{
		return m_audioSource;
	}
	
	/// <summary>
	/// Collects tracked objects whose collider's nearest point lies within distance of pos,
	/// comparing squared lengths. A layer equal to the char layer searches the characters; any
	/// other value searches the enemies. For example, a point 3 units away with distance 3 gives 9
	/// &lt;= 9, so it is included.
	/// </summary>
	public List<GameObject> OverlapSphere(Vector3 pos, float distance, int layer)
	{
		List<GameObject> list = new List<GameObject>();
		list.Clear();
		
		int tagLayer = LayerMask.NameToLayer(Global.Enemy_Layer);
		int charLayer = LayerMask.NameToLayer(Global.Char_Layer);
		
		List<GameObject> SearchList = null;
		if(layer == charLayer)
		{
			SearchList = m_currentCharObjects;
		}
		else
		{
			SearchList = m_currentEnemyObjects;
		}

		foreach(GameObject item in SearchList)
		{
			if(item)
			{
				Vector3 dis = item.collider.ClosestPointOnBounds(pos);
				float len = (pos - dis).sqrMagnitude;
				if(len <= distance*distance)
				{
					list.Add(item);
				}
			}
		}
		return list;
	}
	
	/// <summary>
	/// Same test as OverlapSphere, but returns the first match in list order, or null if none.
	/// </summary>
	public GameObject CheckSphere(Vector3 pos, float distance, int layer)
	{
		int charLayer = LayerMask.NameToLayer(Global.Char_Layer);
		
		List<GameObject> SearchList = null;
		if(layer == charLayer)
		{
			SearchList = m_currentCharObjects;
		}
		else
		{
			SearchList = m_currentEnemyObjects;
		}
		
		foreach(GameObject item in SearchList)
		{
			if(item)
			{
				Vector3 dis = item.collider.ClosestPointOnBounds(pos);
				float len = (pos - dis).sqrMagnitude;
				if(len <= distance*distance)
				{
					return item;
				}
			}
		}
		return null;
	}
	
	private GameObject backGround;
	/// <summary>
	/// True when pos lies inside the background collider's bounds or below the background's Y
	/// position.
	/// </summary>
	public bool IsCollideBackGound(Vector3 pos)
	{
		if(backGround)
		{
			if(backGround.collider && backGround.collider.bounds.Contains(pos) || pos.y < backGround.transform.position.y)
			{
				return true;
			}
		}
		return false;
	}
	
    /// <summary>
    /// Adds every enemy-tagged object to the enemy lists and reparents its mesh child. Each object
    /// needs an Actor and a child named Global.MESH_CHILD_NAME. Repeated calls add duplicates.
    /// </summary>
    public void NetWorkTestProcess()
    {
        GameObject[] go = GameObject.FindGameObjectsWithTag(Global.ENEMY_TAG);
        for (int i = 0; i < go.Length; i++)
        {
            m_currentEnemyObjects.Add(go[i]);
            m_currentEnemyActors.Add(go[i].GetComponent<Actor>());

			Actor mesh = go[i].GetComponent<Actor>();
            mesh.MeshObject = (go[i].transform.FindChild(Global.MESH_CHILD_NAME)).gameObject;
            mesh.MeshObject.transform.parent = go[i].transform;
		}		
    }
}
