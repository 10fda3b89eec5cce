/*
 * Keeps one persistent object that drives networked scene changes and forwards co-op game events
 * between the two machines. A load request goes out as the LoadLevel RPC to everyone. That call
 * tidies the local UI and starts the loadLevel coroutine, which pauses network traffic around the
 * scene change and then broadcasts OnNetworkLoadedLevel. The Call and On methods send RPCs, mostly
 * to the other side only, and the matching RPC_ methods apply them through the active UI and level
 * singletons. Equipment strings per player id are cached in four dictionaries until ClearAllData,
 * and two retreat flags decide whether a dropped connection shows the disconnect screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(NetworkView))]
public class NetworkLevelLoad : 	MonoBehaviour
{

	/// <summary>
	/// Holds the last instance to run Awake; other scripts reach the network helper through this
	/// static.
	/// </summary>
	public static NetworkLevelLoad ACTIVE = null;
	
    /// <summary>
    /// Prefix of the most recent load; each new load request sends this plus one, so successive
    /// loads go 1, 2, 3 from the starting 0.
    /// </summary>
    private int lastLevelPrefix;
	
    /// <summary>
    /// Set by FlagRetreat on this machine and by RPC_CallSyncRetreat from the partner; while either
    /// is true a lost connection does not raise the disconnect screen (the client-side callback
    /// checks only its own flag).
    /// </summary>
    private bool m_hasRetreated = false;
	private bool m_partnerHasRetreated = false;
	
    private string[]	supportedNetworkLevels = new string[]{ "Scene2_daytime", "Scene2_night"};
    private string[]	supportedMissionNetworkLevels = new string[]{ "Scene3_Mission1", 
									"Scene3_Mission1",
									"Scene3_Mission1",
									"Scene3_Mission1",
									"Scene3_Mission1",
									"Scene3_Mission1",
									"Scene3_Mission1",
									"Scene3_Mission1",
									"Scene3_Mission1",
									"Scene3_Mission1"
	};
	/// <summary>
	/// Scene that QuitNetworkPlay returns to when co-op play ends.
	/// </summary>
	private string disconnectedLevel = Global.ShopSceneName;

    /// <summary>
    /// Equipment strings keyed by player id, one dictionary per slot, filled by
    /// ProcessNetWorkCharacterInitData and read by GetPlayerInitDataInfo.
    /// </summary>
    Dictionary<string, string> weaponData = new Dictionary<string, string>();
    Dictionary<string, string> hatData = new Dictionary<string, string>();
    Dictionary<string, string> upperData = new Dictionary<string, string>();
    Dictionary<string, string> pantsData = new Dictionary<string, string>();

    void Awake()
    {
        // Surviving scene loads keeps this object, its RPC handlers, the running loadLevel
        // coroutine and the cached equipment alive across every level change.
        DontDestroyOnLoad(this);
        // Puts this view's RPCs in group 1, which the load-start methods clear together with group
        // 0 before each load.
        networkView.group = 1;
		
		ACTIVE = this;
		
		// Keeps the game and its network traffic running while the window is unfocused, so the
		// partner is not left waiting.
		Application.runInBackground = true;
    }
	
	void 	Start()
	{
		ClearAllData();
	}

	void	Update()
	{
		
	}
	
	void	ClearAllData()
	{
        weaponData.Clear();
        hatData.Clear();
        upperData.Clear();
        pantsData.Clear();
	}

    /// <summary>
    /// Runs on every machine from the LoadLevel RPC. It resets the ready counter, stops sending on
    /// group 0 and holds incoming messages while the scene changes, then resumes both and tells
    /// every GameObject the network level is in place.
    /// </summary>
    IEnumerator loadLevel(string level, int levelPrefix)
    {
		Global.ClearReadyPlayerNum();
        lastLevelPrefix = levelPrefix;

        // There is no reason to send any more data over the network on the default channel, because we are about to load the level, thus all those objects will get deleted anyway
        Network.SetSendingEnabled(0, false);

        // disable processing of incoming messages while we load the level.
        Network.isMessageQueueRunning = false;

		Global.LoadScene(level);
		
        yield return new WaitForEndOfFrame();
        // Two end-of-frame waits give the scene change time to take effect; incoming messages stay
        // queued meanwhile rather than reaching objects of the scene being replaced.
        yield return new WaitForEndOfFrame();

        Network.isMessageQueueRunning = true;

        // Allow sending data again
        Network.SetSendingEnabled(0, true);

		// Send notification to all objects.
        Object[] go = FindObjectsOfType(typeof(GameObject));
        // DontRequireReceiver lets objects without an OnNetworkLoadedLevel method be skipped
        // instead of logging an error.
        foreach (GameObject o in go)
        {
            o.SendMessage("OnNetworkLoadedLevel", SendMessageOptions.DontRequireReceiver);
        }
    }

	/// <summary>
	/// Unity callback on the server when the client leaves. If the wave-end screen is up, only slot
	/// 1 of its quit and restart flags is updated, and the player's buffered RPCs and network
	/// objects are left in place.
	/// </summary>
	public void	OnPlayerDisconnected(NetworkPlayer player)
	{
		if(UIGameManager.Active && UIGameManager.Active.m_waveIsEnd)
		{
				if(UIGameManager.Active.m_endlessWaveEndScript)
				{
					UIGameManager.Active.m_endlessWaveEndScript.m_quitAlready[1] = true;
					UIGameManager.Active.m_endlessWaveEndScript.m_restartReady[1] = false;
				}
				if(UIGameManager.Active.m_MissionWaveEndScript)
				{
					UIGameManager.Active.m_MissionWaveEndScript.m_quitAlready[1] = true;
					UIGameManager.Active.m_MissionWaveEndScript.m_restartReady[1] = false;
				}
			return;
		}
			
		// Drops the leaving player's buffered RPCs in group 0 and destroys the objects it
		// instantiated over the network.
		Network.RemoveRPCs(player, 0);
		Network.DestroyPlayerObjects(player);
		
		if(m_partnerHasRetreated == false)
		{
			if(m_hasRetreated == false)
				ShowDisconnect();
		}
	}
	
	/// <summary>
	/// Unity callback on the client when the link to the server ends; mirrors OnPlayerDisconnected
	/// but marks slot 0 and does no RPC or object cleanup.
	/// </summary>
	public void	OnDisconnectedFromServer()
	{
		if(UIGameManager.Active && UIGameManager.Active.m_waveIsEnd)
		{
				if(UIGameManager.Active.m_endlessWaveEndScript)
				{
					UIGameManager.Active.m_endlessWaveEndScript.m_quitAlready[0] = true;
					UIGameManager.Active.m_endlessWaveEndScript.m_restartReady[0] = false;
				}
				if(UIGameManager.Active.m_MissionWaveEndScript)
				{
					UIGameManager.Active.m_MissionWaveEndScript.m_quitAlready[0] = true;
					UIGameManager.Active.m_MissionWaveEndScript.m_restartReady[0] = false;
				}
		}
		else if(m_hasRetreated == false)
			ShowDisconnect();
	}
	
	/// <summary>
	/// Freezes play, suppresses the pause menu and closes any revive prompt, then lets whichever
	/// level type is active show its own disconnect screen.
	/// </summary>
	public void	ShowDisconnect()
	{
		if(UIGameManager.Active)
		{
			LevelInfo.GAME_PAUSE = true;
			UIGameManager.Active.m_IsNeedNoShowPauseMenu = true;
			UIGameManager.Active.EndReviveButton();
			UIGameManager.Active.EndReviveMenu(false, Global.CurrencyType.Walnutrium, 0);
		}
		if(EndlessLevel.Active)
			EndlessLevel.Active.ShowDisconnect();
		if(MissionLevel.Active)
			MissionLevel.Active.ShowDisconnect();
	}

    /// <summary>
    /// Acts only inside an endless or mission level. The shop scene load is requested before
    /// disconnecting, and Disconnect waits up to 1000 ms to notify the other side.
    /// </summary>
    public void	QuitNetworkPlay()
    {
		if(EndlessLevel.Active || MissionLevel.Active)
		{
			Global.IsNetWork = false;
			ClearAllData();
			Global.LoadScene(disconnectedLevel);
			Network.Disconnect(1000);
		}
    }
	
	/// <summary>
	/// Marks the local retreat first so a disconnect that follows is not shown as an unexpected
	/// drop, then tells the partner.
	/// </summary>
	public void	FlagRetreat()
	{
        m_hasRetreated = true;
        networkView.RPC("RPC_CallSyncRetreat", RPCMode.Others);
	}

    void OnNetworkInstantiate(NetworkMessageInfo info)
    {
        Debug.Log("OnNetworkInstantiate:" + info);
    }

    /// <summary>
    /// Clears buffered RPCs in both groups so a later connection does not replay an old load.
    /// Random.Range with ints excludes the top bound, so value is 0 or 1: 1 picks the first
    /// supported scene entry and 0 the second.
    /// </summary>
    public void OnStartLoadNetWorkGame()
    {
		Network.RemoveRPCsInGroup(0);
		Network.RemoveRPCsInGroup(1);

        int value = Random.Range(0, 2);
		
		if(value == 1)
		{
        // RPCMode.All runs LoadLevel on this machine as well, so both sides load the same scene
        // with the same prefix.
        networkView.RPC("LoadLevel", RPCMode.All, supportedNetworkLevels[0], lastLevelPrefix + 1);
		}
		else
		{
        networkView.RPC("LoadLevel", RPCMode.All, supportedNetworkLevels[1], lastLevelPrefix + 1);
		}

    }
	
    public void OnStartLoadMissionNetWorkGame(int index)
    {
		
		Network.RemoveRPCsInGroup(0);
		Network.RemoveRPCsInGroup(1);
		
		// An out-of-range mission index sends nothing, though the buffered RPCs above are already
		// gone by then.
		if(index < 0 || index >= Global.Scene3Array.Length)
			return;
		
        networkView.RPC("LoadLevel", RPCMode.All, Global.Scene3Array[index], lastLevelPrefix + 1);
    }
	
	public void	OnEndlessWaveClear()
	{
		networkView.RPC("RPC_CallSyncWaveClear", RPCMode.Others);
	}
	
	public void	OnEndlessWaveEnd()
	{
		networkView.RPC("RPC_CallSyncWaveEnd", RPCMode.Others);
	}
	
	public void	OnUpdateProgressBar(float result)
	{
		networkView.RPC("RPC_CallSyncUpdateProgressBar", RPCMode.Others, result);
	}
	
	public	void	OnMissionWaveEnd(bool result)
	{
		networkView.RPC("RPC_CallSyncMissionWaveEnd", RPCMode.Others, result);
	}

    public void CallRefeshBossMusic()
    {
        // Sends the boss-music refresh half a second later rather than immediately.
        this.Invoke("InvokeCallRefeshBossMusic", 0.5f);
    }
	
	void	InvokeCallRefeshBossMusic()
	{
		networkView.RPC("RPC_CallRefeshBossMusic", RPCMode.Others);
	}
    /// <summary>
    /// Returns the cached string for the slot and id, or null when the id was never stored or the
    /// type is not one of the four slots.
    /// </summary>
    public string GetPlayerInitDataInfo(Actor.EquipEnum type , string palyerID)
    {
        switch (type)
        {
            case Actor.EquipEnum.Weapon:
                {
                    if (weaponData.ContainsKey(palyerID))
                        return weaponData[palyerID];
                }
                break;
            case Actor.EquipEnum.Hat:
                {
                    if (hatData.ContainsKey(palyerID))
                        return hatData[palyerID];
                }
                break;
            case Actor.EquipEnum.Upper:
                {
                    if (upperData.ContainsKey(palyerID))
                        return upperData[palyerID];
                }
                break;

            case Actor.EquipEnum.Pants:
                {
                    if (pantsData.ContainsKey(palyerID))
                        return pantsData[palyerID];
                }
                break;

            default: break;
        }
        return null;

    }
    /// <summary>
    /// The first value per id wins. After ("p1", "axe", ...) a later call with ("p1", "bow", ...)
    /// leaves "axe" until ClearAllData runs. Each slot is checked separately, so an id missing from
    /// only one dictionary is added there alone.
    /// </summary>
    public	void	ProcessNetWorkCharacterInitData(string playerID, string weapon, string hat, string upper, string pants	)
    {
        if (weaponData.ContainsKey(playerID) == false)
        {
            weaponData.Add(playerID, weapon);
        }
        if (hatData.ContainsKey(playerID) == false)
        {
            hatData.Add(playerID, hat);
        } 
        if (upperData.ContainsKey(playerID) == false)
        {
            upperData.Add(playerID, upper);
        } 
        if (pantsData.ContainsKey(playerID) == false)
        {
            pantsData.Add(playerID, pants);
        }
    }
	
	/// <summary>
	/// RPCMode.All also counts the caller, so when both players call this once, each machine's
	/// ready count goes up by two; loadLevel resets it at the start of every load.
	/// </summary>
	public	void	Call_PlayerReady()
	{
		if(networkView)
		    networkView.RPC("RPC_PlayerReady", RPCMode.All);	
	}
		
	/// <summary>
	/// Sent to all, so both machines mark the same restart slot idx as ready.
	/// </summary>
	public	void	CallReadyToRestart(int idx)
	{
		if(networkView)
			networkView.RPC("RPC_CallSyncReadyToRestart", RPCMode.All, idx);	
	}

	/// <summary>
	/// Only the partner receives this; the sending machine's own pause state is not changed here.
	/// </summary>
	public	void	CallGamePause()
	{
		if(networkView)
			networkView.RPC("RPC_GamePause", RPCMode.Others);	
	}
	
	public	void	CallGameUnPause()
	{
		if(networkView)
			networkView.RPC("RPC_GameUnPause", RPCMode.Others);	
	}
	
	/// <summary>
	/// The receiving machine, not the caller, runs Global.Revive(1.0f).
	/// </summary>
	public	void	CallRevivePartner()
	{
		if(networkView)
			networkView.RPC("RPC_RevivePartner", RPCMode.Others);	
	}
		
	public	void	CallShowReviveButton()
	{
		if(networkView)
			networkView.RPC("RPC_ShowReviveButton", RPCMode.Others);	
	}
	
	public	void	CallHideReviveButton()
	{
		if(networkView)
			networkView.RPC("RPC_HideReviveButton", RPCMode.Others);	
	}
	
    /// <summary>
    /// Resets every joystick button group and the current selection so the gamepad UI starts clean
    /// in the new scene, closes the shop if open, then starts the load.
    /// </summary>
    [RPC]
    public void LoadLevel(string level, int levelPrefix)
    {
		
    	if(JoystickCtrl.Active != null && JoystickCtrl.Active.TurnOn == true)
		{
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.leftBG);
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.topBG);
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.scrollBG);
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.rightBG);
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.downBG);
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.skillBG);
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.mapBG);
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.selectBG);
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.waitBG);
			JoystickCtrl.Active.ClearButtonGroup(JoystickCtrl.Active.menuBG);
			JoystickCtrl.Active.curButton = null;
			JoystickCtrl.Active.curButtonGroup = JoystickCtrl.ButtonGroup.None;
			JoystickCtrl.Active.curWindowState = JoystickCtrl.WindowState.GameScene;
			JoystickCtrl.Active.HideArrow();
		}
		if(UIShop.Active != null)
		{
			UIShop.Active.OnExit();
		}
        // StartCoroutine runs loadLevel synchronously up to its first yield, so the scene load is
        // already requested before IsNetWork is set.
        m_hasRetreated = false;
        m_partnerHasRetreated = false;
        StartCoroutine(loadLevel(level, levelPrefix));
		Global.IsNetWork = true;
		// A client that still has the shop active also withdraws its master-server registration.
		if(UIShop.Active != null && Network.isClient)
		{
			MasterServer.UnregisterHost();
		}
    }
	
	[RPC]
	public void	RPC_CallRefeshBossMusic()
	{
		if(LevelInfo.Active != null)
		{
			LevelInfo.Active.Event_RefreshBoss();
		}
	}
	
	/// <summary>
	/// Only sets the partner flag; a later client drop then skips the disconnect screen on the
	/// server side.
	/// </summary>
	[RPC]
	public void	RPC_CallSyncRetreat()
	{
		m_partnerHasRetreated = true;
	}

	
	[RPC]
	public void	RPC_CallSyncWaveClear()
	{
		if(EndlessLevel.Active)
			EndlessLevel.Active.WaveClear();
	}
	
	[RPC]
	public void	RPC_CallSyncWaveEnd()
	{
		if(EndlessLevel.Active)
			EndlessLevel.Active.StartWaveEnd();
	}
	[RPC]
	public void	RPC_CallSyncUpdateProgressBar(float result)
	{
		if(UIGameManager.Active)
			UIGameManager.Active.UpdateProgressBar(result);
	}
	
	[RPC]
	public	void	RPC_CallSyncMissionWaveEnd(bool result)
	{
		if(MissionLevel.Active)
			MissionLevel.Active.StartWaveEnd(result);
		
	}
	
	/// <summary>
	/// idx selects a slot in the ready arrays; the same index is set on both wave-end scripts when
	/// they are present.
	/// </summary>
	[RPC]
	public	void	RPC_CallSyncReadyToRestart(int idx)
	{
		if(UIGameManager.Active != null && UIGameManager.Active.m_endlessWaveEndScript)
			UIGameManager.Active.m_endlessWaveEndScript.m_restartReady[idx] = true;
		if(UIGameManager.Active.m_MissionWaveEndScript)
			UIGameManager.Active.m_MissionWaveEndScript.m_restartReady[idx] = true;
	}
	
	[RPC]
	public	void	RPC_PlayerReady()
	{
		Global.AddReadyPlayerNum();
	}
	
	[RPC]
	public	void	RPC_GamePause()
	{
		if(UIGameManager.Active)
			UIGameManager.Active.PauseGame();
	}
	
	[RPC]
	public	void	RPC_GameUnPause()
	{
		if(UIGameManager.Active)
			UIGameManager.Active.UnPauseGame();
	}
	
	[RPC]
	public	void	RPC_RevivePartner()
	{
		Global.Revive(1.0f);
	}
	
	/// <summary>
	/// Reads the revive price from whichever level is active; if the call leaves the ref values
	/// untouched, the button shows Walnutrium with a price of 0.
	/// </summary>
	[RPC]
	public	void	RPC_ShowReviveButton()
	{
		if(UIGameManager.Active != null)
		{
			if(EndlessLevel.Active)
			{
				int partPrice = 0;
				Global.CurrencyType partType = Global.CurrencyType.Walnutrium;
				EndlessLevel.Active.GetCurrencyTypeNumber(ref partType, ref partPrice, true);
				UIGameManager.Active.ShowRevivePartnerButton(partType, partPrice);
			}
			if(MissionLevel.Active)
			{
				int partPrice = 0;
				Global.CurrencyType partType = Global.CurrencyType.Walnutrium;
				MissionLevel.Active.GetCurrencyTypeNumber(ref partType, ref partPrice, true);
				UIGameManager.Active.ShowRevivePartnerButton(partType, partPrice);
			}
		}
	}
	
	[RPC]
	public	void	RPC_HideReviveButton()
	{
		if(UIGameManager.Active != null)
		{
			UIGameManager.Active.EndReviveButton();
		}
	}
}
