// The scene builders: for each scene name the scripts load, the few root objects the scripts look up
// (named and tagged as they expect), with the scripts that scene needs. Scenes, prefabs and art don't exist
// here: editor fields get blank placeholders (Host.FillPlaceholders), prefabs the code uses through a game
// script carry that script (Prefabs.cs). Also the Player's `press`, `screen` and `--server`.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Scenes
{
	public const string FirstScene = "Logo";
	/// <summary>--debug: the scenes hold the game's tools for its testers (DebugTool).</summary>
	public static bool WithDebugTools;

	public static void Register()
	{
		Host.RegisterScene(FirstScene, Logo);
		Host.RegisterScene(Global.LoadSceneName, Loading);
		Host.RegisterScene(Global.CharacterSceneName, CharacterSelect);
		Host.RegisterScene(Global.ShopSceneName, Shop);
		Host.RegisterScene("Wave_*", Wave, Global.MAX_LEVEL);	// Wave_1..Wave_MAX_LEVEL; later levels replay them (Global.LoadNextLevel)
		Host.RegisterScene("Scene2_daytime", Endless);
		Host.RegisterScene("Scene2_night", Endless);
		foreach (string mission in Global.Scene3Array.Distinct())
			Host.RegisterScene(mission, Mission);
		Host.RegisterScene("Ending", EndingScene);
		Host.RegisterScene(Global.LevelSelectSceneName, name => Root("UILevelSelect", typeof(UILevelSelect)));
		// Nothing loads these three: only `--scene NAME` starts them.
		Host.RegisterScene("DataSelect", name => Root("UIDataSelect", typeof(UIDataSelect)));
		Host.RegisterScene("ConnectGUI", ConnectLobby);
		Host.RegisterScene("PhotonClient", name => Root("PhotonClient", typeof(PhotonClient), typeof(PhtonClientTestUi)));
	}

	// ---- the scenes

	static void Logo(string name)
	{
		Common();
		UIGameLogo logo = Root("UIGameLogo", typeof(UIGameLogo)).GetComponent<UIGameLogo>();
		Add<Movies>(new GameObject("Movies"), m => m.m_uiGameLogo = logo);
	}

	static void Loading(string name)
	{
		Common();
		Root("UILoading", typeof(UILoading));
	}

	static void CharacterSelect(string name)
	{
		Common();
		Level(false);
		UICharacterSelect select = Root("UICharacterSelect", typeof(UICharacterSelect)).GetComponent<UICharacterSelect>();
		// The purchase panels' prefabs linked their Yes button to this script; the script names the handler (methodToInvoke).
		foreach (GameObject panel in new[] { select.m_purchaseConfirmGameSubmenu, select.m_purchaseNotEnough })
			panel.transform.FindChild("Yes").GetComponent<UIButton>().scriptWithMethodToInvoke = select;
		DebugTool(typeof(Cheat));
	}

	static void Shop(string name)
	{
		Common();
		Level(false);
		Facilities();
		// The dummy the previewed weapons attack: an enemy actor doing nothing (Dummy), with its "Scarecrow" model.
		GameObject dummy = Root("Dummy", typeof(Actor), typeof(Dummy), typeof(CapsuleCollider));
		dummy.tag = Global.ENEMY_TAG;
		dummy.GetComponent<Actor>().m_characterType = Global.CharIndex.CharNum;
		Child(dummy, "Scarecrow").AddComponent<Animation>();
		// The shop guide's prefab carries the ShopGuideManager that UIShop then reaches through ShopGuideManager.Active.
		UIShop shop = Add<UIShop>(new GameObject("UIShop"), s =>
		{
			s.m_dummy = dummy;
			s.m_shopGuideManager = Prefabs.Field("UIShop.m_shopGuideManager", go => Prefabs.Add<ShopGuideManager>(go));
		});
		shop.gameObject.AddComponent<NetworkView>();
		// The tab's name sits in a panel beside its animated background "BG" (UIShop.3.cs, UIShop.8.cs).
		shop.m_TapNameText.transform.parent = new GameObject("TapName").transform;
		Child(shop.m_TapNameText.transform.parent.gameObject, "BG").AddComponent<Animation>();
		if (NetworkLevelLoad.ACTIVE == null)
			Root("NetworkLevelLoad", typeof(NetworkLevelLoad));
	}

	/// <summary>A wave: its spawner sends the enemies, MissionManager ends it when they are all beaten.</summary>
	static void Wave(string name)
	{
		Game();
		Root("MissionManager", typeof(MissionManager));
		Spawner(null);
	}

	/// <summary>Endless battle: EndlessLevel sends wave after wave, each a group of spawners (its m_waveSpawners).</summary>
	static void Endless(string name)
	{
		Game();
		Add<EndlessLevel>(new GameObject("EndlessLevel"), level => level.m_waveSpawners = new[] { Prefabs.Field("EndlessLevel.m_waveSpawners/0", Spawner) });
	}

	/// <summary>A mission: a wave with MissionLevel keeping the mission's score.</summary>
	static void Mission(string name)
	{
		Wave(name);
		Root("MissionLevel", typeof(MissionLevel));
	}

	/// <summary>What every battle holds: the level (the selected character), its UI and controls, facilities, pathfinding.</summary>
	static void Game()
	{
		Common();
		Level(true);
		Facilities();
		// The revive menu's prefab holds the popup's script UIRevive in a child, beside the menu's texts and
		// buttons (UIGameManager.StartReviveMenu, UIRevive.Awake); as a prefab it isn't live itself.
		UIGameManager ui = Root("UIGameManager", typeof(UIGameManager)).GetComponent<UIGameManager>();
		ui.m_reviveMenu.SetActive(false);
		Add<UIRevive>(Child(ui.m_reviveMenu, "Revive"));
		Root("UserControlPlay", typeof(UserControlPlay));
		Root("UserPack", typeof(UserPack));
	}

	/// <summary>A spawner, tagged as the scripts find it (in the scene, or in a group when parent is given).</summary>
	static void Spawner(GameObject parent)
	{
		GameObject spawner = new GameObject("Spawner");
		if (parent != null)
			spawner.transform.parent = parent.transform;
		spawner.tag = Global.SPAWNER_TAG;
		Prefabs.Enemies(Add<Spawner>(spawner));
	}

	static void EndingScene(string name)
	{
		Common();
		// The ending's text and background are its children (Ending.Start).
		GameObject ending = new GameObject("Ending");
		Add<SpriteText>(Child(ending, "EndingText"));
		Add<SimpleSprite>(Child(ending, "BG"));
		Add<Ending>(ending);
	}

	static void ConnectLobby(string name)
	{
		Common();
		if (NetworkLevelLoad.ACTIVE == null)
			Root("NetworkLevelLoad", typeof(NetworkLevelLoad));
		Root("ConnectGUI", typeof(LANBroadcastService), typeof(ConnectGUI));
	}

	// ---- parts

	/// <summary>The objects the first scene starts and keeps through every load (DontDestroyOnLoad); made
	/// again only if missing, so that a scene started with --scene has them too. Then the camera and EZ GUI.</summary>
	static void Common()
	{
		Prefabs.Register();
		if (Object.FindObjectOfType(typeof(DataTables)) == null)
			Root("DataTables", typeof(DataTables));
		if (Object.FindObjectOfType(typeof(NativeCodeListener)) == null)
			Root("NativeCodeListener", typeof(NativeCodeListener));
		if (Object.FindObjectOfType(typeof(AudioManager)) == null)
			Root("AudioManager", typeof(AudioManager), typeof(AudioSource));
		if (Object.FindObjectOfType(typeof(JoystickCtrl)) == null)
			Root("JoystickCtrl", typeof(JoystickCtrl));
		if (Object.FindObjectOfType(typeof(GooglePlay)) == null)
			Root("GooglePlay", typeof(GooglePlay));
		GameObject camera = Root("Main Camera", typeof(Camera), typeof(AudioListener));
		camera.tag = "MainCamera";
		Root("UIManager", typeof(UIManager));
		DebugTool(typeof(DebugInfo));
	}

	/// <summary>With --debug, a root object holding one of the game's tools for its testers: DebugInfo (the last
	/// taps' positions) in every scene, the cheat menu on the character screen (opened by tapping the two
	/// corners it reads, x &lt; 300 and x &gt; width - 300, both at y &lt; 300); without --debug, nothing.</summary>
	static void DebugTool(Type tool)
	{
		if (WithDebugTools)
			Root(tool.Name, tool);
	}

	/// <summary>The level: it creates the characters and keeps the lists of characters and enemies. Only the
	/// Gunner and the Exploder are played (UILoading, UICharacterSelect, LevelInfo choose between those two);
	/// in a battle only the selected one. Its tutorial prefab stays blank: the tutorial's first step waits
	/// for the player to drag the on-screen joystick, and typed input only taps.</summary>
	static void Level(bool battle)
	{
		LevelInfo level = Root("LevelInfo", typeof(LevelInfo), typeof(AudioSource)).GetComponent<LevelInfo>();
		level.m_isCreateWarrior = false;
		level.m_isCreateMedic = false;
		level.m_UserSelectChararcterNum = battle;
		Root("AstarPath", typeof(AstarPath));
	}

	/// <summary>FacilitiesManager with its child "Bounds" (the area facilities stand in).</summary>
	static void Facilities()
	{
		GameObject manager = new GameObject("FacilitiesManager");
		GameObject bounds = new GameObject("Bounds");
		bounds.transform.parent = manager.transform;
		bounds.AddComponent<BoxCollider>();
		Prefabs.Facilities(Add<FacilitiesManager>(manager));
	}

	// ---- helpers

	/// <summary>A root object with these components, each set up as a scene leaves it.</summary>
	static GameObject Root(string name, params Type[] types)
	{
		GameObject go = new GameObject(name);
		foreach (Type t in types)
			if (go.GetComponent(t) == null)
				Setup(go.AddComponent(t));
		return go;
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	static T Add<T>(GameObject go, Action<T> set = null) where T : Component
	{
		T c = go.AddComponent<T>();
		if (set != null)
			set(c);
		Setup(c);
		return c;
	}

	/// <summary>As a scene leaves a script: the fields Unity serializes are never null (strings, lists,
	/// arrays, serializable classes), and each editor field of an engine type holds a blank placeholder.</summary>
	public static void Setup(Component c)
	{
		if (c.GetType().Assembly == typeof(Component).Assembly)
			return;
		for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !f.IsPublic && !f.IsDefined(typeof(SerializeField))
					|| !Serializable(f.FieldType) || typeof(Object).IsAssignableFrom(f.FieldType) || f.GetValue(c) != null)
					continue;
				Type ft = f.FieldType;
				f.SetValue(c, ft == typeof(string) ? "" : ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : Activator.CreateInstance(ft, true));
			}
		Host.FillPlaceholders(c);
	}

	static bool Serializable(Type t)
	{
		if (t.IsArray)
			return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
		if (t.IsGenericType)
			return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
		return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
			|| t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
	}

	// ---- the Player's commands

	/// <summary>Points every server address the game holds at the given host (default: this machine).</summary>
	public static void SetServerAddress(string address)
	{
		Global.MasterServerIp = Global.FacilitatorServerIp = Global.ProxyServerIp = Global.LANBroadcastAddress = address;
		Global.ServerDateUrl = Url(Global.ServerDateUrl, address);
		Global.ServerInfoUrl = Url(Global.ServerInfoUrl, address);
		Global.ServerRockPayGetUrl = Url(Global.ServerRockPayGetUrl, address);
		Global.ServerRockPayDelUrl = Url(Global.ServerRockPayDelUrl, address);
		Global.ActiveGameUrl = Url(Global.ActiveGameUrl, address);
	}

	/// <summary>The URL with its host (and port) replaced.</summary>
	static string Url(string url, string host)
	{
		int start = url.IndexOf("://") + 3, end = url.IndexOfAny(new[] { '/', '?' }, start);
		return url.Substring(0, start) + host + (end < 0 ? "" : url.Substring(end));
	}

	/// <summary>`press NAME`: an EZ GUI control of that name, else the OnGUI button of that label drawn last
	/// frame (NAME#N: the Nth text of that label, as `screen` lists them), else a gamepad button whose handler
	/// is NAME: the cursor goes there and A is pressed. With no NAME, the gamepad's A button alone (any key
	/// passes the loading screen and the ending).</summary>
	public static bool Press(string name)
	{
		if (name.Length == 0)
		{
			Host.PressKey(KeyCode.JoystickButton0);
			return true;
		}
		if (UIManager.Press(name))
			return true;
		if (Host.GuiTexts.Contains(name) || NthGuiText(name))
		{
			Host.ClickGui(name);
			return true;
		}
		ButtonParams button = GamepadButtons().FirstOrDefault(b => b.method == name || b.method + " " + b.args == name);
		if (button == null)
			return false;
		JoystickCtrl.Active.curButton = button;
		Host.PressKey(KeyCode.JoystickButton0);
		return true;
	}

	/// <summary>"LABEL#N": the last frame drew LABEL at least N times (press clicks the Nth button or field).</summary>
	static bool NthGuiText(string name)
	{
		int hash = name.LastIndexOf('#');
		return hash >= 0 && int.TryParse(name.Substring(hash + 1), out int n) && n > 0
			&& Host.GuiTexts.Count(t => t == name.Substring(0, hash)) >= n;
	}

	/// <summary>The buttons registered in JoystickCtrl's button groups (the gamepad's cursor moves among them).</summary>
	static IEnumerable<ButtonParams> GamepadButtons()
	{
		JoystickCtrl pad = JoystickCtrl.Active;
		if (pad == null)
			return new ButtonParams[0];
		ArrayList[] groups = { pad.characterBG, pad.leftBG, pad.topBG, pad.rightBG, pad.downBG, pad.scrollBG,
			pad.skillBG, pad.mapBG, pad.selectBG, pad.lanwanBG, pad.waitBG, pad.menuBG };
		return groups.Where(g => g != null).SelectMany(g => g.Cast<ButtonParams>())
			.Where(b => b.gameObjSelf != null && b.gameObjSelf.activeInHierarchy);
	}

	/// <summary>The scene's name and every visible text: EZ GUI texts, GUI labels and buttons; then the
	/// gamepad buttons' handlers, which `press` also takes.</summary>
	public static string Screen()
	{
		StringBuilder sb = new StringBuilder("[screen] " + Application.loadedLevelName);
		foreach (string text in UIManager.VisibleTexts())
			sb.Append("\n  " + text);
		foreach (string text in Host.GuiTexts)
			sb.Append("\n  [gui] " + text);
		string[] handlers = GamepadButtons().Select(b => b.args == null ? b.method : b.method + " " + b.args).Distinct().ToArray();
		if (handlers.Length > 0)
			sb.Append("\n  [gamepad] " + string.Join(", ", handlers));
		return sb.ToString();
	}
}
