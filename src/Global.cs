/*
 * A static home for shared enums, constants, mutable globals and helper functions used across the
 * game. Every scene change goes through the loading scene, with the target stored in
 * UILoading.LOAD_SCENE first. Network play waits on a ready-player counter that must reach
 * MAX_NETWORK_PLAYER_NUM. Dates and the daily bonus are computed from a server timestamp saved
 * together with Time.time, so they stay unavailable until ServerDateTime holds a positive number.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// 全局设置和公用函数：角色、武器、货币等枚举，标签、层、动画名、场景名等常量，
/// 联网和服务器的地址，以及各处共用的静态状态和小工具函数。
/// 服务器地址都是静态变量，启动程序可以改；默认都指向本机。
/// </summary>
public class Global
{
	// 角色类型：0..3 是四个主角（存档数组和数据表的角色列都用这个序号），Enemy_Head 以后都是敌人
	public enum CharIndex
	{
		/// <summary>
		/// Because IsCharacterActor requires type &gt;= 0, NONE is never treated as a character.
		/// </summary>
		NONE = -1,
		Warrior = 0,
		Gunner,
		Medic,
		Explode,
		/// <summary>
		/// CharNum is 4, and the aliases OtherPlayer and Enemy_Head share that value. The entries
		/// after it count up from 5.
		/// </summary>
		CharNum,				// 主角数量；普通 Domo 就用这个值，敌人从这里开始
		Domo_Poison,
		Alien_Cannon,
		Alien_Gun,
		LaserLauncher,
		BlackHoleLauncher,
		LaserLauncherBoss,
		RocketLauncherBoss,
		Buff_Attack,
		Buff_Defence,
		Buff_Heal,
		Buff_Seal,
		Giant_Slam,
		Giant_Spin,
		BadRobot,
		Plant_Paralysis,

		/// <summary>
		/// Aliases only add names; they create no new values.
		/// </summary>
		Swordman = Warrior,		// 旧名字
		Exploder = Explode,
		OtherPlayer = CharNum,	// 不是主角的武器主人
		Enemy_Head = CharNum,
	}

	// 两把武器：A、B（武器数据表的武器列）
	public enum WeaponType
	{
		Weapon_1 = 0,
		Weapon_2 = 1,
	}

	public enum CurrencyType
	{
		Coin,			// 金币
		Walnutrium,		// 血铱（Silicon）
	}

	// 设施种类，和 FacilitiesManager.FACILITIES_TYPE 一致：基地（公用设施）是第 0 个
	public enum FacilityType
	{
		/// <summary>
		/// The values are copied from the FacilitiesManager enum, so casting between the two keeps
		/// the meaning.
		/// </summary>
		Common = (int)FacilitiesManager.FACILITIES_TYPE.BASE_HP,
		Count = (int)FacilitiesManager.FACILITIES_TYPE.MAX_NUM,
	}

	public class GameModeCharMap
	{
		// 各模式对应的角色序号（存档里的关卡等级按角色保存）
		public class GameModeChar
		{
			public const int GunMan_11 = (int)CharIndex.Gunner;
			public const int Explosor_31 = (int)CharIndex.Explode;
		}
	}

	/// <summary>
	/// The order must match CharIndex 0..3, because DataCache builds prefab names from
	/// CharString[i].
	/// </summary>
	public static string[] CharString = { "Warrior", "Gunner", "Medic", "Explode" };

	// 版本和名字
	public const string VERSION = "1.2.5";
	public const string GAMENAME = "StriveGame";
	public const string DefalutSaveName = "DefaultSave";

	// 场景
	public const string LoadSceneName = "Loading";
	public const string CharacterSceneName = "CharacterSelect";
	public const string ShopSceneName = "Shop";
	public const string LevelSelectSceneName = "LevelSelect";
	public const string FisrtWaveSceneName = "Wave_1";
	/// <summary>
	/// All ten entries name the same scene.
	/// </summary>
	public static string[] Scene3Array = { "Scene3_Mission1", "Scene3_Mission1", "Scene3_Mission1", "Scene3_Mission1", "Scene3_Mission1",
		"Scene3_Mission1", "Scene3_Mission1", "Scene3_Mission1", "Scene3_Mission1", "Scene3_Mission1" };

	// 标签和层
	public const string CHARACTER_TAG = "Character";
	public const string ENEMY_TAG = "Enemy";
	public const string WALL_TAG = "Wall";
	public const string SPAWNER_TAG = "Spawner";
	public const string TRIGGER_TAG = "Trigger";
	public const string BACKGROUND_TAG = "Background";
	public static string[] DynamicAstarTag = { WALL_TAG };
	public const string Char_Layer = "Character";
	public const string Enemy_Layer = "Enemy";
	public const string Wall_Layer = "Wall";
	public const string Bg_Layer = "Background";
	public const string Ui_Layer = "UI";
	/// <summary>
	/// This is computed once in the static initializer; NameToLayer gives -1 when the layer is not
	/// defined.
	/// </summary>
	public static int UIFG_Layer = LayerMask.NameToLayer("UIFG");

	// 模型子物体和动画
	public const string MESH_CHILD_NAME = "Mesh";
	public const string MESH_CHILD_TORSO_NAME = "MeshTorso";
	public const string Animation_Idle = "Idle";
	public const string Animation_Walk = "Walk";
	public const string Animation_Walk_Bump = "Walk_Bump";
	public const string Animation_Attack = "Attack";
	public const string Animation_Attack_End = "Attack_End";
	public const string Animation_Attack_Prepare = "Attack_Prepare";
	public const string Animation_Die = "Die";
	public const string Animation_Breath = "Breath";
	public const string Animation_Blink = "Blink";
	public const string Animation_Static = "Static";
	public const string Animation_Release = "Release";
	public const string Animation_Release2 = "Release2";
	public const string Animation_Valkyrie = "Valkyrie";

	// 数量和上限
	public const int MAX_LEVEL = 35;						// 关卡数，之后进阶怪物再打一轮
	public const int MAX_LEVEL_DOUBLE = MAX_LEVEL * 2;
	public const int MAX_WEAPON_LEVEL = 10;
	public const int MAX_EQUIPPED_SKILL = 4;				// 最后一个技能槽要解锁
	public const int MAX_MISSION_LEVEL_NUM = 10;
	public const int MAX_STAGE_NUM = 3;
	public const int MAX_ENEMY_NUM = 30;					// 同时显示血条的敌人
	public const int MAX_NETWORK_PLAYER_NUM = 2;
	public const int MAX_DAILY_BONUS_ELAPSED_DAY = 7;
	public const int EnemyNum = 17;						// 敌人种类：CharIndex 4..20
	public const int CARE_PARAM_NUM = 4;
	public const int ENERGY_ORB_MAX_NUM = 6;
	public const int SELECT_POINT_ARRAY_MAX_SIZE = 50;
	public const float DRAG_SELECT_POINT_DISTANCE = 1.0f;
	public const float BackGroundY = 0f;
	public const int EXPLODE_UNLOCK_LEVEL = 10;
	public const int UNLOCK_SKILL_SLOT_PRICE = 10;
	public const float ExploaderFixAttack = 0.5f;
	public const int DefaultGold = 1000;
	public static bool IsNeedCheafCodeForDate = false;		// 内存里的数值是否加扰
	public const int UnCheatCode = 1000;

	// 语言
	public static bool m_HaveLanguageEn = true;
	public static bool m_HaveLanguageCh = true;
	public static bool m_HaveLanguageKo = true;
	public static bool m_HaveLanguageTu = true;
	public static bool m_HaveLanguageAr = true;
	public static bool m_HaveLanguageCht = true;
	public static bool m_HaveLanguageJp = true;

	// 文字表里的加载提示
	public static int[] TipsStrIdArray = { 353, 354, 355, 356, 357, 358, 359, 360, 361, 362 };

	// 图纸：名字不带角色前缀；BlueprintString 是带前缀的全名，BlueprintUnlockLevel 和它一一对应
	public static string[] BlueprintNameList = { "A_Laser", "ninja_hat" };
	/// <summary>
	/// Each character name is joined with each BlueprintNameList entry, one character after
	/// another, so the index is character * 2 + blueprint. BlueprintUnlockLevel uses the same
	/// index, which gives 20 for every laser and 25 for every hat.
	/// </summary>
	public static string[] BlueprintString = { "Warrior_A_Laser", "Warrior_ninja_hat", "Gunner_A_Laser", "Gunner_ninja_hat",
		"Medic_A_Laser", "Medic_ninja_hat", "Explode_A_Laser", "Explode_ninja_hat" };
	public static int[] BlueprintUnlockLevel = { 20, 25, 20, 25, 20, 25, 20, 25 };

	// 任务关：解锁关卡、解锁文字、图纸1序号、图纸1名字、图纸2序号、图纸2名字、说明、说明2、未解锁说明（-1 表示没有）
	public static int[,] MissionData = {
		{ 6, 434, -1, -1, -1, -1, 423, -1, 435 },
		{ 9, 434, -1, -1, -1, -1, 424, -1, 435 },
		{ 12, 434, -1, -1, -1, -1, 425, -1, 435 },
		{ 15, 434, -1, -1, -1, -1, 426, -1, 435 },
		{ 18, 434, 0, 438, -1, -1, 427, -1, 435 },
		{ 21, 434, -1, -1, -1, -1, 428, -1, 435 },
		{ 24, 434, -1, -1, -1, -1, 429, -1, 435 },
		{ 27, 434, -1, -1, -1, -1, 430, -1, 435 },
		{ 30, 434, -1, -1, -1, -1, 431, -1, 435 },
		{ 35, 434, 0, 438, 1, 439, 432, -1, 435 },
	};

	// 每日奖励，按连续登录的天数
	private static CurrencyType[] m_dailyBonusType = { CurrencyType.Coin, CurrencyType.Coin, CurrencyType.Walnutrium, CurrencyType.Coin,
		CurrencyType.Walnutrium, CurrencyType.Coin, CurrencyType.Walnutrium };
	/// <summary>
	/// Both arrays are read by the index from GetDailyBonusIndex and have seven entries, matching
	/// MAX_DAILY_BONUS_ELAPSED_DAY.
	/// </summary>
	private static int[] m_dailyBonusNumber = { 2000, 5000, 1, 12000, 3, 30000, 6 };

	// 服务器（都指向本机，启动程序可以改）
	public static string MasterServerIp = "127.0.0.1";
	public static int MasterServerPort = 23466;
	public static string FacilitatorServerIp = "127.0.0.1";
	public static int FacilitatorServerPort = 50005;
	public static string ProxyServerIp = "127.0.0.1";
	public static int ProxyServerPort = 10746;
	public static int GameListenPort = 25000;
	public static string LANBroadcastAddress = "127.0.0.1";
	public static string LANBindAddress = "127.0.0.1";
	public static string ServerDateUrl = "http://127.0.0.1:23466/date";
	public static string ServerInfoUrl = "http://127.0.0.1:23466/serverinfo";
	public static string ServerRockPayGetUrl = "http://127.0.0.1:23466/rockpay/get?";
	public static string ServerRockPayDelUrl = "http://127.0.0.1:23466/rockpay/del?";
	public static string ActiveGameUrl = "http://127.0.0.1:23466/active?mac=~";
	public static string ServerCheckKey = string.Empty;
	public static string FlurryAndroidUseId = string.Empty;
	public static string FlurryAndroidDigitalLifeInternationalId = string.Empty;

	// 共用状态
	public static bool IsNetWork = false;
	public static string RoomPassword = string.Empty;
	public static string NetworkPlay1Name = string.Empty;
	public static string NetworkPlay2Name = string.Empty;
	public static string ServerName = string.Empty;
	public static List<string> ServerInfoList = new List<string>();		// "名字|信号|主服务器IP|端口|Facilitator IP|端口"
	public static List<LANBroadcastService.ReceivedMessage> LocalSerachServerInfoList = new List<LANBroadcastService.ReceivedMessage>();
	public static string ServerDateTime = "0";		// 服务器时间戳（秒），"0" 表示还不知道
	public static float LocalTime = 0f;				// 取到服务器时间时的 Time.time
	public static int DailyBonusIndex = -1;
	public static bool isJustWin = false;

	private static int m_readyPlayerNum = 0;
	private static float m_lastSavePlayTime = 0f;

	//-------------------------------------------------------------
	// 场景：都经过载入场景，UILoading 再载入 LOAD_SCENE
	//-------------------------------------------------------------
	public static void LoadScene(string sceneName)
	{
		// The target is stored before the loading scene loads, so that scene can read it.
		UILoading.LOAD_SCENE = sceneName;
		Application.LoadLevel(LoadSceneName);
	}

	// 当前角色的下一关；超过 MAX_LEVEL 后用进阶怪物重打前面的关卡场景
	public static void LoadNextLevel()
	{
		int level = DataCache.CurrentPlayerInfo.GetWaveLevel((int)UICharacterSelect.SelectCharacterType);
		// Example: with MAX_LEVEL 35, level 40 loads Wave_5.
		if (level > MAX_LEVEL)
		{
			level -= MAX_LEVEL;
		}
		LoadScene("Wave_" + level);
	}

	public static void LoadScene2Level()
	{
		// The integer Random.Range excludes its maximum, so it returns 0 or 1, and each scene is
		// picked about half the time.
		LoadScene(UnityEngine.Random.Range(0, 2) == 1 ? "Scene2_daytime" : "Scene2_night");
	}

	//-------------------------------------------------------------
	// 物体
	//-------------------------------------------------------------
	public static bool IsLivingObject(GameObject obj)
	{
		if (obj == null)
			return false;
		Actor actor = obj.GetComponent<Actor>();
		// An object without an Actor never counts as living.
		return actor != null && !actor.IsDead();
	}

	// 可以作为目标：活着，没有消失或传送中
	public static bool IsValidObject(GameObject obj)
	{
		if (!IsLivingObject(obj))
			return false;
		Actor actor = obj.GetComponent<Actor>();
		return !actor.IsVanishing() && !actor.IsTeleporting();
	}

	public static bool IsCharacterActor(CharIndex type)
	{
		// True only for 0..3; NONE and all enemy values give false.
		return type >= 0 && type < CharIndex.Enemy_Head;
	}

	// root 下任意深度按路径找（路径的第一段可以在更深的子物体下）
	public static Transform GetTransform(Transform root, string path)
	{
		// root.Find is tried first on the whole path. After that the search goes depth first
		// through the children and returns the first match in child order.
		Transform found = root.Find(path);
		if (found != null)
			return found;
		foreach (Transform child in root)
		{
			found = GetTransform(child, path);
			if (found != null)
				return found;
		}
		return null;
	}

	public static Vector3 GetClosestPoint(Vector3 pos, GameObject target)
	{
		// Without a collider the pivot is used, so distances are measured to the object's origin.
		Collider c = target.collider;
		if (c != null)
			return c.ClosestPointOnBounds(pos);
		return target.transform.position;
	}

	// 敌人模型挂到敌人下面（和 EnemyPool 一样）
	public static void Event_CreateEnmeyMesh(Actor actor, Vector3 pos, Quaternion rot)
	{
		if (actor == null || actor.m_meshPrefab == null)
			return;
		GameObject meshGo = (GameObject)UnityEngine.Object.Instantiate(actor.m_meshPrefab, pos, rot);
		actor.MeshObject = meshGo;
		meshGo.name = MESH_CHILD_NAME;
		meshGo.transform.parent = actor.transform;
	}

	// 技能等级：联网时别人的角色用同步过来的等级，否则读存档
	public static int GetActorSkillLevel(int skillType, Actor actor)
	{
		// A remote character in network play looks up the level in its four synced slots. If no
		// slot matches, or the character is local, the level is read from the local save under
		// that character's type.
		NetWorkCharacterInitData data = actor.CharacterInitData;
		if (IsNetWork && data != null && actor.networkView && !actor.networkView.isMine)
		{
			if (data.skillType_1 == skillType) return data.skillLevel_1;
			if (data.skillType_2 == skillType) return data.skillLevel_2;
			if (data.skillType_3 == skillType) return data.skillLevel_3;
			if (data.skillType_4 == skillType) return data.skillLevel_4;
		}
		return DataCache.CurrentPlayerInfo.GetSkillLevel(skillType, (int)actor.m_characterType);
	}

	// 续命：本机玩家的角色回血，回到场上，续命菜单关闭，倒下时关掉的技能、道具和战斗按钮恢复
	public static void Revive(float hpPercent)
	{
		if (LevelInfo.Active == null)
			return;
		// Only the local player's selected character is revived. The method returns early unless
		// that character is dead.
		GameObject character = LevelInfo.Active.m_charObject[(int)UICharacterSelect.SelectCharacterType];
		if (character == null)
			return;
		Actor actor = character.GetComponent<Actor>();
		if (actor == null || !actor.IsDead())
			return;
		// Example: 500 maximum hit points with hpPercent 0.5 gives 250.
		actor.Hitpoint = actor.GetActorAttr(Actor.AttributeEnum.MaxHP) * hpPercent;
		actor.ActorState = Actor.State.Idle;
		AnimationManager.PlayAnimation(character.transform, Animation_Idle);
		// The character is added back to the active lists only if it is missing, so a second add
		// cannot create duplicates.
		if (!LevelInfo.Active.m_currentCharObjects.Contains(character))
		{
			LevelInfo.Active.m_currentCharObjects.Add(character);
			LevelInfo.Active.m_currentCharActors.Add(actor);
		}
		// Network play pushes the new hit points, adds the actor back on the other machine and
		// hides the revive button there.
		if (IsNetWork)
		{
			actor.CallSynCharacterHp(actor.Hitpoint);
			actor.CallAddActorToList();
			NetworkLevelLoad.ACTIVE.CallHideReviveButton();
		}
		if (UIGameManager.Active)
		{
			// The revive menu is closed with a cost of zero; the payment is handled elsewhere.
			UIGameManager.Active.EndReviveMenu(false, CurrencyType.Walnutrium, 0);
			UIGameManager.Active.EnableAllSkillAndItem();
			UIGameManager.Active.ShowPauseButton(false);
		}
	}

	//-------------------------------------------------------------
	// 联网：两边都载入完场景才开始
	//-------------------------------------------------------------
	public static void AddReadyPlayerNum()
	{
		// Only ClearReadyPlayerNum lowers the count, so arrivals from an earlier match stay
		// counted until it is called.
		m_readyPlayerNum++;
	}

	public static void ClearReadyPlayerNum()
	{
		m_readyPlayerNum = 0;
	}

	public static bool IsReadyPlayerNumEnough()
	{
		// With MAX_NETWORK_PLAYER_NUM 2, this becomes true after two AddReadyPlayerNum calls.
		return m_readyPlayerNum >= MAX_NETWORK_PLAYER_NUM;
	}

	public static bool IsNetworkReachable()
	{
		// Reports only whether some network interface is up, not whether any server answers.
		return NetworkInterface.GetIsNetworkAvailable();
	}

	public static bool IsLoginedGameCenter()
	{
		// Always false, so anything that depends on it stays off.
		return false;
	}

	public static string GetMacAddress()
	{
		try
		{
			foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
			{
				// Takes the first interface that is not loopback and whose address is non-empty
				// and not all zeros. If there is no match, or an exception is thrown, the fixed
				// string below is returned.
				string mac = ni.GetPhysicalAddress().ToString();
				if (ni.NetworkInterfaceType != NetworkInterfaceType.Loopback && mac != string.Empty && mac.Trim('0') != string.Empty)
					return mac;
			}
		}
		catch (Exception)
		{
		}
		return "000000000000";
	}

	public static string GetMacAddressViaUnity()
	{
		return GetMacAddress();
	}

	public static string Md5Sum(string strToEncrypt)
	{
		// The UTF-8 bytes are hashed with MD5 and written as 32 lowercase hex digits, two per
		// byte.
		byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(strToEncrypt));
		StringBuilder sb = new StringBuilder();
		foreach (byte b in hash)
		{
			sb.Append(b.ToString("x2"));
		}
		return sb.ToString();
	}

	//-------------------------------------------------------------
	// 时间和每日奖励
	//-------------------------------------------------------------
	// 服务器时间加上之后过去的时间，日期格式 "年-月-日"；不知道服务器时间时为空
	public static string GetRealDate()
	{
		long seconds;
		// A timestamp that is not numeric or not positive gives an empty string, which callers
		// read as an unknown date.
		if (!long.TryParse(ServerDateTime, out seconds) || seconds <= 0)
			return string.Empty;
		// Time.time - LocalTime is the number of seconds since the timestamp was taken, so the
		// date moves forward while the game runs. The timestamp is read as Unix seconds in UTC,
		// and the result has no leading zeros on month or day.
		DateTime date = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(seconds + (Time.time - LocalTime));
		return date.ToString("yyyy-M-d", CultureInfo.InvariantCulture);
	}

	public static string GetLocalHourTime()
	{
		// Uses the device clock and gives a two-digit hour in 24-hour time.
		return DateTime.Now.ToString("HH", CultureInfo.InvariantCulture);
	}

	// 今天能领的是第几天的奖励：连续登录往后一天，断了从头开始；今天领过或不知道日期时为 -1
	public static int GetDailyBonusIndex()
	{
		string today = GetRealDate();
		if (today == string.Empty)
			return -1;
		// The saved record must split into exactly four dash-separated parts; anything else starts
		// the cycle again at 0.
		string[] last = DataCache.CurrentPlayerInfo.m_DailyBonus.Split('-');	// "年-月-日-序号"
		if (last.Length != 4)
			return 0;
		string lastDate = last[0] + "-" + last[1] + "-" + last[2];
		if (lastDate == today)
			return -1;
		DateTime date;
		// The saved date plus one day is compared, in the same format, with today. Example: index
		// 6 saved yesterday gives (6 + 1) % 7 = 0, so the cycle starts over. Any other gap gives
		// 0.
		if (DateTime.TryParseExact(lastDate, "yyyy-M-d", CultureInfo.InvariantCulture, DateTimeStyles.None, out date)
			&& date.AddDays(1).ToString("yyyy-M-d", CultureInfo.InvariantCulture) == today)
		{
			return (int.Parse(last[3]) + 1) % MAX_DAILY_BONUS_ELAPSED_DAY;
		}
		return 0;
	}

	public static CurrencyType GetDailyBonusCurrencyType(int index)
	{
		// index must be between 0 and 6, so the -1 from GetDailyBonusIndex has to be checked
		// before this call.
		return m_dailyBonusType[index];
	}

	public static int GetDailyBonusCurrencyNumber(int index)
	{
		return m_dailyBonusNumber[index];
	}

	public static void SaveDailyBonus(int index)
	{
		DataCache.CurrentPlayerInfo.SetDailyBonus(GetRealDate(), index);
	}

	// 当前角色的游戏时间加上上次保存以来的时间
	public static void SavePlayTime()
	{
		// Adds the time since the last save to the current character. m_lastSavePlayTime starts at
		// 0, so the first call counts all the time since the game started.
		DataCache.CurrentPlayerInfo.AddPlayTime((int)UICharacterSelect.SelectCharacterType, Time.time - m_lastSavePlayTime);
		m_lastSavePlayTime = Time.time;
	}

	//-------------------------------------------------------------
	// 计算
	//-------------------------------------------------------------
	public static float Round(float f)
	{
		// Halves round upward: 2.5 becomes 3 and -2.5 becomes -2.
		return (float)Math.Floor(f + 0.5f);
	}

	// 过关的连击奖励：每一连击加本关奖励的 1%，最多加满
	public static int GetComboBonus(int max, bool result, int combo)
	{
		if (!result)
			return 0;
		// Integer maths: max 500 with combo 37 gives 185, and max 250 with combo 3 gives 7 after
		// truncation. Combos above 100 are capped at max.
		return max * Mathf.Min(combo, 100) / 100;
	}

	public static bool IsIntersect(Rect a, Rect b)
	{
		// The comparisons are strict, so rectangles that only touch at an edge do not intersect.
		return a.xMin < b.xMax && b.xMin < a.xMax && a.yMin < b.yMax && b.yMin < a.yMax;
	}

	// 过 origin、dir 两点的直线和过 a、b 两点的直线的交点；平行时为零
	public static Vector2 GetPointIntersection(Vector2 origin, Vector2 dir, Vector2 a, Vector2 b)
	{
		// dir is a second point, not a direction. The cross product of the two line directions is
		// zero for parallel lines, and t is the position along the first line. Example: origin
		// (0,0), dir (1,1), a (0,2), b (2,0): cross is -4, t is 1, and the result is (1,1).
		Vector2 d1 = dir - origin;
		Vector2 d2 = b - a;
		float cross = d1.x * d2.y - d1.y * d2.x;
		if (cross == 0f)
			return Vector2.zero;
		float t = ((a.x - origin.x) * d2.y - (a.y - origin.y) * d2.x) / cross;
		return origin + d1 * t;
	}

	//-------------------------------------------------------------
	// 屏幕
	//-------------------------------------------------------------
	// 分辨率太高的设备降到 1280 宽，宽高比不变
	public static void CheckSetResolution()
	{
		if (Screen.width > 1280)
		{
			// Example: 1920x1080 becomes 1280x720 full screen, with the height worked out in
			// integer maths.
			Screen.SetResolution(1280, Screen.height * 1280 / Screen.width, true);
		}
	}

	// 图片按原比例缩放到正好放进屏幕
	public static Vector2 ScalePackedSpriteToFit(SpriteRoot sprite)
	{
		Vector2 size = sprite.ImageSize;
		// An image with no size fills the screen. Otherwise the smaller scale keeps the image
		// inside the screen: 512x256 on 1280x720 scales by min(2.5, 2.8125) = 2.5 to 1280x640.
		if (size.x <= 0f || size.y <= 0f)
			return new Vector2(Screen.width, Screen.height);
		return size * Mathf.Min(Screen.width / size.x, Screen.height / size.y);
	}
}
