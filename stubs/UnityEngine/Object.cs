// Stand-in for UnityEngine.Object (the Unity engine can't be had here): Unity's null rules,
// Instantiate, Destroy at the end of the frame, DontDestroyOnLoad, FindObjectOfType(s).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public partial class Object
	{
		static int nextId;
		readonly int id = ++nextId;
		internal bool destroyed, dying;
		string objName;
		public string name
		{
			get { return this is Component c && (object)c.go != null ? c.go.name : objName; }
			set { if (this is Component c && (object)c.go != null) c.go.name = value; else objName = value; }
		}

		public int GetInstanceID() { return id; }
		/// <summary>
		/// Unity prints the full type name here, as in "Cube (UnityEngine.GameObject)"; this stub
		/// gives only the short name, as in "Cube (GameObject)".
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public override bool Equals(object other) { return other is Object ? ReferenceEquals(this, other) : other == null && !Alive(this); }
		public override int GetHashCode() { return id; }

		internal static bool Alive(Object o) { return (object)o != null && !o.destroyed; }
		public static bool operator ==(Object x, Object y)
		{
			if (!Alive(x) || !Alive(y)) return !Alive(x) && !Alive(y);
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object exists) { return Alive(exists); }

		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, position, rotation); }

		public static void Destroy(Object obj) { if (Alive(obj)) Host.pendingDestroy.Add(obj); }
		public static void DestroyImmediate(Object obj) { Host.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go) go.transform.root.gameObject.keep = true;
		}

		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var list = new List<Object>();
			foreach (GameObject go in Host.AllObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) list.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c) && Alive(c) && (!(c is Behaviour b) || b.enabled)) list.Add(c);
			}
			return list.ToArray();
		}
	}
}

namespace UnityEngine
{
	using System.Collections;
	using System.Reflection;
	using System.Runtime.CompilerServices;

	/// <summary>Instantiate: copies a GameObject with its children and components. Script fields are copied as
	/// Unity serializes them (public or [SerializeField], not delegates or dictionaries); engine components copy
	/// all their state. References to objects inside the copied hierarchy point to their copies.</summary>
	static class Cloner
	{
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				var copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, typeof(Object), map, true);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject root;
			Host.suspendAwake++;
			try
			{
				root = CloneTree(src, null, map);
				foreach (var kv in map.ToList())
					if (kv.Key is Component c && !(c is Transform))
					{
						Type stop = c is MonoBehaviour ? typeof(MonoBehaviour) : c is Behaviour ? typeof(Behaviour) : typeof(Component);
						CopyFields(c, kv.Value, stop, map, c.GetType().Assembly == typeof(Object).Assembly);
					}
				root.name = src.name + "(Clone)";
				root.transform.localPosition = position ?? src.transform.position;
				root.transform.localRotation = rotation ?? src.transform.rotation;
			}
			finally { Host.suspendAwake--; }
			if (!root.isAsset && Host.suspendAwake == 0)
				foreach (GameObject g in GameObject.Tree(root.transform, false).ToList())
					foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
						if (Object.Alive(mb) && g.activeInHierarchy) mb.Activate();
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			var g = new GameObject(src.name) { tag = src.tag, layer = src.layer, IsPlaceholder = src.IsPlaceholder };
			g.activeSelfFlag = src.activeSelfFlag;
			map[src] = g;
			map[src.transform] = g.transform;
			g.transform.SetParentRaw(parent);
			g.transform.localPosition = src.transform.localPosition;
			g.transform.localRotation = src.transform.localRotation;
			g.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform || !Object.Alive(c)) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = g;
				if (c is Behaviour b) ((Behaviour)n).isEnabled = b.isEnabled;
				g.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in src.transform.children.ToList()) CloneTree(child.gameObject, g.transform, map);
			return g;
		}

		static void CopyFields(object src, object dst, Type stop, Dictionary<object, object> map, bool all)
		{
			for (Type t = src.GetType(); t != null && t != stop; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (all ? !f.IsLiteral : Serialized(f))
						f.SetValue(dst, Copy(f.GetValue(src), map, all));
		}

		static bool Serialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) return false;
			if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
			return SerializableType(f.FieldType);
		}
		static bool SerializableType(Type t)
		{
			// This accepts nested containers such as int[][] or List<List<int>>, so Instantiate
			// copies such script fields here, whereas Unity's serializer does not serialize them.
			if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsGenericType) return false;
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object Copy(object v, Dictionary<object, object> map, bool all)
		{
			// A script field holding null for a [Serializable] class stays null in the copy here,
			// whereas Unity's serializer fills such a field with a new instance.
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out object c) ? c : o;
			Type t = v.GetType();
			if (t.IsValueType || v is string || v is Delegate || v is Type) return v;
			// Two fields that share one [Serializable] class instance keep sharing a single copy
			// here through map, whereas Unity's serializer copies such instances by value, so its
			// clone gets two separate objects.
			if (map.TryGetValue(v, out object done)) return done;
			if (v is Array a)
			{
				var n = (Array)a.Clone();
				map[v] = n;
				if (a.Rank == 1 && !t.GetElementType().IsPrimitive)
					for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map, all), i);
				return n;
			}
			if (t.IsGenericType && (v is IList || v is IDictionary) && t.GetConstructor(Type.EmptyTypes) != null)
			{
				object n = Activator.CreateInstance(t);
				map[v] = n;
				if (v is IDictionary d) foreach (DictionaryEntry e in d) ((IDictionary)n)[Copy(e.Key, map, all)] = Copy(e.Value, map, all);
				else foreach (object item in (IList)v) ((IList)n).Add(Copy(item, map, all));
				return n;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType && t.Namespace?.StartsWith("System") != true || all && t.Assembly == typeof(Object).Assembly)
			{
				object n = RuntimeHelpers.GetUninitializedObject(t);
				map[v] = n;
				CopyFields(v, n, null, map, true);
				return n;
			}
			return v;
		}
	}
}
