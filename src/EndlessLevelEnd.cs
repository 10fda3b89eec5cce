/*
 * Runs the endless-mode results screen as a timed state machine. Awake caches child widgets for
 * one or two players, and Start hides the whole panel. Activate fills in localized labels and
 * per-player stats from EndlessLevel.Active, credits gold and gems, and zeroes the timer. Each
 * UpdateLevelEnd call counts m_waveEndTimer down and, once it drops below zero, reveals the next
 * EndState step and sets the next delay. The rewards and buttons steps park the timer at positive
 * infinity, so only SkipReward, Restart or Quit, reached through SendMessage, move things on.
 */
using UnityEngine;

public class EndlessLevelEnd : MonoBehaviour
{
    #region Member
    /// <summary>
    /// Steps run in declaration order because UpdateLevelEnd advances by adding 1. ShowWave through
    /// ShowScore must stay in the same order as Category Wave through Score, since the shown stat
    /// is indexed by the step minus ShowWave.
    /// </summary>
    public enum EndState
	{
	    ShowTitle,
		ShowCategory,
        ShowWave,
        ShowTime,
        ShowEnemyKilled,
        ShowBossKilled,
        ShowBestCombo,
        ShowPerfectWave,
        ShowScore,
        ShowRank,
        ShowRewards,
        ShowButtons,
	};
	/// <summary>
	/// Length is not a stat. It is the count of the entries before it (7) and sizes the label and
	/// value arrays.
	/// </summary>
	public enum Category
	{
	    Wave,
        ElapsedTime,
        EnemyKilled,
        BossKilled,
        BestCombo,
        PerfectWave,
        Score,
        Length,
    };
    GameObject m_bgPanel;
    GameObject m_items;
    GameObject[] m_player;
    SpriteText[] m_playerName;

    /// <summary>
    /// Indexed by Category and filled in Awake. The Length slot is never assigned.
    /// </summary>
    SpriteText[] m_itemName = new SpriteText[(int)Category.Length];
    /// <summary>
    /// Indexed [player, Category]. It is allocated in Awake once m_playerNum is known.
    /// </summary>
    SpriteText[,] m_itemText;

    GameObject[] m_playerRank;

    GameObject m_title;
    SpriteText m_titleText;
    UIPanel m_titlePanel;

    GameObject m_restartButton;
    GameObject m_restartFlagP1;
    GameObject m_restartFlagP2;
    SpriteText m_restartText;

    GameObject m_quitButton;
    GameObject m_quitFlagP1;
    GameObject m_quitFlagP2;
    SpriteText m_quitText;

    GameObject m_rewardObject;
    SpriteText m_rewardText;
    SpriteText m_coinNumberText;
    SpriteText m_gemNumberText;

    /// <summary>
    /// Seconds left before the next step. The step is due only when this is below zero, and
    /// positive infinity means wait for input.
    /// </summary>
    float m_waveEndTimer;
    /// <summary>
    /// Starts at ShowTitle, the enum default. Activate does not reset it.
    /// </summary>
    EndState m_waveEndState;

    /// <summary>
    /// Stays 2 for network play. Awake lowers it to 1 otherwise, before any per-player array is
    /// sized.
    /// </summary>
    int m_playerNum = 2;

    /// <summary>
    /// Index 0 is player 1 and index 1 is player 2. This class only reads it, to light the restart
    /// flags and to let the server reload once both are true.
    /// </summary>
    [HideInInspector]
    public bool[] m_restartReady = new bool[2];
    /// <summary>
    /// Read each frame in the ShowButtons step to light the quit flags. A true entry also makes
    /// Restart ignore the press in network play.
    /// </summary>
    [HideInInspector]
    public bool[] m_quitAlready = new bool[2];

    /// <summary>
    /// Gates the A-button dispatch in UpdateLevelEnd. The two Init...ButtonParams methods set it
    /// after building the joystick group, and SkipReward, Restart and Quit clear it.
    /// </summary>
    public bool canGetKeyA = false;
    #endregion

    #region Unity Function

    /// <summary>
    /// Children are looked up by fixed hierarchy paths, so a renamed or missing child makes the
    /// .gameObject or GetComponent access here throw.
    /// </summary>
    void Awake()
    {
        // In single play only the Player1 hierarchy is looked up, so a Player2 child is never
        // touched.
        if (!Global.IsNetWork)
            m_playerNum = 1;

        m_title = transform.FindChild("Title_MissionCompleted").gameObject;
        m_titleText = m_title.GetComponent<SpriteText>();
        m_titlePanel = m_title.GetComponent<UIPanel>();

        m_bgPanel = transform.FindChild("BG").gameObject;
        m_items = transform.FindChild("Titles").gameObject;
        m_itemName[(int)Category.Wave] = transform.FindChild("Titles/Text_Waves").GetComponent<SpriteText>();
        m_itemName[(int)Category.ElapsedTime] = transform.FindChild("Titles/Text_Time").GetComponent<SpriteText>();
        m_itemName[(int)Category.EnemyKilled] = transform.FindChild("Titles/Text_EnemiesKilled").GetComponent<SpriteText>();
        m_itemName[(int)Category.BossKilled] = transform.FindChild("Titles/Text_Bosskilled").GetComponent<SpriteText>();
        m_itemName[(int)Category.BestCombo] = transform.FindChild("Titles/Text_BestCombo").GetComponent<SpriteText>();
        m_itemName[(int)Category.PerfectWave] = transform.FindChild("Titles/Text_PerfectWave").GetComponent<SpriteText>();
        m_itemName[(int)Category.Score] = transform.FindChild("Titles/Text_Score").GetComponent<SpriteText>();

        m_player = new GameObject[m_playerNum];
        m_playerName = new SpriteText[m_playerNum];
        m_itemText = new SpriteText[m_playerNum, (int)Category.Length];

        m_playerRank = new GameObject[m_playerNum];

        // Player i is the child named "Player" plus i+1. Its rank widget is a sibling with the
        // "_Rank" suffix.
        for ( int i = 0; i < m_playerNum; ++i )
        {
            string strPlayer = "Player" + (i + 1);
            m_player[i] = transform.FindChild(strPlayer).gameObject;
            m_playerName[i] = transform.FindChild(strPlayer + "/Name_Player").GetComponent<SpriteText>();
            m_itemText[i, (int)Category.Wave] = transform.FindChild(strPlayer + "/Number_Waves").GetComponent<SpriteText>();
            m_itemText[i, (int)Category.ElapsedTime] = transform.FindChild(strPlayer + "/Number_Time").GetComponent<SpriteText>();
            m_itemText[i, (int)Category.EnemyKilled] = transform.FindChild(strPlayer + "/Number_EnemiesKilled").GetComponent<SpriteText>();
            m_itemText[i, (int)Category.BossKilled] = transform.FindChild(strPlayer + "/Number_BossKilled").GetComponent<SpriteText>();
            m_itemText[i, (int)Category.BestCombo] = transform.FindChild(strPlayer + "/Number_BestCombo").GetComponent<SpriteText>();
            m_itemText[i, (int)Category.PerfectWave] = transform.FindChild(strPlayer + "/Number_PerfectWaves").GetComponent<SpriteText>();
            m_itemText[i, (int)Category.Score] = transform.FindChild(strPlayer + "/Number_Score").GetComponent<SpriteText>();

            m_playerRank[i] = transform.FindChild(strPlayer + "_Rank").gameObject;
        }

        m_restartButton = transform.FindChild("Button_Restart").gameObject;
        m_restartFlagP1 = transform.FindChild("Button_Restart/P1").gameObject;
        m_restartFlagP2 = transform.FindChild("Button_Restart/P2").gameObject;
        m_restartText = transform.FindChild("Button_Restart/Text").GetComponent<SpriteText>();

        m_quitButton = transform.FindChild("Button_Quit").gameObject;
        m_quitFlagP1 = transform.FindChild("Button_Quit/P1").gameObject;
        m_quitFlagP2 = transform.FindChild("Button_Quit/P2").gameObject;
        m_quitText = transform.FindChild("Button_Quit/Text").GetComponent<SpriteText>();

        m_rewardObject = transform.FindChild("Reward").gameObject;
        m_rewardText = m_rewardObject.transform.FindChild("Text_Reward").GetComponent<SpriteText>();
        m_coinNumberText = m_rewardObject.transform.FindChild("Icon_Money/Text").GetComponent<SpriteText>();
        m_gemNumberText = m_rewardObject.transform.FindChild("Icon_Rocks/Text").GetComponent<SpriteText>();
    }

    /// <summary>
    /// Runs after Awake, so the references are cached before the hierarchy is switched off. The
    /// steps then re-enable parts one at a time.
    /// </summary>
    void Start()
    {
        this.gameObject.SetActiveRecursively(false);
    }

    #endregion
    #region Interface


    /// <summary>
    /// Must run before UpdateLevelEnd drives the steps. The timer is set to 0, so the first later
    /// update (with deltaTime above zero) goes below zero and shows the title at once.
    /// </summary>
    public void Activate()
    {
        if ( EndlessLevel.Active && EndlessLevel.Active.m_disconnectUiObject)
            EndlessLevel.Active.m_disconnectUiObject.SetActiveRecursively(false);
        TextDataEnum language = UICharacterSelect.LanguageType;

        // Every label is looked up by numeric ID in the language chosen on the character-select
        // screen.
        m_titleText.Text = DataTables.GetTextDataByID(300, language);
        m_itemName[(int)Category.Wave].Text = DataTables.GetTextDataByID(261, language);
        m_itemName[(int)Category.ElapsedTime].Text = DataTables.GetTextDataByID(99, language);
        m_itemName[(int)Category.EnemyKilled].Text = DataTables.GetTextDataByID(296, language);
        m_itemName[(int)Category.BossKilled].Text = DataTables.GetTextDataByID(297, language);
        m_itemName[(int)Category.BestCombo].Text = DataTables.GetTextDataByID(241, language);
        m_itemName[(int)Category.PerfectWave].Text = DataTables.GetTextDataByID(298, language);
        m_itemName[(int)Category.Score].Text = DataTables.GetTextDataByID(299, language);

        for ( int i = 0; i < m_playerNum; ++i )
        {
            // Offline play shows no name. Network play uses the two stored network names in player
            // order.
            if ( !Global.IsNetWork )
            {
                m_playerName[i].Text = string.Empty;
            }
            else
            {
                if ( i == 0 )
                    m_playerName[i].Text = Global.NetworkPlay1Name;
                else
                    m_playerName[i].Text = Global.NetworkPlay2Name;
            }

            if ( EndlessLevel.Active )
            {
                m_itemText[i, (int)Category.Wave].Text = string.Empty + EndlessLevel.Active.m_wave[i];
                // Time is stored in seconds and turned into an "hh : mm : ss" string by
                // GetTimeString.
                m_itemText[i, (int)Category.ElapsedTime].Text = GetTimeString(EndlessLevel.Active.m_time[i]);
                m_itemText[i, (int)Category.EnemyKilled].Text = string.Empty + EndlessLevel.Active.m_enemyKilledNumber[i];
                m_itemText[i, (int)Category.BossKilled].Text = string.Empty + EndlessLevel.Active.m_bossKilledNumber[i];
                m_itemText[i, (int)Category.BestCombo].Text = string.Empty + EndlessLevel.Active.m_bestCombo[i];
                m_itemText[i, (int)Category.PerfectWave].Text = string.Empty + EndlessLevel.Active.m_perfectWave[i];
                // The loop index is cast to PlayerIndex, so player 0 and 1 must match that enum's
                // first two values.
                m_itemText[i, (int)Category.Score].Text = string.Empty + EndlessLevel.Active.CalculateScore((EndlessLevel.PlayerIndex)i);
            }
        }

        
        m_rewardText.Text = DataTables.GetTextDataByID(301, language);
        // The coin total is the level's gold gain plus the endless coin reward. For example, 120 +
        // 30 shows 150 and credits 150.
        int coinNum = LevelInfo.GetGainGlod() + EndlessLevel.Active.GetCoinNumberReward();
        m_coinNumberText.Text = string.Empty + coinNum;
        int gemNum = LevelInfo.GetGemGain();
        m_gemNumberText.Text = string.Empty + gemNum;





        // Credited here, when the screen is filled. Each call to Activate credits again.
        DataCache.CurrentPlayerInfo.AddGold(coinNum);
        DataCache.CurrentPlayerInfo.AddSilicon(gemNum);


        m_restartText.Text = DataTables.GetTextDataByID(302, language);
        m_quitText.Text = DataTables.GetTextDataByID(303, language);

        SetWaveEndWaitTime(0.0f);
    }

    /// <summary>
    /// True only when the timer is strictly below zero. A timer of positive infinity never passes.
    /// </summary>
    public bool CheckWaveEndWaitOk()
    {
        if ( m_waveEndTimer < 0 )
        {
            return true;
        }
        return false;
    }

    public void SetWaveEndWaitTime( float time )
    {
        m_waveEndTimer = time;
    }

    /// <summary>
    /// Decrements by frame time unless the timer is parked at positive infinity.
    /// </summary>
    public void UpdateWaveEndWaitTime()
    {
        if ( m_waveEndTimer != float.PositiveInfinity )
        {
            m_waveEndTimer -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Dispatches a pending A press, ticks the timer, runs at most one due step, then in network
    /// play syncs the ready flags.
    /// </summary>
    public void UpdateLevelEnd()
    {
        // SendMessage calls curButton.method on this GameObject. That is how the names registered
        // in the Init methods reach SkipReward, Restart and Quit here.
        if ( JoystickCtrl.Active && JoystickCtrl.Active.TurnOn && canGetKeyA &&InputAdapter.GetKeyA() && JoystickCtrl.Active.curButton != null )
        {
            base.SendMessage(JoystickCtrl.Active.curButton.method, JoystickCtrl.Active.curButton.args, SendMessageOptions.DontRequireReceiver);
        }
        UpdateWaveEndWaitTime();
        if ( CheckWaveEndWaitOk() )
        {
            // Cleared by the steps that wait for input, so the state does not move past them on
            // its own.
            bool isUpState = true;
            switch ( m_waveEndState )
            {
                case EndState.ShowTitle:
                    if ( UIGameManager.Active && UIGameManager.Active.WaveFinishedMusic )
                        AudioManager.PlayMusicOneShot(LevelInfo.Active.GetAudioSource(), UIGameManager.Active.WaveFinishedMusic);

                    m_title.SetActiveRecursively(true);
                    m_titlePanel.BringIn();
                    SetWaveEndWaitTime(1.0f);
                    break;

                // Shows the background, player columns, names and category labels, with no values
                // yet. It waits 1 s before the first value.
                case EndState.ShowCategory:
                    m_bgPanel.SetActiveRecursively(true);
                    for ( int i = 0; i < m_playerNum; ++i )
                    {
                        m_player[i].active = true;
                        m_playerName[i].gameObject.active = true;
                    }
                    m_items.SetActiveRecursively(true);
                    SetWaveEndWaitTime(1.0f);
                    break;

                // Each of these steps reveals one stat for every player, 0.5 s apart.
                case EndState.ShowWave:
                case EndState.ShowTime:
                case EndState.ShowEnemyKilled:
                case EndState.ShowBossKilled:
                case EndState.ShowBestCombo:
                case EndState.ShowPerfectWave:
                case EndState.ShowScore:
                    for ( int i = 0; i < m_playerNum; ++i )
                    {
                        m_player[i].active = true;
                        // The step maps to a Category by subtracting ShowWave. For example,
                        // ShowBossKilled (5) minus ShowWave (2) gives 3, which is BossKilled.
                        m_itemText[i, (int)m_waveEndState - (int)EndState.ShowWave].gameObject.active = true;
                    }
                    SetWaveEndWaitTime(0.5f);
                    break;

                // The rank child is found by the name GetRank returns. The wait is the "Rank" clip
                // length plus 1 s, or 2 s without that clip. With two players, the second player's
                // wait replaces the first's.
                case EndState.ShowRank:
                    for ( int i = 0; i < m_playerNum; ++i )
                    {
                        m_playerRank[i].active = true;
                        GameObject go = m_playerRank[i].transform.FindChild(EndlessLevel.Active.GetRank((EndlessLevel.PlayerIndex)i)).gameObject;
                        go.active = true;

                        Animation anim = go.animation;
                        string animName = "Rank";
                        if ( anim && anim[animName] )
                        {
                            anim.Play(animName);
                            SetWaveEndWaitTime(anim[animName].length + 1.0f);
                        }
                        else
                        {
                            SetWaveEndWaitTime(2.0f);
                        }
                    }
                    break;

                // Waits for input. The joystick group is built 0.1 s later through Invoke, and
                // only when a joystick is on.
                case EndState.ShowRewards:
                    m_rewardObject.SetActiveRecursively(true);
                    SetWaveEndWaitTime(float.PositiveInfinity);
                    isUpState = false;

                    if ( JoystickCtrl.Active && JoystickCtrl.Active.TurnOn )
                    {
                        Invoke("InitShowRewardsButtonParams", 0.1f);
                    }
                    break;

                // Buttons appear with every ready flag hidden. The timer is parked, so this is the
                // last step.
                case EndState.ShowButtons:
                    m_restartButton.SetActiveRecursively(true);
                    m_restartFlagP1.active = false;
                    m_restartFlagP2.active = false;
                    m_quitButton.SetActiveRecursively(true);
                    m_quitFlagP1.active = false;
                    m_quitFlagP2.active = false;
                    SetWaveEndWaitTime(float.PositiveInfinity);
                    isUpState = false;

                    if ( JoystickCtrl.Active && JoystickCtrl.Active.TurnOn )
                    {
                        Invoke("InitShowRestartQuitButtonParams", 0.1f);
                    }
                    break;
                default:
                    break;
            }

            // Reached only after a timed step, because the two input steps clear isUpState. The
            // state never goes past ShowButtons by itself.
            if ( isUpState )
                m_waveEndState = m_waveEndState + 1;
        }

        // check flags
        if ( Global.IsNetWork && m_waveEndState == EndState.ShowButtons && EndlessLevel.Active )
        {
            // The flags mirror the shared arrays each frame while the buttons are shown.
            m_restartFlagP1.active = m_restartReady[0];
            m_restartFlagP2.active = m_restartReady[1];

            m_quitFlagP1.active = m_quitAlready[0];
            m_quitFlagP2.active = m_quitAlready[1];

            // Only the server starts the reload once both players are ready. Clients only show the
            // flags.
            if ( m_restartReady[0] && m_restartReady[1] &&
                Network.isServer )
            {
                // Searched on every frame that the condition holds. A missing loader is skipped.
                NetworkLevelLoad netLoad = (NetworkLevelLoad)FindObjectOfType(typeof(NetworkLevelLoad));
                if ( netLoad != null )
                {
                    netLoad.OnStartLoadNetWorkGame();
                }
            }
        }
    }
    /// <summary>
    /// Called through Invoke after the rewards step. It rebuilds menuBG with only the reward
    /// panel's "Button" child, bound to SkipReward, then selects it and enables A.
    /// </summary>
    private void InitShowRewardsButtonParams()
    {
        if ( JoystickCtrl.Active && JoystickCtrl.Active.TurnOn )
        {
            JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);

            GameObject action = m_rewardObject.transform.FindChild( "Button" ).gameObject;

            if ( action )
                if ( action.activeInHierarchy) JoystickCtrl.Active.AddToButtonGroup( action, "SkipReward", null, JoystickCtrl.Active.menuBG );

            JoystickCtrl.Active.SetButtonSequence(JoystickCtrl.Active.menuBG);
            // An empty group leaves curButton null, so UpdateLevelEnd's A dispatch does nothing.
            if ( JoystickCtrl.Active.menuBG.Count > 0 )
                JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.menuBG[0];
            else
                JoystickCtrl.Active.curButton = null;

            JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.MenuGroup;
            JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.GameScene;
            JoystickCtrl.Active.ShowArrow();

            canGetKeyA = true;
        }
    }
    /// <summary>
    /// Registers Restart before Quit, so when both are active, Restart is the first selection after
    /// SetButtonSequence.
    /// </summary>
    private void InitShowRestartQuitButtonParams()
    {
        if ( JoystickCtrl.Active && JoystickCtrl.Active.TurnOn )
        {
            JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);

            if ( m_restartButton )
                if ( m_restartButton.activeInHierarchy) JoystickCtrl.Active.AddToButtonGroup( m_restartButton, "Restart", null, JoystickCtrl.Active.menuBG );
            if ( m_quitButton )
                if ( m_quitButton.activeInHierarchy ) JoystickCtrl.Active.AddToButtonGroup( m_quitButton, "Quit", null, JoystickCtrl.Active.menuBG );

            JoystickCtrl.Active.SetButtonSequence(JoystickCtrl.Active.menuBG);
            if ( JoystickCtrl.Active.menuBG.Count > 0 )
                JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.menuBG[0];
            else
                JoystickCtrl.Active.curButton = null;

            JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.MenuGroup;
            JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.GameScene;
            JoystickCtrl.Active.ShowArrow();

            canGetKeyA = true;
        }
    }
    
    /// <summary>
    /// Releases the joystick group and hides the rewards, then jumps straight to ShowButtons. The
    /// 0.2 s wait lets that step run shortly after.
    /// </summary>
    void SkipReward()
    {
        if ( JoystickCtrl.Active && JoystickCtrl.Active.TurnOn )
        {
            canGetKeyA = false;
            JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);
            JoystickCtrl.Active.curButton = null;
            JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.None;
            JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.GameScene;
            JoystickCtrl.Active.HideArrow();
        }

        m_rewardObject.SetActiveRecursively(false);
        m_waveEndState = EndState.ShowButtons;
        SetWaveEndWaitTime(0.2f);
    }

    /// <summary>
    /// Network play only reports readiness (0 on the server, 1 on a client) unless either player
    /// has already quit. The reload itself happens in UpdateLevelEnd. Offline play releases the
    /// joystick and reloads immediately.
    /// </summary>
    void Restart()
    {
        if ( Global.IsNetWork )
        {
            if ( m_quitAlready[1] || m_quitAlready[0] )
            {
                // nothing
            }
            else if ( NetworkLevelLoad.ACTIVE )
            {
                /// notify other player
                NetworkLevelLoad.ACTIVE.CallReadyToRestart(Network.isServer == true ? 0 : 1);
            }


        }
        else
        {
            if ( JoystickCtrl.Active && JoystickCtrl.Active.TurnOn )
            {
                canGetKeyA = false;
                JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);
                JoystickCtrl.Active.curButton = null;
                JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.None;
                JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.GameScene;
                JoystickCtrl.Active.HideArrow();
            }

            Global.LoadScene2Level();
        }
    }

    /// <summary>
    /// Sets the joystick window state to ShopScene. Network play leaves through NetworkLevelLoad,
    /// and offline play loads the shop scene.
    /// </summary>
    void Quit()
    {
        if ( JoystickCtrl.Active && JoystickCtrl.Active.TurnOn )
        {
            canGetKeyA = false;
            JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);
            JoystickCtrl.Active.curButton = null;
            JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.None;
            JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.ShopScene;
            JoystickCtrl.Active.HideArrow();
        }

        if ( Global.IsNetWork )
        {
            if ( NetworkLevelLoad.ACTIVE )
            {
                NetworkLevelLoad.ACTIVE.QuitNetworkPlay();
            }
        }
        else
        {
            Global.LoadScene( Global.ShopSceneName );
        }
    }
    #endregion

    #region Internal functions

    /// <summary>
    /// Splits seconds into hours, minutes and seconds, and zero-pads each to two digits. For
    /// example, 3725 gives "01 : 02 : 05". Hours above 99 show "99". In Arabic the order is
    /// reversed, with seconds first.
    /// </summary>
    string GetTimeString(int timeInSecond)
    {
        int time = timeInSecond;
		int hours = time / 3600;
		int minutes = (time % 3600) / 60;
		int seconds = time % 60;
        
        string hoursStr = (hours > 99 ? "99" : (hours < 10 ? "0" + hours : "" + hours));
        string minutesStr = (minutes < 10 ? "0" + minutes : "" + minutes);
        string secondsStr = (seconds < 10 ? "0" + seconds : "" + seconds);
        if ( UICharacterSelect.LanguageType == TextDataEnum.ARABIC )
        {
            return secondsStr + " : " + minutesStr + " : " + hoursStr;
        }
        else
            return hoursStr + " : " + minutesStr + " : " + secondsStr;
    }
    #endregion
}
