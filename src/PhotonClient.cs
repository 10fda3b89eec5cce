/*
 * Connects a Unity scene to a Photon server application, sends custom requests for consumer,
 * behavior, game-interactive, character and battlefield data, and routes each reply back to
 * listeners and an optional test UI. The Op methods pack their arguments into a Hashtable keyed by
 * byte enum values and queue it on the PhotonPeer. Nothing moves on the wire until Update calls
 * Service on its tick. Photon then calls OperationResult, which switches on the operation code to
 * one Result method; that method turns the return code into a message, logs it, and hands it plus
 * any returned fields to a PhtonClientTestUi on the same GameObject. Connection changes arrive in
 * PeerStatusCallback, which updates State and OfflineReason and raises static events. Start must
 * run before any connect or send call, because Start creates the peer.
 */
using ExitGames.Client.Photon;
using System.Collections;
using System;
using System.Text;
using UnityEngine;
using StriveServer.Operations;

/// <summary>
/// Places the component under NetWork/PhotonClient in the Unity Add Component menu. As a
/// MonoBehaviour it gets Start, Update and OnApplicationQuit from Unity. As an IPhotonPeerListener
/// it gets the peer's callbacks, which run inside Peer.Service during Update.
/// </summary>
[AddComponentMenu("NetWork/PhotonClient")]
public class PhotonClient : MonoBehaviour, IPhotonPeerListener
{

    #region Delegate ConnectDBServer
    /// <summary>
    /// Signature shared by every success event here; the string is a short status text or, for the
    /// friend-info event, the GameCenter value read from the reply.
    /// </summary>
    public delegate void ServerRequstOk(string param);

    public delegate void ServerRequstFailed(string error);

    /// <summary>
    /// The events are static, so one subscription hears every PhotonClient instance. Each raise
    /// site checks for null first, so having no subscribers is allowed.
    /// </summary>
    public static event ServerRequstOk m_eventConnectDBServerOk;

    public static event ServerRequstFailed m_eventConnectDBServerFailed;

    #endregion Delegate ConnectDBServer
    #region Delegate ConsumeGet
    /// <summary>
    /// Raised only from ResultGetCharacterInfo. Success passes the reply's GameCenter and failure
    /// passes the result message, whether or not a test UI is attached.
    /// </summary>
    public static event ServerRequstOk m_eventServerGetFreindInfoOk;

    public static event ServerRequstFailed m_eventServerGetFreindInfoFailed;
    #endregion Delegate ConsumeGet

    #region Delegate ServerDisConnect

    /// <summary>
    /// Raised only for StatusCode.Disconnect, with the fixed text "Disconnect". The failure
    /// statuses raise m_eventConnectDBServerFailed instead.
    /// </summary>
    public static event ServerRequstFailed m_eventServerDisConnect;

    #endregion Delegate ServerDisConnect

    /// <summary>
    /// This enum defines the states of the Peer.
    /// The callback PeerStatusCallback() will be triggered on any change in the state (between client and server) so you can react to it.
    /// </summary>
    public enum ClientState : byte
    {
        /// <summary>
        /// Initial value of State, since it is the first member of the byte enum and so equals 0.
        /// </summary>
        Disconnected,
        Connected
    }

    /// <summary>
    /// Final output value for the UI showing what happens in this client.
    /// Think of it as "chatlog".
    /// </summary>
    public string DebugOutput
    {
        // Returns everything logged through DebugReturn since start. The buffer is only appended
        // to in this class.
        get { return DebugBuffer.ToString(); }
    }

    /// <summary>
    /// State of the PhotonClient. Override PeerStatusCallback() and react to changes.</summary>
    public ClientState State;


    /// <summary>
    /// Only ever written here as 0 on disconnect; nothing in this class assigns a non-zero value.
    /// </summary>
    public int ActorNumber;

    /* This is the most important class for a client in Photon: It wraps the API for Photon.
     * This class needs a listener to send back execution results and provides several methods to communicate with Photon.
     * */
    protected PhotonPeer Peer;

    /// <summary>
    /// Used as is by the parameterless Connect, so it must already contain the port.
    /// </summary>
    public string ServerAddress = "localhost:5055";
    /// <summary>
    /// Appended by Connect(string) to a bare host, so it must begin with the colon. With the
    /// default, a host passed in ends up as host plus ":5055".
    /// </summary>
    public string ServerPort = ":5055";

    /// <summary>
    /// This tick is used to ask the peer to Dispatch() incoming datagrams.
    /// Dispatch happens inside Update().</summary>
    public int SendIntervalMs = 100;
    /// <summary>
    /// Seeded with the current tick when the object is created, so the first Service call happens
    /// on the first Update after the tick count moves past it.
    /// </summary>
    private int NextSendTickCount = System.Environment.TickCount;
    /// <summary>
    /// Backing store for DebugOutput. Every DebugReturn call adds one line.
    /// </summary>
    private StringBuilder DebugBuffer = new StringBuilder();

    /// <summary>
    /// Enables/disables output debug information in console.
    /// </summary>
    public bool DebugOutputToConsole = true;

    /// <summary>
    /// Looked up once in Start and may stay null. Every use is guarded with Unity's object truth
    /// test, which is false for a missing or destroyed component.
    /// </summary>
    PhtonClientTestUi photonUi;



    /// <summary>
    /// Contains the last error that was reported by the client.
    /// </summary>
    public string OfflineReason = string.Empty;




    #region Settings
    /// <summary>
    /// Define the server application we use: the string must match a PhotonApplication
    /// </summary>
    protected string ServerApplication = "Strive";
    #endregion Settings

    /// <summary>
    /// Initializes the Photon client instance.
    /// </summary>
    public virtual void Start()
    {
        // The peer reports back to this instance as its listener. Until this line runs, Peer is
        // null, so Update, the Connect overloads and all Op methods rely on Start having run
        // first.
        this.Peer = new PhotonPeer(this);
        // Fetched only here, so a PhtonClientTestUi added to the GameObject after Start is never
        // used.
        photonUi = GetComponent<PhtonClientTestUi>();

        // Keeps this component's object alive across scene loads, so the connection and the static
        // event wiring survive a level change.
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Must be called regularly to send and receive buffered commands.
    /// </summary>
    public virtual void Update()
    {
        /* We use a tick-count check before sending to limit how often Service() is called per second.
         */
        if (System.Environment.TickCount > this.NextSendTickCount)
        {
            // send outgoing commands
            // the high the send interval, the lower the number of sends vs. how fast you reach the other clients
            this.Peer.Service();
            // The next run is scheduled from the current tick rather than the previous target.
            // With SendIntervalMs at 100, Service runs at most about ten times per second, and
            // long frames do not cause catch-up calls.
            this.NextSendTickCount = System.Environment.TickCount + this.SendIntervalMs;
        }
    }


    /// <summary>
    /// Called by Unity when the application gets closed. Disconnects from the Photon server.
    /// </summary>
    public virtual void OnApplicationQuit()
    {
        // Closes the connection on quit. Whether a Disconnect status callback still arrives
        // depends on Service being called again afterwards.
        this.Peer.Disconnect();
    }

    /// <summary>
    /// Takes a host without a port and appends ServerPort. A value that already has a port would
    /// end up with two.
    /// </summary>
    internal virtual void Connect(string ip)
    {
        this.OfflineReason = string.Empty;

        // Clearing OfflineReason first means a reason from an earlier failed attempt is not shown
        // after this attempt succeeds.
        ip += ServerPort;
        this.Peer.Connect(ip, this.ServerApplication);
    }


    /// <summary>
    /// Uses ServerAddress exactly as configured, port included.
    /// </summary>
    internal virtual void Connect()
    {
        this.OfflineReason = string.Empty;

        // The connect result is reported later through PeerStatusCallback, not by this call.
        this.Peer.Connect(this.ServerAddress, this.ServerApplication);
    }

    /// <summary>
    /// Triggers the same Disconnect status path as a server-side close, once Service processes it.
    /// </summary>
    internal virtual void DisConnect()
    {
        this.Peer.Disconnect();
    }


    #region IPhotonPeerListener implementation

    /// <summary>
    /// A simple way of writing a log output in a UI.
    /// Override this for better runtime logging (in a "debug build")
    /// </summary>
    public void DebugReturn(ExitGames.Client.Photon.DebugLevel level, string message)
    {
        // The level is dropped, so every Photon debug message is logged the same way.
        DebugReturn(message);
    }

    /// <summary>
    /// Log a message in a local log buffer and, if enabled, in the console.
    /// Called directly and via DebugReturn.
    /// So make sure not to call DebugReturn to avoid endless loops.
    /// </summary>
    /// <param name="message">Text to log.</param>
    public void DebugReturn(string message)
    {
        // Logged before the console check, so DebugOutput holds every message even when console
        // output is off.
        DebugBuffer.AppendLine(message);
        if (this.DebugOutputToConsole)
        {
            UnityEngine.Debug.Log(message);
        }
    }

    /// <summary>
    /// Override this method to react to results of operations.
    /// </summary>
    public virtual void OperationResult(byte opCode, int returnCode, Hashtable returnValues, short invocID)
    {
        // Every reply is logged first, including opcodes that the switch below does not handle.
        this.DebugReturn(string.Format("OperationResult: {0}={1}", opCode, returnCode));

        // Opcodes not listed fall through silently after the log line. The int return code is cast
        // to RequestResult without checking that it is a defined value.
        switch (opCode)
        {
            case (byte)ClientOpCode.CreateConsumer:
                ResultCreateConsumer((RequestResult)returnCode);
                break;
            case (byte)ClientOpCode.UpdateConsumer:
                ResultUpdateConsumer((RequestResult)returnCode);
                break;
            case (byte)ClientOpCode.GetConsumer:
                ResultGetConsumerInfo((RequestResult)returnCode, returnValues);
                break;

            case (byte)ClientOpCode.UpdateConsumerbehavior:
                ResultUpdateConsumerBehavior((RequestResult)returnCode);
                break;
            case (byte)ClientOpCode.GetConsumerbehavior:
                ResultGetConsumerBehavior((RequestResult)returnCode, returnValues);
                break;

            case (byte)ClientOpCode.UpdateGameinteractive:
                ResultUpdateGameinteractive((RequestResult)returnCode);
                break;

            case (byte)ClientOpCode.GetGameinteractive:
                ResultGetGameinteractive((RequestResult)returnCode, returnValues);
                break;

            case (byte)ClientOpCode.UpdateCharacterinfo:
                ResultUpdateCharacterInfo((RequestResult)returnCode);
                break;

            case (byte)ClientOpCode.GetCharacterinfo:
                ResultGetCharacterInfo((RequestResult)returnCode, returnValues);
                break;

            case (byte)ClientOpCode.UpdateBattlefield:
                ResultUpdateBattlefield((RequestResult)returnCode);
                break;

            case (byte)ClientOpCode.GetBattlefield:
                ResultGetBattlefield((RequestResult)returnCode, returnValues);
                break;
        }
    }

 

    /// <summary>
    /// Builds a create request from the game-center id, alias and two social e-mail strings, each
    /// stored under its CreateConsumerMessage byte key. The reply comes back through
    /// ResultCreateConsumer.
    /// </summary>
    public virtual void OpCreateConsumer(string gameCenter, string alias, string Facebook, string Twitter)
    {
        Hashtable hashtable = new Hashtable();
        hashtable[(byte)CreateConsumerMessage.GameCenter] = gameCenter;
        hashtable[(byte)CreateConsumerMessage.FacebookEmail] = Facebook;
        hashtable[(byte)CreateConsumerMessage.TwitterEmail] = Twitter;
        hashtable[(byte)CreateConsumerMessage.AliasName] = alias;
        // This is the only Op method here that passes true as OpCustom's reliable-send flag; all
        // the others pass false.
        this.Peer.OpCustom((byte)ClientOpCode.CreateConsumer, hashtable, true);
    }

    /// <summary>
    /// Sends new GameCenter, Facebook and Twitter values; the alias cannot be changed through this
    /// call. The reply comes back through ResultUpdateConsumer.
    /// </summary>
    public virtual void OpUpdateConsumer(string gameCenter, string Facebook, string Twitter)
    {
        Hashtable hashtable = new Hashtable();
        hashtable[(byte)UpdateConsumerMessage.GameCenter] = gameCenter;
        hashtable[(byte)UpdateConsumerMessage.FacebookEmail] = Facebook;
        hashtable[(byte)UpdateConsumerMessage.TwitterEmail] = Twitter;
        this.Peer.OpCustom((byte)ClientOpCode.UpdateConsumer, hashtable, false);
    }
    /// <summary>
    /// Looks a consumer up by game-center id. On success, ResultGetConsumerInfo reads the AliasName
    /// and GameCenter values from the reply.
    /// </summary>
    public virtual void OpGetConsumer(string gameCenter)
    {
        Hashtable hashtable = new Hashtable();
        hashtable[(byte)GetConsumerMessage.GameCenter] = gameCenter;
        this.Peer.OpCustom((byte)ClientOpCode.GetConsumer, hashtable, false);
    }

    /// <summary>
    /// The addCostMoney integer goes under the AddCountMoney key. The reply comes back through
    /// ResultUpdateConsumerBehavior.
    /// </summary>
    public virtual void OpUpdateConsumerbehavior(string gameCenter, int addCostMoney)
    {
        Hashtable hashtable = new Hashtable();
        hashtable[(byte)UpdateConsumerBehaviorMessage.GameCenter] = gameCenter;
        hashtable[(byte)UpdateConsumerBehaviorMessage.AddCountMoney] = addCostMoney;
        this.Peer.OpCustom((byte)ClientOpCode.UpdateConsumerbehavior, hashtable, false);
    }
    public virtual void OpGetConsumerbehavior(string gameCenter)
    {
        Hashtable hashtable = new Hashtable();
        hashtable[(byte)GetConsumerBehaviorMessage.GameCenter] = gameCenter;
        this.Peer.OpCustom((byte)ClientOpCode.GetConsumerbehavior, hashtable, false);
    }

    /// <summary>
    /// Sends increments for money, the experience of four characters, and a level world type in one
    /// request. All values are ints, and the server reply comes back through
    /// ResultUpdateGameinteractive.
    /// </summary>
    public virtual void OpUpdateGameinteractive(string gameCenter, string playerName, int AddMoney, int AddExpP1, int AddExpP2, int AddExpP3, int AddExpP4, int levealWordType)
    {
        Hashtable hashtable = new Hashtable();
        hashtable[(byte)UpdateGameinteractiveMessage.GameCenter] = gameCenter;
        hashtable[(byte)UpdateGameinteractiveMessage.PlayerName] = playerName;
        // The AddMoney argument is stored under the AddSummonCoin key.
        hashtable[(byte)UpdateGameinteractiveMessage.AddSummonCoin] = AddMoney;
        hashtable[(byte)UpdateGameinteractiveMessage.AddExpP1] = AddExpP1;
        hashtable[(byte)UpdateGameinteractiveMessage.AddExpP2] = AddExpP2;
        hashtable[(byte)UpdateGameinteractiveMessage.AddExpP3] = AddExpP3;
        hashtable[(byte)UpdateGameinteractiveMessage.AddExpP4] = AddExpP4;
        hashtable[(byte)UpdateGameinteractiveMessage.AddLevealType] = levealWordType; //增加關卡世界類型
        this.Peer.OpCustom((byte)ClientOpCode.UpdateGameinteractive, hashtable, false);
    }
    public virtual void OpGetGameinteractive(string gameCenter)
    {
        Hashtable hashtable = new Hashtable();
        hashtable[(byte)GetGameinteractiveMessage.GameCenter] = gameCenter;
        this.Peer.OpCustom((byte)ClientOpCode.GetGameinteractive, hashtable, false);
    }

    /// <summary>
    /// Sends the character type, five equipment strings and the level as one request. The reply
    /// comes back through ResultUpdateCharacterInfo.
    /// </summary>
    public virtual void OpUpdateCharacterinfo(string gameCenter, int CharacterType,
                                              string CharacterEquip1, string CharacterEquip2, string CharacterEquip3,string CharacterEquip4,string CharacterEquip5, int CharacterLevel)
    {
        Hashtable hashtable = new Hashtable();
        hashtable[(byte)UpdateCharacterinfoMessage.GameCenter] = gameCenter;
        hashtable[(byte)UpdateCharacterinfoMessage.CharacterType] = CharacterType;
        hashtable[(byte)UpdateCharacterinfoMessage.CharacterEquip1] = CharacterEquip1;
        hashtable[(byte)UpdateCharacterinfoMessage.CharacterEquip2] = CharacterEquip2;
        hashtable[(byte)UpdateCharacterinfoMessage.CharacterEquip3] = CharacterEquip3;
        hashtable[(byte)UpdateCharacterinfoMessage.CharacterEquip4] = CharacterEquip4;
        hashtable[(byte)UpdateCharacterinfoMessage.CharacterEquip5] = CharacterEquip5;
        hashtable[(byte)UpdateCharacterinfoMessage.CharacterLevel] = CharacterLevel;
        this.Peer.OpCustom((byte)ClientOpCode.UpdateCharacterinfo, hashtable, false);
    }


    /// <summary>
    /// Asks for one character of the given type for this game-center id. ResultGetCharacterInfo
    /// handles the reply and raises the friend-info events.
    /// </summary>
    public virtual void OpGetCharacterinfo(string gameCenter, int characterType)
    {
        Hashtable hashtable = new Hashtable();
        hashtable[(byte)GetCharacterinfoMessage.GameCenter] = gameCenter;
        hashtable[(byte)GetCharacterinfoMessage.CharacterType] = characterType;
        this.Peer.OpCustom((byte)ClientOpCode.GetCharacterinfo, hashtable, false);
    }

    /// <summary>
    /// Sends the aiType integer for this game-center id. The reply comes back through
    /// ResultUpdateBattlefield.
    /// </summary>
    public virtual void OpUpdateBattlefield(string gameCenter, int aiType)
    {
        Hashtable hashtable = new Hashtable();
        hashtable[(byte)UpdateBattlefieldMessage.GameCenter] = gameCenter;
        hashtable[(byte)UpdateBattlefieldMessage.AiType] = aiType;

        this.Peer.OpCustom((byte)ClientOpCode.UpdateBattlefield, hashtable, false);
    }

    /// <summary>
    /// The game-center id is stored under UpdateBattlefieldMessage.GameCenter, and the request goes
    /// out with the GetBattlefield opcode. The reply comes back through ResultGetBattlefield.
    /// </summary>
    public virtual void OpGetBattlefield(string gameCenter)
    {
        Hashtable hashtable = new Hashtable();
        hashtable[(byte)UpdateBattlefieldMessage.GameCenter] = gameCenter;

        this.Peer.OpCustom((byte)ClientOpCode.GetBattlefield, hashtable, false);
    }

    /// <summary>
    /// Called by the peer during Service whenever the connection status changes. It maps each
    /// status to State, OfflineReason and one static event, then refreshes the test UI.
    /// </summary>
    public virtual void PeerStatusCallback(StatusCode statusCode)
    {
        this.DebugReturn(string.Format("PeerStatusCallback: {0}", statusCode));
        switch (statusCode)
        {
            // Only this case and Disconnect change State. The failure cases below leave State as
            // it was.
            case StatusCode.Connect:
                this.State = ClientState.Connected;
                if (m_eventConnectDBServerOk != null)
                    m_eventConnectDBServerOk("Connect Ok");

                break;
            // OfflineReason is not touched here, so a reason left by an earlier failure case stays
            // in place until the next Connect clears it.
            case StatusCode.Disconnect:
                this.State = ClientState.Disconnected;
                // Resets the actor number on every disconnect.
                this.ActorNumber = 0;
                if (m_eventServerDisConnect != null)
                    m_eventServerDisConnect("Disconnect");
                break;
            // Each failure case from here on stores a fixed human-readable reason and passes that
            // same text to m_eventConnectDBServerFailed.
            case StatusCode.ExceptionOnConnect:
                this.OfflineReason = "Connection failed.\nIs the server online? Firewall open?";
                if (m_eventConnectDBServerFailed != null)
                    m_eventConnectDBServerFailed(OfflineReason);
                break;
            case StatusCode.SecurityExceptionOnConnect:
                this.OfflineReason = "Security Exception on connect.\nMost likely, the policy request failed.\nIs Photon and the Policy App running?";
                if (m_eventConnectDBServerFailed != null)
                    m_eventConnectDBServerFailed(OfflineReason);
                break;
            case StatusCode.InternalReceiveException:
                this.OfflineReason = "Communication terminated by Exception.\nProbably the server shutdown locally.\nOr the network connection terminated.";
                if (m_eventConnectDBServerFailed != null)
                    m_eventConnectDBServerFailed(OfflineReason);
                break;
            case StatusCode.TimeoutDisconnect:
                this.OfflineReason = "Disconnect due to timeout.\nProbably the server shutdown locally.\nOr the network connection terminated.";
                if (m_eventConnectDBServerFailed != null)
                    m_eventConnectDBServerFailed(OfflineReason);
                break;
            case StatusCode.TimeoutDisconnectByServer:
                this.OfflineReason = "Timeout Disconnect by server.\nThe server did not get responses in time.";
                if (m_eventConnectDBServerFailed != null)
                    m_eventConnectDBServerFailed(OfflineReason);
                break;
            case StatusCode.DisconnectByServer:
                this.OfflineReason = "Disconnect by server.\nThe servers logic (application) disconnected this client for some reason.";
                if (m_eventConnectDBServerFailed != null)
                    m_eventConnectDBServerFailed(OfflineReason);
                break;
            case StatusCode.ServerReachedUserLimit:
                this.OfflineReason = "Server reached it's user limit.\nThe server is currently not accepting connections.\nThe license does not allow it.";
                if (m_eventConnectDBServerFailed != null)
                    m_eventConnectDBServerFailed(OfflineReason);
                break;
            // Any other status is only logged. State, OfflineReason and the events stay unchanged,
            // but the UI refresh below still runs.
            default:
                this.DebugReturn("StatusCode not handled: " + statusCode);
                break;
        }

        // Runs after every status, handled or not, so the UI always shows the current State and
        // the latest OfflineReason.
        if (photonUi)
            photonUi.ChangeState(this.State, this.OfflineReason);
    }

    /// <summary>
    /// Server-sent events are only logged; photonEvent is not read.
    /// </summary>
    public virtual void EventAction(byte eventCode, Hashtable photonEvent)
    {
        this.DebugReturn(string.Format("EventAction: {0}", eventCode));
    }

    #endregion





    #region resultFunction

    /// <summary>
    /// Turns a create result into its name, logs it, and shows it in the test UI. Codes not listed
    /// leave Message empty, so an empty line is logged and shown.
    /// </summary>
    public virtual void ResultCreateConsumer(RequestResult code)
    {
        string Message = string.Empty;
        switch (code)
        {
            case RequestResult.CreateConsumeOk:
                Message = "CreateConsumeOk";
                break;
            case RequestResult.CreateConsumeIsExist:
                Message = "CreateConsumeIsExist";
                break;
            case RequestResult.Unkown:
                Message = "Unkown";
                break;
            case RequestResult.DbErroe:
                Message = "DbErroe";
                break;
            case RequestResult.Expection:
                Message = "Expection";
                break;
        }
        // Logged straight to the Unity console, bypassing DebugReturn, so these result texts do
        // not reach DebugOutput.
        UnityEngine.Debug.Log(Message);

        if (photonUi)
            photonUi.ChangeMessage(Message);
    }

    /// <summary>
    /// Same shape as ResultCreateConsumer, but with the update-specific Ok and IsNoExist codes.
    /// </summary>
    public virtual void ResultUpdateConsumer(RequestResult code)
    {
        string Message = string.Empty;
        switch (code)
        {
            case RequestResult.UpdateConsumeOk:
                Message = "UpdateConsumeOk";
                break;
            case RequestResult.UpdateConsumeIsNoExist:
                Message = "UpdateConsumeIsNoExist";
                break;

            case RequestResult.Unkown:
                Message = "Unkown";
                break;
            case RequestResult.DbErroe:
                Message = "DbErroe";
                break;
            case RequestResult.Expection:
                Message = "Expection";
                break;
        }
        UnityEngine.Debug.Log(Message);

        if (photonUi)
            photonUi.ChangeMessage(Message);
    }

    /// <summary>
    /// Besides showing the message, fills the UI's consumer fields on success. All reply reading
    /// sits inside the UI check, so without a test UI the returned values are never looked at.
    /// </summary>
    public virtual void ResultGetConsumerInfo(RequestResult code, Hashtable returnValues)
    {
        string Message = string.Empty;
        switch (code)
        {
            case RequestResult.GetConsumeInfoOk:
                Message = "GetConsumeInfoOk";
                break;
            case RequestResult.GetConsumeIsNoExist:
                Message = "GetConsumeIsNoExist";
                break;

            case RequestResult.Unkown:
                Message = "Unkown";
                break;
            case RequestResult.DbErroe:
                Message = "DbErroe";
                break;
            case RequestResult.Expection:
                Message = "Expection";
                break;
        }
        UnityEngine.Debug.Log(Message);

        if (photonUi)
        {
            photonUi.ChangeMessage(Message);

            // On success, both keys are expected in returnValues. Calling ToString on a missing
            // entry would throw before the UI is updated.
            if (code == RequestResult.GetConsumeInfoOk)
            {
                // The reply uses the same GetConsumerMessage keys as the request, with AliasName
                // added.
                string AliasName = returnValues[(byte)(GetConsumerMessage.AliasName)].ToString();
                string GameCenter = returnValues[(byte)(GetConsumerMessage.GameCenter)].ToString();

                photonUi.ChangeShowConsumerInfo(AliasName, GameCenter);
            }
        }
    }

    /// <summary>
    /// Reports the behavior update result as text only. Codes not listed give an empty message.
    /// </summary>
    public virtual void ResultUpdateConsumerBehavior(RequestResult code)
    {
        string Message = string.Empty;
        switch (code)
        {
            case RequestResult.UpdateConsumeBehaviorOk:
                Message = "UpdateConsumeBehaviorOk";
                break;
            case RequestResult.UpdateConsumeBehaviorIsNoExist:
                Message = "UpdateConsumeBehaviorIsNoExist";
                break;

            case RequestResult.Unkown:
                Message = "Unkown";
                break;
            case RequestResult.DbErroe:
                Message = "DbErroe";
                break;
            case RequestResult.Expection:
                Message = "Expection";
                break;
        }
        UnityEngine.Debug.Log(Message);

        if (photonUi)
            photonUi.ChangeMessage(Message);
    }

    /// <summary>
    /// On GetConsumeBehaviorOk, passes the rating count to the UI as a string. Other codes show
    /// only the message.
    /// </summary>
    public virtual void ResultGetConsumerBehavior(RequestResult code, Hashtable returnValues)
    {
        string Message = string.Empty;
        switch (code)
        {
            case RequestResult.GetConsumeBehaviorOk:
                Message = "GetConsumeBehaviorOk";
                break;
            case RequestResult.GetConsumeBehaviorIsNoExist:
                Message = "GetConsumeBehaviorIsNoExist";
                break;

            case RequestResult.Unkown:
                Message = "Unkown";
                break;
            case RequestResult.DbErroe:
                Message = "DbErroe";
                break;
            case RequestResult.Expection:
                Message = "Expection";
                break;
        }
        UnityEngine.Debug.Log(Message);

        if (photonUi)
        {
            photonUi.ChangeMessage(Message);

            if (code == RequestResult.GetConsumeBehaviorOk)
            {
                // Only RatingCount is read from the reply, even though other keys may be present.
                string ratingCount = returnValues[(byte)(GetConsumerBehaviorMessage.RatingCount)].ToString();               

                photonUi.ChangeShowConsumerBehavior(ratingCount);
            }
        }
    }

    /// <summary>
    /// Reports the game-interactive update result. Codes not listed yield an empty message.
    /// </summary>
    public virtual void ResultUpdateGameinteractive(RequestResult code)
    {
        string Message = string.Empty;
        switch (code)
        {
            case RequestResult.UpdateGameinteractiveOk:
                Message = "UpdateGameinteractiveOk";
                break;
            case RequestResult.UpdateGameinteractiveIsNoExist:
                Message = "UpdateGameinteractiveIsNoExist";
                break;

            case RequestResult.Unkown:
                Message = "Unkown";
                break;
            case RequestResult.DbErroe:
                Message = "DbErroe";
                break;
            case RequestResult.Expection:
                Message = "Expection";
                break;
        }
        UnityEngine.Debug.Log(Message);

        if (photonUi)
            photonUi.ChangeMessage(Message);
    }

    /// <summary>
    /// On success, reads eleven values: the rating count, money spent, four character experience
    /// values and five level world values. All are passed to the UI as strings in that fixed order.
    /// </summary>
    public virtual void ResultGetGameinteractive(RequestResult code, Hashtable returnValues)
    {
        string Message = string.Empty;
        switch (code)
        {
            case RequestResult.GetGameinteractiveOk:
                Message = "GetGameinteractiveOk";
                break;
            case RequestResult.GetGameinteractiveIsNoExist:
                Message = "GetGameinteractiveIsNoExist";
                break;

            case RequestResult.Unkown:
                Message = "Unkown";
                break;
            case RequestResult.DbErroe:
                Message = "DbErroe";
                break;
            case RequestResult.Expection:
                Message = "Expection";
                break;
        }
        UnityEngine.Debug.Log(Message);

        if (photonUi)
        {
            photonUi.ChangeMessage(Message);

            if (code == RequestResult.GetGameinteractiveOk)
            {
                // Every key must be present; the first missing one throws from ToString, and
                // ChangeShowGameinteractive is then skipped.
                string RatingCount = returnValues[(byte)(GetGameinteractiveMessage.RatingCount)].ToString();
                string CostMoneyCount = returnValues[(byte)(GetGameinteractiveMessage.CostMoneyCount)].ToString();
                string Character1Exp = returnValues[(byte)(GetGameinteractiveMessage.Character1Exp)].ToString();
                string Character2Exp = returnValues[(byte)(GetGameinteractiveMessage.Character2Exp)].ToString();
                string Character3Exp = returnValues[(byte)(GetGameinteractiveMessage.Character3Exp)].ToString();
                string Character4Exp = returnValues[(byte)(GetGameinteractiveMessage.Character4Exp)].ToString();
                string Level1World = returnValues[(byte)(GetGameinteractiveMessage.Level1World)].ToString();
                string Level2World = returnValues[(byte)(GetGameinteractiveMessage.Level2World)].ToString();
                string Level3World = returnValues[(byte)(GetGameinteractiveMessage.Level3World)].ToString();
                string Level4World = returnValues[(byte)(GetGameinteractiveMessage.Level4World)].ToString();
                string Level5World = returnValues[(byte)(GetGameinteractiveMessage.Level5World)].ToString();
                

                photonUi.ChangeShowGameinteractive(
                    RatingCount,
                    CostMoneyCount,
                    Character1Exp,
                    Character2Exp,
                    Character3Exp,
                    Character4Exp,
                    Level1World,
                    Level2World,
                    Level3World,
                    Level4World,
                    Level5World
                    );

            }
        }

    }

    /// <summary>
    /// Unlike the consumer results, also recognizes ParamError, which the character operations can
    /// return.
    /// </summary>
    public virtual void ResultUpdateCharacterInfo(RequestResult code)
    {
        string Message = string.Empty;
        switch (code)
        {
            case RequestResult.UpdateCharacterInfoIsOk:
                Message = "UpdateCharacterInfoIsOk";
                break;
            case RequestResult.UpdateCharacterInfoIsNoExist:
                Message = "UpdateCharacterInfoIsNoExist";
                break;

            case RequestResult.Unkown:
                Message = "Unkown";
                break;
            case RequestResult.DbErroe:
                Message = "DbErroe";
                break;
            case RequestResult.Expection:
                Message = "Expection";
                break;
            // A ParamError code is logged and shown under its own name instead of an empty
            // message.
            case RequestResult.ParamError:
                Message = "ParamError";
                break;
        }
        UnityEngine.Debug.Log(Message);

        if (photonUi)
            photonUi.ChangeMessage(Message);
    }


    /// <summary>
    /// This is the only Result method that raises events, and it raises them whether or not a test
    /// UI exists. It also calls ChangeShowCharacterInfo on failure, passing empty strings that
    /// clear the shown fields.
    /// </summary>
    public virtual void ResultGetCharacterInfo(RequestResult code, Hashtable returnValues)
    {
        string Message = string.Empty;

        switch (code)
        {
            case RequestResult.GetCharacterInfoIsOk:
                Message = "GetCharacterInfoIsOk";
                break;
            case RequestResult.GetCharacterInfoIsNoExist:
                Message = "GetCharacterInfoIsNoExist";
                break;

            case RequestResult.Unkown:
                Message = "Unkown";
                break;
            case RequestResult.DbErroe:
                Message = "DbErroe";
                break;
            case RequestResult.Expection:
                Message = "Expection";
                break;
            case RequestResult.ParamError:
                Message = "ParamError";
                break;
        }
        UnityEngine.Debug.Log(Message);


        // Defaults to empty strings so the UI call below is valid on failure too.
        String CharactersEquip1 = string.Empty;
        String CharactersEquip2 = string.Empty;
        String CharactersEquip3 = string.Empty;
        String CharactersEquip4 = string.Empty;
        String CharactersEquip5 = string.Empty;
        String CharacterLevel = string.Empty;

        String GameCenter = string.Empty;
        if (code == RequestResult.GetCharacterInfoIsOk)
        {
            CharactersEquip1 = returnValues[(byte)(GetCharacterinfoMessage.CharacterEquip1)].ToString();
            CharactersEquip2 = returnValues[(byte)(GetCharacterinfoMessage.CharacterEquip2)].ToString();

            CharactersEquip3 = returnValues[(byte)(GetCharacterinfoMessage.CharacterEquip3)].ToString();

            CharactersEquip4 = returnValues[(byte)(GetCharacterinfoMessage.CharacterEquip4)].ToString();

            CharactersEquip5 = returnValues[(byte)(GetCharacterinfoMessage.CharacterEquip5)].ToString();
            CharacterLevel = returnValues[(byte)(GetCharacterinfoMessage.CharacterLevel)].ToString();
            // Convert.ToString turns a missing or null GameCenter into an empty string instead of
            // throwing as ToString does on null. The event below therefore still fires with an
            // empty value.
            GameCenter = Convert.ToString(returnValues[(byte)(GetCharacterinfoMessage.GameCenter)]);

            // Subscribers get the GameCenter from the reply rather than the result text.
            if (m_eventServerGetFreindInfoOk != null)
                m_eventServerGetFreindInfoOk(GameCenter);
        }
        else
        {
            // Every code other than GetCharacterInfoIsOk counts as failure, including codes that
            // give an empty Message.
            if (m_eventServerGetFreindInfoFailed != null)
                m_eventServerGetFreindInfoFailed(Message);
        }

        // The character fields are pushed before the message text, so the UI receives both in that
        // order on every reply.
        if (photonUi)
        {
            photonUi.ChangeShowCharacterInfo(CharactersEquip1, CharactersEquip2, CharactersEquip3,CharactersEquip4, CharactersEquip5, CharacterLevel);

            photonUi.ChangeMessage(Message);
        }

    }

    /// <summary>
    /// Reports the battlefield update result. Codes not listed give an empty message.
    /// </summary>
    public virtual void ResultUpdateBattlefield(RequestResult code)
    {
        string Message = string.Empty;
        switch (code)
        {
            case RequestResult.UpdateBattlefieldIsOk:
                Message = "UpdateBattlefieldIsOk";
                break;
            case RequestResult.UpdateBattlefieldIsNoExist:
                Message = "UpdateBattlefieldIsNoExist";
                break;

            case RequestResult.Unkown:
                Message = "Unkown";
                break;
            case RequestResult.DbErroe:
                Message = "DbErroe";
                break;
            case RequestResult.Expection:
                Message = "Expection";
                break;
        }
        UnityEngine.Debug.Log(Message);

        if (photonUi)
            photonUi.ChangeMessage(Message);
    }

    /// <summary>
    /// On GetBattlefieldIsOk, shows the stored AI type in the UI; otherwise only the message.
    /// </summary>
    public virtual void ResultGetBattlefield(RequestResult code, Hashtable returnValues)
    {
        string Message = string.Empty;
        switch (code)
        {
            case RequestResult.GetBattlefieldIsOk:
                Message = "GetBattlefieldIsOk";
                break;
            case RequestResult.GetBattlefieldIsNoExist:
                Message = "GetBattlefieldIsNoExist";
                break;

            case RequestResult.Unkown:
                Message = "Unkown";
                break;
            case RequestResult.DbErroe:
                Message = "DbErroe";
                break;
            case RequestResult.Expection:
                Message = "Expection";
                break;
        }
        UnityEngine.Debug.Log(Message);

        if (photonUi)
        {
            photonUi.ChangeMessage(Message);
            if (code == RequestResult.GetBattlefieldIsOk)
            {
                // The AI type is read with the GetBattlefieldMessage key and converted to a string
                // for display.
                string aiType = returnValues[(byte)GetBattlefieldMessage.AiType].ToString();

                photonUi.ChangeShowBattlefieldInfo(aiType);
            }
        }
    }
    #endregion resultFunction







}
