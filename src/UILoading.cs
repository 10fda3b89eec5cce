/*
 * Runs a loading screen for the scene named in the static LOAD_SCENE. Awake logs a start event.
 * For Wave scenes it then builds one of two pages: a new-enemy page chosen by the character's wave
 * level, or a random character picture with a random tip. Both pages end with m_isLoading false,
 * so Update waits for a press after WaitTimer before calling LoadingScene, whose coroutine loads
 * LOAD_SCENE asynchronously. For other scenes m_isLoading stays true and Start begins loading at
 * once. Static fields carry the last enemy level shown and the last tip and picture picks from one
 * loading screen to the next.
 */
using UnityEngine;
using System.Collections;

public class UILoading : MonoBehaviour 
{
    /// <summary>
    /// Scene that StartLoading loads, read when this component wakes. Its name also decides which
    /// start event Awake logs.
    /// </summary>
    static public string LOAD_SCENE = Global.CharacterSceneName;
    /// <summary>
    /// Prefix joined to the map tag in the logged event, so Single with Map_1 gives SingleMap_1.
    /// </summary>
    static public string GAME_MODE = "Single";

    /// <summary>
    /// Wave level whose new-enemy page was shown last. The value -1 means no page has been shown
    /// yet.
    /// </summary>
    static public int LoadNewEnemyLevel = -1;
    /// <summary>
    /// Times in a row that LoadNewEnemyLevel's page has been shown.
    /// </summary>
    static public int LoadNewEnemyLevelCount = 1;
    /// <summary>
    /// Number of consecutive showings of one level's page allowed before tips mode is used instead.
    /// </summary>
    static public int LoadNewEnemyLevelMaxCount = 2;

    public GameObject ICON;
    public GameObject ICONText;

    /// <summary>
    /// Instance of LoadingBG or LoadingBG_Boat, whichever page Awake builds.
    /// </summary>
    private GameObject m_LoadingBgObject;

    /// <summary>
    /// First holds the loaded prefab, then its instance: the enemy picture or the character
    /// picture.
    /// </summary>
    private GameObject m_EnmeyIconObject;

    /// <summary>
    /// True while no press is awaited. Awake sets it, building a page clears it, and Update sets it
    /// again once loading starts, so later presses are ignored.
    /// </summary>
    private bool m_isLoading = false;
    /// <summary>
    /// Seconds before a press is accepted, counted down in Update.
    /// </summary>
    private float WaitTimer = 1;
    private AsyncOperation LoadingHangarOperation;

    private SpriteText TouchText;

    static private UnityEngine.WWW download;

    /// <summary>
    /// Records that loadLevel's page was shown. A new level resets the count to 1, and the same
    /// level again adds one.
    /// </summary>
    private void SetLoadNewEnemyLevel(int loadLevel)
    {
        if (LoadNewEnemyLevel != loadLevel)
        {
            LoadNewEnemyLevel = loadLevel;
            LoadNewEnemyLevelCount = 1;
        }
        else
        {
            LoadNewEnemyLevelCount++;
        }
    }
    /// <summary>
    /// Example with a maximum of 2: level 3 is shown and the count is 1, so the next load of level
    /// 3 still returns true and the count becomes 2. The load after that returns false. A different
    /// level in between resets the count.
    /// </summary>
    private bool IsShowNewEnemyDescribe(int loadLevel)
    {
        if (LoadNewEnemyLevel == loadLevel && LoadNewEnemyLevelCount >= LoadNewEnemyLevelMaxCount)
        {
            return false;
        }

        return true;
    }

    void Awake()
    {
        m_isLoading = true;

        // Checked in order, so a name containing Wave never reaches the Scene2 or Scene3 branches.
        // Only Scene3 also logs UIShop's mission index.
        if (LOAD_SCENE.Contains("Wave"))
        {
            FlurryManager.LogEventWithPara("StartGameMap", GAME_MODE + "Map_1", "Select Game Map");
        }
        else if (LOAD_SCENE.Contains("Scene2"))
        {
            FlurryManager.LogEventWithPara("StartGameMap", GAME_MODE + "Map_2", "Select Game Map");
        }
        else if (LOAD_SCENE.Contains("Scene3"))
        {
            FlurryManager.LogEventWithPara("StartGameMap", GAME_MODE + "Map_3", "Select Game Map");
            FlurryManager.LogEventWithPara("StartMissionMap", "" + UIShop.SELECT_MISSION_INDEX, "Mission Index");
        }

         

        // 載入關卡場景
        if (LOAD_SCENE.Contains("Wave"))
        {
            m_isLoading = true;
            // Current wave of the selected character. It picks the enemy page and is what
            // SetLoadNewEnemyLevel counts.
            int levelIndex = DataCache.CurrentPlayerInfo.GetWaveLevel((int)UICharacterSelect.SelectCharacterType);
            //---Set the texts, from StrId
            string iconName = "Test Name";
            string iconDescribe = "Test Describe";
            string hintText = DataTables.GetTextDataByID(202, UICharacterSelect.LanguageType);
            string loadingTouchText = DataTables.GetTextDataByID(237, UICharacterSelect.LanguageType);

            // Resources folder of the enemy prefabs. Tips mode switches it to Loading_Character.
            string loadingDic = "Loading";
            //---Load Icon object from levelIndex
            if (IsShowNewEnemyDescribe(levelIndex))
            {
                // Each listed level loads its enemy prefab plus a name and a description text, and
                // clears m_isLoading so the enemy page is built below. Any other level leaves
                // m_isLoading true and falls through to tips mode.
                switch (levelIndex)
                {
                    case 22: m_EnmeyIconObject = Resources.Load(loadingDic + "/Alien_Cannon") as GameObject;
                        iconName = DataTables.GetTextDataByID(203, UICharacterSelect.LanguageType);
                        iconDescribe = DataTables.GetTextDataByID(220, UICharacterSelect.LanguageType);
                        m_isLoading = false;
                        break;
                    case 3: m_EnmeyIconObject = Resources.Load(loadingDic + "/Alien_Gun") as GameObject;
                        iconName = DataTables.GetTextDataByID(204, UICharacterSelect.LanguageType);
                        iconDescribe = DataTables.GetTextDataByID(221, UICharacterSelect.LanguageType);
                        m_isLoading = false;
                        break;
                    case 26: m_EnmeyIconObject = Resources.Load(loadingDic + "/Alien_Random") as GameObject;
                        iconName = DataTables.GetTextDataByID(205, UICharacterSelect.LanguageType);
                        iconDescribe = DataTables.GetTextDataByID(222, UICharacterSelect.LanguageType);
                        m_isLoading = false;
                        break;
                    case 17: m_EnmeyIconObject = Resources.Load(loadingDic + "/BadRobot") as GameObject;
                        iconName = DataTables.GetTextDataByID(206, UICharacterSelect.LanguageType);
                        iconDescribe = DataTables.GetTextDataByID(223, UICharacterSelect.LanguageType);
                        m_isLoading = false;
                        break;
                    case 24: m_EnmeyIconObject = Resources.Load(loadingDic + "/Buff_Seal") as GameObject;
                        iconName = DataTables.GetTextDataByID(207, UICharacterSelect.LanguageType);
                        iconDescribe = DataTables.GetTextDataByID(224, UICharacterSelect.LanguageType);
                        m_isLoading = false;
                        break;
                    case 12: m_EnmeyIconObject = Resources.Load(loadingDic + "/Buff_Slow") as GameObject;
                        iconName = DataTables.GetTextDataByID(208, UICharacterSelect.LanguageType);
                        iconDescribe = DataTables.GetTextDataByID(225, UICharacterSelect.LanguageType);
                        m_isLoading = false;
                        break;
                    case 32: m_EnmeyIconObject = Resources.Load(loadingDic + "/Buff_Vampire") as GameObject;
                        iconName = DataTables.GetTextDataByID(209, UICharacterSelect.LanguageType);
                        iconDescribe = DataTables.GetTextDataByID(226, UICharacterSelect.LanguageType);
                        m_isLoading = false;
                        break;
                    case 6: m_EnmeyIconObject = Resources.Load(loadingDic + "/Domo_Boss") as GameObject;
                        iconName = DataTables.GetTextDataByID(210, UICharacterSelect.LanguageType);
                        iconDescribe = DataTables.GetTextDataByID(227, UICharacterSelect.LanguageType);
                        m_isLoading = false;
                        break;
                    case 8: m_EnmeyIconObject = Resources.Load(loadingDic + "/Domo_Poision") as GameObject;
                        iconName = DataTables.GetTextDataByID(211, UICharacterSelect.LanguageType);
                        iconDescribe = DataTables.GetTextDataByID(228, UICharacterSelect.LanguageType);
                        m_isLoading = false;
                        break;
                    case 14: m_EnmeyIconObject = Resources.Load(loadingDic + "/Giant_Rush") as GameObject;
                        iconName = DataTables.GetTextDataByID(212, UICharacterSelect.LanguageType);
                        iconDescribe = DataTables.GetTextDataByID(229, UICharacterSelect.LanguageType);
                        m_isLoading = false;
                        break;
                    case 9: m_EnmeyIconObject = Resources.Load(loadingDic + "/Giant_Slam") as GameObject;
                        iconName = DataTables.GetTextDataByID(213, UICharacterSelect.LanguageType);
                        iconDescribe = DataTables.GetTextDataByID(230, UICharacterSelect.LanguageType);
                        m_isLoading = false;
                        break;
                    case 29: m_EnmeyIconObject = Resources.Load(loadingDic + "/Giant_Spin") as GameObject;
                        iconName = DataTables.GetTextDataByID(214, UICharacterSelect.LanguageType);
                        iconDescribe = DataTables.GetTextDataByID(231, UICharacterSelect.LanguageType);
                        m_isLoading = false;
                        break;
                    case 11: m_EnmeyIconObject = Resources.Load(loadingDic + "/LaserLauncher") as GameObject;
                        iconName = DataTables.GetTextDataByID(215, UICharacterSelect.LanguageType);
                        iconDescribe = DataTables.GetTextDataByID(232, UICharacterSelect.LanguageType);
                        m_isLoading = false;
                        break;
                    case 35: m_EnmeyIconObject = Resources.Load(loadingDic + "/MissileLauncher") as GameObject;
                        iconName = DataTables.GetTextDataByID(216, UICharacterSelect.LanguageType);
                        iconDescribe = DataTables.GetTextDataByID(233, UICharacterSelect.LanguageType);
                        m_isLoading = false;
                        break;
                    case 27: m_EnmeyIconObject = Resources.Load(loadingDic + "/Plant_Boss") as GameObject;
                        iconName = DataTables.GetTextDataByID(217, UICharacterSelect.LanguageType);
                        iconDescribe = DataTables.GetTextDataByID(234, UICharacterSelect.LanguageType);
                        m_isLoading = false;
                        break;
                    case 5: m_EnmeyIconObject = Resources.Load(loadingDic + "/Plant_Paralysis") as GameObject;
                        iconName = DataTables.GetTextDataByID(218, UICharacterSelect.LanguageType);
                        iconDescribe = DataTables.GetTextDataByID(235, UICharacterSelect.LanguageType);
                        m_isLoading = false;
                        break;
                    case 20: m_EnmeyIconObject = Resources.Load(loadingDic + "/Plant_Poison") as GameObject;
                        iconName = DataTables.GetTextDataByID(219, UICharacterSelect.LanguageType);
                        iconDescribe = DataTables.GetTextDataByID(236, UICharacterSelect.LanguageType);
                        m_isLoading = false;
                        break;
                }
            }
           
            // The enemy page is counted first, so the same level reaching the maximum makes its
            // next load use tips mode.
            if (!m_isLoading)
            { //---Not Load tips
              // 要顯示的物件包含
              // 1, LoadingBG  2,EnemyPic 3, NewEnemy 4, EnemyName 5, Describe 6.Touch
                SetLoadNewEnemyLevel(levelIndex);

                m_LoadingBgObject = Resources.Load(loadingDic + "/LoadingBG") as GameObject;
                // Replaces the prefab reference with its instance, so the child lookups below act
                // on the scene copy.
                m_LoadingBgObject = (GameObject)Instantiate(m_LoadingBgObject);
                SimpleSprite spTemp = m_LoadingBgObject.transform.FindChild("BG").GetComponent<SimpleSprite>();
                spTemp.Start();
                // Stretches the background to the screen width and to one pixel more than the
                // screen height.
                spTemp.PixelSize = new Vector2(Screen.width, Screen.height + 1);
                //---Set the describe texts (4, 5, 6)
                SpriteText iconNameSprite = m_LoadingBgObject.transform.FindChild("Text_EnemyName").GetComponent<SpriteText>();
                SpriteText newEnemySprite = m_LoadingBgObject.transform.FindChild("Text_NewEnemy").GetComponent<SpriteText>();
                SpriteText describeSprite = m_LoadingBgObject.transform.FindChild("Text_description").GetComponent<SpriteText>();
                TouchText = m_LoadingBgObject.transform.FindChild("Text_Touch").GetComponent<SpriteText>();

                newEnemySprite.Text = hintText;
                iconNameSprite.Text = iconName;
                describeSprite.Text = iconDescribe;
                TouchText.Text = loadingTouchText;
                // The touch prompt starts hidden.
                TouchText.Hide(true);

                //---init the positions
                m_EnmeyIconObject = (GameObject)Instantiate(m_EnmeyIconObject);
                SimpleSprite sp = m_EnmeyIconObject.transform.FindChild("EnemyPic").GetComponent<SimpleSprite>();
                sp.Start();
                // Scales the enemy picture to fit with Global.ScalePackedSpriteToFit, then shrinks
                // it to 90 percent.
                sp.PixelSize = Global.ScalePackedSpriteToFit(sp) * 0.9f;

                // ICON and ICONText stay off until Update starts the load.
                ICON.SetActiveRecursively(false);
                ICONText.SetActiveRecursively(false);
            }
            // Reached when no enemy page was built, either because the level has no case or
            // because its page hit the repeat limit.
            if (m_isLoading)
            { //---Faclity tips mode
                //---Set the texts, from StrId
                loadingDic = "Loading_Character";
                m_LoadingBgObject = Resources.Load(loadingDic + "/LoadingBG_Boat") as GameObject;
                m_LoadingBgObject = (GameObject)Instantiate(m_LoadingBgObject);
                SimpleSprite spTemp = m_LoadingBgObject.transform.FindChild("BG").GetComponent<SimpleSprite>();
                spTemp.Start();
                spTemp.PixelSize = new Vector2(Screen.width, Screen.height + 1);

                TouchText = m_LoadingBgObject.transform.FindChild("Text_Touch").GetComponent<SpriteText>();
                TouchText.Text = loadingTouchText;
                TouchText.Hide(true);

                // GetBgName returns a slash-prefixed name, G_ for Gunner and E_ otherwise, that is
                // appended to Loading_Character.
                m_EnmeyIconObject = Resources.Load(loadingDic + GetBgName()) as GameObject;

                m_EnmeyIconObject = (GameObject)Instantiate(m_EnmeyIconObject);
                SimpleSprite sp = m_EnmeyIconObject.transform.FindChild("Character").GetComponent<SimpleSprite>();
                sp.Start();
                // The character picture is fitted and then shrunk to 80 percent, slightly smaller
                // than the enemy picture.
                sp.PixelSize = Global.ScalePackedSpriteToFit(sp) * 0.8f;

                SpriteText tipText = m_LoadingBgObject.transform.FindChild("Text_Tip").GetComponent<SpriteText>();
                // The tip line is text 352, a space, and then the text whose id GetRandomTipsStrId
                // draws.
                tipText.Text = DataTables.GetTextDataByID(352, UICharacterSelect.LanguageType) + " " + DataTables.GetTextDataByID(GetRandomTipsStrId(), UICharacterSelect.LanguageType);


                ICON.SetActiveRecursively(false);
                ICONText.SetActiveRecursively(false);

                // Cleared so that Start does not load at once and Update waits for a press
                // instead.
                m_isLoading = false;
            }
        }
    }
    /// <summary>
    /// Last picture numbers and last tip index. They are static so the next loading screen can
    /// avoid repeating them.
    /// </summary>
    static private int m_lastGunner = -1;
    static private int m_lastExplode = -1;
    static private int m_lastTipIndex = -1;

    /// <summary>
    /// Draws an index into Global.TipsStrIdArray, redrawing while it equals the previous index, so
    /// two loads in a row differ. Returns the text id stored at that index.
    /// </summary>
    public int GetRandomTipsStrId()
    {
        int arraySize = Global.TipsStrIdArray.Length;
        int currentTip = Random.Range(0, arraySize);
        while (m_lastTipIndex == currentTip)
        {
            currentTip = Random.Range(0, arraySize);
        }
        m_lastTipIndex = currentTip;
        return Global.TipsStrIdArray[currentTip];
    }


    /// <summary>
    /// Unity's integer Random.Range excludes its upper bound, so Gunner gets G_1 to G_18 and other
    /// characters get E_1 to E_17. Each pick differs from the previous pick of the same kind.
    /// </summary>
    string GetBgName() 
    {
        if (UICharacterSelect.SelectCharacterType == Global.CharIndex.Gunner)
        {
            int randIndex = Random.Range(1, 19);
            while (m_lastGunner == randIndex)
            {
                randIndex = Random.Range(1, 19);
            }
            m_lastGunner = randIndex;
            return "/G_" + randIndex;
        }
        else {
            int randIndex = Random.Range(1, 18);
            while (m_lastExplode == randIndex)
            {
                randIndex = Random.Range(1, 18);
            }
            m_lastExplode = randIndex;
            return "/E_" + randIndex;
        }
    }
	// Use this for initialization
    void Start()
    {
        // Fills ICONText now, though it only becomes visible once loading starts.
        SpriteText textTemp = ICONText.GetComponent<SpriteText>();
        textTemp.Text = DataTables.GetTextDataByID(250, UICharacterSelect.LanguageType);
        // Still true only when Awake built no page, that is when LOAD_SCENE lacks Wave, so loading
        // starts without waiting for a press.
        if (m_isLoading)
        {
            LoadingScene();
        }
    }

    // Update is called once per frame
    void Update()
    {
        WaitTimer -= Time.deltaTime;
        // A press counts only after WaitTimer drops below zero, about one second in, and only
        // while no load has started.
        if (WaitTimer < 0 && !m_isLoading)
        {
            // Either a press on input 0 or any key on an active joystick controller.
            if (GameInput.OnPressed(0) || (JoystickCtrl.Active && JoystickCtrl.Active.PressAnyKey()))
            {
                LoadingScene();

                if (TouchText)
                    TouchText.gameObject.SetActiveRecursively(false);
                if (ICON)
                    ICON.SetActiveRecursively(true);
                if (ICONText)
                    ICONText.SetActiveRecursively(true);

                // Stops later presses from calling LoadingScene again.
                m_isLoading = true;

            }
        }
    }

    void LoadingScene()
    {
        // Does nothing when the scene name is null or empty.
        if (UILoading.LOAD_SCENE != null && UILoading.LOAD_SCENE != string.Empty)
        {
            // Raises the priority of background loading before the async load starts.
            Application.backgroundLoadingPriority = ThreadPriority.High;
            StartCoroutine(StartLoading());
        }
    }

    IEnumerator StartLoading()
    {
        // Loads LOAD_SCENE by name. The loop yields once per frame until isDone, and the operation
        // is kept in LoadingHangarOperation.
        LoadingHangarOperation = Application.LoadLevelAsync(UILoading.LOAD_SCENE);

        if (LoadingHangarOperation != null)
            while (!LoadingHangarOperation.isDone)
            {
                yield return 0;
            }
    }
}
