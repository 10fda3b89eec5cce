// Stand-in for UnityEngine.PlayerPrefs: a real key/value store kept in the file Host.PlayerPrefsPath
// (one "type<TAB>key<TAB>value" line per key, key and value escaped); written at the end of every
// frame and when the process exits.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public sealed partial class PlayerPrefs
	{
		static Dictionary<string, object> store;
		static bool dirty, hooked;

		static Dictionary<string, object> Store
		{
			get
			{
				if (store != null) return store;
				store = new Dictionary<string, object>();
				if (!hooked) { hooked = true; AppDomain.CurrentDomain.ProcessExit += (s, e) => Flush(); }
				string path = Host.PlayerPrefsPath;
				if (File.Exists(path))
					foreach (string line in File.ReadAllLines(path))
					{
						string[] p = line.Split('\t');
						if (p.Length != 3) continue;
						string key = Uri.UnescapeDataString(p[1]), v = Uri.UnescapeDataString(p[2]);
						store[key] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture)
							: p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
					}
				return store;
			}
		}
		internal static void Unload() { store = null; dirty = false; }
		internal static void Flush()
		{
			if (!dirty || store == null) return;
			dirty = false;
			string dir = Path.GetDirectoryName(Path.GetFullPath(Host.PlayerPrefsPath));
			Directory.CreateDirectory(dir);
			File.WriteAllLines(Host.PlayerPrefsPath, store.Select(kv =>
				(kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(kv.Key) + "\t" +
				Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
		}
		static void Set(string key, object value) { Store[key] = value; dirty = true; }
		static T Get<T>(string key, T defaultValue) { return Store.TryGetValue(key, out object v) && v is T t ? t : defaultValue; }

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static void DeleteAll() { Store.Clear(); dirty = true; }
	}
}
