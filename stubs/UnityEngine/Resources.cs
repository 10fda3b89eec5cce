// Stand-in for UnityEngine.Resources, TextAsset and ScriptableObject: Load gives a TextAsset read from
// <Host.ResourcesRoot>/<path>.txt, a prefab registered with Host.RegisterPrefab, or a blank placeholder.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public sealed partial class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			Type t = systemTypeInstance;
			string file = Path.Combine(Host.ResourcesRoot, path + ".txt");
			if ((t == typeof(Object) || t == typeof(TextAsset)) && File.Exists(file))
				return new TextAsset(File.ReadAllBytes(file)) { name = name };
			if (t == typeof(Object) || t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
			{
				GameObject go = Host.Prefab(path);
				return t == typeof(Object) || t == typeof(GameObject) ? go : go.GetComponent(t);
			}
			if (t == typeof(TextAsset) || t.IsAbstract) return null;
			// Where no asset exists at the path, a new instance is made, whereas Unity's Load
			// gives null.
			var o = (Object)Activator.CreateInstance(t, true);
			o.name = name;
			return o;
		}
		/// <summary>
		/// Frees nothing, unlike Unity, which unloads unused assets.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}

	public sealed partial class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset() : this(new byte[0]) { }
		internal TextAsset(byte[] data) { this.data = data; }
		public string text { get { return new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF'); } }
	}

	public partial class ScriptableObject : Object { }
}
