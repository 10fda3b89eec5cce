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
		// The "not enough" panel's No button closes it (the confirm panel's No is the gamepad's pairing, HideExploaderPurchaseConfirm);
		// both start hidden, as does the user-info menu.
		Link(select.m_purchaseNotEnough, "No", select, "HideNotEnough");
		select.m_purchaseConfirmGameSubmenu.SetActive(false);
		select.m_purchaseNotEnough.SetActive(false);
		select.m_userInfoInputSubmenu.SetActive(false);
		// The About screen's hidden button (its fourth tap opens the user-info menu), and that menu's OK and Cancel.
		Link(select.m_AboutSubmenu, "HiddenButton", select, "ShowUserInfoInputMenu");
		Link(select.m_userInfoInputSubmenu, "OK", select, "ConfirmUserInfo");
		Link(select.m_userInfoInputSubmenu, "Cancel", select, "HideUserInfoInputMenu");
		// The options', About's and achievements' Return buttons close them, as the gamepad's B does (HandleEscapeButton).
		Link(select.m_OperationSubmenu, "ReturnButton", select, "HideOperation");
		Link(select.m_AboutSubmenu, "ReturnButton", select, "HideAbout");
		Link(select.m_achievementSubmenu, "ReturnButton", select, "HideRewardMenu");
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
		// The tab's name sits in a panel beside its animated background "BG" (UIShop.SkillAndComponentLists.cs, UIShop.TabsAndUpdates.cs).
		shop.m_TapNameText.transform.parent = new GameObject("TapName").transform;
		Child(shop.m_TapNameText.transform.parent.gameObject, "BG").AddComponent<Animation>();
		// Its intro plays in half a second: the new tab's panel comes in after it, within the second after which the
		// shop pairs the panel's shown buttons with the gamepad (InitOutfitTopButtonParams).
		shop.m_TapNameText.animation["TabNameIn"].speed = 2;
		if (NetworkLevelLoad.ACTIVE == null)
			Root("NetworkLevelLoad", typeof(NetworkLevelLoad));
		// The "Unlock the multiplayer map?" prompt's answers.
		Link(shop.m_unlockMapSubmenu, "Yes", shop, "BuyUnlockMap");
		Link(shop.m_unlockMapSubmenu, "No", shop, "HideUnlockMapSubmenu");
		// The naming panels start hidden (their bring-in shows them). Their Lock opened the password panel, whose OK
		// button set the password: the script pairs neither with a handler. Host and Search keep their links: their
		// gamepad pairing is dropped once a password is set (InitHostSetButtonParams empties lanwanBG).
		foreach (GameObject naming in new[] { shop.m_SM_LanNaming, shop.m_SM_Naming })
		{
			string lan = naming == shop.m_SM_LanNaming ? "Lan" : "Wan";
			Link(naming.transform.FindChild("Lock").GetComponent<UIRadioBtn>(), shop, "ShowPassWordInputMenu");
			Link(naming, "Button_Host", shop, "Show" + lan + "HostSetting");
			Link(naming, "Button_Search", shop, "Show" + lan + "Search");
			naming.SetActive(false);
		}
		Link(shop.m_SM_Password, "OK", shop, "ConfimPassword");
		// The password panel, the turret list, the outfit tab's panel, the map select's panels and its wave and title texts
		// start hidden too (their bring-in shows them).
		shop.m_SM_Password.SetActive(false);
		shop.m_WaveText.SetActive(false);
		shop.m_EquipNameText.SetActive(false);
		shop.m_SM_EquipFacilities.SetActive(false);
		shop.m_OutfitsPanel.gameObject.SetActive(false);
		foreach (string panel in new[] { "BattleName", "Buttons", "Arrow" })
			shop.m_SelectMap.transform.FindChild(panel).gameObject.SetActive(false);
		// A filled skill slot's and turret slot's cancel button (the slots' prefabs) empties the slot of its ButtonParam.
		Link((GameObject)Resources.Load("UI/SHOP/EquipSlot_Skill"), "CancelButton", shop, "CancelEquipSkill");
		Link((GameObject)Resources.Load("UI/SHOP/EquipSlot_Turret"), "CancelButton", shop, "CancelFacilities");
		// The outfit slots choose the part whose list shows; their gamepad pairing (InitOutfitTopButtonParams) is made
		// only for the slots shown a second after the tab's tap.
		foreach (string part in new[] { "Hat", "Torso", "Pants" })
			Link(shop.m_OutfitsPanel.gameObject, part, shop, "ChangeSelectEquipFor" + part);
		// A locked mission cell (the cells' prefab, its upper and lower halves) shows that mission's unlock text; the
		// placeholder's GetComponent adds its LockedMissionCell once.
		GameObject cell = (GameObject)Resources.Load("UI/SHOP/Scene3_Difficulty");
		foreach (string half in new[] { "Difficulty_Up", "Difficulty_Down" })
		{
			Transform locked = cell.transform.FindChild(half + "/BG_Locked");
			Link(locked.GetComponent<UIButton>(), locked.GetComponent<LockedMissionCell>(), "Tap");
		}
		MapArrows(shop);
	}

	/// <summary>The map select's arrows (in its "Arrow" panel), linked as the gamepad's shoulder buttons go: the
	/// previous and the next map (the waves, the endless battle, the missions).</summary>
	static void MapArrows(UIShop shop)
	{
		GameObject arrow = shop.m_SelectMap.transform.FindChild("Arrow").gameObject;
		Link(arrow, "ArrowLeft", shop, "ChangeMapSelectSub");
		Link(arrow, "ArrowRight", shop, "ChangeMapSelectAdd");
	}

	/// <summary>A wave: its spawner sends the wave's enemies, MissionManager ends it when they are all beaten.</summary>
	static void Wave(string name)
	{
		Battle(int.Parse(name.Substring(name.IndexOf('_') + 1)));
	}

	static Spawner Battle(int wave, int level = 0)
	{
		Game();
		Root("MissionManager", typeof(MissionManager));
		Spawner spawner = Spawner(null);
		Prefabs.Enemies(spawner, wave, false, level);
		return spawner;
	}

	/// <summary>Endless battle: EndlessLevel sends wave after wave, each a group of spawners (its m_waveSpawners),
	/// the groups' enemies at the levels of EndlessWaveLevels.</summary>
	static void Endless(string name)
	{
		Game();
		EndlessLevel endless = Add<EndlessLevel>(new GameObject("EndlessLevel"), level => level.m_waveSpawners = EndlessWaveLevels.Select((enemyLevel, i) =>
			Prefabs.Field("EndlessLevel.m_waveSpawners/" + i, group => Prefabs.Enemies(Spawner(group), EndlessWaves[i], true, enemyLevel))).ToArray());
		// The co-op link effect between the two characters plays its animation (CharacterAi).
		endless.m_connectEffectPrefab.AddComponent<Animation>();
	}
	static readonly int[] EndlessWaveLevels = { 1, 5, 10, 20, 40 };
	/// <summary>The waves whose kinds each group sends, one of each.</summary>
	static readonly int[] EndlessWaves = { 5, 12, 18, 27, 33 };
	/// <summary>The waves whose enemies each mission's goal names (its text, Global.MissionData): every enemy, the last enemy,
	/// alien gunners, giants, the blueprint's guards, poison plants, launchers, robots, buffed enemies, the final guard.</summary>
	static readonly int[] MissionWaves = { 6, 10, 23, 30, 18, 27, 21, 17, 31, 33 };

	/// <summary>A mission: a battle with MissionLevel keeping the mission's score; its spawner sends the kinds of the wave
	/// that its goal names (MissionWaves), as many, at the level of the wave that unlocks it (Global.MissionData).</summary>
	static void Mission(string name)
	{
		int mission = UIShop.SELECT_MISSION_INDEX;
		Spawner spawner = Battle(MissionWaves[mission], Global.MissionData[mission, 0]);
		Root("MissionLevel", typeof(MissionLevel)).GetComponent<MissionLevel>().m_connectEffectPrefab.AddComponent<Animation>();
		MissionBlueprints(spawner);
	}

	/// <summary>The mission's spawner drops the mission's blueprints (Global.MissionData: twice the blueprint's
	/// index in BlueprintNameList and its name's text id, -1 for none), each at rate 1.</summary>
	static void MissionBlueprints(Spawner spawner)
	{
		int mission = UIShop.SELECT_MISSION_INDEX;
		int[] columns = new[] { 2, 4 }.Where(c => Global.MissionData[mission, c] != -1).ToArray();
		spawner.m_blueprint = columns.Select(c => Global.BlueprintNameList[Global.MissionData[mission, c]]).ToArray();
		spawner.m_blueprintNameId = columns.Select(c => Global.MissionData[mission, c + 1]).ToArray();
		spawner.m_blueprintRate = columns.Select(c => 1f).ToArray();
	}

	/// <summary>What every battle holds: the level (the selected character), its UI and controls, facilities, pathfinding.</summary>
	static void Game()
	{
		Common();
		Level(true);
		Facilities();
		// The weapon button's prefab (m_changeEquipPerfab, an asset: only the battle's own button takes taps) switches to
		// the other weapon, LevelInfo.ChangeEquip, as the gamepad's RB does (UserControlPlay); the code pairs it with nothing.
		UIGameManager ui = Add<UIGameManager>(new GameObject("UIGameManager"),
			u => u.m_changeEquipPerfab = Prefabs.Field("UIGameManager.m_changeEquipPerfab", go =>
			{
				go.name = "ChangeWeapon";
				Prefabs.Add<UIButton>(go);
			}));
		Link(ui.m_changeEquipPerfab.GetComponent<UIButton>(), (LevelInfo)Object.FindObjectOfType(typeof(LevelInfo)), "ChangeEquip");
		// The revive menu's prefab holds the popup's script UIRevive in a child, beside the menu's texts and
		// buttons (UIGameManager.StartReviveMenu, UIRevive.Awake); as a prefab it isn't live itself.
		ui.m_reviveMenu.SetActive(false);
		Add<UIRevive>(Child(ui.m_reviveMenu, "Revive"));
		SkillPanel(ui);
		// The camera looks down on the field from behind the characters (screen up is world +x, screen right -z, as
		// CharacterAi moves them); the ground, on the layer the taps' rays meet (UserControlPlay, UserPack), has its top at BackGroundY.
		Camera.main.transform.position = new Vector3(-10, 14, 0);
		Camera.main.transform.eulerAngles = new Vector3(55, 90, 0);
		GameObject ground = Root("Background", typeof(BoxCollider));
		ground.tag = Global.BACKGROUND_TAG;
		ground.layer = LayerMask.NameToLayer(Global.Bg_Layer);
		ground.GetComponent<BoxCollider>().size = new Vector3(200, 1, 200);
		ground.transform.position = new Vector3(0, Global.BackGroundY - 0.5f, 0);
		Root("UserControlPlay", typeof(UserControlPlay));
		Root("UserPack", typeof(UserPack));
	}

	/// <summary>The skill panel's prefab (UIGameManager.m_SkillCollectPerfab, not live itself): an entry per skill,
	/// named by the skill's UI_NAME, with the parts InitSkillCollect shows; its button SkillBg uses the skill
	/// (UIGameManager.UseSkill with the button's ButtonStrParam), as the touch screen did.</summary>
	static void SkillPanel(UIGameManager ui)
	{
		ui.m_SkillCollectPerfab.SetActive(false);
		foreach (string skill in DataCache.m_stringSkill[(int)UICharacterSelect.SelectCharacterType])
		{
			GameObject entry = Child(ui.m_SkillCollectPerfab, skill);
			Add<EZScreenPlacement>(entry);
			foreach (string sprite in new[] { "SkillActive", "SkillNoActive", "SkillIcon" })
				Add<PackedSprite>(Child(entry, sprite));
			Add<SpriteText>(Child(entry, "SkillText"));
			Link(Add<UIButton>(Child(entry, "SkillBg"), button => button.ButtonStrParam = skill), ui, "UseSkill");
		}
	}

	/// <summary>A spawner, tagged as the scripts find it (in the scene, or in a group when parent is given), at the far
	/// side of the field from the characters; it starts as the wave's banner ends.</summary>
	static Spawner Spawner(GameObject parent)
	{
		GameObject spawner = new GameObject("Spawner");
		if (parent != null)
			spawner.transform.parent = parent.transform;
		spawner.transform.position = new Vector3(12, 0, 0);
		spawner.tag = Global.SPAWNER_TAG;
		return Add<Spawner>(spawner, s => s.m_waitingTime = 3);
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
	/// in a battle only the selected one. Its tutorial prefab runs in a save's wave 1.</summary>
	static void Level(bool battle)
	{
		LevelInfo level = Root("LevelInfo", typeof(LevelInfo), typeof(AudioSource)).GetComponent<LevelInfo>();
		level.m_tutorialManager = Prefabs.Tutorial();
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
		bounds.layer = LayerMask.NameToLayer(Global.TRIGGER_TAG);	// an area, not a body: the spawners' room checks skip it
		bounds.AddComponent<BoxCollider>().size = PlayArea;
		FacilitiesManager facilities = Add<FacilitiesManager>(manager);
		Prefabs.Facilities(facilities);
		for (int i = 0; i < TurretMarkers.Length; i++)
		{
			facilities.FacilitiesPosPerfab[i] = Child(manager, "FacilitiesPos" + (i + 1));
			facilities.FacilitiesPosPerfab[i].transform.position = TurretMarkers[i];
		}
	}

	/// <summary>The battle field: the area the turrets watch (round the spawners and the characters, at the
	/// origin), and the turrets' three places in it (FacilitiesManager.FACILITIES_POS).</summary>
	static readonly Vector3 PlayArea = new Vector3(40, 10, 40);
	static readonly Vector3[] TurretMarkers = { new Vector3(-4, 0, 4), new Vector3(4, 0, 4), new Vector3(0, 0, -5) };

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

	/// <summary>A panel's button linked to its handler, as the editor linked it (scriptWithMethodToInvoke, methodToInvoke).</summary>
	static void Link(GameObject panel, string button, MonoBehaviour script, string method)
	{
		Link(panel.transform.FindChild(button).GetComponent<UIButton>(), script, method);
	}

	static void Link(AutoSpriteControlBase control, MonoBehaviour script, string method)
	{
		control.scriptWithMethodToInvoke = script;
		control.methodToInvoke = method;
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

	/// <summary>Points every server address the game holds at the given host (default: this machine); with
	/// ":PORT", the port of the servers' stand-in too (its web server's and master server's).</summary>
	public static void SetServerAddress(string address)
	{
		string[] hostPort = address.Split(':');
		address = hostPort[0];
		if (hostPort.Length > 1)
			Global.MasterServerPort = int.Parse(hostPort[1]);
		Global.MasterServerIp = Global.FacilitatorServerIp = Global.ProxyServerIp = Global.LANBroadcastAddress = address;
		Global.ServerDateUrl = Url(Global.ServerDateUrl, address);
		Global.ServerInfoUrl = Url(Global.ServerInfoUrl, address);
		Global.ServerRockPayGetUrl = Url(Global.ServerRockPayGetUrl, address);
		Global.ServerRockPayDelUrl = Url(Global.ServerRockPayDelUrl, address);
		Global.ActiveGameUrl = Url(Global.ActiveGameUrl, address);
	}

	/// <summary>The URL with its host and port replaced: the port is the master server's, the same stand-in.</summary>
	static string Url(string url, string host)
	{
		int start = url.IndexOf("://") + 3, end = url.IndexOfAny(new[] { '/', '?' }, start);
		return url.Substring(0, start) + host + ":" + Global.MasterServerPort + (end < 0 ? "" : url.Substring(end));
	}

	/// <summary>`press NAME`: an EZ GUI control of that name (NAME#N: the Nth shown one) tapped, else the OnGUI
	/// button of that label drawn last frame (NAME#N: the Nth text of that label, as `screen` lists them), else a
	/// gamepad button whose handler is NAME: the cursor goes there and A is pressed, else the control inside an
	/// object of that name. With no NAME, the gamepad's A button alone (any key passes the loading screen and the ending).</summary>
	public static bool Press(string name)
	{
		if (name.Length == 0)
		{
			Host.PressKey(KeyCode.JoystickButton0);
			return true;
		}
		int hash = name.LastIndexOf('#');
		AutoSpriteControlBase control = UIManager.FindControl(name)
			?? (hash > 0 && int.TryParse(name.Substring(hash + 1), out int nth) ? UIManager.FindControl(name.Substring(0, hash), nth) : null);
		if (control != null && Tap(control))
			return true;
		if (Host.GuiTexts.Contains(name) || NthGuiText(name))
		{
			Host.ClickGui(name);
			return true;
		}
		ButtonParams button = GamepadButtons().FirstOrDefault(b => b.method == name || b.method + " " + b.args == name);
		if (button == null)
			return PressIn(name);
		PadA(button);
		return true;
	}

	/// <summary>The gamepad's cursor put on that button and its A pressed: JoystickCtrl sends the handler to the scene's
	/// UI script, and a popup or result panel that reads A itself (UIRevive, EndlessLevelEnd, MissionLevel) acts on it.</summary>
	static void PadA(ButtonParams button)
	{
		JoystickCtrl.Active.curButton = button;
		Host.PressKey(KeyCode.JoystickButton0);
	}

	/// <summary>The shown control inside the shown object of that name, or the instance of a prefab of that name (a skill
	/// by its name: its entry's button SkillBg; the weapon button ChangeWeapon).</summary>
	static bool PressIn(string name)
	{
		GameObject holder = GameObject.Find(name) ?? GameObject.Find(name + "(Clone)");
		AutoSpriteControlBase control = holder != null ? holder.GetComponentsInChildren<AutoSpriteControlBase>().FirstOrDefault(c => !c.IsHidden()) : null;
		return control != null && Tap(control);
	}

	/// <summary>A tap on an EZ GUI control. Where its scene link (scriptWithMethodToInvoke) is missing, an enabled control
	/// then does what the game's gamepad pairing for it names (JoystickCtrl.AddToButtonGroup's handler and argument):
	/// the gamepad's A button pressed with the cursor on it.</summary>
	static bool Tap(AutoSpriteControlBase control)
	{
		ButtonParams paired = control.scriptWithMethodToInvoke == null && control.controlIsEnabled ? GamepadButtons()
			.LastOrDefault(b => b.commonButton == control || b.radioButton == control || b.gameObjSelf == control.gameObject) : null;
		if (!UIManager.Press(control))
			return false;
		if (paired != null)
			PadA(paired);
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

	/// <summary>In a battle, each character (this Player's, or in co-op the partner's): its hit points, where it stands, the
	/// weapon it holds and the clips it plays (walking, shooting), as the screen would show them.</summary>
	static IEnumerable<string> Characters()
	{
		if (LevelInfo.Active == null || UIGameManager.Active == null)
			return new string[0];
		return LevelInfo.Active.m_currentCharObjects.Where(c => c != null).Select(c =>
		{
			Animation anim = AnimationManager.GetBaseAnim(c.transform);
			string clips = anim == null ? "" : string.Join(" ", anim.Cast<AnimationState>().Where(s => s.enabled).Select(s => s.name));
			Actor actor = c.GetComponent<Actor>();
			GameObject weapon = actor.GetEquipObject(Actor.EquipEnum.Weapon);
			return string.Format("[character] {0} hp {1:0}/{2:0} at {3:0.0} {4:0.0} with {6}: {5}", !Global.IsNetWork || c.networkView.isMine ? "here" : "partner",
				actor.Hitpoint, actor.GetActorAttr(Attribute.AttributeEnum.MaxHP), c.transform.position.x, c.transform.position.z, clips,
				weapon ? weapon.name.Replace("(Clone)", "") : "no weapon yet");
		});
	}

	/// <summary>In a battle, each enemy: its kind (boss, advanced), its hit points and where it stands on the screen (the
	/// camera's projection, as `touch` takes it), and whether the tutorial's hand points at it; and the music that last started.</summary>
	static IEnumerable<string> Enemies()
	{
		if (LevelInfo.Active == null || UIGameManager.Active == null)
			return new string[0];
		AudioSource music = ((AudioManager)Object.FindObjectOfType(typeof(AudioManager))).GetComponent<AudioSource>();
		return LevelInfo.Active.m_currentEnemyActors.Where(a => a != null).Select(a =>
		{
			Enemy enemy = a.GetComponent<Enemy>();
			Vector3 at = Camera.main.WorldToScreenPoint(a.transform.position);
			bool pointed = TutorialManager.Active && TutorialManager.Active.GetActiveType() == TutorialManager.TutorialIndex.Tutorial_SelectEnemy
				&& TutorialManager.Active.GetSelectEnemy() == a.gameObject;
			return string.Format("[enemy] {0}{1}{2}{3} hp {4:0}/{5:0} at {6:0} {7:0}{8}", a.name.Replace("(Clone)", ""), enemy.m_isBoss ? " boss" : "",
				enemy.m_isAdv ? " advanced" : "", a.IsVanishing() ? " vanished" : "", a.Hitpoint, a.GetActorAttr(Attribute.AttributeEnum.MaxHP),
				at.x, at.y, pointed ? " (the tutorial's hand points here)" : "");
		}).Concat(music.clip != null ? new[] { "[music] " + music.clip.name } : new string[0]);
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
		foreach (string character in Characters().Concat(Enemies()))
			sb.Append("\n  " + character);
		string[] handlers = GamepadButtons().Select(b => b.args == null ? b.method : b.method + " " + b.args).Distinct().ToArray();
		if (handlers.Length > 0)
			sb.Append("\n  [gamepad] " + string.Join(", ", handlers));
		return sb.ToString();
	}
}

/// <summary>The link a locked mission cell (BG_Locked) held: its tap shows that mission's unlock text,
/// UIShop.UpdateMissionDownPanelLocked with the cell's mission (its ButtonParam) and button, as an unlocked cell's
/// tap reaches UpdateMissionDownPanle.</summary>
public class LockedMissionCell : MonoBehaviour
{
	void Tap()
	{
		UIButton button = GetComponent<UIButton>();
		UIShop.Active.UpdateMissionDownPanelLocked(button.ButtonParam, button);
	}
}
