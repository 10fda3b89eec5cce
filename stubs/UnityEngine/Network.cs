// Stand-in for Unity's legacy networking (Network, NetworkPlayer, NetworkMessageInfo, BitStream and
// their enums) on one machine: this machine can host; there is no transport, so no one else ever
// connects and Connect fails through OnFailedToConnect. Network messages go to every active object's
// scripts through SendMessage, on the frame after the call (DeliverPending, run by the frame loop).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed partial class Network
	{
		static readonly List<KeyValuePair<string, object>> pending = new List<KeyValuePair<string, object>>();
		static readonly List<GameObject> instantiated = new List<GameObject>();
		static int listenPort;

		public static bool isServer { get; private set; }
		public static bool isClient { get { return false; } }
		public static NetworkPeerType peerType { get { return isServer ? NetworkPeerType.Server : NetworkPeerType.Disconnected; } }
		public static NetworkPlayer player { get { return new NetworkPlayer("127.0.0.1", listenPort); } }
		public static NetworkPlayer[] connections { get { return new NetworkPlayer[0]; } }
		public static int maxConnections { get; set; }
		public static string incomingPassword { get; set; }
		public static bool isMessageQueueRunning { get; set; } = true;
		public static string natFacilitatorIP { get; set; }
		public static int natFacilitatorPort { get; set; }
		public static string proxyIP { get; set; }
		public static int proxyPort { get; set; }
		public static bool useProxy { get; set; }
		public static NetworkLogLevel logLevel { get; set; }

		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
		{
			isServer = true;
			maxConnections = connections;
			Network.listenPort = listenPort;
			Post("OnServerInitialized", null);
			return NetworkConnectionError.NoError;
		}

		public static NetworkConnectionError Connect(string IP, int remotePort) { return Fail(); }
		public static NetworkConnectionError Connect(string IP, int remotePort, string password) { return Fail(); }
		public static NetworkConnectionError Connect(string GUID) { return Fail(); }
		public static NetworkConnectionError Connect(HostData hostData) { return Fail(); }
		public static NetworkConnectionError Connect(HostData hostData, string password) { return Fail(); }

		// The attempt starts fine and fails a frame later: there is no transport to reach anyone.
		static NetworkConnectionError Fail()
		{
			Post("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
			return NetworkConnectionError.NoError;
		}

		public static void Disconnect() { Disconnect(200); }
		public static void Disconnect(int timeout)
		{
			if (!isServer)
				return;
			isServer = false;
			listenPort = 0;
			Post("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
		}

		// Nobody is ever connected: there is no connection to close, no ping to measure and no buffered
		// RPC kept for a later joiner, and nothing is sent that could be switched off.
		public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification) { }
		public static int GetAveragePing(NetworkPlayer player) { return -1; }
		public static void RemoveRPCs(NetworkPlayer playerID, int group) { }
		public static void RemoveRPCsInGroup(int group) { }
		public static void SetSendingEnabled(int group, bool enabled) { }

		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
		{
			GameObject go = (GameObject)Object.Instantiate(prefab, position, rotation);
			instantiated.RemoveAll(g => !g);
			instantiated.Add(go);
			go.SendMessage("OnNetworkInstantiate", new NetworkMessageInfo(), SendMessageOptions.DontRequireReceiver);
			return go;
		}

		public static void Destroy(NetworkViewID viewID)
		{
			if (viewID.view)
				Object.Destroy(viewID.view.gameObject);
		}

		// Every object instantiated over the network here belongs to this machine's player.
		public static void DestroyPlayerObjects(NetworkPlayer playerID)
		{
			if (playerID != player)
				return;
			foreach (GameObject go in instantiated)
				if (go)
					Object.Destroy(go);
			instantiated.Clear();
		}

		internal static void Post(string message, object value)
		{
			pending.Add(new KeyValuePair<string, object>(message, value));
		}

		// Called by the frame loop once a frame: sends what was posted before this frame to the scripts.
		internal static void DeliverPending()
		{
			KeyValuePair<string, object>[] now = pending.ToArray();
			pending.Clear();
			foreach (KeyValuePair<string, object> m in now)
				foreach (GameObject go in Host.AllObjects())
					go.SendMessage(m.Key, m.Value, SendMessageOptions.DontRequireReceiver);
		}
	}

	public struct NetworkPlayer
	{
		public NetworkPlayer(string ip, int port) { ipAddress = ip; this.port = port; }
		public string ipAddress { get; }
		public int port { get; }
		public string externalIP { get { return ipAddress; } }
		public int externalPort { get { return port; } }
		public static bool operator ==(NetworkPlayer lhs, NetworkPlayer rhs) { return lhs.ipAddress == rhs.ipAddress && lhs.port == rhs.port; }
		public static bool operator !=(NetworkPlayer lhs, NetworkPlayer rhs) { return !(lhs == rhs); }
	}

	public struct NetworkMessageInfo
	{
	}

	// What OnSerializeNetworkView writes and reads: values in order, read back in the same order.
	public sealed partial class BitStream
	{
		readonly Queue<object> values = new Queue<object>();
		public bool isWriting { get; internal set; }
		public void Serialize(ref char value) { value = (char)Pass(value); }
		public void Serialize(ref float value) { value = (float)Pass(value); }
		object Pass(object value)
		{
			if (isWriting)
				values.Enqueue(value);
			return isWriting ? value : values.Dequeue();
		}
	}

	public enum RPCMode { All, AllBuffered, Others, OthersBuffered }
	public enum NetworkConnectionError { NoError, ConnectionFailed, CreateSocketOrThreadFailure, TooManyConnectedPlayers }
	public enum NetworkDisconnection { Disconnected }
	public enum NetworkLogLevel { Full }
	public enum NetworkPeerType { Disconnected, Server }
}
