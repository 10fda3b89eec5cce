// Stand-in for UnityEngine.GameObject: active flags, tag, layer, components, Find, messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed partial class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true, keep, isAsset;
		internal GameObject keepWith;
		Transform tr;
		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is accepted as a tag in this stub, unlike Unity, which throws when the tag
		/// isn't defined in the tag manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is stored as the layer here, while Unity accepts only layers 0 to 31 and logs an
		/// error for others.
		/// </summary>
		public int layer { get; set; }
		/// <summary>A blank stand-in for a missing asset or scene object (see Host).</summary>
		public bool IsPlaceholder { get; internal set; }

		public GameObject(string name)
		{
			this.name = name;
			isAsset = Host.buildingAsset > 0;
			tr = new Transform();
			tr.go = this;
			components.Add(tr);
			if (!isAsset) Host.Register(this);
		}

		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy { get { return activeSelfFlag && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public void SetActive(bool value)
		{
			if (activeSelfFlag == value) return;
			Host.ChangeActive(this, () => activeSelfFlag = value);
		}
		public void SetActiveRecursively(bool state)
		{
			Host.ChangeActive(this, () => SetSelfTree(tr, state));
		}
		static void SetSelfTree(Transform t, bool state)
		{
			t.gameObject.activeSelfFlag = state;
			foreach (Transform c in t.children) SetSelfTree(c, state);
		}

		// ---- components
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className)
		{
			Type t = Host.FindType(className);
			if (t == null) { Debug.LogError("AddComponent: no script named " + className); return null; }
			return AddComponent(t);
		}
		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (r.m_Type0 != null && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			var c = (Component)Activator.CreateInstance(componentType, true);
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour mb) mb.Added();
			return c;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && Alive(c)) return c;
			// On a placeholder, a missing non-abstract component type is added and returned,
			// unless a child holds one of its kind; Unity returns null when the object lacks the
			// component.
			if (IsPlaceholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !ChildHoldsKind(type)) return AddComponent(type);
			return null;
		}
		/// <summary>Whether a child already holds a component of the type's kind, its script base class (as the
		/// EZ GUI controls share one): a placeholder holding its control in a child, as a list tile holds its
		/// button, isn't given one of its own.</summary>
		bool ChildHoldsKind(Type type)
		{
			Type kind = type.BaseType;
			return kind != null && kind.Assembly != typeof(GameObject).Assembly
				&& Tree(tr, true).Skip(1).SelectMany(g => g.components).Any(c => kind.IsInstanceOfType(c) && Alive(c));
		}
		public T[] GetComponents<T>() where T : Component { return components.OfType<T>().Where(c => Alive(c)).ToArray(); }
		public T GetComponentInChildren<T>() where T : Component
		{
			return Tree(tr, false).SelectMany(g => g.components).OfType<T>().FirstOrDefault(c => Alive(c));
		}
		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			return Tree(tr, includeInactive).SelectMany(g => g.components).OfType<T>().Where(c => Alive(c)).ToArray();
		}
		internal static IEnumerable<GameObject> Tree(Transform t, bool includeInactive)
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy) yield break;
			yield return t.gameObject;
			foreach (Transform c in t.children.ToArray())
				foreach (GameObject g in Tree(c, includeInactive)) yield return g;
		}

		// ---- finding
		public static GameObject Find(string name)
		{
			bool rooted = name.StartsWith("/");
			string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (GameObject go in Host.AllObjects())
			{
				if (go.name != parts[0] || !go.activeInHierarchy || rooted && go.transform.parent != null) continue;
				if (parts.Length == 1) return go;
				Transform t = go.transform.Find(parts[1]);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		/// <summary>
		/// A tag that isn't defined gives an empty array in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Host.AllObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}

		// ---- messages
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Host.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
		}
	}
}
