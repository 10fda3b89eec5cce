// Stand-ins for the Unity attributes the scripts carry (editor and network markers; no behaviour of their own
// except SerializeField, which Instantiate honours when it copies fields).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed partial class HideInInspector : System.Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed partial class SerializeField : System.Attribute { }

	[AttributeUsage(AttributeTargets.Method)]
	public sealed partial class RPC : System.Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed partial class AddComponentMenu : System.Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed partial class RequireComponent : System.Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
