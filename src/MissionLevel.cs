/*
 * Holds per-mission state for a level and handles a network disconnect. In network games Awake
 * loads one power buff prefab per level from Resources. Start records whether this machine is a
 * network client and takes the mission id from the shop selection. On a network server, Update
 * waits until enough players are ready before marking the level ready. Otherwise it marks the
 * level ready on its first frame. ShowDisconnect builds a dialog, and
 * InitShowDisconnectButtonParams later wires the dialog's Yes button into the joystick menu.
 * Pressing A then calls ShowDisconnectJoystick, which ends the wave as a failure.
 */
using UnityEngine;
using StriveEnums;

public class MissionLevel : MonoBehaviour
{
    public static MissionLevel Active = null;
    public enum PlayerIndex
    {
        P1,
        P2,
        PlayerNumber,
    };

    /// <summary>
    /// Awake loads this many entries of PowerBuff, so PowerBuff needs at least this many names.
    /// </summary>
    public static int POWER_MAX_LEVEL = 9;
    public static string[] PowerBuff = new string[] { "SpeedUp_7", "AttackUp_15", "SlowImmunity", "DamageReduce_20", "AttackUp_30",
        "DoubleCombo", "PoisonImmunity", "AttackUp_50", "DamageReduce_50"};
    public static float[] PowerIncreaseTime = new float[] { 3.0f, 4.0f, 5.0f, 6.0f, 7.0f, 7.0f, 7.0f, 7.0f, 7.0f, 7.0f };
    public static float[] PowerDecreaseTime = new float[] { 7.0f, 6.0f, 5.0f, 4.0f, 3.0f, 2.0f, 2.0f, 2.0f, 2.0f, 2.0f };
    /// <summary>
    /// Entries are filled only in network games, and otherwise stay null.
    /// </summary>
    [HideInInspector]
    public GameObject[] m_buffPrefabs = new GameObject[POWER_MAX_LEVEL];
    public int m_missionId;
    /// <summary>
    /// Sized 2, which equals PlayerIndex.PlayerNumber.
    /// </summary>
    [HideInInspector]
    public int[] m_collectedMoney = new int[2];
    [HideInInspector]
    public int[] m_comboNum = new int[2];
    [HideInInspector]
    public bool[] m_perfect = new bool[2];
    private bool m_isPerfectWave;
    public bool m_isDisconect = false;
    public GameObject m_disconnectUiPrefab;
    [HideInInspector]
    public GameObject m_disconnectUiObject;
    public GameObject m_connectEffectPrefab;
    public GameObject m_lostEquipUnlockPerfab;
    public GameObject m_lostEquipIconPerfab;
    /// <summary>
    /// Static and reset in every Start, so it reflects the most recently started level.
    /// </summary>
    public static bool IS_CLIENT = false;

    private string m_bulePrintName = string.Empty;
    private int m_bulePrintNameDictionaryId = 401;
    public string BulePrintName
    {
        get
        {
            return m_bulePrintName;
        }
        set
        {
            m_bulePrintName = value;
        }
    }
    public int BulePrintNameDictionaryId
    {
        get
        {
            return m_bulePrintNameDictionaryId;
        }
        set
        {
            m_bulePrintNameDictionaryId = value;
        }
    }

    void Awake()
    {
        if (Global.IsNetWork)
        {
            for (int i = 0; i < POWER_MAX_LEVEL; ++i)
            {
                // Loads from Resources at "Buff/<name>". A missing prefab, or one whose m_buffType
                // does not start with "PowerBuff", is only logged, and that entry is still stored.
                m_buffPrefabs[i] = Resources.Load("Buff/" + PowerBuff[i], typeof(GameObject)) as GameObject;
                if (m_buffPrefabs[i])
                {
                    Buff component = m_buffPrefabs[i].GetComponent<Buff>();
                    if (!component.m_buffType.StartsWith("PowerBuff"))
                    {
                        Debug.LogError("Error! A power buff need a buff type string including \"PowerBuff\".");
                    }
                }
                else
                {
                    Debug.LogError("Error! There is no power buff named " + PowerBuff[i] + ".");
                }
            }
        }

        // Set whether or not the game is networked.
        Active = this;
    }
	
	// Use this for initialization
	void Start () {
        IS_CLIENT = false;
        if (Global.IsNetWork && Network.isClient)
        {
            IS_CLIENT = true;
        }
		
        // Overrides any inspector value with the mission picked in the shop.
        m_missionId = UIShop.SELECT_MISSION_INDEX;
        m_isDisconect = false;
	}

    void StartSpawner()
    {
    }




    private bool m_isReady;
    public bool canGetKeyA = false;
    // Update is called once per frame
    void Update()
    {


        if (JoystickCtrl.Active) 
        {
            // canGetKeyA becomes true only in InitShowDisconnectButtonParams, so A acts only once
            // the dialog's button is wired. It is cleared before the call so a single press
            // triggers once.
            if (canGetKeyA && JoystickCtrl.Active.TurnOn)
            {
                if (InputAdapter.GetKeyA())
                {
                    canGetKeyA = false;
                    ShowDisconnectJoystick();
                }
            }
        }

        if (!m_isReady)
        {
            // A network server re-checks the ready count every frame until it is enough. Clients
            // and offline play become ready at once.
            if (Global.IsNetWork && Network.isServer)
            {
                if (Global.IsReadyPlayerNumEnough())
                {
                    m_isReady = true;
                    StartSpawner();
                }
            }
            else
            {
                m_isReady = true;
                StartSpawner();
            }
            return;
        }
    }

    public void StartWaveEnd(bool result)
    {
        if (UIGameManager.Active)
        {
            UIGameManager.Active.StartWaveEnd(result);
        }
    }

    public void ShowDisconnect()
    {
        if (m_disconnectUiPrefab)
        {
            // A new dialog is created only when none exists or the current one is inactive, so
            // repeated calls reuse a visible dialog.
            if(m_disconnectUiObject == null || !m_disconnectUiObject.active)
            {
                m_disconnectUiObject = Instantiate(m_disconnectUiPrefab) as GameObject;
                SpriteText disConnectText = m_disconnectUiObject.transform.FindChild("BG/Text").GetComponent<SpriteText>();
                disConnectText.Text = DataTables.GetTextDataByID(334, UICharacterSelect.LanguageType);
                
            }
            if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
            {
                // Invoke uses the method name as a string, so renaming
                // InitShowDisconnectButtonParams breaks this delayed call.
                Invoke("InitShowDisconnectButtonParams", 0.8f);
            }
        }
        
    }

    void InitShowDisconnectButtonParams()
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            // Rebuilds menuBG to hold only the Yes button when it is active. It selects the first
            // entry, or nothing when the group is empty, then puts the joystick in menu mode for
            // the game scene.
            JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);
            GameObject yesButton = m_disconnectUiObject.transform.FindChild("Yes").gameObject;
            if (yesButton && yesButton.activeInHierarchy)
            {
                JoystickCtrl.Active.AddToButtonGroup(yesButton, "ShowDisconnectJoystick", null, JoystickCtrl.Active.menuBG);
            }
            JoystickCtrl.Active.SetButtonSequence(JoystickCtrl.Active.menuBG);
            if (JoystickCtrl.Active.menuBG.Count > 0)
            {
                JoystickCtrl.Active.curButton = (ButtonParams)JoystickCtrl.Active.menuBG[0];
            }
            else
            {
                JoystickCtrl.Active.curButton = null;
            }
            JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.MenuGroup;
            JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.GameScene;
            JoystickCtrl.Active.ShowArrow();

            canGetKeyA = true;
        }
    }

    void ShowDisconnectJoystick()
    {
        if (JoystickCtrl.Active && JoystickCtrl.Active.TurnOn)
        {
            canGetKeyA = false;
            // m_isDisconect is already true when StartWaveEnd(false) runs.
            m_isDisconect = true;
            StartWaveEnd(false);
        }
    }
    public void GetCurrencyTypeNumber(ref Global.CurrencyType type, ref int num, bool isPartnerRevive)
    {
        // The cost is fixed at 20 Walnutrium. A partner revive pays 20 / 4 = 5 under integer
        // division.
        type = Global.CurrencyType.Walnutrium;
        num = 20;
        if (isPartnerRevive)
        {
            num = num / 4;
        }
    }
}
