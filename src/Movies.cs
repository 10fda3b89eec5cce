/*
 * Runs the startup logo sequence as a state machine driven by Update. A static countdown, time,
 * drops every frame. Each state's handler sets time in its INIT substate and advances once it
 * falls below zero. A device with too small a screen stays in CHECK_DEVICE, showing an error until
 * a press quits. Other devices go through SP_LOGO, VIDEO_PLAY, GAME_LOGO and CHECK_LISTENER to
 * GOTO_GAME, which loads Global.LoadSceneName. A static license-check callback lets other code
 * show check status on a scene object and jump straight to GOTO_GAME.
 */
using UnityEngine;

public class Movies : MonoBehaviour
{
    public enum GameLogoState
    {
        CHECK_DEVICE,
        SP_LOGO,
        SOUND_LOGO,
        VIDEO_PLAY,
        GAME_LOGO,
        CHECK_LISTENER,
        GOTO_GAME
    }
    public enum GameLogoSubState
    {
        INIT,
        UPDATE,
        OVER,
    }

    
    public static bool isErrorDivece = false;
    public static bool isNotNvidia = false;
    public GameObject m_bg;
    private GameObject m_bgObject;
    public SpriteText m_errorInfo;
    private static float time;
    public static GameLogoState m_state;
    public static GameLogoSubState m_subState;
    public UIGameLogo m_uiGameLogo;
    public static GameObject verizonCheckObj;
    public static bool isPlayed = false;

    void Awake ()
    {
        // Editor runs skip the size check. On a device, a width under 750 or a height under 450
        // marks it unsupported.
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
        {

        }
        else if (Screen.width < 750 || Screen.height < 450)
        {
            isErrorDivece = true;
            
        }

        // The analytics session starts only when the agent singleton exists.
        if (FlurryAgent.Instance != null)
        {
            FlurryAgent.Instance.onStartSession(Global.FlurryAndroidDigitalLifeInternationalId);
        }
	}

    // Use this for initialization
    void Start()
    {
        // Assumes a scene object named "UIGameLogo" with a UIGameLogo component exists, since obj
        // is used without a null check.
        GameObject obj = GameObject.Find("UIGameLogo");
        m_uiGameLogo = obj.GetComponent<UIGameLogo>();
        m_uiGameLogo.ChangeLogoToBlackLogo();
        if (m_errorInfo)
        {
            // The language is initialized first, then one of two text table entries is chosen by
            // the other static device flag.
            if (isErrorDivece)
            {
                UIGameLogo.InitLanguageType();
                if (isNotNvidia)
                {
                    m_errorInfo.Text = DataTables.GetTextDataByID(378, UIGameLogo.LanguageType);
                }
                else
                {
                    m_errorInfo.Text = DataTables.GetTextDataByID(265, UIGameLogo.LanguageType);
                }
                m_errorInfo.Hide(false);
                // Gives one second before a press can quit the application.
                time = 1.0f;
            }
            else
            {
                m_errorInfo.Hide(true);
            }
        }

        verizonCheckObj = GameObject.Find("Verizon_Checking");
        if (verizonCheckObj)
        {
            // Stays hidden until the static license-check callback activates it.
            verizonCheckObj.SetActiveRecursively(false);
        }

        if (isErrorDivece)
        {
            ChangeState(GameLogoState.CHECK_DEVICE);
        }
        else
        {
            ChangeState(GameLogoState.SP_LOGO);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // time is shared by all states and keeps falling between state changes, so each state's
        // INIT must set it again before relying on it.
        time -= Time.deltaTime;
        switch (m_state)
        {
            case GameLogoState.CHECK_DEVICE:
                ProceesCheckErrorDevice();
                break;
            case GameLogoState.SP_LOGO:
                ProceesSpLogo();
                break;
            case GameLogoState.SOUND_LOGO:
                ProceesSoundLogo();
                break;
            case GameLogoState.VIDEO_PLAY:
                ProceesVideoPlay();
                break;
            case GameLogoState.GAME_LOGO:
                ProceesGameLogo();
                break;
            case GameLogoState.CHECK_LISTENER:
                ProceesCheckListener();
                break;
            case GameLogoState.GOTO_GAME:
                ProceesGotoGame();
                break;
        }
    }

    /// <summary>
    /// Static so the license-check callback can call it. Resetting to INIT makes the next handler
    /// run its setup on the following frame.
    /// </summary>
    static void ChangeState(GameLogoState state)
    {
        m_state = state;
        m_subState = GameLogoSubState.INIT;
    }


    void ProceesCheckErrorDevice()
    {
        if (time < 0f)
        {
            // Only a press on input 0 after the delay quits, and nothing else leaves this state.
            if (GameInput.OnPressed(0))
            {
                Application.Quit();
            }
        }

    }



    void ProceesSpLogo()
    {
        switch (m_subState)
        {
            case GameLogoSubState.INIT:
                // The first logo stays for two seconds, then the black logo shows and the sequence
                // moves straight to VIDEO_PLAY.
                time = 2f;
                m_subState = GameLogoSubState.UPDATE;
                break;
            case GameLogoSubState.UPDATE:
                if (time < 0f)
                {
                    m_uiGameLogo.ChangeLogoToBlackLogo();
                    ChangeState(GameLogoState.VIDEO_PLAY);
                }
                break;
        }
    }
    void ProceesSoundLogo()
    {
        switch (m_subState)
        {
            case GameLogoSubState.INIT:
                // Shows the sound logo for three seconds, then switches to the black logo and
                // VIDEO_PLAY.
                time = 3f;
                m_subState = GameLogoSubState.UPDATE;
                m_uiGameLogo.ChangeLogoToSoundLogo();
                break;
            case GameLogoSubState.UPDATE:
                if (time < 0f)
                {
                    m_uiGameLogo.ChangeLogoToBlackLogo();
                    ChangeState(GameLogoState.VIDEO_PLAY);
                }
                break;

        }
    }
    void ProceesVideoPlay()
    {
        switch (m_subState)
        {
            case GameLogoSubState.INIT:
                // The state advances only when isPlayed is true and at least half a second has
                // passed. isPlayed is static, so StartMovie starts the movie at most once per run,
                // even across scene reloads.
                time = 0.5f;
                m_subState = GameLogoSubState.UPDATE;
                StartMovie();
                break;
            case GameLogoSubState.UPDATE:
                if (isPlayed && time < 0f)
                {
                    ChangeState(GameLogoState.GAME_LOGO);
                }
                break;

        }
    }
    void ProceesGameLogo()
    {
        switch (m_subState)
        {
            case GameLogoSubState.INIT:
                // Waits half a second, then shows the game logo for three seconds. During those
                // three seconds a press on input 0 or 1 skips ahead.
                time = 0.5f;
                m_subState = GameLogoSubState.UPDATE;
                break;
            case GameLogoSubState.UPDATE:
                if (time < 0f)
                {
                    time = 3f;
                    m_uiGameLogo.ShowGameLogo();
                    m_subState = GameLogoSubState.OVER;
                }
                break;
            case GameLogoSubState.OVER:
                if (time < 0f)
                {
                    ChangeState(GameLogoState.CHECK_LISTENER);
                }
                else if (GameInput.OnPressed(0) || GameInput.OnPressed(1))
                {
                    ChangeState(GameLogoState.CHECK_LISTENER);
                }
                break;

        }
    }
    void ProceesCheckListener()
    {
        switch (m_subState)
        {
            case GameLogoSubState.INIT:
                // ChangeState overwrites this substate with GOTO_GAME and INIT at once, so this
                // state lasts a single frame.
                m_subState = GameLogoSubState.UPDATE;
                ChangeState(GameLogoState.GOTO_GAME);
                break;
            case GameLogoSubState.UPDATE:

                break;

        }
    }
    void ProceesGotoGame()
    {
        // Runs every frame while in GOTO_GAME, so the load is requested again until the scene
        // switches.
        Application.LoadLevel(Global.LoadSceneName);
    }


    void StartMovie()
    {
        if (!isPlayed)
        {
            // On iOS and Android this plays Intro.mp4 on black, fitted to the screen and
            // cancelable by touch. Other platforms only mark the movie as played.
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
            {
                iPhoneMovieControlMode controlMode = iPhoneMovieControlMode.CancelOnTouch;
                iPhoneUtils.PlayMovie("Intro.mp4", Color.black, controlMode, iPhoneMovieScalingMode.AspectFit);
                isPlayed = true;
            }
            else
            {
                isPlayed = true;
            }
        }
    }
    void OnApplicationPause()
    {

    }



    public static void ProcessVerizonCheck(int state)
    {
        if (verizonCheckObj)
        {
            // All children are activated first, then each case hides what it does not need.
            verizonCheckObj.SetActiveRecursively(true);
            SpriteText text = verizonCheckObj.transform.Find("Text").GetComponent<SpriteText>();
            GameObject circle = verizonCheckObj.transform.Find("CheckingCircle").gameObject;
            GameObject button = verizonCheckObj.transform.Find("Button").gameObject;
            SpriteText buttonText = verizonCheckObj.transform.Find("Button/Text").GetComponent<SpriteText>();
            // 0 shows the checking text with the spinner and no button, and 1 shows the failure
            // with the button. 2 hides the button and jumps to GOTO_GAME. Any other value only
            // shows the object.
            switch (state)
            {
                case 0:
                    text.Text = "CHECKING LICENSE";
                    buttonText.Text = "CLOSE";
                    circle.SetActiveRecursively(true);
                    button.SetActiveRecursively(false);
                    break;

                case 1:
                    text.Text = "CHECK LICENSE FAILED";
                    circle.SetActiveRecursively(false);
                    button.SetActiveRecursively(true);
                    break;

                case 2:
                    button.SetActiveRecursively(false);
                    ChangeState(GameLogoState.GOTO_GAME);
                    break;
            }
        }
    }
}
