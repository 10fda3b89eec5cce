/*
 * Drives the pre-match lobby through immediate-mode GUI. While disconnected it offers hosting or
 * searching, either through the master server or through LAN broadcast. LANBroadcastService on the
 * same object reports found hosts through a delegate into ServerList, which becomes connect
 * buttons. Once connected it shows addresses, ping and player count, and lets the host start the
 * match. Each new connection makes the host bump playerCount and send buffered RPCs that push the
 * count, check the game version and make every peer broadcast its equipment, which
 * NetworkLevelLoad receives. Connect, disconnect and server start reset playerCount and
 * IsHostServer.
 */
using UnityEngine;
using System;
using P31RestKit;
using System.Collections.Generic;
using StriveEnum_CharacterInfo;

[RequireComponent(typeof(NetworkView))]
public class ConnectGUI : MonoBehaviour
{
    /// <summary>
    /// Static, so an error set when a join fails outlives this instance; Update counts
    /// showInfoTimer down from showInfoTime (10 seconds) and clears the flag once it drops below
    /// zero.
    /// </summary>
    static bool needShowVersionError = false;
    static string hostServerVersion = string.Empty;
    static float showInfoTime = 10;
    static float showInfoTimer = 0;
    /// <summary>
    /// True only from OnServerInitialized until the next connect or disconnect reset; it gates the
    /// Start Game button and MasterServer.UnregisterHost.
    /// </summary>
    public bool IsHostServer = false;
    /// <summary>
    /// Counts the local player too; the host changes it and clients overwrite it from
    /// NetWorkUpdatePlayInfo.
    /// </summary>
    public int playerCount = 0;

    public string remoteIP = "127.0.0.1";
    /// <summary>
    /// LAN discovery yields only an IP, so LAN joins always use this port and the host must listen
    /// on the same value.
    /// </summary>
    public int remotePort = Global.GameListenPort;
    public int listenPort = Global.GameListenPort;
    public string remoteGUID = string.Empty;
    string connectionInfo = string.Empty;

    /// <summary>
    /// IPs of LAN hosts that announced ready, kept free of duplicates by OnFindServer.
    /// </summary>
    List<string> ServerList = null;

    float natCheckTimer = 0.0f;
    float natCheckTime = 5f;
    LANBroadcastService m_lanBoroadcast = null;

    private void Awake()
    {
        // Keeps Unity updating while the window is unfocused, so network messages and the
        // broadcast loop keep running.
        Application.runInBackground = true;
    }

    void Start()
    {
        // OnGUI reads m_natCheck on every call, so it must exist before the first GUI pass.
        m_natCheck = gameObject.AddComponent<NetworkNatCheck>();

        // LANBroadcastService must sit on the same GameObject, or the subscriptions below throw;
        // its Update calls these delegates.
        m_lanBoroadcast = GetComponent<LANBroadcastService>();
        m_lanBoroadcast.delWhenServerFound += this.OnFindServer;
        m_lanBoroadcast.delWhenServerMustStarted += this.OnStartServer;

        ServerList = new List<string>();
        MasterServer.ipAddress = Global.MasterServerIp;
        MasterServer.port = Global.MasterServerPort;

        Network.natFacilitatorIP = Global.FacilitatorServerIp;
        Network.natFacilitatorPort = Global.FacilitatorServerPort;

        Network.proxyIP = Global.ProxyServerIp;
        Network.proxyPort = Global.ProxyServerPort;

        // Starts in the client state with a count of 1 (just this player).
        ClearNetWorkParam();

        natCheckTimer = natCheckTime;

        Network.logLevel = NetworkLogLevel.Full;
    }

    void Update()
    {
        if (needShowVersionError)
        {
            showInfoTimer -= Time.deltaTime;
            if (showInfoTimer < 0)
            {
                needShowVersionError = false;
            }
        }
        natCheckTimer -= Time.deltaTime;
    }

	NetworkNatCheck m_natCheck = null;
    void OnGUI()
    {
        int space = 10;
        int top = 50;
        int buttonWidth = 150;
        int lineHigh = 55;

		GUI.Label(new Rect(0, 0, Screen.width, lineHigh), "connectionTestResult:"+m_natCheck.connectionTestResult.ToString() + "::" + m_natCheck.testMessage);
        GUI.Label(new Rect(0, lineHigh-35, buttonWidth * 3, lineHigh), "UseNat:" + m_natCheck.useNat);

        if (Network.peerType == NetworkPeerType.Disconnected)
        {
            if (GUI.Button(new Rect(space, top + lineHigh, buttonWidth, lineHigh), "WifiStartServer"))
            {
                // The third argument turns NAT punchthrough on for internet hosting; the game type
                // passed to RegisterHost embeds Global.VERSION, so only searches with the same
                // version list this host.
                Network.InitializeServer(Global.MAX_NETWORK_PLAYER_NUM, listenPort, true);
                MasterServer.RegisterHost("FinalFury" + Global.VERSION, "room");
            }

            if (GUI.Button(new Rect(space, top + lineHigh * 2, buttonWidth, lineHigh), "WifiSearch"))
            {
                MasterServer.ClearHostList();
                // Results arrive asynchronously and are read each frame through PollHostList
                // below.
                MasterServer.RequestHostList("FinalFury"+Global.VERSION);
            }

            if (GUI.Button(new Rect(space, top + lineHigh * 4, buttonWidth, lineHigh), "LocalStartServer"))
            {
                // A LAN host runs without NAT; the UDP service is fully stopped first so its
                // socket is closed before being rebound for announcing.
                Network.InitializeServer(Global.MAX_NETWORK_PLAYER_NUM, listenPort, false);
                m_lanBoroadcast.StopAllLANFunction();
                m_lanBoroadcast.StartAnnounceBroadCasting();
            }
            if (GUI.Button(new Rect(space, top + lineHigh * 5, buttonWidth, lineHigh), "LocalSearch"))
            {
                // Old results are dropped so the buttons show only hosts from this search.
                ServerList.Clear();
                m_lanBoroadcast.StopAllLANFunction();
                m_lanBoroadcast.StartSearchBroadCasting();
            }

            if (needShowVersionError)
            {
                GUI.Box(new Rect(space, top + lineHigh * 6, buttonWidth, lineHigh), "Version Error :  Server Version:" + hostServerVersion + "  local Version :" + Global.VERSION);
            }

            //local search info 
            for (int i = 0; i < ServerList.Count; ++i)
            {
                // Found LAN hosts appear as buttons in the row of the search button, one column
                // per host to its right.
                if (GUI.Button(new Rect(space + buttonWidth * (i + 1), top + lineHigh * 5, buttonWidth, lineHigh), ServerList[i]))
                {
                    m_lanBoroadcast.StopAllLANFunction();
                    Network.Connect(ServerList[i], remotePort);
                }
            }

            //internet search info
            HostData[] data = MasterServer.PollHostList();
            for (int i = 0; i < data.Length; ++i)
            {
                HostData element = data[i];
                string name = element.gameName + " " + element.connectedPlayers + " / " + element.playerLimit;
                string hostInfo = "[";
                foreach (string host in element.ip)
                    hostInfo = hostInfo + host + ":" + element.port + " ";
                hostInfo += "]";

                
                // Each host's row sits at top + lineHigh * i, so entries stack down from the top
                // of the screen.
                GUI.Label(new Rect(space + buttonWidth, top + lineHigh * i, buttonWidth * 5, lineHigh), name + hostInfo + element.comment);

                if (GUI.Button(new Rect(space + buttonWidth * 3, top + lineHigh * i, buttonWidth, lineHigh), "Connect"))
                {
                    if (element.gameName == "Proxy")
                    {
                        Network.useProxy = true;
                    }
                    // Connecting with HostData lets Unity use the host's IP list, port and NAT
                    // settings rather than a single address.
                    Network.Connect(element);
                }
            }
        }
        else
        {
            string pingStr = "null";

            // Shows the ping to the first connection that is not this player: on a client that is
            // the server, on the host the first client; "null" stays when nobody else is
            // connected.
            for (int i = 0; i < Network.connections.Length; ++i)
            {
                if (Network.player != Network.connections[i])
                {
                    pingStr = Network.GetAveragePing(Network.connections[i]) + "";
                    break;
                }
            }

            GUI.Label(new Rect(space, top + lineHigh, buttonWidth * 3, lineHigh), "Local IP/port: " + Network.player.ipAddress + "/" + Network.player.port);
            GUI.Label(new Rect(space, top + lineHigh * 2, buttonWidth * 3, lineHigh), " - External IP/port: " + Network.player.externalIP + "/" + Network.player.externalPort);
            GUI.Label(new Rect(space, top + lineHigh * 3, buttonWidth * 3, lineHigh), "PlayerCount: " + playerCount);
            GUI.Label(new Rect(space, top + lineHigh * 4, buttonWidth * 3, lineHigh), "Ping: " + pingStr);
            if (GUI.Button(new Rect(space, top + lineHigh * 5, buttonWidth, lineHigh), "Disconnect"))
            {
                ServerList.Clear();
                MasterServer.ClearHostList();
                // Waits up to 200 ms to flush outgoing messages; the host also removes its master
                // server entry.
                Network.Disconnect(200);
                if (IsHostServer)
                    MasterServer.UnregisterHost();
            }
            if (IsHostServer)
            {
                // The host starts at 1, so this lets a host start a match with no clients joined.
                if (playerCount >= 1)
                {
                    if (IsHostServer)
                    {
                        if (GUI.Button(new Rect(space + buttonWidth, top + lineHigh * 5, buttonWidth, lineHigh), "Start Game"))
                        {
                            NetworkLevelLoad network_GameMode = (NetworkLevelLoad)FindObjectOfType(typeof(NetworkLevelLoad));
                            m_lanBoroadcast.StopAllLANFunction();

                            // Unregistering hides the match from searches, and -1 caps connections
                            // at those currently open, so no one can join mid-match while existing
                            // players stay.
                            MasterServer.UnregisterHost();

                            Network.maxConnections = -1;

                            if ( network_GameMode )
                            {
                                network_GameMode.OnStartLoadNetWorkGame();
                            }
                        }
                    }
                }
            }
            else
            {
                // The return value is ignored, so for clients this button works only as a status
                // label.
                GUI.Button(new Rect(space + buttonWidth, top + lineHigh * 5, buttonWidth, lineHigh), "Waiting Start Game");
            }
        }
    }

    void OnServerInitialized()
    {
        InitServerWorkParam();
    }

    void OnPlayerConnected(NetworkPlayer player)
    {
        // The logged count is the value before this player is added.
        Debug.Log("Player " + playerCount + " connected from " + player.ipAddress + ":" + player.port);
        AddPlayerCount();
        // OthersBuffered sends the host's version to every client now and to any later joiner; a
        // client whose version differs disconnects itself in NetWorkCheckGameVersion.
        networkView.RPC("NetWorkCheckGameVersion", RPCMode.OthersBuffered, Global.VERSION);
		// AllBuffered makes every peer, the host included, run SendNetWorkCharacterDataToAll and
		// broadcast its own loadout; later joiners replay the call and receive the same request.
		networkView.RPC("SendNetWorkCharacterDataToAll", RPCMode.AllBuffered);
    }

    void OnPlayerDisconnected(NetworkPlayer player)
    {
        Debug.Log("Clean up after player " + player);
        SubPlayerCount();
    }

    void OnDisconnectedFromServer()
    {
        // The level loader reacts to the disconnect before the lobby state is reset.
        NetworkLevelLoad network_GameMode = (NetworkLevelLoad)FindObjectOfType(typeof(NetworkLevelLoad));
        if (network_GameMode)
        {
            network_GameMode.OnDisconnectedFromServer();
        }

        Debug.Log("OnDisconnectedFromServer");
        ClearNetWorkParam();
    }

    void OnFindServer(LANBroadcastService.ReceivedMessage message)
    {
        Debug.Log("OnFindServer:" + message.strIP);
        // The service calls this every frame for each ready message, so the check keeps one button
        // per IP.
        if (!ServerList.Contains(message.strIP))
        {
            ServerList.Add(message.strIP);
        }
    }

    void OnStartServer()
    {
        Debug.Log("OnStartServer:");
    }

    void OnConnectedToServer()
    {
        Debug.Log("OnConnectedToServer");
        // A joining client resets to count 1 and non-host; the host's buffered
        // NetWorkUpdatePlayInfo calls then supply the real count.
        ClearNetWorkParam();
    }

    void ClearNetWorkParam()
    {
        playerCount = 1;
        IsHostServer = false;
    }

    void InitServerWorkParam()
    {
        playerCount = 1;
        IsHostServer = true;
    }

    void AddPlayerCount()
    {
        playerCount++;
        // Clients get the new count; buffered calls are replayed to later joiners in order, so
        // they end on the latest value. SubPlayerCount sends the same RPC.
        networkView.RPC("NetWorkUpdatePlayInfo", RPCMode.OthersBuffered, playerCount);
    }

    void SubPlayerCount()
    {
        playerCount--;
        networkView.RPC("NetWorkUpdatePlayInfo", RPCMode.OthersBuffered, playerCount);
    }

	/// <summary>
	/// Runs on each peer for its own selected character type; each missing armour piece falls back
	/// to the first default of its category (0 hat, 1 upper, 2 pants) and a missing weapon to the
	/// first default weapon, then all four are broadcast with this peer's IP as its ID.
	/// </summary>
	[RPC]
	private void SendNetWorkCharacterDataToAll()
	{
		if(DataCache.CurrentPlayerInfo != null)
		{
			string hat = DataCache.CurrentPlayerInfo.GetCurrentArmor(UICharacterSelect.SelectCharacterType, Armor.Category.Hat);
			if(hat == null)
			{
				hat = DataCache.m_stringArmor[(int)UICharacterSelect.SelectCharacterType, 0][0];
			}

			string upper = DataCache.CurrentPlayerInfo.GetCurrentArmor(UICharacterSelect.SelectCharacterType, Armor.Category.Upper);
			if(upper == null)
			{
				upper = DataCache.m_stringArmor[(int)UICharacterSelect.SelectCharacterType, 1][0];
			}

			string pants = DataCache.CurrentPlayerInfo.GetCurrentArmor(UICharacterSelect.SelectCharacterType, Armor.Category.Pants);
			if(pants == null)
			{
				pants = DataCache.m_stringArmor[(int)UICharacterSelect.SelectCharacterType, 2][0];
			}

			string weapon = DataCache.CurrentPlayerInfo.GetCurrentWeapon(UICharacterSelect.SelectCharacterType);
			if(weapon == null)
			{
				weapon = DataCache.m_stringWeapon[(int)UICharacterSelect.SelectCharacterType][0];
			}

			// AllBuffered lets the sender's own NetworkLevelLoad record the data too, and later
			// joiners receive it as well.
			networkView.RPC("ReceiveNetWorkCharacterInitData", RPCMode.AllBuffered, Network.player.ipAddress, weapon, hat, upper, pants);
               
		}
    
	}

	[RPC]
	void NetWorkUpdatePlayInfo(int playerNum)
	{
	    playerCount = playerNum;
	}

    [RPC]
    void NetWorkCheckGameVersion(string GameVersion)
    {
        // A client whose version differs from the host's leaves, stores the host's version for the
        // error box and restarts the 10-second display timer.
        if (GameVersion != Global.VERSION)
        {
            Network.Disconnect();
            needShowVersionError = true;
            hostServerVersion = GameVersion;
            showInfoTimer = showInfoTime;
        }
    }

	[RPC]
	void ReceiveNetWorkCharacterInitData(string playerID, string weapon, string hat, string upper, string pants)
	{
		// With no active NetworkLevelLoad the loadout is discarded.
		if (NetworkLevelLoad.ACTIVE)
		{
			NetworkLevelLoad.ACTIVE.ProcessNetWorkCharacterInitData(playerID, weapon, hat, upper, pants);
			
			
			Debug.Log("playerID:" + playerID + "weapon:" + weapon + "hat:" + hat + "upper:" + upper + "pants:" + pants);
		}
	}
}
