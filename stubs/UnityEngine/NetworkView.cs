// Stand-in for Unity's NetworkView and NetworkViewID. A view's id is the same on every peer: the scene
// builder's views are numbered in the order it made them (owned by the server), Network.Instantiate and
// AllocateViewID take ids from the owner's range; a view made otherwise has none. RPC runs the [RPC]
// method of that name on the scripts of the view's GameObject, through reflection: here when the mode
// takes this machine in (All, AllBuffered; Server on the server; this machine's NetworkPlayer), and on
// the peers the mode names, through the link (Network), which sends the arguments by type.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed partial class NetworkView : Behaviour
	{
		internal int id;
		public int group { get; set; }
		public bool isMine { get { return id == 0 || Network.peerType == NetworkPeerType.Disconnected || NetworkViewID.Owner(id) == Network.player.index; } }
		public NetworkViewID viewID { get { return new NetworkViewID(id); } }

		public void RPC(string name, RPCMode mode, params object[] args) { RPC(name, (int)mode, -1, args); }
		public void RPC(string name, NetworkPlayer target, params object[] args) { RPC(name, -1, target.index, args); }

		void RPC(string name, int mode, int target, object[] args)
		{
			Network.SendRPC(this, name, mode, target, args);
			if (mode == (int)RPCMode.All || mode == (int)RPCMode.AllBuffered || mode == (int)RPCMode.Server && Network.isServer
				|| mode == -1 && target == Network.player.index)
				Call(gameObject, name, true, args);
		}

		/// <summary>Called by the frame loop once the scene builder is done: numbers its views in the order it made them.</summary>
		internal static void NumberSceneViews()
		{
			int number = 0;
			foreach (NetworkView view in All())
				if (view.id == 0)
					view.id = ++number;
		}

		internal static IEnumerable<NetworkView> All()
		{
			return Host.AllObjects().SelectMany(g => g.components.OfType<NetworkView>()).Where(v => Alive(v)).ToList();
		}

		/// <summary>The live view of that id (when scenes' views share it, the one whose scripts have the RPC).</summary>
		internal static NetworkView Find(int id, string rpc)
		{
			return All().FirstOrDefault(v => v.id == id && (rpc == null || v.gameObject.GetComponents<MonoBehaviour>().Any(s => Methods(s.GetType(), rpc, true).Length > 0)));
		}

		static readonly Dictionary<(Type, string, bool), MethodInfo[]> methods = new Dictionary<(Type, string, bool), MethodInfo[]>();
		static MethodInfo[] Methods(Type type, string name, bool rpc)
		{
			if (!methods.TryGetValue((type, name, rpc), out MethodInfo[] found))
				methods[(type, name, rpc)] = found = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.Where(m => m.Name == name && (!rpc || m.IsDefined(typeof(RPC), true))).ToArray();
			return found;
		}

		/// <summary>Calls the method on every script of the object that has it; a last NetworkMessageInfo parameter
		/// is filled in, an enum parameter takes the int it was sent as.</summary>
		internal static void Call(GameObject go, string name, bool rpc, params object[] args)
		{
			foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
				foreach (MethodInfo method in Methods(script.GetType(), name, rpc))
				{
					ParameterInfo[] ps = method.GetParameters();
					object[] call = ps.Length == args.Length + 1 && ps[args.Length].ParameterType == typeof(NetworkMessageInfo)
						? args.Concat(new object[] { new NetworkMessageInfo() }).ToArray() : (object[])args.Clone();
					for (int i = 0; i < call.Length && i < ps.Length; i++)
						if (ps[i].ParameterType.IsEnum && call[i] is int)
							call[i] = Enum.ToObject(ps[i].ParameterType, call[i]);
						else if (ps[i].ParameterType == typeof(int) && call[i] is Enum)
							call[i] = Convert.ToInt32(call[i]);
					try { method.Invoke(script, call); }
					catch (TargetInvocationException e) { Host.LogException(e.InnerException); }
					catch (Exception e) when (e is ArgumentException || e is TargetParameterCountException) { Debug.LogError("RPC " + name + ": " + e.Message); }
				}
		}
	}

	// A view's id: below 0x10000 a scene view (the server's); above, the owner's index + 2 in the high bits.
	public struct NetworkViewID
	{
		internal readonly int id;
		internal NetworkViewID(int id) { this.id = id; }
		internal NetworkView view { get { return id == 0 ? null : NetworkView.Find(id, null); } }
		internal static int Owner(int id) { return id < 0x10000 ? 0 : (id >> 16) - 2; }
		public static bool operator ==(NetworkViewID lhs, NetworkViewID rhs) { return lhs.id == rhs.id; }
		public static bool operator !=(NetworkViewID lhs, NetworkViewID rhs) { return !(lhs == rhs); }
		public override bool Equals(object other) { return other is NetworkViewID v && v == this; }
		public override int GetHashCode() { return id; }
	}
}
