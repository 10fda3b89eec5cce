// Stand-in for Unity's NetworkView and NetworkViewID on one machine: every view is this machine's;
// an RPC to All or AllBuffered runs the [RPC] method of that name on the scripts of the view's
// GameObject here, through reflection, with the given arguments; Others reaches nobody.
using System.Reflection;

namespace UnityEngine
{
	public sealed partial class NetworkView : Behaviour
	{
		public int group { get; set; }
		public bool isMine { get { return true; } }
		public NetworkViewID viewID { get { return new NetworkViewID(this); } }

		public void RPC(string name, RPCMode mode, params object[] args)
		{
			if (mode != RPCMode.All && mode != RPCMode.AllBuffered)
				return;
			foreach (MonoBehaviour script in gameObject.GetComponents<MonoBehaviour>())
				foreach (MethodInfo method in script.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (method.Name == name && method.IsDefined(typeof(RPC), true))
						try { method.Invoke(script, args); }
						catch (TargetInvocationException e) { Host.LogException(e.InnerException); }
		}
	}

	// A view's ID on this machine is the view itself.
	public struct NetworkViewID
	{
		internal readonly NetworkView view;
		internal NetworkViewID(NetworkView view) { this.view = view; }
		public static bool operator ==(NetworkViewID lhs, NetworkViewID rhs) { return ReferenceEquals(lhs.view, rhs.view); }
		public static bool operator !=(NetworkViewID lhs, NetworkViewID rhs) { return !(lhs == rhs); }
	}
}
