// The headless host of the engine stand-in (no Unity engine here): scene registry and loading, the frame
// loop (Start, FixedUpdate, Update, Invoke, coroutines, LateUpdate, OnGUI, end of frame), destroys,
// prefabs and placeholders, and the input/GUI queues the Player and the tests feed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		// ---- state
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<(string name, Action<string> build, int count)> scenes = new List<(string, Action<string>, int)>();
		static readonly Dictionary<string, Action<GameObject>> prefabSetups = new Dictionary<string, Action<GameObject>>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static int buildingAsset, suspendAwake;
		static bool inFrame, loading;
		internal static string pendingLoad;
		internal static AsyncOperation pendingLoadOp;

		internal class Invocation { public MonoBehaviour owner; public string method; public float at, repeat; }

		/// <summary>Frames run since the start (or the last Reset).</summary>
		public static int Frame { get; private set; }
		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested { get; set; }
		/// <summary>File where PlayerPrefs persists.</summary>
		public static string PlayerPrefsPath
		{
			get { return prefsPath; }
			set { if (prefsPath != value) { PlayerPrefs.Flush(); prefsPath = value; PlayerPrefs.Unload(); } }
		}
		static string prefsPath = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
		/// <summary>Folder of Resources (TextAssets are Resources/&lt;path&gt;.txt).</summary>
		public static string ResourcesRoot { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
		/// <summary>Application.levelCount: the number of scenes in the build (default: the scenes the registered builders serve).</summary>
		public static int LevelCount { get { return levelCount ?? scenesServed; } set { levelCount = value; } }
		static int? levelCount;
		static int scenesServed;
		/// <summary>Labels, button texts and field texts drawn by OnGUI in the last frame.</summary>
		public static List<string> GuiTexts { get; internal set; } = new List<string>();

		// ---- scenes
		/// <summary>Registers the builder of a scene; a name ending in '*' serves the names of that prefix and a number 1..count,
		/// count scenes of the build.</summary>
		public static void RegisterScene(string name, Action<string> build, int count = 1) { scenes.Add((name, build, count)); scenesServed += count; }

		/// <summary>Loads the first scene.</summary>
		public static void Start(string firstScene) { LoadScene(firstScene, false); }

		internal static void RequestLoad(string name, AsyncOperation op)
		{
			if (!inFrame && !loading) { LoadScene(name, true); if (op != null) op.isDone = true; return; }
			pendingLoad = name;
			pendingLoadOp = op;
		}

		static void LoadScene(string name, bool notify)
		{
			int index = scenes.FindIndex(s => s.name == name);
			if (index < 0) index = scenes.FindIndex(s => s.name.EndsWith("*") && name.StartsWith(s.name.Substring(0, s.name.Length - 1))
				&& int.TryParse(name.Substring(s.name.Length - 1), out int n) && n >= 1 && n <= s.count);
			if (index < 0)
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded: no scene builder is registered for that name.");
				return;
			}
			ProcessDestroys();
			foreach (GameObject root in objects.Where(g => g.transform.parent == null).ToList())
				if (!Kept(root)) DestroyNow(root);
			Application.loadedLevelName = name;
			Console.WriteLine("[scene] " + name);
			loading = true;
			try
			{
				suspendAwake++;
				try { scenes[index].build(name); }
				finally { suspendAwake--; }
				NetworkView.NumberSceneViews();
				ActivatePending();
				if (notify)
					foreach (GameObject go in AllObjects())
						if (!go.destroyed && go.activeInHierarchy) Send(go, "OnLevelWasLoaded", index);
			}
			finally { loading = false; }
		}
		static bool Kept(GameObject root)
		{
			if (root.keep) return true;
			GameObject owner = root.keepWith;
			return Object.Alive(owner) && owner != root && Kept(owner.transform.root.gameObject);
		}
		static void ActivatePending()
		{
			foreach (GameObject go in AllObjects())
				if (!go.destroyed && go.activeInHierarchy)
					foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
						if (Object.Alive(mb)) mb.Activate();
		}

		// ---- frames
		public static void RunFrames(int n) { for (int i = 0; i < n && !QuitRequested; i++) RunFrame(); }
		public static void RunSeconds(float s) { RunFrames((int)Math.Ceiling(s / Time.step - 1e-4)); }
		public static void RunFrame()
		{
			Time.frameCount = ++Frame;
			Input.BeginFrame();
			inFrame = true;
			try
			{
				StartPending();
				Network.DeliverPending();
				StartPending();		// what the RPCs made starts before any update of this frame
				Message("FixedUpdate");
				Physics.Step();
				Message("Update");
				RunInvokes();
				RunCoroutines(false);
				Animation.Step();
				ParticleEmitter.Step();
				StartPending();
				Message("LateUpdate");
				GUI.BeginFrame();
				Message("OnGUI");
				GUI.EndFrame();
				RunCoroutines(true);
			}
			finally { inFrame = false; }
			ProcessDestroys();
			if (pendingLoad != null)
			{
				string name = pendingLoad;
				AsyncOperation op = pendingLoadOp;
				pendingLoad = null;
				pendingLoadOp = null;
				LoadScene(name, true);
				if (op != null) op.isDone = true;
			}
			PlayerPrefs.Flush();
		}

		// every caller copies the result to a list before any script runs, so no copies here
		static IEnumerable<MonoBehaviour> Behaviours()
		{
			foreach (GameObject go in objects)
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is MonoBehaviour mb && !mb.destroyed && mb.isEnabled) yield return mb;
		}
		static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.isEnabled && mb.gameObject.activeInHierarchy; }
		static void StartPending()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				var list = Behaviours().Where(mb => mb.awoken && !mb.started).ToList();
				if (list.Count == 0) return;
				foreach (MonoBehaviour mb in list)
					if (!mb.started && Runs(mb)) { mb.started = true; Call(mb, "Start"); }
			}
		}
		static void Message(string name)
		{
			foreach (MonoBehaviour mb in Behaviours().ToList())
				if (mb.started && Runs(mb)) Call(mb, name);
		}
		static void RunInvokes()
		{
			foreach (Invocation inv in invokes.Where(i => i.at <= Time.time + 1e-4f).OrderBy(i => i.at).ToList())
			{
				if (!invokes.Contains(inv)) continue;
				if (inv.repeat > 0) inv.at += inv.repeat; else invokes.Remove(inv);
				if (!Object.Alive(inv.owner)) { invokes.Remove(inv); continue; }
				MethodInfo m = FindMethod(inv.owner.GetType(), inv.method, false);
				if (m == null) Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
				else Invoke(inv.owner, m, null);
			}
		}
		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToList())
				if (co.Ready(endOfFrame)) co.Step();
		}

		// ---- objects
		internal static void Register(GameObject go) { objects.Add(go); }
		/// <summary>Live scene GameObjects (not assets), in creation order.</summary>
		public static IEnumerable<GameObject> AllObjects() { return objects.Where(g => !g.destroyed).ToList(); }

		internal static void ProcessDestroys()
		{
			while (pendingDestroy.Count > 0)
			{
				var list = pendingDestroy.ToList();
				pendingDestroy.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
		}
		internal static void DestroyNow(Object obj)
		{
			if (!Object.Alive(obj) || obj.dying) return;
			obj.dying = true;
			if (obj is GameObject go)
			{
				var tree = GameObject.Tree(go.transform, true).ToList();
				foreach (GameObject g in tree)
					foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList()) Ending(mb);
				go.transform.SetParentRaw(null);
				foreach (GameObject g in tree)
				{
					g.destroyed = true;
					foreach (Component c in g.components) c.destroyed = true;
					objects.Remove(g);
				}
			}
			else if (obj is Transform) { obj.dying = false; Debug.LogError("Can't destroy Transform component of '" + obj.name + "'."); }
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb) Ending(mb);
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
			else obj.destroyed = true;
		}
		static void Ending(MonoBehaviour mb)
		{
			if (mb.destroyed) return;
			mb.Deactivate();
			if (mb.awoken) Call(mb, "OnDestroy");
			invokes.RemoveAll(i => i.owner == (object)mb);
		}

		/// <summary>Runs a change of active flags or parents and sends Awake/OnEnable/OnDisable where it changes activeInHierarchy.</summary>
		internal static void ChangeActive(GameObject go, Action change)
		{
			var tree = GameObject.Tree(go.transform, true).ToList();
			var before = tree.Select(g => g.activeInHierarchy).ToList();
			change();
			if (go.isAsset || suspendAwake > 0) return;
			for (int i = 0; i < tree.Count; i++)
			{
				bool now = tree[i].activeInHierarchy;
				if (now == before[i] || tree[i].destroyed) continue;
				foreach (MonoBehaviour mb in tree[i].components.OfType<MonoBehaviour>().ToList())
					if (now) mb.Activate(); else mb.Deactivate();
			}
		}

		// ---- reflection: messages
		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
		/// <summary>The method a message of that name reaches on type t (any visibility, most derived first, at most one parameter).</summary>
		internal static MethodInfo FindMethod(Type t, string name, bool withArg)
		{
			if (methods.TryGetValue((t, name, withArg), out MethodInfo found)) return found;
			for (Type b = t; b != null && b != typeof(MonoBehaviour) && found == null; b = b.BaseType)
			{
				var ms = b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1).ToList();
				found = ms.FirstOrDefault(m => m.GetParameters().Length == (withArg ? 1 : 0)) ?? ms.FirstOrDefault();
			}
			return methods[(t, name, withArg)] = found;
		}
		/// <summary>Calls the message on one behaviour, if it has it; an IEnumerator result runs as a coroutine.</summary>
		internal static bool Call(MonoBehaviour mb, string name, object arg = null)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, arg != null);
			if (m == null) return false;
			object r = Invoke(mb, m, arg);
			if (r is IEnumerator e) mb.StartCoroutine(e);
			return true;
		}
		/// <summary>SendMessage: calls the method on every script of the object; false when none has it.</summary>
		internal static bool Send(GameObject go, string name, object arg)
		{
			if (!go.isAsset && !go.activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in go.components.ToList())
				if (c is MonoBehaviour mb && !mb.destroyed)
					any |= Call(mb, name, arg);
			return any;
		}
		internal static object Invoke(object target, MethodInfo m, object arg)
		{
			if (m == null) return null;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				if (arg == null) arg = pt.IsValueType ? Activator.CreateInstance(pt) : null;
				else if (!pt.IsInstanceOfType(arg) && arg is IConvertible && (pt.IsPrimitive || pt.IsEnum))
					arg = pt.IsEnum ? Enum.ToObject(pt, arg) : Convert.ChangeType(arg, pt);
				args = new[] { arg };
			}
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { LogException(e.InnerException); }
			catch (ArgumentException e) { LogException(e); }
			return null;
		}
		internal static void LogException(Exception e) { Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }

		static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();
		/// <summary>A component type by class name, searched in the loaded assemblies.</summary>
		internal static Type FindType(string className)
		{
			if (typesByName.TryGetValue(className, out Type t)) return t;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] ts;
				try { ts = a.GetTypes(); } catch (ReflectionTypeLoadException e) { ts = e.Types.Where(x => x != null).ToArray(); }
				t = ts.FirstOrDefault(x => (x.FullName == className || x.Name == className) && typeof(Component).IsAssignableFrom(x));
				if (t != null) break;
			}
			return typesByName[className] = t;
		}

		// ---- prefabs and placeholders
		/// <summary>Resources.Load(resourcePath) returns a prefab (an asset) built once by setup.</summary>
		public static void RegisterPrefab(string resourcePath, Action<GameObject> setup) { prefabSetups[resourcePath] = setup; prefabs.Remove(resourcePath); }
		/// <summary>The asset at a Resources path: the registered prefab, else a blank placeholder (each built once).</summary>
		internal static GameObject Prefab(string path)
		{
			if (prefabs.TryGetValue(path, out GameObject go) && go) return go;
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (!prefabSetups.TryGetValue(path, out Action<GameObject> setup)) return prefabs[path] = Placeholder(name);
			buildingAsset++;
			try
			{
				go = new GameObject(name);
				setup(go);
			}
			finally { buildingAsset--; }
			return prefabs[path] = go;
		}
		/// <summary>The Resources path a prefab was loaded by (Network.Instantiate names it to the peers).</summary>
		internal static string PrefabPath(GameObject prefab) { return prefabs.FirstOrDefault(p => p.Value == prefab).Key; }
		/// <summary>A blank placeholder GameObject (an asset unless asset is false).</summary>
		internal static GameObject Placeholder(string name, bool asset = true)
		{
			if (asset) buildingAsset++;
			try { return new GameObject(name) { IsPlaceholder = true }; }
			finally { if (asset) buildingAsset--; }
		}
		internal static Transform PlaceholderChild(Transform parent, string name)
		{
			GameObject g = Placeholder(name, parent.gameObject.isAsset);
			g.transform.SetParentRaw(parent);
			return g.transform;
		}
		/// <summary>Fills each null public field of the script whose type is a UnityEngine.Object type with a blank
		/// placeholder of that type: GameObject and Component types get a placeholder scene object named after the
		/// field, kept on level loads along with the script's object; other types a blank asset. [HideInInspector]
		/// and [NonSerialized] fields are left alone: no scene sets those.</summary>
		public static void FillPlaceholders(object script)
		{
			GameObject owner = (script as Component)?.gameObject;
			foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || f.IsDefined(typeof(HideInInspector)) || !typeof(Object).IsAssignableFrom(f.FieldType)
					|| f.GetValue(script) != null) continue;
				Object p = MakePlaceholder(f.FieldType, f.Name, owner);
				if (p != null) f.SetValue(script, p);
			}
		}
		internal static Object MakePlaceholder(Type t, string name, GameObject owner)
		{
			if (t.IsAbstract) return null;
			if (t == typeof(GameObject) || t == typeof(Object) || typeof(Component).IsAssignableFrom(t))
			{
				GameObject g = Placeholder(name, owner != null && owner.isAsset);
				g.keepWith = owner;
				if (t == typeof(GameObject) || t == typeof(Object)) return g;
				return t == typeof(Transform) ? g.transform : g.GetComponent(t);
			}
			var o = (Object)Activator.CreateInstance(t, true);
			o.name = name;
			return o;
		}

		// ---- input and GUI
		/// <summary>Holds key k down in the next frame (GetKey/GetKeyDown), released the frame after (GetKeyUp).</summary>
		public static void PressKey(KeyCode k) { Input.queue.Add(() => Input.Press(k)); }
		/// <summary>Taps the screen at x,y in the next frame: touch Began and mouse button 0 down there; Ended/up the frame after.</summary>
		public static void Touch(float x, float y) { Input.queue.Add(() => Input.Tap(x, y)); }
		/// <summary>Holds a touch at x1,y1 from the next frame and moves it to x2,y2 over frames frames, then lifts it.</summary>
		public static void Drag(float x1, float y1, float x2, float y2, int frames) { Input.queue.Add(() => Input.Drag(new Vector2(x1, y1), new Vector2(x2, y2), frames)); }
		/// <summary>Types text in the next frame: Input.inputString and the focused GUI text field.</summary>
		public static void TypeText(string text) { Input.queue.Add(() => { Input.inputString += text; GUI.typed += text; }); }
		/// <summary>In the next frame's OnGUI, the GUI.Button whose text equals label returns true (once); a text field with that text takes the focus.</summary>
		public static void ClickGui(string label) { Input.queue.Add(() => GUI.clicks.Add(label)); }

		/// <summary>For tests: destroys every object (kept ones too) and clears time, input, invokes, coroutines, loads; keeps the registries.</summary>
		public static void Reset()
		{
			ProcessDestroys();
			foreach (GameObject root in objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(root);
			objects.Clear();
			pendingDestroy.Clear();
			invokes.Clear();
			coroutines.Clear();
			prefabs.Clear();
			pendingLoad = null;
			pendingLoadOp = null;
			buildingAsset = suspendAwake = 0;
			Frame = 0;
			QuitRequested = false;
			Time.frameCount = 0;
			Time.fixedDeltaTime = 0.02f;
			Input.Reset();
			GUI.Reset();
			GuiTexts = new List<string>();
			Application.loadedLevelName = "";
			PlayerPrefs.Flush();
			PlayerPrefs.Unload();
		}
	}
}
