/*
 * Finds game hosts on the local network by UDP broadcast, with one UdpClient that both sends and
 * receives on a port derived from the game version and an optional mission offset. In Announcing
 * state Update broadcasts "host|password|difficulty|ready" every 0.5 s. In Searching state it
 * broadcasts a not-ready marker and collects others' packets through an async receive loop. It
 * drops entries older than 20 s and fires delWhenServerFound for every ready one each frame. After
 * 20 s of searching, the peer with the highest numeric IP score is told through
 * delWhenServerMustStarted to host. Callers go through the public start and stop methods, which
 * close the socket before it is rebound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Net;
using UnityEngine;
using System.Text;

public class LANBroadcastService : MonoBehaviour
{
    public struct ReceivedMessage
    {
        /// <summary>
        /// fTime is the curTime snapshot taken when the packet arrived, used for the 20-second
        /// expiry.
        /// </summary>
        public float fTime;
        public string strIP;
        public bool bIsReady;
        public int diffcult;
        public string password;
        public string hostName;
        public string gameVersion;
    }

    public delegate void delJoinServer(ReceivedMessage Message);
    public delegate void delStartServer();

    private enum enuState
    {
        NotActive,
        Searching,
        Announcing,
    }

    /// <summary>
    /// Filled by the receive callback, then read and pruned by Update; the callback runs on another
    /// thread, so both hold the list's lock.
    /// </summary>
    List<ReceivedMessage> lstReceivedMessages = new List<ReceivedMessage>();

    /// <summary>
    /// Fourth field of every packet; only an exact match with strServerReady marks the sender as
    /// ready.
    /// </summary>
    string strServerNotReady = "wanttobeaserver";
    string strServerReady = "iamaserver";
    string strMessage = string.Empty;
    float fIntervalMessageSending = 0.5f;
    float fTimeMessagesLive = 20.0f;
    float fTimeToSearch = 20.0f;
    enuState currentState = enuState.NotActive;
    UdpClient objUDPClient;

    public delJoinServer delWhenServerFound;
    public delStartServer delWhenServerMustStarted;

    private float fTimeLastMessageSent;
    private float fTimeSearchStarted;
    /// <summary>
    /// Time.time copied each Update so the receive callback, which runs outside Unity's main loop,
    /// can stamp messages without calling Unity's time API.
    /// </summary>
    private float curTime = 0f;

	/// <summary>
	/// Refreshed each Update; packets whose source matches it are rejected as this peer's own
	/// broadcasts.
	/// </summary>
	private string MyIp = "127.0.0.1";
	private string Password = string.Empty;
    private string HostName = string.Empty;
    private int DiffcultLevel = 0;

    public string Message { get { return strMessage; } }

    private int m_missionPortOffset = 0;
    private bool m_isEnableMissionPort = false;
    void Start()
    {
    }

    void Update()
    {
        curTime = Time.time;
		MyIp = Network.player.ipAddress;
		// Room fields are refreshed only while the shop UI is active, and otherwise keep their
		// last values; the password is uppercased, and the difficulty is the mission index when
		// the mission port is on.
		if(UIShop.Active)
		{
			Password = Global.RoomPassword.ToUpper();
		    if (DataCache.CurrentPlayerInfo != null)
		    {
		        HostName = DataCache.CurrentPlayerInfo.GetPlayerName();
		    }
            if (m_isEnableMissionPort)
            {
                DiffcultLevel = UIShop.SELECT_MISSION_INDEX;
            }
            else
            {
                DiffcultLevel = UIShop.MultiDiffLeve;
            }
		}
        lock (lstReceivedMessages)
        {
            if ((currentState == enuState.Searching) || (currentState == enuState.Announcing))
            {
                if (Time.time > fTimeLastMessageSent + fIntervalMessageSending)
                {
                    string strServerState = currentState == enuState.Announcing ? strServerReady : strServerNotReady;
                    // Packet format, for example "host|PW|3|iamaserver"; the field order must match
                    // the split in EndAsyncReceive.
                    byte[] bytSend = Encoding.ASCII.GetBytes( HostName + "|" + Password + "|" + DiffcultLevel.ToString() + "|" + strServerState);
                    // Broadcasts to the same port this client is bound to, so only peers with the same
                    // version and mission offset hear each other.
                    objUDPClient.Send(bytSend, bytSend.Length, new IPEndPoint(IPAddress.Parse(Global.LANBroadcastAddress), 22043 + GetPortOffset()));
                    fTimeLastMessageSent = Time.time;

                    if (currentState == enuState.Searching)
                    {
                        bool bObsoleteRemoved = false;
                        // Each foreach pass removes at most one expired entry and breaks out at once,
                        // because removing invalidates the enumerator; the loop then restarts. It
                        // stops when a pass reaches the last element without finding an expired entry.
                        // Example: three entries with the first expired: pass one removes it, and pass
                        // two reaches the fresh last entry and ends.
                        while (!bObsoleteRemoved && (lstReceivedMessages.Count > 0))
                        {
                            foreach (ReceivedMessage message in lstReceivedMessages)
                            {
                                if (Time.time > message.fTime + fTimeMessagesLive)
                                {
                                    lstReceivedMessages.Remove(message);
                                    break;
                                }
                                else if (lstReceivedMessages[lstReceivedMessages.Count - 1].Equals(message))
                                {
                                    bObsoleteRemoved = true;
                                }
                            }
                        }
                    }
                }
            }

            if (currentState == enuState.Searching)
            {
                // Runs every frame for every ready entry, so subscribers see repeats until the entry
                // expires.
                foreach (ReceivedMessage message in lstReceivedMessages)
                {
                    if (message.bIsReady)
                    {
                        strMessage = "We will join";
                        delWhenServerFound(message);
                    }
                }

                if ((currentState == enuState.Searching) && (Time.time > fTimeSearchStarted + fTimeToSearch))
                {
                    string strMaxIP = Network.player.ipAddress;
                    foreach (ReceivedMessage message in lstReceivedMessages)
                    {
                        if (ScoreOfIP(message.strIP) > ScoreOfIP(strMaxIP))
                            strMaxIP = message.strIP;
                    }

                    if (strMaxIP == Network.player.ipAddress)
                    {
                        StopSearching();
                        strMessage = "We will start server.";
                        delWhenServerMustStarted();
                    }
                    else
                    {
                        strMessage = "Found server. Waiting for server to get ready...";
                        lstReceivedMessages.Clear();
                        fTimeSearchStarted = Time.time;
                    }
                }
            }
        }
    }

    private void BeginAsyncReceive()
    {
        // Only StartSearching and EndAsyncReceive arm a receive, so an announcing session never
        // reads packets.
        objUDPClient.BeginReceive(new AsyncCallback(EndAsyncReceive), objUDPClient);
    }

    private void EndAsyncReceive(IAsyncResult objResult) 
    {
        IPEndPoint objRemoteEndpoint = new IPEndPoint(IPAddress.Any, 0); 
        // After the socket is closed (and nulled or replaced), a receive that is still pending on it
        // returns here without its data, also when the main thread closes it while this runs.
        if (objUDPClient == null || objResult.AsyncState != objUDPClient) return;
        byte[] bytReceived;
        try { bytReceived = ((UdpClient)objResult.AsyncState).EndReceive( objResult, ref objRemoteEndpoint); }
        catch (SocketException) { return; }
        catch (ObjectDisposedException) { return; }
        lock (lstReceivedMessages)
        {
            if (bytReceived.Length > 0)
            {
                bool bAllow = true;
                String strIp = objRemoteEndpoint.Address.ToString();

                // Rejects a sender that is already listed or that matches MyIp, so each IP holds at
                // most one entry until it expires.
                for (int i = 0; i < lstReceivedMessages.Count; i++)
                {
                    if (strIp.Equals(lstReceivedMessages[i].strIP) || strIp.Equals(MyIp))
                    {
                        bAllow = false;
                    }
                }

                if (bAllow)
                {
                    string strReceived = Encoding.ASCII.GetString(bytReceived);
                
                    string[] param = strReceived.Split('|');
                    int diffcult;
                    // Packets with fewer than four fields or a non-integer difficulty are ignored.
                    if (param.Length >= 4 && int.TryParse(param[2], out diffcult))
                    {
                        ReceivedMessage message;

                        message = new ReceivedMessage();
                        message.fTime = curTime;
                        message.strIP = objRemoteEndpoint.Address.ToString();
                        message.hostName = param[0];
                        message.password = param[1];
                        message.diffcult = diffcult;

                        string readstr = param[3];
                        message.bIsReady = readstr == strServerReady ? true : false;

                        lstReceivedMessages.Add(message);
                    }
                }
            }
        }

        // The receive is re-armed only while searching, so leaving Searching ends the loop after
        // the next packet.
        if (currentState == enuState.Searching)
        {
            BeginAsyncReceive();
        }
    }

    private void StartAnnouncing()
    {
        // enter state
        currentState = enuState.Announcing;
        strMessage = "Announcing we are a server...";

    }

    private void StopAnnouncing()
    {
        // enter state
        currentState = enuState.NotActive;
        strMessage = "Announcements stopped.";
    }

    private void StartSearching()
    {
        lock (lstReceivedMessages) lstReceivedMessages.Clear();

        BeginAsyncReceive();
        fTimeSearchStarted = Time.time;
        // enter state
        currentState = enuState.Searching;
        strMessage = "Searching for other players...";
    }

    private void StopSearching()
    {
        // enter state
        currentState = enuState.NotActive;
        strMessage = "Search stopped.";
    }

    private void StopAllPort()
    {
        if (objUDPClient != null)
        {
            objUDPClient.Close();
            objUDPClient = null;
        }
    }
    public void StopAllLANFunction()
    {
        StopSearching();
        StopAnnouncing();
        StopAllPort();
    }

    public void StartSearchBroadCasting()
    {
        StartBroadcastingSession();
            
        StartSearching();
    }

    public void StartAnnounceBroadCasting()
    {
        StartBroadcastingSession();

        StartAnnouncing();
    }

    private void StartBroadcastingSession()
    {
        // Stops any active session first, which closes the old socket so the port can be bound
        // again.
        if (currentState != enuState.NotActive)
        {
            StopBroadCasting();
        }

        objUDPClient = new UdpClient(new IPEndPoint(IPAddress.Parse(Global.LANBindAddress), 22043 + GetPortOffset()));
        objUDPClient.EnableBroadcast = true;

        // The first broadcast goes out about 0.5 s after the session starts.
        fTimeLastMessageSent = Time.time;
    }

    public void StopBroadCasting()
    {
        switch (currentState)
        {
            case enuState.Searching: 
                StopSearching();
                break;
            case enuState.Announcing: 
                StopAnnouncing();
                break;
        }

        if (objUDPClient != null)
        {
            objUDPClient.Close();
            objUDPClient = null;
        }
    }

    void OnDestroy() 
    {
        StopBroadCasting();
    }

    long ScoreOfIP(string strIP)
    {
        long lngScore = 0;
        string strTemp = strIP.Replace(".", "");
        lngScore = long.Parse(strTemp);
        return lngScore;
    }

    /// <summary>
    /// Takes the version digits without dots, subtracts 120, and adds the mission offset when it is
    /// on. Example: a version "1.2.5" gives 125 − 120 = 5, so the port is 22048; after
    /// EnableMissionPortOffset(2) it becomes 22051.
    /// </summary>
    public int GetPortOffset()
    {
        int offset = 1;
        string strTemp = Global.VERSION.Replace(".", "");
        offset = int.Parse(strTemp)-120;
        if(m_isEnableMissionPort){
            offset += m_missionPortOffset;
        }
        return offset;
    }

    public void EnableMissionPortOffset(int index)
    {
        m_isEnableMissionPort = true;
        // Adds 1, so mission index 0 still gets a port that differs from the mission-less one.
        m_missionPortOffset = index + 1;
    }

    public void DisableMissionPortOffset()
    {
        // A socket that is already bound keeps its port until the next StartBroadcastingSession.
        m_isEnableMissionPort = false;
    }
}
