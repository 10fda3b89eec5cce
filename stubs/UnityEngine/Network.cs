// Stand-in for Unity's legacy networking (Network, NetworkPlayer, NetworkMessageInfo, BitStream and
// their enums): two Players on this machine stand for two devices, joined by a real loopback link (TCP
// on Network.localAddress). InitializeServer listens; Connect connects and is admitted or refused (the
// password, a full room). A reader thread per connection queues what arrives, and the frame loop
// handles the queue on the main thread (DeliverPending), so scripts only run there: the connection
// events, RPCs (NetworkView), network instantiation and destruction, and the views' state
// (OnSerializeNetworkView, sendRate times a second). The server runs what a client sends to it,
// passes on what is meant for the other clients and keeps the buffered calls for later joiners.
// Messages of this machine alone (OnServerInitialized, a refused connect) reach every active object's
// scripts on the frame after the call. With no link nothing is sent and nothing arrives.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace UnityEngine
{
	public sealed partial class Network
	{
		static readonly List<KeyValuePair<string, object>> pending = new List<KeyValuePair<string, object>>();
		static readonly ConcurrentQueue<KeyValuePair<Link, byte[]>> incoming = new ConcurrentQueue<KeyValuePair<Link, byte[]>>();
		static readonly List<Link> links = new List<Link>();	// the server: its clients; a client: its server
		static readonly List<KeyValuePair<int, byte[]>> buffer = new List<KeyValuePair<int, byte[]>>();	// the server's buffered calls, by group
		static readonly HashSet<int> sendingDisabled = new HashSet<int>();
		static TcpListener listener;
		static Link connecting;
		static NetworkPlayer me = new NetworkPlayer(-1, "127.0.0.1", 0);
		static int lastPlayer, lastViewID;

		/// <summary>Not Unity's: the loopback address this Player listens at and connects from (the Player's --lan-bind).</summary>
		public static string localAddress { get; set; } = "127.0.0.1";
		public static bool isServer { get; private set; }
		public static bool isClient { get; private set; }
		public static NetworkPeerType peerType
		{
			get { return isServer ? NetworkPeerType.Server : isClient ? NetworkPeerType.Client : connecting != null ? NetworkPeerType.Connecting : NetworkPeerType.Disconnected; }
		}
		public static NetworkPlayer player { get { return me; } }
		public static NetworkPlayer[] connections { get { return links.Select(l => l.player).ToArray(); } }
		public static int maxConnections { get; set; }
		public static string incomingPassword { get; set; }
		public static bool isMessageQueueRunning { get; set; } = true;
		public static float sendRate { get; set; } = 15;
		public static string natFacilitatorIP { get; set; }
		public static int natFacilitatorPort { get; set; }
		public static string proxyIP { get; set; }
		public static int proxyPort { get; set; }
		public static bool useProxy { get; set; }
		public static NetworkLogLevel logLevel { get; set; }

		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
		{
			try
			{
				listener = new TcpListener(IPAddress.Parse(localAddress), listenPort);
				listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
				listener.Start();
			}
			catch (SocketException)
			{
				listener = null;
				return NetworkConnectionError.CreateSocketOrThreadFailure;
			}
			TcpListener accepting = listener;
			new Thread(() => Accept(accepting)) { IsBackground = true }.Start();
			isServer = true;
			maxConnections = connections;
			me = new NetworkPlayer(0, localAddress, listenPort);
			Post("OnServerInitialized", null);
			return NetworkConnectionError.NoError;
		}

		static void Accept(TcpListener accepting)
		{
			try
			{
				while (true)
					new Link(accepting.AcceptTcpClient());
			}
			catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException) { }
		}

		public static NetworkConnectionError Connect(string IP, int remotePort) { return Connect(IP, remotePort, ""); }
		public static NetworkConnectionError Connect(string IP, int remotePort, string password)
		{
			TcpClient tcp = new TcpClient(new IPEndPoint(IPAddress.Parse(localAddress), 0));
			try { tcp.Connect(IP, remotePort); }
			catch (SocketException)
			{
				tcp.Close();
				return Unreachable();
			}
			connecting = new Link(tcp);
			connecting.Send(Message(Kind.Hello, w => w.Write(password ?? "")));
			return NetworkConnectionError.NoError;
		}
		// The attempt starts fine and fails a frame later, as Unity's does.
		static NetworkConnectionError Unreachable()
		{
			Post("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
			return NetworkConnectionError.NoError;
		}
		// A host of the master server's list is connected directly (no NAT facilitator on one machine).
		public static NetworkConnectionError Connect(string GUID) { return Connect(MasterServer.PollHostList().FirstOrDefault(h => h.guid == GUID), ""); }
		public static NetworkConnectionError Connect(HostData hostData) { return Connect(hostData, ""); }
		public static NetworkConnectionError Connect(HostData hostData, string password)
		{
			return hostData == null ? Unreachable() : Connect(hostData.ip[0], hostData.port, password);
		}

		public static void Disconnect() { Disconnect(200); }
		// Closing the sockets tells the other side at once: nothing waits for the timeout.
		public static void Disconnect(int timeout)
		{
			if (listener != null)
				listener.Stop();
			foreach (Link link in links)
				link.Close();
			if (connecting != null)
				connecting.Close();
			bool linked = isServer || isClient;
			links.Clear();
			buffer.Clear();
			listener = null;
			connecting = null;
			isServer = isClient = false;
			me = new NetworkPlayer(-1, localAddress, 0);
			if (linked)
				Post("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
		}

		public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification)
		{
			Link link = links.FirstOrDefault(l => l.player == target);
			if (link == null)
				return;
			link.Close();
			links.Remove(link);
			MasterServer.PlayersChanged();
			Post("OnPlayerDisconnected", target);
		}

		// No ping is measured on the loopback link.
		public static int GetAveragePing(NetworkPlayer player) { return -1; }

		public static void RemoveRPCs(NetworkPlayer playerID, int group)
		{
			buffer.RemoveAll(b => b.Key == group && Sender(b.Value) == playerID.index);
		}
		public static void RemoveRPCsInGroup(int group) { buffer.RemoveAll(b => b.Key == group); }
		public static void SetSendingEnabled(int group, bool enabled)
		{
			if (enabled)
				sendingDisabled.Remove(group);
			else
				sendingDisabled.Add(group);
		}

		public static NetworkViewID AllocateViewID() { return new NetworkViewID(((me.index + 2) << 16) | ++lastViewID); }

		// Creates the prefab here and, through the server, on every peer, with the same view ids.
		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
		{
			string path = Host.PrefabPath((GameObject)prefab);
			GameObject go = (GameObject)Object.Instantiate(prefab, position, rotation);
			int[] ids = go.GetComponentsInChildren<NetworkView>(true).Select(v => AllocateViewID().id).ToArray();
			if (path != null)
				Send(Message(Kind.Instantiate, w =>
				{
					w.Write(me.index);
					w.Write(group);
					w.Write(path);
					WriteValues(w, new object[] { position, rotation });
					WriteValues(w, ids.Cast<object>().ToArray());
				}), me.index, group, true, p => true);
			Created(go, ids, group);
			return go;
		}

		static void Created(GameObject go, int[] ids, int group)
		{
			NetworkView[] views = go.GetComponentsInChildren<NetworkView>(true);
			for (int i = 0; i < views.Length && i < ids.Length; i++)
			{
				views[i].id = ids[i];
				views[i].group = group;
			}
			go.SendMessage("OnNetworkInstantiate", new NetworkMessageInfo(), SendMessageOptions.DontRequireReceiver);
		}

		public static void Destroy(NetworkViewID viewID)
		{
			NetworkView view = viewID.view;
			if (view)
			{
				Object.Destroy(view.gameObject);
				Send(Message(Kind.Destroy, w => { w.Write(me.index); w.Write(viewID.id); }), me.index, view.group, false, v => true);
			}
		}

		// The objects the player instantiated over the network, here.
		public static void DestroyPlayerObjects(NetworkPlayer playerID)
		{
			foreach (NetworkView view in NetworkView.All())
				if (view.id >= 0x10000 && NetworkViewID.Owner(view.id) == playerID.index)
					Object.Destroy(view.transform.root.gameObject);
		}

		internal static void Post(string message, object value)
		{
			pending.Add(new KeyValuePair<string, object>(message, value));
		}

		static void SendAll(string message, object value)
		{
			foreach (GameObject go in Host.AllObjects())
				go.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
		}

		// Called by the frame loop once a frame: sends what was posted before this frame to the scripts,
		// then handles what arrived over the link while the message queue runs, then sends the views' state.
		internal static void DeliverPending()
		{
			KeyValuePair<string, object>[] now = pending.ToArray();
			pending.Clear();
			foreach (KeyValuePair<string, object> m in now)
				SendAll(m.Key, m.Value);
			while (isMessageQueueRunning && incoming.TryDequeue(out KeyValuePair<Link, byte[]> m))
				if (!m.Key.dropped)
					Receive(m.Key, m.Value);
			if (links.Count > 0 && Host.Frame % Math.Max(1, (int)Math.Round(1 / (sendRate * Time.step))) == 0)
				SendStates();
		}

		// ---- the link

		enum Kind : byte { Hello, Welcome, Refuse, Rpc, Instantiate, Destroy, State }

		sealed class Link
		{
			internal readonly TcpClient tcp;
			readonly NetworkStream stream;
			internal NetworkPlayer player;
			internal volatile bool dropped;

			internal Link(TcpClient tcp)
			{
				this.tcp = tcp;
				tcp.NoDelay = true;
				stream = tcp.GetStream();
				new Thread(Read) { IsBackground = true }.Start();
			}

			// Queues each message that arrives, then null when the link ends.
			void Read()
			{
				BinaryReader reader = new BinaryReader(stream);
				try
				{
					while (true)
					{
						int length = reader.ReadInt32();
						byte[] data = reader.ReadBytes(length);
						if (data.Length < length)
							break;
						incoming.Enqueue(new KeyValuePair<Link, byte[]>(this, data));
					}
				}
				catch (Exception e) when (e is IOException || e is ObjectDisposedException) { }
				incoming.Enqueue(new KeyValuePair<Link, byte[]>(this, null));
			}

			// A link that broke is seen ending by its reader.
			internal void Send(byte[] data)
			{
				try
				{
					stream.Write(BitConverter.GetBytes(data.Length), 0, 4);
					stream.Write(data, 0, data.Length);
				}
				catch (Exception e) when (e is IOException || e is ObjectDisposedException) { }
			}

			internal void Close()
			{
				dropped = true;
				tcp.Close();
			}
		}

		static byte[] Message(Kind kind, Action<BinaryWriter> write)
		{
			MemoryStream data = new MemoryStream();
			BinaryWriter w = new BinaryWriter(data);
			w.Write((byte)kind);
			write(w);
			return data.ToArray();
		}

		// Every message after Hello, Welcome and Refuse names its sender first.
		static int Sender(byte[] data) { return BitConverter.ToInt32(data, 1); }

		// Sends a message of this machine, or passes on one from a client (the server): the server to each
		// other client that the filter takes, keeping it for later joiners when buffered; a client to its server.
		static void Send(byte[] data, int sender, int group, bool buffered, Func<NetworkPlayer, bool> to)
		{
			if (sendingDisabled.Contains(group) && sender == me.index)
				return;
			if (isClient)
			{
				if (sender == me.index)
					links[0].Send(data);
				return;
			}
			if (!isServer)
				return;
			foreach (Link link in links)
				if (link.player.index != sender && to(link.player))
					link.Send(data);
			if (buffered)
				buffer.Add(new KeyValuePair<int, byte[]>(group, data));
		}

		static void Receive(Link link, byte[] data)
		{
			if (data == null)
			{
				Lost(link);
				return;
			}
			BinaryReader r = new BinaryReader(new MemoryStream(data));
			Kind kind = (Kind)r.ReadByte();
			switch (kind)
			{
				case Kind.Hello:
					Admit(link, r.ReadString());
					return;
				case Kind.Welcome:
					me = ReadPlayer(r);
					link.player = ReadPlayer(r);
					links.Add(link);
					connecting = null;
					isClient = true;
					SendAll("OnConnectedToServer", null);
					return;
				case Kind.Refuse:
					link.Close();
					connecting = null;
					SendAll("OnFailedToConnect", (NetworkConnectionError)r.ReadInt32());
					return;
			}
			int sender = r.ReadInt32();
			switch (kind)
			{
				case Kind.Rpc:
					int id = r.ReadInt32();
					string name = r.ReadString();
					int mode = r.ReadInt32(), target = r.ReadInt32();
					object[] args = ReadValues(r);
					NetworkView view = NetworkView.Find(id, name);
					SendRPC(data, sender, view ? view.group : 0, mode, target);
					if (view && (mode != -1 || target == me.index))
						NetworkView.Call(view.gameObject, name, true, args);
					break;
				case Kind.Instantiate:
					int group = r.ReadInt32();
					string path = r.ReadString();
					object[] at = ReadValues(r);
					GameObject go = (GameObject)Object.Instantiate(Host.Prefab(path), (Vector3)at[0], (Quaternion)at[1]);
					Created(go, ReadValues(r).Cast<int>().ToArray(), group);
					Send(data, sender, group, true, p => true);
					break;
				case Kind.Destroy:
					view = new NetworkViewID(r.ReadInt32()).view;
					if (view)
					{
						Object.Destroy(view.gameObject);
						Send(data, sender, view.group, false, p => true);
					}
					break;
				case Kind.State:
					view = NetworkView.Find(r.ReadInt32(), null);
					if (!view)
						break;
					BitStream stream = new BitStream();
					foreach (object v in ReadValues(r))
						stream.values.Enqueue(v);
					NetworkView.Call(view.gameObject, "OnSerializeNetworkView", false, stream, new NetworkMessageInfo());
					Send(data, sender, view.group, false, p => true);
					break;
			}
		}

		// The server lets a client in when the password is right and the room has space.
		static void Admit(Link link, string password)
		{
			NetworkConnectionError error = !isServer ? NetworkConnectionError.ConnectionFailed
				: password != (incomingPassword ?? "") ? NetworkConnectionError.InvalidPassword
				: links.Count >= maxConnections ? NetworkConnectionError.TooManyConnectedPlayers : NetworkConnectionError.NoError;
			if (error != NetworkConnectionError.NoError)
			{
				link.Send(Message(Kind.Refuse, w => w.Write((int)error)));
				link.Close();
				return;
			}
			IPEndPoint from = (IPEndPoint)link.tcp.Client.RemoteEndPoint;
			link.player = new NetworkPlayer(++lastPlayer, from.Address.ToString(), from.Port);
			link.Send(Message(Kind.Welcome, w => { WritePlayer(w, link.player); WritePlayer(w, me); }));
			foreach (KeyValuePair<int, byte[]> b in buffer)
				link.Send(b.Value);
			links.Add(link);
			MasterServer.PlayersChanged();
			SendAll("OnPlayerConnected", link.player);
		}

		static void Lost(Link link)
		{
			link.Close();
			if (link == connecting)
			{
				connecting = null;
				SendAll("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
			}
			if (!links.Remove(link))
				return;
			if (isServer)
			{
				MasterServer.PlayersChanged();
				SendAll("OnPlayerDisconnected", link.player);
				return;
			}
			isClient = false;
			me = new NetworkPlayer(-1, localAddress, 0);
			SendAll("OnDisconnectedFromServer", NetworkDisconnection.LostConnection);
		}

		// ---- RPCs and state

		// An RPC: this machine's call goes out over a link, one from a client is passed on by the server.
		internal static void SendRPC(NetworkView view, string name, int mode, int target, object[] args)
		{
			if (isServer || isClient)
				SendRPC(RPCMessage(view, name, mode, target, args), me.index, view.group, mode, target);
		}

		static void SendRPC(byte[] data, int sender, int group, int mode, int target)
		{
			Send(data, sender, group, mode == (int)RPCMode.AllBuffered || mode == (int)RPCMode.OthersBuffered,
				p => mode == -1 ? p.index == target : mode != (int)RPCMode.Server);
		}

		static byte[] RPCMessage(NetworkView view, string name, int mode, int target, object[] args)
		{
			return Message(Kind.Rpc, w =>
			{
				w.Write(me.index);
				w.Write(view.id);
				w.Write(name);
				w.Write(mode);
				w.Write(target);
				WriteValues(w, args);
			});
		}

		// The owner writes the state of each of its views (OnSerializeNetworkView) and sends it.
		static void SendStates()
		{
			foreach (NetworkView view in NetworkView.All())
			{
				if (view.id == 0 || !view.isMine || sendingDisabled.Contains(view.group) || !view.gameObject.activeInHierarchy)
					continue;
				BitStream stream = new BitStream { isWriting = true };
				NetworkView.Call(view.gameObject, "OnSerializeNetworkView", false, stream, new NetworkMessageInfo());
				if (stream.values.Count > 0)
					Send(Message(Kind.State, w => { w.Write(me.index); w.Write(view.id); WriteValues(w, stream.values.ToArray()); }), me.index, view.group, false, p => true);
			}
		}

		// ---- values on the wire

		internal static void WriteValues(BinaryWriter w, object[] values)
		{
			w.Write(values.Length);
			foreach (object v in values)
				switch (v)
				{
					case null: w.Write((byte)0); break;
					case int i: w.Write((byte)1); w.Write(i); break;
					case float f: w.Write((byte)2); w.Write(f); break;
					case string s: w.Write((byte)3); w.Write(s); break;
					case bool b: w.Write((byte)4); w.Write(b); break;
					case char c: w.Write((byte)5); w.Write((ushort)c); break;
					case Vector3 p: w.Write((byte)6); w.Write(p.x); w.Write(p.y); w.Write(p.z); break;
					case Quaternion q: w.Write((byte)7); w.Write(q.x); w.Write(q.y); w.Write(q.z); w.Write(q.w); break;
					case NetworkViewID id: w.Write((byte)8); w.Write(id.id); break;
					case NetworkPlayer p: w.Write((byte)9); WritePlayer(w, p); break;
					case Enum e: w.Write((byte)1); w.Write(Convert.ToInt32(e)); break;
					default: throw new ArgumentException("Can't send a " + v.GetType().Name + " over the network.");
				}
		}

		internal static object[] ReadValues(BinaryReader r)
		{
			object[] values = new object[r.ReadInt32()];
			for (int i = 0; i < values.Length; i++)
				switch (r.ReadByte())
				{
					case 1: values[i] = r.ReadInt32(); break;
					case 2: values[i] = r.ReadSingle(); break;
					case 3: values[i] = r.ReadString(); break;
					case 4: values[i] = r.ReadBoolean(); break;
					case 5: values[i] = (char)r.ReadUInt16(); break;
					case 6: values[i] = new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle()); break;
					case 7: values[i] = new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle()); break;
					case 8: values[i] = new NetworkViewID(r.ReadInt32()); break;
					case 9: values[i] = ReadPlayer(r); break;
				}
			return values;
		}

		static void WritePlayer(BinaryWriter w, NetworkPlayer p)
		{
			w.Write(p.index);
			w.Write(p.ipAddress ?? "");
			w.Write(p.port);
		}

		static NetworkPlayer ReadPlayer(BinaryReader r) { return new NetworkPlayer(r.ReadInt32(), r.ReadString(), r.ReadInt32()); }
	}

	// A peer: the server is 0, the clients 1, 2, ... in the order they joined.
	public struct NetworkPlayer
	{
		internal readonly int index;
		internal NetworkPlayer(int index, string ip, int port) { this.index = index; ipAddress = ip; this.port = port; }
		public string ipAddress { get; }
		public int port { get; }
		public string externalIP { get { return ipAddress; } }
		public int externalPort { get { return port; } }
		public static bool operator ==(NetworkPlayer lhs, NetworkPlayer rhs) { return lhs.index == rhs.index; }
		public static bool operator !=(NetworkPlayer lhs, NetworkPlayer rhs) { return !(lhs == rhs); }
		public override bool Equals(object other) { return other is NetworkPlayer p && p == this; }
		public override int GetHashCode() { return index; }
		public override string ToString() { return index.ToString(); }
	}

	public struct NetworkMessageInfo
	{
	}

	// What OnSerializeNetworkView writes and reads: values in order, read back in the same order.
	public sealed partial class BitStream
	{
		internal readonly Queue<object> values = new Queue<object>();
		public bool isWriting { get; internal set; }
		public bool isReading { get { return !isWriting; } }
		public void Serialize(ref char value) { value = (char)Pass(value); }
		public void Serialize(ref float value) { value = (float)Pass(value); }
		public void Serialize(ref Vector3 value) { value = (Vector3)Pass(value); }
		public void Serialize(ref Quaternion value) { value = (Quaternion)Pass(value); }
		object Pass(object value)
		{
			if (isWriting)
				values.Enqueue(value);
			return isWriting ? value : values.Dequeue();
		}
	}

	public enum RPCMode { Server, Others, OthersBuffered, All, AllBuffered }
	public enum NetworkConnectionError { NoError, ConnectionFailed, CreateSocketOrThreadFailure, TooManyConnectedPlayers, InvalidPassword }
	public enum NetworkDisconnection { LostConnection, Disconnected }
	public enum NetworkLogLevel { Full }
	public enum NetworkPeerType { Disconnected, Server, Client, Connecting }
}
