// Stand-in for Unity's networkView shortcut on Component and GameObject: the object's NetworkView.
namespace UnityEngine
{
	public partial class Component
	{
		public NetworkView networkView { get { return GetComponent<NetworkView>(); } }
	}

	public sealed partial class GameObject
	{
		public NetworkView networkView { get { return GetComponent<NetworkView>(); } }
	}
}
