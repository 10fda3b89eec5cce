/*
 * Keeps one player's saved progress for four characters: currency, levels, equipment status,
 * unlocks, achievements, tutorial flags and endless-mode records. Each piece is mirrored to Unity
 * PlayerPrefs under keys prefixed with the GameCenter id. Load must run once on an instance whose
 * equipment dictionaries are empty, because those loaders Add keys. Load reads the encode flag
 * first, since every other loader uses it to choose between Base64 and older plain values. Most
 * setters write their own piece back at once, while Save rewrites everything. Gold, silicon and
 * several level tables are held shifted by CheafValue and read back through UnCheafValue.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PlayerInfo
{
	/// <summary>
	/// Members are stored as their int codes in saves and cast to byte for ServerEquipData, so
	/// reordering them changes the meaning of existing data. ReportArmorSetAchievement treats any
	/// value at or above Owned (Owned, Equipped, Prepared) as owned, and that test depends on this
	/// order too.
	/// </summary>
	public enum EquipmentStatus
	{
		Available,
		Locked,					// this equipment is locked, should not show
		Owned,
		Equipped,				// selected
		Prepared,				// just different with Equipped by select component (only selecting weapon)
	}

	/// <summary>
	/// Length of every endless-mode record array and the number of '|' fields their Save methods
	/// write. The Load defaults such as "0|0|0|0|0" hold five fields to match it.
	/// </summary>
	private static int DIFFICULTY_NUMBER = 5;

	/// <summary>
	/// Written by InitAllCheafCode and ResetSaveData as the code paired with a value. While it
	/// differs from CHEAF_CODE_LEFT and CHEAF_CODE_RIGHT, UnCheafValue returns any value paired
	/// with it unchanged. That is how raw values written by the loaders and by ResetSaveData are
	/// read back correctly.
	/// </summary>
	public int CHEAF_CODE_INIT;
	private int m_adActiveGame = 0;		// 玩游戏次数，用于决定是否开放广告
	private int m_failureCount = 0;		// 失败次数，用于增加玩家教程
	private string m_gameDataVersion;   // 游戏本地数据版本
	// gamecenter id，以后要根据这个ID存数据,这个时候可能显示没有GameCenter，自己造ID
	private string m_gameCenter;

	/// <summary>
	/// Markers that CheafValue stores next to a shifted value. LEFT records that Global.UnCheatCode
	/// was added and RIGHT that it was subtracted. UnCheafValue undoes the shift only when it finds
	/// one of these two codes.
	/// </summary>
	public int CHEAF_CODE_LEFT = 11;
	public int CHEAF_CODE_RIGHT = 22;

	/// <summary>
	/// Raised only by AddGold and never lowered by SubGold. It feeds the wealth achievements and is
	/// saved next to Gold by SaveGold.
	/// </summary>
	private int m_historyGold = 0;		// 总获得的金币数量
	/// <summary>
	/// When masking is on, this holds the shifted form. Always go through the Gold property, or the
	/// offset leaks into the result. The same applies to m_silicon and Silicon.
	/// </summary>
	private int m_gold = 0;
	private int m_goldCheafCode = 0;
	private int m_silicon = 0;
	private int m_siliconCheafCode = 0;
	/// <summary>
	/// Only SetCombos changes it, and SetCombos only ever raises it.
	/// </summary>
	private int m_combos;	// 历史最大combos

	public bool m_rateStatus = false;
	public bool m_endStatus = false;

	private int m_IsFirstToPlayMovie = 1;	// 判断是否第1次进入游戏动画

	/// <summary>
	/// Indexed [character, item type] and never shifted by CheafValue. LoadItemLevel fills each row
	/// with 1 when nothing is stored.
	/// </summary>
	public int[,] m_itemLevel = new int[4, 9]; // 4个角色的9种道具等级

	/// <summary>
	/// Shifted per cell. Each cell pairs by position with m_skillLevelCheafCode, so both arrays
	/// must always be written together.
	/// </summary>
	private int[,] m_skillLevel = new int[4, 10]; // 	4个角色的10种技能等级
	private int[,] m_skillLevelCheafCode = new int[4, 10];

	private int[,] m_FacilitiesLevel = new int[4, 4]; // 4个角色的4种设施等级

	private int[,] m_FacilitiesLevelCheafCode = new int[4, 4];

	/// <summary>
	/// Each cell holds a facility type or -1 for an empty slot. SetFacilitiesPosType and
	/// AddFacilitiesPosType keep any one type in at most one slot per character.
	/// </summary>
	public int[,] m_FacilitiesPosType = new int[4, 3];	// 4个角色的3种设施位置等级

	/// <summary>
	/// Shifted per cell like the skill levels. GetComponentLevel answers 1 rather than 0 for
	/// indices outside the table.
	/// </summary>
	private int[,] m_componentLevel = new int[4, 8]; // 组件等级
	private int[,] m_componentLevelCheafCode = new int[4, 8];

	public bool[,] m_missionStatus = new bool[4, Global.MAX_MISSION_LEVEL_NUM]; // 任务关状态
	public int[] m_stageTimeSpent = new int[Global.MAX_STAGE_NUM]; // 各个章节花费的时间
	/// <summary>
	/// The saved form is one '0' or '1' character per entry. LoadAchievementStatus discards a
	/// stored string longer than this length, so the three achievement arrays must keep length 38
	/// to read existing saves.
	/// </summary>
	public bool[] m_achievementStatus = new bool[38];	// 成就状态

	public bool[] m_achievementSendStatus = new bool[38];	// 成就提交状态

	public bool[] m_achievementRewardStatus = new bool[38];	// 成就奖励状态

	private bool m_mapLocked = true;		// 地图锁状态

	/// <summary>
	/// Indexed by difficulty, 0 to DIFFICULTY_NUMBER - 1. The setters only ever raise a cell, so
	/// each cell is a best-ever value.
	/// </summary>
	private int[] m_endlessHighScoreSingle = new int[DIFFICULTY_NUMBER];
	private int[] m_endlessHighScoreMultiplay = new int[DIFFICULTY_NUMBER];
	private int[] m_endlessHighestWaveSingle = new int[DIFFICULTY_NUMBER];
	private int[] m_endlessHighestWaveMultiplay = new int[DIFFICULTY_NUMBER];

	public bool[] m_tutorialStatus = new bool[7];	// 宝典教程状态
	/// <summary>
	/// Entry 10 is also set by SetBlueprintStatus whenever a blueprint is found.
	/// </summary>
	public bool[] m_shopGuideStatus = new bool[12];	// 商店引导状态

	/// <summary>
	/// Levels are shifted through m_charLevelCheafCode, but m_charExp is stored and saved as plain
	/// floats.
	/// </summary>
	private int[] m_charLevel = new int[4];
	private int[] m_charLevelCheafCode = new int[4];
	public float[] m_charExp = new float[4];

	public int m_totalKilledNum = 0;			// 总计击杀麦克斯和老鼠数量
	/// <summary>
	/// Column j counts kills of enemy type j + 4, because AddEnemyKillNum subtracts 4 from the
	/// enemy index.
	/// </summary>
	public int[,] m_enemyKilledNum = new int[4, Global.EnemyNum];	// 击杀怪物数量
	private int[,] m_weaponLevel = new int[4, 2]; // 4个角色的2种武器等级
	private int[,] m_weaponLevelCheafCode = new int[4, 2];

	public int[] m_WaveLevel = new int[4];	// 最高击杀的关卡数
	public int m_canSelectExpload = 0;		// 是否能选择爆炸效果
	public int m_canAutoAddSkill = 1;		// 是否自动添加新学到技能
	public int m_canAutoAddFacities = 1;	// 是否自动添加新设施到设施槽
	public int m_BonusWalnutriumLevel = 0;	// 血铱加值等级

	public float[] m_playTime = new float[4];	// 4个角色进行的时间

	/// <summary>
	/// The short lists hold skill or facility type values, and the string lists hold equipment
	/// names. All four are saved as plain '|'-joined text, and the Add methods never insert
	/// duplicates.
	/// </summary>
	public List<short>[] m_skillNew = new List<short>[4];	// 新解锁的技能
	public List<short>[] m_facilitiesNew = new List<short>[4];	// 新解锁的设施
	public List<string>[] m_weaponNew = new List<string>[4];	// 新解锁的武器
	public List<string>[] m_outfitNew = new List<string>[4];	// 新解锁的服装

	/// <summary>
	/// Holds prefab indices from DataCache.GetPerfabIndexFromStr, in slot order. Its length is
	/// capped by AddEquippedSkill and LoadEquippedSkill.
	/// </summary>
	public List<short>[] m_skillEquipped = new List<short>[4];	// 装备的技能
	/// <summary>
	/// Parallel lists: position i of the key list pairs with position i of the value list.
	/// TransformToServerEquipData and TransformToClientEquipData rely on that pairing.
	/// </summary>
	public List<short> m_ServerEquipDataIndexKey = new List<short>();
    public List<ServerEquipData> m_ServerEquipDataValue = new List<ServerEquipData>();
	/// <summary>
	/// A value of 1 means the extra slot is open. AddEquippedSkill allows one skill fewer when it
	/// is not 1.
	/// </summary>
	public int[] m_skillSlotUnlock = new int[4];	// 这个角色的技能槽是否解锁了

	/// <summary>
	/// A value of -1 means no component is fitted. After LoadWeaponComponent, the dictionary has
	/// one key for every weapon listed in DataCache.m_stringWeapon for that character.
	/// </summary>
	public Dictionary<short, short>[] m_weaponComponent = new Dictionary<short, short>[4];	// key是武器名字的字符串索引，值是组件名字的字符串索引
	/// <summary>
	/// Indexed [character, armor category] with the same key and value layout as the weapon
	/// components.
	/// </summary>
	public Dictionary<short, short>[,] m_armorComponent = new Dictionary<short, short>[4, 3];
	/// <summary>
	/// LoadWeaponStatus fills this with every weapon in DataCache.m_stringWeapon, starting from
	/// Locked and then applying the stored values.
	/// </summary>
	public Dictionary<short, EquipmentStatus>[] m_weaponStatus = new Dictionary<short, EquipmentStatus>[4];		// 具体装备的状态
	public Dictionary<short, EquipmentStatus>[,] m_armorStatus = new Dictionary<short, EquipmentStatus>[4, 3];
	/// <summary>
	/// Shared by all characters rather than kept per character, and created in the constructor.
	/// </summary>
	public Dictionary<short, EquipmentStatus> m_trinketStatus;

	/// <summary>
	/// Read only by LoadEncodeData, which decodes its input only when this is non-zero.
	/// </summary>
	public int m_finishedLoadFlag = 0;	// 已经运行过loadall标志位
	/// <summary>
	/// Kept as text. IsFinishedEncode treats any value other than null or "0" as encoded.
	/// </summary>
	public string m_finishedEncodeFlag = "0";  // 1是已经加密过；0是没有加密
    /// <summary>
    /// Time gathered by ReduceHalfPriceTime since its last periodic save. It is reset whenever the
    /// half-price table is written.
    /// </summary>
    public float m_LastSaveTimeHalfPrice = 0f;

	/// <summary>
	/// Holds a date string and an index joined by '-', as built by SetDailyBonus.
	/// </summary>
	public string m_DailyBonus;
	public string m_playerName = string.Empty;

	/// <summary>
	/// Keys are full entries from Global.BlueprintString that contain the character's CharString.
	/// The value says whether that blueprint has been found.
	/// </summary>
	public Dictionary<string, bool>[] m_blueprint = new Dictionary<string, bool>[4];
	/// <summary>
	/// Remaining half-price time per blueprint key. An entry is dropped once ReduceHalfPriceTime
	/// counts it down to zero or below.
	/// </summary>
	public Dictionary<string, float>[] m_halfPriceLastTime = new Dictionary<string, float>[4];

	/// <summary>
	/// Creates every per-character container, so later code can index them without null checks. The
	/// equipment dictionaries are left empty because the Load methods Add into them. Numeric tables
	/// stay zero-filled except weapon and wave levels, which start at 1 until Load overwrites them.
	/// </summary>
	public PlayerInfo(string gc)
	{
		GameCenter = gc;
		for (int i = 0; i < 4; i++)
		{
			m_weaponComponent[i] = new Dictionary<short, short>();
			m_weaponStatus[i] = new Dictionary<short, EquipmentStatus>();
			m_blueprint[i] = new Dictionary<string, bool>();
			m_halfPriceLastTime[i] = new Dictionary<string, float>();
		}
		for (int i = 0; i < 4; i++)
		{
			for (int j = 0; j < 3; j++)
			{
				m_armorComponent[i, j] = new Dictionary<short, short>();
				m_armorStatus[i, j] = new Dictionary<short, EquipmentStatus>();
			}
		}
		m_trinketStatus = new Dictionary<short, EquipmentStatus>();
		for (int i = 0; i < 4; i++)
		{
			m_skillEquipped[i] = new List<short>();
			m_skillNew[i] = new List<short>();
			m_facilitiesNew[i] = new List<short>();
			m_weaponNew[i] = new List<string>();
			m_outfitNew[i] = new List<string>();
		}
		// Starting at 1 with a cheaf code of 0 means that, with the default markers 11 and 22,
		// UnCheafValue returns 1 unchanged from GetWeaponLevel.
		for (int i = 0; i < m_weaponLevel.GetLength(0); i++)
		{
			for (int j = 0; j < m_weaponLevel.GetLength(1); j++)
			{
				m_weaponLevel[i, j] = 1;
			}
		}

		for (int i = 0; i < m_playTime.Length; i++)
		{
			m_playTime[i] = 0;
		}
		for (int i = 0; i < m_WaveLevel.Length; i++)
		{
			m_WaveLevel[i] = 1;
		}
		for (int i = 0; i < m_achievementStatus.Length; i++)
		{
			m_achievementStatus[i] = false;
		}
		for (int i = 0; i < m_achievementSendStatus.Length; i++)
		{
			m_achievementSendStatus[i] = false;
		}
		for (int i = 0; i < m_achievementRewardStatus.Length; i++)
		{
			m_achievementRewardStatus[i] = false;
		}
	}

	public string GameDataVersion { get { return m_gameDataVersion; } set { m_gameDataVersion = value; } }
	public string GameCenter { get { return m_gameCenter; } set { m_gameCenter = value; } }
	/// <summary>
	/// FailureCount, MapLocked and AdActiveGame persist on every set. Gold and Silicon only
	/// re-shift the value, so callers such as AddGold save afterwards.
	/// </summary>
	public int FailureCount { get { return m_failureCount; } set {m_failureCount = value;SaveFailureCount(); } }
	public bool MapLocked { get { return m_mapLocked; } set {m_mapLocked = value;SaveMapLockStatus(); } }
	public int AdActiveGame { get { return m_adActiveGame; } set { m_adActiveGame = value;SaveAdActiveGame(); } }
	/// <summary>
	/// Setting stores the plain value, then CheafValue shifts it in place with a fresh random side.
	/// Getting reverses the shift. Example with masking on: set 120 and draw the LEFT side, so
	/// m_gold becomes 120 + Global.UnCheatCode and the code becomes CHEAF_CODE_LEFT. The getter
	/// subtracts the offset again and returns 120.
	/// </summary>
	public int Gold { get { return UnCheafValue(m_gold, m_goldCheafCode); } set { m_gold = value; CheafValue(ref m_gold, ref m_goldCheafCode); } }
	public int Silicon { get {return UnCheafValue(m_silicon, m_siliconCheafCode);} set { m_silicon = value; CheafValue(ref m_silicon, ref m_siliconCheafCode); } }

	/// <summary>
	/// Returns the name of the first Equipped weapon of chartype, in dictionary enumeration order,
	/// or null if none is Equipped. chartype indexes the array directly, so it must be 0 to 3.
	/// </summary>
	public string GetCurrentWeapon(Global.CharIndex chartype)
	{
		foreach (short weaponName in m_weaponStatus[(int)chartype].Keys)
		{
			if (m_weaponStatus[(int)chartype][weaponName] == PlayerInfo.EquipmentStatus.Equipped)
			{
				return DataCache.GetPerfabStrFromIndex(weaponName);
			}
		}
		return null;
	}

	/// <summary>
	/// Works like GetCurrentWeapon but looks for Prepared, the status SetWeaponStatus gives to an
	/// equipped weapon that shares only the first name part with a newly equipped one.
	/// </summary>
	public string GetPreparedWeapon(Global.CharIndex chartype)
	{
		foreach (short weaponName in m_weaponStatus[(int)chartype].Keys)
		{
			if (m_weaponStatus[(int)chartype][weaponName] == PlayerInfo.EquipmentStatus.Prepared)
			{
				return DataCache.GetPerfabStrFromIndex(weaponName);
			}
		}
		return null;
	}

	/// <summary>
	/// Looks the name up in each character's weapon dictionary and that character's three armor
	/// parts, then in the shared trinkets. The first match wins. A name found nowhere, including
	/// one with no prefab index, reads as Locked.
	/// </summary>
	public EquipmentStatus GetEquipStatus(string name)
	{
		short nameIndex = DataCache.GetPerfabIndexFromStr(name);
		for (int j = 0; j < 4; j++) // weapon
		{
			if (m_weaponStatus[j].ContainsKey(nameIndex))
			{
				return m_weaponStatus[j][nameIndex];
			}
			for (int i = 0; i < 3; i++) // armor part
			{
				if (m_armorStatus[j, i].ContainsKey(nameIndex))
				{
					return m_armorStatus[j, i][nameIndex];
				}
			}
		}
		if (m_trinketStatus.ContainsKey(nameIndex))
		{
			return m_trinketStatus[nameIndex];
		}
		return EquipmentStatus.Locked;
	}

	/// <summary>
	/// armorpart is cast straight to the second array index, so Armor.Category values must lie in 0
	/// to 2. Returns null when no piece in that part is Equipped.
	/// </summary>
	public string GetCurrentArmor(Global.CharIndex chartype, Armor.Category armorpart)
	{
		foreach (short weaponName in m_armorStatus[(int)chartype, (int)armorpart].Keys)
		{
			if (m_armorStatus[(int)chartype, (int)armorpart][weaponName] == EquipmentStatus.Equipped)
			{
				return DataCache.GetPerfabStrFromIndex(weaponName);
			}
		}
		return null;
	}

	/// <summary>
	/// Trinkets are shared, so this returns the first Equipped trinket regardless of which
	/// character is playing.
	/// </summary>
	public string GetCurrentTrinket()
	{
		foreach (short weaponName in m_trinketStatus.Keys)
		{
			if (m_trinketStatus[weaponName] == EquipmentStatus.Equipped)
			{
				return DataCache.GetPerfabStrFromIndex(weaponName);
			}
		}
		return null;
	}

	/// <summary>
	/// These option flags are stored as 1 or 0 ints. Only an exact 1 counts as true, so any other
	/// stored number reads as false.
	/// </summary>
	public bool IsCanSelectExpload()
	{
		if(m_canSelectExpload == 1)
			return true;
		else
			return false;		
	}

	public bool IsCanAutoAddSkill()
	{
		if(m_canAutoAddSkill == 1)
			return true;
		else
			return false;
	}

	/// <summary>
	/// Writes 1 or 0 and saves at once. SaveAutoSkillAndFacilities writes this flag and the
	/// facilities flag together.
	/// </summary>
	public void SetCanAutoAddSkill(bool value)
	{
		if(value)
			m_canAutoAddSkill = 1;
		else
			m_canAutoAddSkill = 0;

		SaveAutoSkillAndFacilities();
	}

	public bool IsCanAutoAddFacilities()
	{
		if(m_canAutoAddFacities == 1)
			return true;
		else
			return false;		
	}

	/// <summary>
	/// The value is stored as given, with no range check, and saved at once as a plain int.
	/// </summary>
	public void SetBonusWalnutriumLevel(int value)
	{
		m_BonusWalnutriumLevel = value;
		SaveBonusWalnutriumLevel();
	}

	public int GetBonusWalnutriumLevel(){ return m_BonusWalnutriumLevel;}

	public void SetCanAutoAddFacilities(bool value)
	{
		if(value)
			m_canAutoAddFacities = 1;
		else
			m_canAutoAddFacities = 0;

		SaveAutoSkillAndFacilities();
	}

	public void SetCanSelectExpload(bool value)
	{
		if(value)
			m_canSelectExpload = 1;
		else
			m_canSelectExpload = 0;

		SaveSelectExpload();
	}

	/// <summary>
	/// Writes every piece in its current layout. Keys and values go through Encode wherever the
	/// matching method uses it, so afterwards the store is in the encoded layout whatever the flag
	/// says. Load relies on this when it converts an old plain save. Per-character methods run for
	/// all four characters, and armor methods run for every character and category pair.
	/// </summary>
	public void Save()
	{
		// 存储
		SaveGold();

		SaveSilicon();
		SaveCombos();
		SaveLevelExp();
		SaveEnemyKillNum();
		SaveWeaponLevel();
		SaveWaveLevel();
		SaveSelectExpload();

		SavePlayTime(); // 角色的游戏时间


		SaveLanguage();

		SaveAutoSkillAndFacilities();

		SaveAchievementStatus();	// 保存成就状态
		SaveAchievementSendStatus();	// 保存成就提交状态

		SaveTutorialStatus();	// 保存教程状态
		SaveShopGuideStatus();	// 商店引导状态

		SaveFirstToGame();	// 是否首次游戏

		SaveRateStatus();	// 是否已经评论过
		SaveEndStatus();	// 是否已经通关过

		SavePlayerName();	// 保存多人联机名字
		SaveDailyBonus();	// 每日补贴
		SaveEndlessHighScoreSingle();	// 单人无尽模式高分
		SaveEndlessHighScoreMultiplay();	// 多人无尽模式高分
		SaveEndlessHighestWaveSingle();	// 单人无尽模式最高关卡
		SaveEndlessHighestWaveMultiplay();	// 多人无尽模式最高关卡

		SaveSkillSlotUnlock();	// 保存技能槽解锁状态

		SaveAdSwitchFlag();		// 保存广告开关标志
		SaveAdActiveGame();		// 保存玩游戏方数

		SaveMissionStatus();
        SaveMapLockStatus();	// 保存地图锁

        SaveFirstToPlayMovie();	// 保存首次播放游戏动画信息

		SaveFailureCount();		// 保存失败的关数

		SaveAchievementRewardStatus();	// 保存成就奖励状态

		for (int i = 0; i < 4; i++)
		{
			SaveWeaponComponent((Global.CharIndex)i);
			SaveWeaponStatus((Global.CharIndex)i);

			SaveNewSkill((Global.CharIndex)i);
			SaveNewFacilities((Global.CharIndex)i);
			SaveNewEquip((Global.CharIndex)i);

			SaveBlueprint((Global.CharIndex)i);
			SaveHalfPriceLastTime((Global.CharIndex)i);
		}

		for (int i = 0; i < 4; i++)
		{
			for (int j = 0; j < 3; j++)
			{
				SaveArmorComponent((Global.CharIndex)i, (Armor.Category)j);
				SaveArmorStatus((Global.CharIndex)i, (Armor.Category)j);
			}
		}

		SaveTrinketStatus();

		for (int i = 0; i < 4; i++)
		{
			SaveComponentLevel(i);
			SaveItemLevel(i);
			SaveSkillLevel(i);
			SaveFacilitiesLevel(i);
			SaveFacilitiesPosType(i);

			SaveEquippedSkill((Global.CharIndex)i);
		}
	}

	/// <summary>
	/// Must run on an instance whose weapon, armor, trinket and component dictionaries are empty,
	/// because their loaders Add keys and would throw on a second call. It also relies on
	/// DataCache's name lists being ready, since those lists decide which equipment keys exist.
	/// </summary>
	public void Load()
	{
		// Has to come first, because every loader below picks its branch from IsFinishedEncode.
		LoadFinishedEncodeFlag();	// 是否加密过
		LoadGold();
		LoadSilicon();
		LoadCombos();
		LoadLevelExp();
		LoadEnemyKillNum();
		LoadWeaponLevel();

		// Each of these loaders ends by saving its piece back in the encoded layout, so stored
		// entries for items no longer listed in DataCache are dropped here.
		LoadWeaponStatus(); // 加载武器信息
		LoadWeaponComponent();  // 加载武器所需组件信息

		LoadArmorComponent();
		LoadArmorStatus();

		LoadTrinketStatus();

		LoadWaveLevel();
		LoadEquippedSkill();
		LoadSelectExpload();
		LoadPlayTime(); // 角色的游戏时间

		LoadLanguage();

		LoadAutoSkillAndFacilities();

		LoadAchievementStatus();	// 成就状态
		LoadAchievementSendStatus();	// 成就提交状态

		LoadTutorialStatus();	// 教程状态
		LoadShopGuideStatus(); // 商店引导状态

		LoadFirstToGame();	// 是否第一次玩游戏

		LoadRateStatus();		// 是否已经评论过
		LoadEndStatus();		// 是否已经通关过

		LoadBonusWalnutriumLevel();

		LoadNewSkill();
		LoadNewEquip();
		LoadNewFacilities();

		LoadPlayerName();	// 加载多人联机名字
		LoadDailyBonus();	// 每日补贴
		LoadEndlessHighScoreSingle();	// 单人无尽模式高分
		LoadEndlessHighScoreMultiplay();	// 多人无尽模式高分
		LoadEndlessHighestWaveSingle();	// 单人无尽模式最高关卡
		LoadEndlessHighestWaveMultiplay();	// 多人无尽模式最高关卡

		LoadSkillSlotUnlock();	// 技能槽解锁状态
		LoadBlueprint();	// 武器图纸解锁状态
		LoadHalfPriceLastTime();	// 半价时间

		LoadAdSwitchFlag();		// 加载广告开关标志
		LoadAdActiveGame();		// 加载玩游戏方数

		LoadMissionStatus();
        LoadMapLockStatus();	// 加载地图锁

        LoadFirstToPlayMovie();	// 加载首次播放游戏动画信息

		LoadFailureCount();		// 加载失败的关数

		LoadAchievementRewardStatus();	// 加载成就奖励状态

		for (int i = 0; i < 4; i++)
		{
			LoadComponentLevel(i);
			LoadItemLevel(i);
			LoadSkillLevel(i);
			LoadFacilitiesLevel(i);
			LoadFacilitiesPosType(i);
		}
		// Converts a plain save: Save writes everything under the encoded keys, and only then is
		// the flag set. If the process stops between the two, the flag is still "0" and the next
		// Load reads the old plain keys again, which Save does not remove.
		if (!IsFinishedEncode())	// 旧的明文存档按加密格式重存一遍
		{
			Save();
			SetFinishedEncodeFlag(1);
		}
	}

	/// <summary>
	/// Rejects zero or negative amounts. The result is checked for a negative value to catch int
	/// wrap-around: Gold 2,147,483,000 plus 1,000 wraps below zero, so the call returns false and
	/// nothing changes.
	/// </summary>
	public bool AddGold(int gold)
	{
		if (gold <= 0)
		{
			return false;
		}
		int tmpgold = Gold;
		tmpgold += gold;
		if (tmpgold < 0)
		{
			return false;
		}
		Gold = tmpgold;

		// for achievement
		m_historyGold += gold;
		// Each threshold is checked on every successful call, so once the total passes 10000,
		// every later AddGold reports RichMan again. Reporting the same achievement repeatedly is
		// left to AchievementManager.
		if (m_historyGold >= 10000)
		{
            AchievementManager.ReportAchievement(AchievementManager.Achievement.Achievement_RichMan);
		}
		if (m_historyGold >= 100000)
		{
            AchievementManager.ReportAchievement(AchievementManager.Achievement.Achievement_Wealthy);
		}
		if (m_historyGold >= 1000000)
		{
            AchievementManager.ReportAchievement(AchievementManager.Achievement.Achievement_Millionaire);
		}
		
		SaveGold();
		return true;
	}

	public int GetHistoryGold()
	{
		return m_historyGold;
	}
	/// <summary>
	/// Rejects zero or negative amounts, and refuses any charge larger than the balance, leaving
	/// Gold unchanged. Example: Gold 50 and gold 80 gives -30, so it returns false.
	/// </summary>
	public bool SubGold(int gold)
	{
		if (gold <= 0)
		{
			return false;
		}
		int tmpgold = Gold;
		tmpgold -= gold;
		if (tmpgold < 0)
		{
			return false;
		}
		Gold = tmpgold;
		SaveGold();
		return true;
	}

	/// <summary>
	/// Unlike AddGold, this accepts a negative num and so can lower Silicon. It fails only when the
	/// result would go below zero.
	/// </summary>
	public bool AddSilicon(int num)
	{
		int tmpsilicon = Silicon;
		tmpsilicon += num;
		if (tmpsilicon < 0)
		{
			return false;
		}
		Silicon = tmpsilicon;
		SaveSilicon();
		return true;
	}

	/// <summary>
	/// A negative num raises Silicon. The call fails and changes nothing when the balance would
	/// drop below zero.
	/// </summary>
	public bool SubSilicon(int num)
	{
		int tmpsilicon = Silicon;
		tmpsilicon -= num;
		if (tmpsilicon < 0)
		{
			return false;
		}
		Silicon = tmpsilicon;
		SaveSilicon();
		return true;
	}

	/// <summary>
	/// -1 means no language has been chosen yet. GetLanguage may answer a different code from the
	/// one stored here.
	/// </summary>
	public int m_Language = -1;		// 实际语言版本，在第一次开始游戏时候根据系统语言设置，可以自己设置得
	public int m_IsFirstToGame = 1;		// 是否第一次玩游戏进游戏

	public void SetLanguage(int value)
	{
		m_Language = value;
		SaveLanguage();
	}

	/// <summary>
	/// Codes 1 to 7 are each checked against a Global availability flag: 1 m_HaveLanguageEn, 2 Ch,
	/// 3 Ko, 4 Tu, 5 Ar, 6 Cht, 7 Jp. When the stored code's flag is false, the method returns 1
	/// and leaves m_Language alone. Any other value, including -1, is returned as stored. Example:
	/// m_Language 3 with m_HaveLanguageKo false returns 1.
	/// </summary>
	public int GetLanguage()
	{
		bool modifyLanguage = false;

		if(m_Language == 1)
		{
			if(!Global.m_HaveLanguageEn)
			{
				modifyLanguage = true;
			}
		}
		else if(m_Language == 2)
		{
			if(!Global.m_HaveLanguageCh)
			{
				modifyLanguage = true;
			}
		}
		else if(m_Language == 3)
		{
			if(!Global.m_HaveLanguageKo)
			{				
				modifyLanguage = true;
			}
		}
		else if(m_Language == 4)
		{
			if(!Global.m_HaveLanguageTu)
			{
				modifyLanguage = true;
			}
		}
		else if(m_Language == 5)
		{
			if(!Global.m_HaveLanguageAr)
			{
				modifyLanguage = true;
			}
		}
		else if(m_Language == 6)
		{
			if(!Global.m_HaveLanguageCht)
			{
				modifyLanguage = true;
			}
		}
		else if(m_Language == 7)
		{
			if(!Global.m_HaveLanguageJp)
			{
				modifyLanguage = true;
			}
		}

		if(modifyLanguage)
		{
			return 1; // 现在默认都改为英语了	
		}
		else
		{
			return m_Language;	
		}
	}

	public void SaveLanguage()
	{
		// Stored as a plain int under a plain key, with no Base64 step, so no encode-flag branch
		// is needed on load.
		PlayerPrefs.SetInt(GameCenter + "Language", m_Language);
	}

	public void LoadLanguage()
	{
		m_Language = PlayerPrefs.GetInt(GameCenter + "Language", -1);
	}

	/// <summary>
	/// Kept as 1 or 0 and saved at once. LoadFirstToGame reads 1 when no value exists, so a new
	/// profile counts as a first game.
	/// </summary>
	public void SetFirstToGame(bool value)
	{
		if(value)
			m_IsFirstToGame = 1;
		else
			m_IsFirstToGame = 0;	

		SaveFirstToGame();
	}

	public bool IsFirstToGame()
	{
		if(m_IsFirstToGame == 1)
			return true;
		else
			return false;
	}
	public void SaveFirstToGame()
	{
		PlayerPrefs.SetInt(GameCenter + "FirstToGame", m_IsFirstToGame);
	}

	public void LoadFirstToGame()
	{
		m_IsFirstToGame = PlayerPrefs.GetInt(GameCenter + "FirstToGame", 1);
	}

	/// <summary>
	/// Same 1 or 0 scheme as the first-game flag, with a load default of 1.
	/// </summary>
	public void SetFirstToPlayMovie(bool value)
	{
		if(value)
			m_IsFirstToPlayMovie = 1;
		else
			m_IsFirstToPlayMovie = 0;	

		SaveFirstToPlayMovie();
	}

	public bool IsFirstToPlayMovie()
	{
		if(m_IsFirstToPlayMovie == 1)
			return true;
		else
			return false;
	}
	public void SaveFirstToPlayMovie()
	{
		PlayerPrefs.SetInt(GameCenter + "FirstToPlayMovie", m_IsFirstToPlayMovie);
	}

	public void LoadFirstToPlayMovie()
	{
		m_IsFirstToPlayMovie = PlayerPrefs.GetInt(GameCenter + "FirstToPlayMovie", 1);
	}

	public void SetRateStatus()
	{
		m_rateStatus = true;
		SaveRateStatus();
	}

	public void SaveRateStatus()
	{
		PlayerPrefs.SetInt(GameCenter + "RateStatus", m_rateStatus ? 1 : 0);
	}

	public void LoadRateStatus()
	{
		// A missing key reads as 0, so a new profile has not rated. Any non-zero stored value
		// reads as true.
		m_rateStatus = (PlayerPrefs.GetInt(GameCenter + "RateStatus")) == 0 ? false : true;
	}

    public void SetEndStatus()
    {
        m_endStatus = true;
        SaveEndStatus();
    }

    public void SaveEndStatus()
    {
        PlayerPrefs.SetInt(GameCenter + "EndStatus", m_endStatus ? 1 : 0);
    }

    public void LoadEndStatus()
    {
        // Missing reads as 0, meaning not finished. Once SetEndStatus runs, nothing in this class
        // clears it except a stored value being replaced.
        m_endStatus = (PlayerPrefs.GetInt(GameCenter + "EndStatus")) == 0 ? false : true;
    }

	/// <summary>
	/// Keeps the best combo only. A lower or equal value is ignored and causes no save.
	/// </summary>
	public void SetCombos(int combo)
	{
		if (m_combos < combo)
		{
			m_combos = combo;
			SaveCombos();
		}
	}

	public int GetCombos()
	{
		return m_combos;
	}

	/// <summary>
	/// Both the key and the decimal text are Base64-encoded.
	/// </summary>
	public void SaveCombos()
	{
		PlayerPrefs.SetString(Encode(GameCenter + "Combos"), Encode(m_combos.ToString()));
	}

	/// <summary>
	/// The encoded branch decodes and parses with int.Parse, which throws on non-numeric text. The
	/// plain branch reads an int that defaults to 0 when missing.
	/// </summary>
	public void LoadCombos()
	{
		if (IsFinishedEncode())
		{
			m_combos = int.Parse(Decode(PlayerPrefs.GetString(Encode(GameCenter + "Combos"), Encode("0"))));
		}
		else
		{
			m_combos = PlayerPrefs.GetInt(GameCenter + "Combos");
		}
	}

	/// <summary>
	/// The chartype cast indexes directly, so it must be 0 to 3. The change is saved at once.
	/// </summary>
	public void SetSkillSlotUnlock(Global.CharIndex ci)
	{
		m_skillSlotUnlock[(int)ci] = 1;
		SaveSkillSlotUnlock();
	}

	public bool IsSkillSlotUnlock(Global.CharIndex ci)
	{
		return m_skillSlotUnlock[(int)ci] == 1;
	}

	/// <summary>
	/// Writes four '|'-joined values. Example: [1,0,1,1] is written as "1|0|1|1" and then
	/// Base64-encoded together with its key.
	/// </summary>
	public void SaveSkillSlotUnlock()
	{
		string tempString = string.Empty;
		for (int i = 0; i < 4; i++)
		{
			tempString = tempString + (i == 0 ? string.Empty : "|") + m_skillSlotUnlock[i];
		}
		PlayerPrefs.SetString(Encode(GameCenter + "SkillSlotUnlock"), Encode(tempString));
	}

	/// <summary>
	/// When nothing is stored, every slot defaults to unlocked ("1|1|1|1"). Either branch yields
	/// the same default for first and later games.
	/// </summary>
	public void LoadSkillSlotUnlock()
	{
		string tempString;
		if (IsFinishedEncode())
		{
			if (IsFirstToGame())
			{
				tempString = Decode(PlayerPrefs.GetString(Encode(GameCenter + "SkillSlotUnlock"), Encode("1|1|1|1")));
			}
			else
			{
				tempString = Decode(PlayerPrefs.GetString(Encode(GameCenter + "SkillSlotUnlock"), Encode("1|1|1|1")));
			}
		}
		else
		{
			if (IsFirstToGame())
			{
				tempString = PlayerPrefs.GetString(GameCenter + "SkillSlotUnlock", "1|1|1|1");
			}
			else
			{
				tempString = PlayerPrefs.GetString(GameCenter + "SkillSlotUnlock", "1|1|1|1");
			}
		}
		// Only the first four fields are used. If fewer are stored, the missing slots keep their
		// current values. int.Parse throws on a non-numeric field.
		string[] skillslotunlock = tempString.Split(new char[] { '|' });
		for (int i = 0; i < 4; i++)
		{
			if (i < skillslotunlock.Length)
			{
				m_skillSlotUnlock[i] = int.Parse(skillslotunlock[i]);
			}
		}
		// Saving again writes the encoded key, so a plain stored value is carried over to the
		// encoded layout.
		SaveSkillSlotUnlock();
	}

	/// <summary>
	/// Only a higher score replaces the stored one and triggers a save. idx is not range-checked,
	/// so values outside 0 to DIFFICULTY_NUMBER - 1 throw IndexOutOfRangeException.
	/// </summary>
	public void SetEndlessHighScoreSingle(int idx, int score)
	{
		if (m_endlessHighScoreSingle[idx] < score)
		{
			m_endlessHighScoreSingle[idx] = score;
			SaveEndlessHighScoreSingle();
		}
	}

	public int GetEndlessHighScoreSingle(int idx)
	{
		return m_endlessHighScoreSingle[idx];
	}

	/// <summary>
	/// Example: scores [100,0,250,0,0] are written as "100|0|250|0|0", then Base64-encoded with the
	/// key.
	/// </summary>
	public void SaveEndlessHighScoreSingle()
	{
		string tempString = string.Empty;
		for (int i = 0; i < DIFFICULTY_NUMBER; i++)
		{
			tempString = tempString + (i == 0 ? string.Empty : "|") + m_endlessHighScoreSingle[i];
		}
		PlayerPrefs.SetString(Encode(GameCenter + "EndlessHighScoreSingle"), Encode(tempString));
	}

	/// <summary>
	/// Each cell is first set to 0, then TryParse overwrites it. Missing or malformed fields stay 0
	/// instead of throwing.
	/// </summary>
	public void LoadEndlessHighScoreSingle()
	{
		if (IsFinishedEncode())
		{
			string tempString = Decode(PlayerPrefs.GetString(Encode(GameCenter + "EndlessHighScoreSingle"), Encode("0|0|0|0|0")));
			string[] score = tempString.Split(new char[] { '|' });
			for (int i = 0; i < DIFFICULTY_NUMBER; i++)
			{
				m_endlessHighScoreSingle[i] = 0;
				if (i < score.Length)
				{
					int j = 0;
					if (int.TryParse(score[i], out j))
					{
						m_endlessHighScoreSingle[i] = j;
					}
				}
			}
		}
	}

	/// <summary>
	/// Same raise-only rule as the single-player score, for the multiplayer table.
	/// </summary>
	public void SetEndlessHighScoreMultiplay(int idx, int score)
	{
		if (m_endlessHighScoreMultiplay[idx] < score)
		{
			m_endlessHighScoreMultiplay[idx] = score;
			SaveEndlessHighScoreMultiplay();
		}
	}

	public int GetEndlessHighScoreMultiplay(int idx)
	{
		return m_endlessHighScoreMultiplay[idx];
	}

	/// <summary>
	/// Same '|'-joined layout as the single-player score, under its own encoded key.
	/// </summary>
	public void SaveEndlessHighScoreMultiplay()
	{
		string tempString = string.Empty;
		for (int i = 0; i < DIFFICULTY_NUMBER; i++)
		{
			tempString = tempString + (i == 0 ? string.Empty : "|") + m_endlessHighScoreMultiplay[i];
		}
		PlayerPrefs.SetString(Encode(GameCenter + "EndlessHighScoreMultiplay"), Encode(tempString));
	}

	/// <summary>
	/// The encoded and plain branches parse identically. They differ only in whether the key and
	/// text are Base64.
	/// </summary>
	public void LoadEndlessHighScoreMultiplay()
	{
		if (IsFinishedEncode())
		{
			string tempString = Decode(PlayerPrefs.GetString(Encode(GameCenter + "EndlessHighScoreMultiplay"), Encode("0|0|0|0|0")));
			string[] score = tempString.Split(new char[] { '|' });
			for (int i = 0; i < DIFFICULTY_NUMBER; i++)
			{
				m_endlessHighScoreMultiplay[i] = 0;
				if (i < score.Length)
				{
					int j = 0;
					if (int.TryParse(score[i], out j))
					{
						m_endlessHighScoreMultiplay[i] = j;
					}
				}
			}
		}
		else
		{
			string tempString = PlayerPrefs.GetString(GameCenter + "EndlessHighScoreMultiplay", "0|0|0|0|0");
			string[] score = tempString.Split(new char[] { '|' });
			
			for (int i = 0; i < DIFFICULTY_NUMBER; i++)
			{
				m_endlessHighScoreMultiplay[i] = 0;
				if (i < score.Length)
				{
					int j = 0;
					if (int.TryParse(score[i], out j))
					{
						m_endlessHighScoreMultiplay[i] = j;
					}
				}
			}
		}
	}

	/// <summary>
	/// Raise-only record of the highest wave per difficulty in single play. It saves only when
	/// improved.
	/// </summary>
	public void SetEndlessHighestWaveSingle(int idx, int wave)
	{
		if (m_endlessHighestWaveSingle[idx] < wave)
		{
			m_endlessHighestWaveSingle[idx] = wave;
			SaveEndlessHighestWaveSingle();
		}
	}

	public int GetEndlessHighestWaveSingle(int idx)
	{
		return m_endlessHighestWaveSingle[idx];
	}

	public void SaveEndlessHighestWaveSingle()
	{
		string tempString = string.Empty;
		for (int i = 0; i < DIFFICULTY_NUMBER; i++)
		{
			tempString = tempString + (i == 0 ? string.Empty : "|") + m_endlessHighestWaveSingle[i];
		}
		PlayerPrefs.SetString(Encode(GameCenter + "EndlessHighestWaveSingle"), Encode(tempString));
	}

	/// <summary>
	/// Parses like the score loaders: missing or bad fields become 0.
	/// </summary>
	public void LoadEndlessHighestWaveSingle()
	{
		if (IsFinishedEncode())
		{
			string tempString = Decode(PlayerPrefs.GetString(Encode(GameCenter + "EndlessHighestWaveSingle"), Encode("0|0|0|0|0")));
			string[] wave = tempString.Split(new char[] { '|' });
			for (int i = 0; i < DIFFICULTY_NUMBER; i++)
			{
				m_endlessHighestWaveSingle[i] = 0;
				if (i < wave.Length)
				{
					int j = 0;
					if (int.TryParse(wave[i], out j))
					{
						m_endlessHighestWaveSingle[i] = j;
					}
				}
			}
		}
		else
		{
			string tempString = PlayerPrefs.GetString(GameCenter + "EndlessHighestWaveSingle", "0|0|0|0|0");
			string[] wave = tempString.Split(new char[] { '|' });
			for (int i = 0; i < DIFFICULTY_NUMBER; i++)
			{
				m_endlessHighestWaveSingle[i] = 0;
				if (i < wave.Length)
				{
					int j = 0;
					if (int.TryParse(wave[i], out j))
					{
						m_endlessHighestWaveSingle[i] = j;
					}
				}
			}
		}
	}

	/// <summary>
	/// Raise-only highest-wave record for multiplayer.
	/// </summary>
	public void SetEndlessHighestWaveMultiplay(int idx, int wave)
	{
		if (m_endlessHighestWaveMultiplay[idx] < wave)
		{
			m_endlessHighestWaveMultiplay[idx] = wave;
			SaveEndlessHighestWaveMultiplay();
		}
	}
	public int GetEndlessHighestWaveMultiplay(int idx)
	{
		return m_endlessHighestWaveMultiplay[idx];
	}

	/// <summary>
	/// Writes the multiplayer wave table in the same five-field '|' layout.
	/// </summary>
	public void SaveEndlessHighestWaveMultiplay()
	{
		string tempString = string.Empty;
		for (int i = 0; i < DIFFICULTY_NUMBER; i++)
		{
			tempString = tempString + (i == 0 ? string.Empty : "|") + m_endlessHighestWaveMultiplay[i];
		}
		PlayerPrefs.SetString(Encode(GameCenter + "EndlessHighestWaveMultiplay"), Encode(tempString));
	}

	/// <summary>
	/// Same tolerant parse as the other endless loaders.
	/// </summary>
	public void LoadEndlessHighestWaveMultiplay()
	{
		if (IsFinishedEncode())
		{
			string tempString = Decode(PlayerPrefs.GetString(Encode(GameCenter + "EndlessHighestWaveMultiplay"), Encode("0|0|0|0|0")));
			string[] wave = tempString.Split(new char[] { '|' });
			for (int i = 0; i < DIFFICULTY_NUMBER; i++)
			{
				m_endlessHighestWaveMultiplay[i] = 0;
				if (i < wave.Length)
				{
					int j = 0;
					if (int.TryParse(wave[i], out j))
					{
						m_endlessHighestWaveMultiplay[i] = j;
					}
				}
			}
		}
		else
		{
			string tempString = PlayerPrefs.GetString(GameCenter + "EndlessHighestWaveMultiplay", "0|0|0|0|0");
			string[] wave = tempString.Split(new char[] { '|' });
			for (int i = 0; i < DIFFICULTY_NUMBER; i++)
			{
				m_endlessHighestWaveMultiplay[i] = 0;
				if (i < wave.Length)
				{
					int j = 0;
					if (int.TryParse(wave[i], out j))
					{
						m_endlessHighestWaveMultiplay[i] = j;
					}
				}
			}			
		}
	}

	/// <summary>
	/// Writes the unshifted amounts through the Gold getter, so stored text never includes the
	/// CheafValue offset.
	/// </summary>
	public void SaveGold()
	{
		PlayerPrefs.SetString(Encode(GameCenter + "Gold"), Encode(Gold.ToString()));
		PlayerPrefs.SetString(Encode(GameCenter + "HistoryGold"), Encode(m_historyGold.ToString()));
	}

	/// <summary>
	/// A missing key gives Global.DefaultGold. Assigning through the Gold setter shifts the loaded
	/// amount again with a fresh random side.
	/// </summary>
	public void LoadGold()
	{
		if (IsFinishedEncode())
		{
			Gold = int.Parse(Decode(PlayerPrefs.GetString(Encode(GameCenter + "Gold"), Encode(Global.DefaultGold.ToString()))));
			m_historyGold = int.Parse(Decode(PlayerPrefs.GetString(Encode(GameCenter + "HistoryGold"), Encode("0"))));
		}
		else
		{
			Gold = PlayerPrefs.GetInt(GameCenter + "Gold", Global.DefaultGold);
			m_historyGold = PlayerPrefs.GetInt(GameCenter + "HistoryGold", 0);
		}
	}

	/// <summary>
	/// Both key and default are Base64, so a missing flag decodes to "0" and the save is treated as
	/// plain.
	/// </summary>
	public string LoadFinishedEncodeFlag()
	{
		m_finishedEncodeFlag = PlayerPrefs.GetString(Encode(GameCenter + "EncodeFlag"), Encode("0"));

		m_finishedEncodeFlag = Decode(m_finishedEncodeFlag);
		return m_finishedEncodeFlag;
	}

	/// <summary>
	/// The flag is always written encoded, because LoadFinishedEncodeFlag always decodes it.
	/// </summary>
	public void SaveFinishedEncodeFlag()
	{
		PlayerPrefs.SetString(Encode(GameCenter + "EncodeFlag"), Encode(m_finishedEncodeFlag));
	}

	/// <summary>
	/// The key is Base64 text but the value is a plain int, and there is no encode-flag branch.
	/// Missing reads as 0.
	/// </summary>
	private void LoadFailureCount()
	{
		m_failureCount = PlayerPrefs.GetInt(Encode(GameCenter + "FailureCount"), 0);
	}

	private void SaveFailureCount()
	{
		PlayerPrefs.SetInt(Encode(GameCenter + "FailureCount"), m_failureCount);
	}

	/// <summary>
	/// Stored as 1 or 0 under an encoded key. LoadMapLockStatus defaults to 1, so a new profile
	/// starts locked.
	/// </summary>
	public void SaveMapLockStatus()
	{
		PlayerPrefs.SetInt(Encode(GameCenter + "MapLockStatus"), m_mapLocked ? 1 : 0);
	}

	public void LoadMapLockStatus()
	{
		m_mapLocked = (PlayerPrefs.GetInt(Encode(GameCenter + "MapLockStatus"), 1)) == 0 ? false : true;
	}

	public void LoadAdSwitchFlag()
	{
	}

	public void SaveAdSwitchFlag()
	{
	}

	/// <summary>
	/// Plain int under an encoded key, defaulting to 0 games played.
	/// </summary>
	public void LoadAdActiveGame()
	{
		m_adActiveGame = PlayerPrefs.GetInt(Encode(GameCenter + "AdActiveGame"), 0);
	}

	public void SaveAdActiveGame()
	{
		PlayerPrefs.SetInt(Encode(GameCenter + "AdActiveGame"), m_adActiveGame);
	}

	/// <summary>
	/// Stores the number as text and saves it at once. Load passes 1 after converting a plain save.
	/// </summary>
	public void SetFinishedEncodeFlag(int flag)
	{
		m_finishedEncodeFlag = flag.ToString();
		SaveFinishedEncodeFlag();
	}

	/// <summary>
	/// Only null and "0" count as not encoded. Any other text, such as "1", makes every loader take
	/// its Base64 branch.
	/// </summary>
	public bool IsFinishedEncode()
	{
		if (m_finishedEncodeFlag != null && m_finishedEncodeFlag != "0")
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// The 1 or 0 flag is written as Base64 text.
	/// </summary>
	public void SaveSelectExpload()
	{
		PlayerPrefs.SetString(Encode(GameCenter + "SelectExpload"), Encode(m_canSelectExpload.ToString()));
	}

	/// <summary>
	/// The encoded branch parses with int.Parse. The plain branch reads an int that defaults to 0.
	/// </summary>
	public void LoadSelectExpload()
	{
		if (IsFinishedEncode())
		{
			m_canSelectExpload = int.Parse(Decode(PlayerPrefs.GetString(Encode(GameCenter + "SelectExpload"), Encode("0"))));
		}
		else
		{
			m_canSelectExpload = PlayerPrefs.GetInt(GameCenter + "SelectExpload", 0);
		}
	}

	/// <summary>
	/// The default "0-0-0-0" is Base64-encoded before use as a fallback, so decoding it gives back
	/// the same text.
	/// </summary>
	public void LoadDailyBonus()
	{
		m_DailyBonus = Decode(PlayerPrefs.GetString(Encode(GameCenter + "DailyBonus"), Encode("0-0-0-0")));
	}

	public void SaveDailyBonus()
	{
		PlayerPrefs.SetString(Encode(GameCenter + "DailyBonus"), Encode(m_DailyBonus));
	}

	/// <summary>
	/// Joins the date and index with '-'. SetDailyBonus("0-0-0", 0) would produce exactly the load
	/// default.
	/// </summary>
	public void SetDailyBonus(string date, int index)
	{
		m_DailyBonus = date + "-" + index;
		SaveDailyBonus();
	}

	/// <summary>
	/// Plain int under a plain key.
	/// </summary>
	public void SaveBonusWalnutriumLevel()
	{
		PlayerPrefs.SetInt(GameCenter + "BonusWalnutriumLevel", m_BonusWalnutriumLevel);
	}
	public void LoadBonusWalnutriumLevel()
	{
		m_BonusWalnutriumLevel = PlayerPrefs.GetInt(GameCenter + "BonusWalnutriumLevel", 0);
	}

	/// <summary>
	/// Both flags are plain ints. On load each defaults to 1, so auto-adding starts enabled.
	/// </summary>
	public void SaveAutoSkillAndFacilities()
	{
		PlayerPrefs.SetInt(GameCenter + "AutoSkill", m_canAutoAddSkill);
		PlayerPrefs.SetInt(GameCenter + "AutoFacilities", m_canAutoAddFacities);
	}

	public void LoadAutoSkillAndFacilities()
	{
		m_canAutoAddSkill = PlayerPrefs.GetInt(GameCenter + "AutoSkill", 1);
		m_canAutoAddFacities = PlayerPrefs.GetInt(GameCenter + "AutoFacilities", 1);
	}

	/// <summary>
	/// Writes the unshifted amount read through Silicon.
	/// </summary>
	public void SaveSilicon()
	{
		PlayerPrefs.SetString(Encode(GameCenter + "Silicon"), Encode(Silicon.ToString()));
	}

	/// <summary>
	/// The plain branch's missing key reads as 0. The loaded value goes through the Silicon setter,
	/// which shifts it again.
	/// </summary>
	public void LoadSilicon()
	{
		if (IsFinishedEncode())
		{
			Silicon = int.Parse(Decode(PlayerPrefs.GetString(Encode(GameCenter + "Silicon"), Encode("0"))));
		}
		else
		{
			Silicon = PlayerPrefs.GetInt(GameCenter + "Silicon");
		}
	}

	public void SetPlayerName(string playerName)
	{
		m_playerName = playerName;
		SavePlayerName();
	}

	public string GetPlayerName()
	{
		return m_playerName;
	}

	/// <summary>
	/// Plain text under a plain key. A missing key loads as an empty string.
	/// </summary>
	public void SavePlayerName()
	{
		PlayerPrefs.SetString(GameCenter + "PlayerName", m_playerName);
	}

	public void LoadPlayerName()
	{
		m_playerName = PlayerPrefs.GetString(GameCenter + "PlayerName");
	}

	/// <summary>
	/// Keeps a device-wide registry under the key "AllUser", which is not prefixed by GameCenter.
	/// It holds every GameCenter id joined with '|'. An id already listed is not added again.
	/// </summary>
	public void SaveAllUser()
	{
		string allUser = PlayerPrefs.GetString("AllUser", string.Empty);
		if (allUser == string.Empty)
		{
			allUser = GameCenter;
		}
		else
		{
			string[] users = allUser.Split(new char[] { '|' });
			bool isNewUser = true;
			foreach (string user in users)
			{
				if (user == GameCenter)
				{
					isNewUser = false;
					break;
				}
			}
			if (isNewUser)
			{
				allUser = allUser + "|" + GameCenter;
			}
		}
		PlayerPrefs.SetString("AllUser", allUser);
	}

	/// <summary>
	/// Returns null, not an empty array, when no profile has been registered.
	/// </summary>
	public string[] LoadAllUser()
	{
		string allUser = PlayerPrefs.GetString("AllUser", string.Empty);
		if (allUser == string.Empty)
		{
			return null;
		}
		return allUser.Split(new char[] { '|' });
	}

	/// <summary>
	/// An out-of-range type is skipped, but the character's item levels are still saved. Levels
	/// here are raw and never shifted.
	/// </summary>
	public void ItemLevelUp(int type, int characterIndex)
	{
		if (characterIndex >= 0 && characterIndex < 4)
		{
			if (type >= 0 && type < m_itemLevel.GetLength(1))
			{
				m_itemLevel[characterIndex, type]++;
			}
			SaveItemLevel(characterIndex);
		}
	}

	/// <summary>
	/// Out-of-range indices return 0 rather than throwing.
	/// </summary>
	public int GetItemLevel(int type, int characterIndex)
	{
		if (characterIndex >= 0 && characterIndex < 4 && type >= 0 && type < m_itemLevel.GetLength(1))
		{
			return m_itemLevel[characterIndex, type];
		}
		return 0;
	}

	/// <summary>
	/// Reads the real level, adds one, then shifts again. Example: real level 3 is stored shifted,
	/// read back as 3, written as 4 and re-shifted. The character's table is saved even when the
	/// indices were invalid.
	/// </summary>
	public void SkillLevelUp(int type, int characterIndex)
	{
		if (characterIndex >= 0 && characterIndex < 4 && type >= 0 && type < m_skillLevel.GetLength(1))
		{
			int level = UnCheafValue(m_skillLevel[characterIndex, type], m_skillLevelCheafCode[characterIndex, type]);
			m_skillLevel[characterIndex, type] = level + 1;
			CheafValue(ref m_skillLevel[characterIndex, type], ref m_skillLevelCheafCode[characterIndex, type]);
		}
		SaveSkillLevel(characterIndex);
	}

	/// <summary>
	/// Writes the raw level, then shifts it in place, so the cheaf code always matches the current
	/// value.
	/// </summary>
	public void SetSkillLevel(int type, int characterIndex, int level)
	{
		if (characterIndex >= 0 && characterIndex < 4 && type >= 0 && type < m_skillLevel.GetLength(1))
		{
			m_skillLevel[characterIndex, type] = level;
			CheafValue(ref m_skillLevel[characterIndex, type], ref m_skillLevelCheafCode[characterIndex, type]);
		}
		SaveSkillLevel(characterIndex);
	}

	/// <summary>
	/// Returns the unshifted level, or 0 for invalid indices.
	/// </summary>
	public int GetSkillLevel(int type, int characterIndex)
	{
		if (characterIndex >= 0 && characterIndex < 4 && type >= 0 && type < m_skillLevel.GetLength(1))
		{
			return UnCheafValue(m_skillLevel[characterIndex, type], m_skillLevelCheafCode[characterIndex, type]);
		}
		return 0;
	}

	/// <summary>
	/// Returns the component's prefab index, or -1 when the armor name is not a known key for that
	/// character and part.
	/// </summary>
	public short GetArmorComponent(Global.CharIndex chartype, Armor.Category armorpart, string armorName)
	{
		short armorIndex = DataCache.GetPerfabIndexFromStr(armorName);
		int i = (int)chartype;
		int j = (int)armorpart;
		if (m_armorComponent[i, j].ContainsKey(armorIndex))
		{
			return m_armorComponent[i, j][armorIndex];
		}
		return -1;
	}

	public string GetArmorComponentName(Global.CharIndex chartype, Armor.Category armorpart, string armorName)
	{
		short armorIndex = DataCache.GetPerfabIndexFromStr(armorName);
		int i = (int)chartype;
		int j = (int)armorpart;
		if (m_armorComponent[i, j].ContainsKey(armorIndex))
		{
			return DataCache.GetPerfabStrFromIndex(m_armorComponent[i, j][armorIndex]);
		}
		return null;
	}

	/// <summary>
	/// Only armor already present as a key is updated, and analytics are logged only then. The part
	/// is saved in either case.
	/// </summary>
	public void SetArmorComponent(Global.CharIndex chartype, Armor.Category armorpart, string armorName, string componentName, bool isNeedFlurry)
	{
		short armorIndex = DataCache.GetPerfabIndexFromStr(armorName);
		short componentIndex = DataCache.GetPerfabIndexFromStr(componentName);
		if (m_armorComponent[(int)chartype, (int)armorpart].ContainsKey(armorIndex))
		{
			m_armorComponent[(int)chartype, (int)armorpart][armorIndex] = componentIndex;
			if (isNeedFlurry)
			{
				FlurryManager.LogEventWithPara("EquipComponent", componentName, armorName);
			}
		}
		SaveArmorComponent(chartype, armorpart);
	}

	/// <summary>
	/// Stores "armorIndex\tcomponentIndex" pairs joined by '|', in DataCache.m_stringArmor order.
	/// Only keys present in the dictionary are written. The key combines GameCenter, character
	/// string and category string.
	/// </summary>
	public void SaveArmorComponent(Global.CharIndex chartype, Armor.Category armorpart)
	{
		int i = (int)chartype;
		int j = (int)armorpart;
		string key = GameCenter + "_armorComponent_" + Global.CharString[i] + "_" + Armor.categoryStr[j];
		string store = string.Empty;
		for (int k = 0; k < DataCache.m_stringArmor[i, j].Count; k++)
		{
			short index = DataCache.GetPerfabIndexFromStr(DataCache.m_stringArmor[i, j][k]);
			if (m_armorComponent[i, j].ContainsKey(index))
			{
				if (store != string.Empty)
				{
					store += "|";
				}
				store = store + index + "\t" + m_armorComponent[i, j][index];
			}
		}
		PlayerPrefs.SetString(Encode(key), Encode(store));
	}

	/// <summary>
	/// For each character and part, every listed armor is seeded with -1 and stored pairs are laid
	/// over the seed. Stored indices not in the current list are dropped. Example: "12\t40|99\t41"
	/// with only 12 listed sets 12 to 40 and ignores 99. The method always returns true.
	/// </summary>
	public bool LoadArmorComponent()
	{
		for (int i = 0; i < 4; i++)
		{
			for (int j = 0; j < 3; j++)
			{
				string key = GameCenter + "_armorComponent_" + Global.CharString[i] + "_" + Armor.categoryStr[j];
				string tempString;
				if (IsFinishedEncode())
				{
					tempString = Decode(PlayerPrefs.GetString(Encode(key), Encode(string.Empty)));
				}
				else
				{
					tempString = PlayerPrefs.GetString(key);
				}
				string[] strings = tempString.Split(new char[] { '|' });
				for (int k = 0; k < DataCache.m_stringArmor[i, j].Count; k++)
				{
					short index = DataCache.GetPerfabIndexFromStr(DataCache.m_stringArmor[i, j][k]);
					// Add throws if the key exists, so this needs empty dictionaries (a fresh
					// instance, or cleanAllDictionary before Load).
					m_armorComponent[i, j].Add(index, (short)-1);
				}
				// An empty stored string splits into one empty field, so this test skips the
				// overlay when nothing was saved.
				if (strings[0] != string.Empty)
				{
					for (int k = 0; k < strings.Length; k++)
					{
						string[] strings2 = strings[k].Split(new char[] { '\t' });
						if (strings2.Length == 2)
						{
							short index = short.Parse(strings2[0]);
							if (m_armorComponent[i, j].ContainsKey(index))
							{
								m_armorComponent[i, j][index] = short.Parse(strings2[1]);
							}
						}
					}
				}
				// Saving again writes the encoded key and removes pairs for armor no longer
				// listed.
				SaveArmorComponent((Global.CharIndex)i, (Armor.Category)j);
			}
		}
		return true;
	}

	/// <summary>
	/// Returns the component's name, or null when the weapon is not a known key.
	/// </summary>
	public string GetWeaponComponentName(Global.CharIndex chartype, string weaponName)
	{
		short weaponIndex = DataCache.GetPerfabIndexFromStr(weaponName);
		int i = (int)chartype;
		if (m_weaponComponent[i].ContainsKey(weaponIndex))
		{
			return DataCache.GetPerfabStrFromIndex(m_weaponComponent[i][weaponIndex]);
		}
		return null;
	}

	/// <summary>
	/// Returns the component prefab index, -1 for an unknown weapon, or the stored -1 when nothing
	/// is fitted.
	/// </summary>
	public short GetWeaponComponent(Global.CharIndex chartype, string weaponName)
	{
		short weaponIndex = DataCache.GetPerfabIndexFromStr(weaponName);
		int i = (int)chartype;
		if (m_weaponComponent[i].ContainsKey(weaponIndex))
		{
			return m_weaponComponent[i][weaponIndex];
		}
		return -1;
	}

	/// <summary>
	/// A weapon not yet known, or a component whose index is -1, leaves the dictionary unchanged.
	/// The character's components are saved either way.
	/// </summary>
	public void SetWeaponComponent(Global.CharIndex chartype, string weaponName, string componentName, bool isNeedFlurry)
	{
		short weaponIndex = DataCache.GetPerfabIndexFromStr(weaponName);
		short componentIndex = DataCache.GetPerfabIndexFromStr(componentName);
		if (m_weaponComponent[(int)chartype].ContainsKey(weaponIndex) && componentIndex != -1)
		{
			m_weaponComponent[(int)chartype][weaponIndex] = componentIndex;
			if (isNeedFlurry)
			{
				FlurryManager.LogEventWithPara("EquipComponent", componentName, weaponName);
			}
		}
		SaveWeaponComponent(chartype);
	}

	/// <summary>
	/// Same "index\tcomponent" pair layout as the armor components, keyed per character.
	/// </summary>
	public void SaveWeaponComponent(Global.CharIndex chartype)
	{
		int i = (int)chartype;
		string key = GameCenter + "_weaponComponent_" + Global.CharString[i];
		string store = string.Empty;
		for (int j = 0; j < DataCache.m_stringWeapon[i].Count; j++)
		{
			short index = DataCache.GetPerfabIndexFromStr(DataCache.m_stringWeapon[i][j]);
			if (m_weaponComponent[i].ContainsKey(index))
			{
				if (store != string.Empty)
				{
					store += "|";
				}
				store = store + index + "\t" + m_weaponComponent[i][index];
			}
		}
		PlayerPrefs.SetString(Encode(key), Encode(store));
	}

	/// <summary>
	/// Seeds every weapon in DataCache.m_stringWeapon with -1, lays stored pairs over it, then
	/// saves again in the encoded layout. Like the armor loader, it throws on a dictionary that
	/// already has entries.
	/// </summary>
	public bool LoadWeaponComponent()
	{
		for (int i = 0; i < 4; i++)
		{
			string key = GameCenter + "_weaponComponent_" + Global.CharString[i];
			string tempString;
			if (IsFinishedEncode())
			{
				tempString = Decode(PlayerPrefs.GetString(Encode(key), Encode(string.Empty)));
			}
			else
			{
				tempString = PlayerPrefs.GetString(key);
			}
			string[] strings = tempString.Split(new char[] { '|' });
			for (int j = 0; j < DataCache.m_stringWeapon[i].Count; j++)
			{
				short index = DataCache.GetPerfabIndexFromStr(DataCache.m_stringWeapon[i][j]);
				m_weaponComponent[i].Add(index, (short)-1);
			}
			if (strings[0] != string.Empty)
			{
				for (int j = 0; j < strings.Length; j++)
				{
					string[] strings2 = strings[j].Split(new char[] { '\t' });
					if (strings2.Length == 2)
					{
						short index = short.Parse(strings2[0]);
						if (m_weaponComponent[i].ContainsKey(index))
						{
							m_weaponComponent[i][index] = short.Parse(strings2[1]);
						}
					}
				}
			}
			SaveWeaponComponent((Global.CharIndex)i);
		}
		return true;
	}

	/// <summary>
	/// Unshifts, adds one, then re-shifts. Invalid indices skip the change but still save the
	/// table.
	/// </summary>
	public void ComponentLevelUp(int type, int characterIndex)
	{
		if (characterIndex >= 0 && characterIndex < 4 && type >= 0 && type < m_componentLevel.GetLength(1))
		{
			int level = UnCheafValue(m_componentLevel[characterIndex, type], m_componentLevelCheafCode[characterIndex, type]);
			m_componentLevel[characterIndex, type] = level + 1;
			CheafValue(ref m_componentLevel[characterIndex, type], ref m_componentLevelCheafCode[characterIndex, type]);
		}
		SaveComponentLevel(characterIndex);
	}

	/// <summary>
	/// Stores the given level, shifts it, and logs analytics with the type cast to
	/// EquipComponent.ComponentType as its label.
	/// </summary>
	public void SetComponentLevel(int type, int characterIndex, int level)
	{
		if (characterIndex >= 0 && characterIndex < 4 && type >= 0 && type < m_componentLevel.GetLength(1))
		{
			m_componentLevel[characterIndex, type] = level;
			CheafValue(ref m_componentLevel[characterIndex, type], ref m_componentLevelCheafCode[characterIndex, type]);
			FlurryManager.LogEventWithPara("UpgradeComponent", level.ToString(), ((EquipComponent.ComponentType)type).ToString());
		}
		SaveComponentLevel(characterIndex);
	}

	/// <summary>
	/// Out-of-range requests return 1, the default component level, unlike the item and skill
	/// getters, which return 0.
	/// </summary>
	public int GetComponentLevel(int type, int characterIndex)
	{
		if (characterIndex >= 0 && characterIndex < 4 && type >= 0 && type < m_componentLevel.GetLength(1))
		{
			return UnCheafValue(m_componentLevel[characterIndex, type], m_componentLevelCheafCode[characterIndex, type]);
		}
		return 1;
	}

	/// <summary>
	/// Writes the unshifted values as "type\tlevel" pairs. Example: [2,1,1,...] becomes
	/// "0\t2|1\t1|2\t1|...", then Base64.
	/// </summary>
	public void SaveComponentLevel(int characterIndex)
	{
		if (characterIndex >= 0 && characterIndex < 4)
		{
			string store = string.Empty;
			for (int i = 0; i < m_componentLevel.GetLength(1); i++)
			{
				int value = UnCheafValue(m_componentLevel[characterIndex, i], m_componentLevelCheafCode[characterIndex, i]);
				if (store == string.Empty)
				{
					store = i + "\t" + value;
				}
				else
				{
					store = store + "|" + i + "\t" + value;
				}
			}
			PlayerPrefs.SetString(Encode(GameCenter + "ComponentLevel" + Global.CharString[characterIndex]), Encode(store));
		}
	}

	/// <summary>
	/// With no stored text, every component of the character starts at level 1. Stored pairs are
	/// written raw, so they are read correctly as long as the row's cheaf codes are not LEFT or
	/// RIGHT. Types missing from the text keep their current values. int.Parse throws on malformed
	/// pairs.
	/// </summary>
	public void LoadComponentLevel(int characterIndex)
	{
		if (characterIndex >= 0 && characterIndex < 4)
		{
			string tempString;
			if (IsFinishedEncode())
			{
				tempString = Decode(PlayerPrefs.GetString(Encode(GameCenter + "ComponentLevel" + Global.CharString[characterIndex]), Encode(string.Empty)));
			}
			else
			{
				tempString = PlayerPrefs.GetString(GameCenter + "ComponentLevel" + Global.CharString[characterIndex], string.Empty);
			}
			if (tempString == string.Empty)
			{
				for (int i = 0; i < m_componentLevel.GetLength(1); i++)
				{
					m_componentLevel[characterIndex, i] = 1;
				}
				return;
			}
			string[] strings = tempString.Split(new char[] { '|' });
			foreach (string item in strings)
			{
				string[] strings2 = item.Split(new char[] { '\t' });
				if (strings2.Length == 2)
				{
					int type = int.Parse(strings2[0]);
					int level = int.Parse(strings2[1]);
					if (type >= 0 && type < m_componentLevel.GetLength(1))
					{
						m_componentLevel[characterIndex, type] = level;
					}
				}
			}
		}
	}

	/// <summary>
	/// Reading also clamps: a stored level above Global.MAX_LEVEL_DOUBLE is lowered, saved, and
	/// then returned. Invalid types return 1.
	/// </summary>
	public int GetWaveLevel(int type)
	{
		if (type >= 0 && type < 4)
		{
			if (m_WaveLevel[type] > Global.MAX_LEVEL_DOUBLE)
			{
				m_WaveLevel[type] = Global.MAX_LEVEL_DOUBLE;
				SaveWaveLevel();
			}
			return m_WaveLevel[type];
		}
		return 1;
	}

	/// <summary>
	/// The achievement switch looks at the old level, before it is overwritten. Example:
	/// WaveLevelUp from 10 to 11 reports ComeOnAliens. The new level is capped at
	/// Global.MAX_LEVEL_DOUBLE, but a lower level is accepted and can lower progress.
	/// </summary>
	public void SetWaveLevel(int type, int level)
	{
		if (level > Global.MAX_LEVEL_DOUBLE)
		{
			level = Global.MAX_LEVEL_DOUBLE;
		}
		if (type >= 0 && type < 4)
		{
			switch (m_WaveLevel[type])
			{
			case 1:
				AchievementManager.ReportAchievement(AchievementManager.Achievement.Achievement_StartFromHere);
				break;
			case 10:
				AchievementManager.ReportAchievement(AchievementManager.Achievement.Achievement_ComeOnAliens);
				break;
			case 20:
				AchievementManager.ReportAchievement(AchievementManager.Achievement.Achievement_NotEnough);
				break;
			case 30:
				AchievementManager.ReportAchievement(AchievementManager.Achievement.Achievement_HowManyOfThem);
				break;
			case 40:
				AchievementManager.ReportAchievement(AchievementManager.Achievement.Achievement_HangOn);
				break;
			case 50:
				AchievementManager.ReportAchievement(AchievementManager.Achievement.Achievement_LegendaryProtector);
				break;
			}
			m_WaveLevel[type] = level;
			// Logs the new level against the character name, then saves all four wave levels.
			FlurryManager.LogEventWithPara("WaveLevelUp", string.Empty + level, Global.CharString[type]);
			SaveWaveLevel();
		}
	}

	/// <summary>
	/// Returns 0 for indices outside 0 to 3.
	/// </summary>
	public float GetPlayTime(int type)
	{
		if (type >= 0 && type < 4)
		{
			return m_playTime[type];
		}
		return 0f;
	}

	/// <summary>
	/// Adds time to one character, saves, and sums all four. The else-if chain reports only the
	/// highest threshold reached on each call. Example: a total of 20000 reports StillAlive but not
	/// JustABeginning.
	/// </summary>
	public void AddPlayTime(int type, float time)
	{
		if (type >= 0 && type < 4)
		{
			m_playTime[type] += time;
			SavePlayTime();
			float totalTime = 0f;
			for (int i = 0; i < 4; i++)
			{
				totalTime += m_playTime[i];
			}
			if (totalTime >= 72000f)
			{
				AchievementManager.ReportAchievement(AchievementManager.Achievement.Achievement_Savior);
			}
			else if (totalTime >= 18000f)
			{
				AchievementManager.ReportAchievement(AchievementManager.Achievement.Achievement_StillAlive);
			}
			else if (totalTime >= 3600f)
			{
				AchievementManager.ReportAchievement(AchievementManager.Achievement.Achievement_JustABeginning);
			}
		}
	}

	/// <summary>
	/// Writes "index\ttime" pairs joined by '|' as plain text. The floats go through ToString and
	/// are read back with float.Parse.
	/// </summary>
	public void SavePlayTime()
	{
		string store = string.Empty;
		for (int i = 0; i < m_playTime.Length; i++)
		{
			if (store == string.Empty)
			{
				store = i + "\t" + m_playTime[i];
			}
			else
			{
				store = store + "|" + i + "\t" + m_playTime[i];
			}
		}
		PlayerPrefs.SetString(GameCenter + "PlayTime", store);
	}

	/// <summary>
	/// With no stored text, every time resets to 0. Otherwise only pairs with a valid index are
	/// applied.
	/// </summary>
	public void LoadPlayTime()
	{
		string tempString = PlayerPrefs.GetString(GameCenter + "PlayTime", string.Empty);
		if (tempString == string.Empty)
		{
			for (int i = 0; i < m_playTime.Length; i++)
			{
				m_playTime[i] = 0f;
			}
			return;
		}
		string[] strings = tempString.Split(new char[] { '|' });
		foreach (string item in strings)
		{
			string[] strings2 = item.Split(new char[] { '\t' });
			if (strings2.Length == 2)
			{
				int type = int.Parse(strings2[0]);
				float time = float.Parse(strings2[1]);
				if (type >= 0 && type < m_playTime.Length)
				{
					m_playTime[type] = time;
				}
			}
		}
	}

	/// <summary>
	/// Goes through SetWaveLevel, so the cap, the achievement checks and the save all apply.
	/// </summary>
	public void WaveLevelUp(int type)
	{
		if (type >= 0 && type < 4)
		{
			SetWaveLevel(type, m_WaveLevel[type] + 1);
		}
	}

	/// <summary>
	/// Example: levels [3,1,1,5] are written as "0\t3|1\t1|2\t1|3\t5" in plain text. The key text
	/// "WaveLeve" must stay as written, or existing saves load as empty and reset to 1.
	/// </summary>
	public void SaveWaveLevel()
	{
		string store = string.Empty;
		for (int i = 0; i < m_WaveLevel.Length; i++)
		{
			if (store == string.Empty)
			{
				store = i + "\t" + m_WaveLevel[i];
			}
			else
			{
				store = store + "|" + i + "\t" + m_WaveLevel[i];
			}
		}
		PlayerPrefs.SetString(GameCenter + "WaveLeve", store);
	}

	/// <summary>
	/// No stored text sets every character to wave 1. Otherwise only listed pairs with a valid
	/// index change.
	/// </summary>
	public void LoadWaveLevel()
	{
		string tempString = PlayerPrefs.GetString(GameCenter + "WaveLeve", string.Empty);
		if (tempString == string.Empty)
		{
			for (int i = 0; i < m_WaveLevel.Length; i++)
			{
				m_WaveLevel[i] = 1;
			}
			return;
		}
		string[] strings = tempString.Split(new char[] { '|' });
		foreach (string item in strings)
		{
			string[] strings2 = item.Split(new char[] { '\t' });
			if (strings2.Length == 2)
			{
				int type = int.Parse(strings2[0]);
				int level = int.Parse(strings2[1]);
				if (type >= 0 && type < m_WaveLevel.Length)
				{
					m_WaveLevel[type] = level;
				}
			}
		}
	}

	/// <summary>
	/// Item levels are saved as plain "type\tlevel" pairs under a plain key, with no shifting.
	/// </summary>
	public void SaveItemLevel(int characterIndex)
	{
		if (characterIndex >= 0 && characterIndex < 4)
		{
			string store = string.Empty;
			for (int i = 0; i < m_itemLevel.GetLength(1); i++)
			{
				if (store == string.Empty)
				{
					store = i + "\t" + m_itemLevel[characterIndex, i];
				}
				else
				{
					store = store + "|" + i + "\t" + m_itemLevel[characterIndex, i];
				}
			}
			PlayerPrefs.SetString(GameCenter + "ItemLevel" + Global.CharString[characterIndex], store);
		}
	}

	/// <summary>
	/// An empty store fills the character's items with 1. Otherwise the stored pairs are applied as
	/// they are.
	/// </summary>
	public void LoadItemLevel(int characterIndex)
	{
		if (characterIndex >= 0 && characterIndex < 4)
		{
			string tempString = PlayerPrefs.GetString(GameCenter + "ItemLevel" + Global.CharString[characterIndex], string.Empty);
			if (tempString == string.Empty)
			{
				for (int i = 0; i < m_itemLevel.GetLength(1); i++)
				{
					m_itemLevel[characterIndex, i] = 1;
				}
				return;
			}
			string[] strings = tempString.Split(new char[] { '|' });
			foreach (string item in strings)
			{
				string[] strings2 = item.Split(new char[] { '\t' });
				if (strings2.Length == 2)
				{
					int type = int.Parse(strings2[0]);
					int level = int.Parse(strings2[1]);
					if (type >= 0 && type < m_itemLevel.GetLength(1))
					{
						m_itemLevel[characterIndex, type] = level;
					}
				}
			}
		}
	}

	/// <summary>
	/// Unshifts each facility level before writing, so the stored text holds real levels,
	/// Base64-encoded.
	/// </summary>
	public void SaveFacilitiesLevel(int characterIndex)
	{
		if (characterIndex >= 0 && characterIndex < 4)
		{
			string store = string.Empty;
			for (int i = 0; i < m_FacilitiesLevel.GetLength(1); i++)
			{
				int value = UnCheafValue(m_FacilitiesLevel[characterIndex, i], m_FacilitiesLevelCheafCode[characterIndex, i]);
				if (store == string.Empty)
				{
					store = i + "\t" + value;
				}
				else
				{
					store = store + "|" + i + "\t" + value;
				}
			}
			PlayerPrefs.SetString(Encode(GameCenter + "FacilitiesLevel" + Global.CharString[characterIndex]), Encode(store));
		}
	}

	/// <summary>
	/// Missing data defaults every facility to level 1. Loaded levels are written raw into the
	/// shifted table, with no CheafValue call.
	/// </summary>
	public void LoadFacilitiesLevel(int characterIndex)
	{
		if (characterIndex >= 0 && characterIndex < 4)
		{
			string tempString;
			if (IsFinishedEncode())
			{
				tempString = Decode(PlayerPrefs.GetString(Encode(GameCenter + "FacilitiesLevel" + Global.CharString[characterIndex]), Encode(string.Empty)));
			}
			else
			{
				tempString = PlayerPrefs.GetString(GameCenter + "FacilitiesLevel" + Global.CharString[characterIndex], string.Empty);
			}
			if (tempString == string.Empty)
			{
				for (int i = 0; i < m_FacilitiesLevel.GetLength(1); i++)
				{
					m_FacilitiesLevel[characterIndex, i] = 1;
				}
				return;
			}
			string[] strings = tempString.Split(new char[] { '|' });
			foreach (string item in strings)
			{
				string[] strings2 = item.Split(new char[] { '\t' });
				if (strings2.Length == 2)
				{
					int type = int.Parse(strings2[0]);
					int level = int.Parse(strings2[1]);
					if (type >= 0 && type < m_FacilitiesLevel.GetLength(1))
					{
						m_FacilitiesLevel[characterIndex, type] = level;
					}
				}
			}
		}
	}

	/// <summary>
	/// Raises the real level by one and re-shifts it. When DataTables has no row for the level
	/// after the new one, the facility has hit its maximum and Artillerist is reported. The
	/// analytics log runs only while a FacilitiesManager is active.
	/// </summary>
	public void FacilitiesUpLevel(int type, int characterIndex)
	{
		if (characterIndex >= 0 && characterIndex < 4)
		{
			if (type >= 0 && type < m_FacilitiesLevel.GetLength(1))
			{
				int level = UnCheafValue(m_FacilitiesLevel[characterIndex, type], m_FacilitiesLevelCheafCode[characterIndex, type]);
				level++;
				m_FacilitiesLevel[characterIndex, type] = level;
				CheafValue(ref m_FacilitiesLevel[characterIndex, type], ref m_FacilitiesLevelCheafCode[characterIndex, type]);
				if (FacilitiesManager.Active)
				{
					FlurryManager.LogEventWithPara("UpgradeFacilities", string.Empty + level, FacilitiesManager.Active.GetFacilitiesPerfab(type).name);
				}
				FacilitiesData nextLevelData = DataTables.GetFacilitiesData(type, level + 1);
				if (nextLevelData == null)
				{
					AchievementManager.ReportAchievement(AchievementManager.Achievement.Achievement_Artillerist);
				}
			}
			SaveFacilitiesLevel(characterIndex);
		}
	}

	/// <summary>
	/// Returns the unshifted level, or 0 for invalid indices.
	/// </summary>
	public int GetFacilitiesLevel(int type, int characterIndex)
	{
		if (characterIndex >= 0 && characterIndex < 4 && type >= 0 && type < m_FacilitiesLevel.GetLength(1))
		{
			return UnCheafValue(m_FacilitiesLevel[characterIndex, type], m_FacilitiesLevelCheafCode[characterIndex, type]);
		}
		return 0;
	}

	/// <summary>
	/// First clears FacilitiesType from every slot of the character, then puts it in Postype, so
	/// the type ends up in exactly one slot. Example: slots [2,-1,5] with type 5 placed at 1 become
	/// [2,5,-1].
	/// </summary>
	public void SetFacilitiesPosType(int Postype, int FacilitiesType, int characterIndex)
	{
		if (characterIndex >= 0 && characterIndex < 4 && Postype >= 0 && Postype < m_FacilitiesPosType.GetLength(1))
		{
			for (int i = 0; i < m_FacilitiesPosType.GetLength(1); i++)
			{
				if (m_FacilitiesPosType[characterIndex, i] == FacilitiesType)
				{
					m_FacilitiesPosType[characterIndex, i] = -1;
				}
			}
			m_FacilitiesPosType[characterIndex, Postype] = FacilitiesType;
			SaveFacilitiesPosType(characterIndex);
		}
	}

	/// <summary>
	/// Ignores types 0 or below and types already placed. Otherwise the type takes the first empty
	/// (-1) slot. With no free slot, nothing changes and nothing is saved.
	/// </summary>
	public void AddFacilitiesPosType(int FacilitiesType, int characterIndex)
	{
		if (characterIndex >= 0 && characterIndex < 4)
		{
			if (FacilitiesType <= 0)
			{
				return;
			}
			for (int i = 0; i < m_FacilitiesPosType.GetLength(1); i++)
			{
				if (m_FacilitiesPosType[characterIndex, i] == FacilitiesType)
				{
					return;
				}
			}
			for (int i = 0; i < m_FacilitiesPosType.GetLength(1); i++)
			{
				if (m_FacilitiesPosType[characterIndex, i] == -1)
				{
					m_FacilitiesPosType[characterIndex, i] = FacilitiesType;
					SaveFacilitiesPosType(characterIndex);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Returns the facility type in a slot, or -1 for invalid indices.
	/// </summary>
	public int GetFacilitiesPosType(int type, int characterIndex)
	{
		if (characterIndex >= 0 && characterIndex < 4 && type >= 0 && type < m_FacilitiesPosType.GetLength(1))
		{
			return m_FacilitiesPosType[characterIndex, type];
		}
		return -1;
	}

	/// <summary>
	/// Reports whether the type sits in any slot. Passing -1 matches an empty slot.
	/// </summary>
	public bool IsFacilitiesEquip(int type, int characterIndex)
	{
		if (characterIndex >= 0 && characterIndex < 4)
		{
			for (int i = 0; i < m_FacilitiesPosType.GetLength(1); i++)
			{
				if (m_FacilitiesPosType[characterIndex, i] == type)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Example: slots [2,-1,5] are written as "0\t2|1\t-1|2\t5" in plain text.
	/// </summary>
	public void SaveFacilitiesPosType(int characterIndex)
	{
		if (characterIndex >= 0 && characterIndex < 4)
		{
			string store = string.Empty;
			for (int i = 0; i < m_FacilitiesPosType.GetLength(1); i++)
			{
				if (store == string.Empty)
				{
					store = i + "\t" + m_FacilitiesPosType[characterIndex, i];
				}
				else
				{
					store = store + "|" + i + "\t" + m_FacilitiesPosType[characterIndex, i];
				}
			}
			PlayerPrefs.SetString(GameCenter + "FacilitiesPosType" + Global.CharString[characterIndex], store);
		}
	}

	/// <summary>
	/// Note that the first field of each pair is the slot and the second the facility type. No
	/// stored text empties all slots to -1.
	/// </summary>
	public void LoadFacilitiesPosType(int characterIndex)
	{
		if (characterIndex >= 0 && characterIndex < 4)
		{
			string tempString = PlayerPrefs.GetString(GameCenter + "FacilitiesPosType" + Global.CharString[characterIndex], string.Empty);
			if (tempString == string.Empty)
			{
				for (int i = 0; i < m_FacilitiesPosType.GetLength(1); i++)
				{
					m_FacilitiesPosType[characterIndex, i] = -1;
				}
				return;
			}
			string[] strings = tempString.Split(new char[] { '|' });
			foreach (string item in strings)
			{
				string[] strings2 = item.Split(new char[] { '\t' });
				if (strings2.Length == 2)
				{
					int pos = int.Parse(strings2[0]);
					int type = int.Parse(strings2[1]);
					if (pos >= 0 && pos < m_FacilitiesPosType.GetLength(1))
					{
						m_FacilitiesPosType[characterIndex, pos] = type;
					}
				}
			}
		}
	}

	/// <summary>
	/// Writes the unshifted skill levels as "type\tlevel" pairs, Base64-encoded.
	/// </summary>
	public void SaveSkillLevel(int characterIndex)
	{
		if (characterIndex >= 0 && characterIndex < 4)
		{
			string store = string.Empty;
			for (int i = 0; i < m_skillLevel.GetLength(1); i++)
			{
				int value = UnCheafValue(m_skillLevel[characterIndex, i], m_skillLevelCheafCode[characterIndex, i]);
				if (store == string.Empty)
				{
					store = i + "\t" + value;
				}
				else
				{
					store = store + "|" + i + "\t" + value;
				}
			}
			PlayerPrefs.SetString(Encode(GameCenter + "SkillLevel" + Global.CharString[characterIndex]), Encode(store));
		}
	}

	/// <summary>
	/// Missing data gives every skill of the character level 1. Stored levels are written raw into
	/// the shifted table.
	/// </summary>
	public void LoadSkillLevel(int characterIndex)
	{
		if (characterIndex >= 0 && characterIndex < 4)
		{
			string tempString;
			if (IsFinishedEncode())
			{
				tempString = Decode(PlayerPrefs.GetString(Encode(GameCenter + "SkillLevel" + Global.CharString[characterIndex]), Encode(string.Empty)));
			}
			else
			{
				tempString = PlayerPrefs.GetString(GameCenter + "SkillLevel" + Global.CharString[characterIndex], string.Empty);
			}
			if (tempString == string.Empty)
			{
				for (int i = 0; i < m_skillLevel.GetLength(1); i++)
				{
					m_skillLevel[characterIndex, i] = 1;
				}
				return;
			}
			string[] strings = tempString.Split(new char[] { '|' });
			foreach (string item in strings)
			{
				string[] strings2 = item.Split(new char[] { '\t' });
				if (strings2.Length == 2)
				{
					int type = int.Parse(strings2[0]);
					int level = int.Parse(strings2[1]);
					if (type >= 0 && type < m_skillLevel.GetLength(1))
					{
						m_skillLevel[characterIndex, type] = level;
					}
				}
			}
		}
	}

	/// <summary>
	/// i is not range-checked and must be below the array length. The whole reward string is saved
	/// again at once.
	/// </summary>
	public void SetAchievementRewardStatus(int i, bool status)
	{
		m_achievementRewardStatus[i] = status;
		SaveAchievementRewardStatus();
	}

	/// <summary>
	/// Reads one character per entry, where only '1' means true. A shorter string pads with false.
	/// Example: "101" sets entries 0 and 2. A string longer than the array is treated as invalid:
	/// every entry resets to false and the reset is saved.
	/// </summary>
	public void LoadAchievementRewardStatus()
	{
		string status = PlayerPrefs.GetString(GameCenter + "AchievementReward");
		if (status.Length <= m_achievementRewardStatus.Length)
		{
			for (int i = 0; i < m_achievementRewardStatus.Length; i++)
			{
				if (i < status.Length)
				{
					m_achievementRewardStatus[i] = status[i] == '1' ? true : false;
				}
				else
				{
					m_achievementRewardStatus[i] = false;
				}
			}
		}
		else
		{
			for (int i = 0; i < m_achievementRewardStatus.Length; i++)
			{
				m_achievementRewardStatus[i] = false;
			}
			SaveAchievementRewardStatus();
		}
	}

	/// <summary>
	/// Writes one '0' or '1' per entry. With 38 entries the string is always 38 characters long.
	/// </summary>
	public void SaveAchievementRewardStatus()
	{
		string status = string.Empty;
		for (int i = 0; i < m_achievementRewardStatus.Length; i++)
		{
			status += m_achievementRewardStatus[i] ? '1' : '0';
		}
		PlayerPrefs.SetString(GameCenter + "AchievementReward", status);
	}

	/// <summary>
	/// Sets one achievement flag and saves the whole string. i is not range-checked.
	/// </summary>
	public void SetAchievementStatus(int i, bool status)
	{
		m_achievementStatus[i] = status;
		SaveAchievementStatus();
	}

	public void SaveAchievementStatus()
	{
		string status = string.Empty;
		for (int i = 0; i < m_achievementStatus.Length; i++)
		{
			status += m_achievementStatus[i] ? '1' : '0';
		}
		PlayerPrefs.SetString(GameCenter + "Achievement", status);
	}

	/// <summary>
	/// Same pad-or-reset rule as the reward flags, under the "Achievement" key.
	/// </summary>
	public void LoadAchievementStatus()
	{
		string status = PlayerPrefs.GetString(GameCenter + "Achievement");
		if (status.Length <= m_achievementStatus.Length)
		{
			for (int i = 0; i < m_achievementStatus.Length; i++)
			{
				if (i < status.Length)
				{
					m_achievementStatus[i] = status[i] == '1' ? true : false;
				}
				else
				{
					m_achievementStatus[i] = false;
				}
			}
		}
		else
		{
			for (int i = 0; i < m_achievementStatus.Length; i++)
			{
				m_achievementStatus[i] = false;
			}
			SaveAchievementStatus();
		}
	}

	/// <summary>
	/// Records whether an achievement has been submitted, saving at once.
	/// </summary>
	public void SetAchievementSendStatus(int i, bool status)
	{
		m_achievementSendStatus[i] = status;
		SaveAchievementSendStatus();
	}

	public void SaveAchievementSendStatus()
	{
		string status = string.Empty;
		for (int i = 0; i < m_achievementSendStatus.Length; i++)
		{
			status += m_achievementSendStatus[i] ? '1' : '0';
		}
		PlayerPrefs.SetString(GameCenter + "AchievementSend", status);
	}

	/// <summary>
	/// Same pad-or-reset rule, under the "AchievementSend" key.
	/// </summary>
	public void LoadAchievementSendStatus()
	{
		string status = PlayerPrefs.GetString(GameCenter + "AchievementSend");
		if (status.Length <= m_achievementSendStatus.Length)
		{
			for (int i = 0; i < m_achievementSendStatus.Length; i++)
			{
				if (i < status.Length)
				{
					m_achievementSendStatus[i] = status[i] == '1' ? true : false;
				}
				else
				{
					m_achievementSendStatus[i] = false;
				}
			}
		}
		else
		{
			for (int i = 0; i < m_achievementSendStatus.Length; i++)
			{
				m_achievementSendStatus[i] = false;
			}
			SaveAchievementSendStatus();
		}
	}

	public void SetTutorialStatus(int i, bool status)
	{
		m_tutorialStatus[i] = status;
		SaveTutorialStatus();
	}

	public void SaveTutorialStatus()
	{
		string status = string.Empty;
		for (int i = 0; i < m_tutorialStatus.Length; i++)
		{
			status += m_tutorialStatus[i] ? '1' : '0';
		}
		PlayerPrefs.SetString(GameCenter + "Tutorial", status);
	}

	/// <summary>
	/// Seven tutorial flags, read with the same pad-or-reset rule.
	/// </summary>
	public void LoadTutorialStatus()
	{
		string status = PlayerPrefs.GetString(GameCenter + "Tutorial");
		if (status.Length <= m_tutorialStatus.Length)
		{
			for (int i = 0; i < m_tutorialStatus.Length; i++)
			{
				if (i < status.Length)
				{
					m_tutorialStatus[i] = status[i] == '1' ? true : false;
				}
				else
				{
					m_tutorialStatus[i] = false;
				}
			}
		}
		else
		{
			for (int i = 0; i < m_tutorialStatus.Length; i++)
			{
				m_tutorialStatus[i] = false;
			}
			SaveTutorialStatus();
		}
	}

	public void SetShopGuideStatus(int i, bool status)
	{
		m_shopGuideStatus[i] = status;
		SaveShopGuideStatus();
	}

	public void SaveShopGuideStatus()
	{
		string status = string.Empty;
		for (int i = 0; i < m_shopGuideStatus.Length; i++)
		{
			status += m_shopGuideStatus[i] ? '1' : '0';
		}
		PlayerPrefs.SetString(GameCenter + "ShopGuide", status);
	}

	/// <summary>
	/// Twelve shop-guide flags, read with the same pad-or-reset rule.
	/// </summary>
	public void LoadShopGuideStatus()
	{
		string status = PlayerPrefs.GetString(GameCenter + "ShopGuide");
		if (status.Length <= m_shopGuideStatus.Length)
		{
			for (int i = 0; i < m_shopGuideStatus.Length; i++)
			{
				if (i < status.Length)
				{
					m_shopGuideStatus[i] = status[i] == '1' ? true : false;
				}
				else
				{
					m_shopGuideStatus[i] = false;
				}
			}
		}
		else
		{
			for (int i = 0; i < m_shopGuideStatus.Length; i++)
			{
				m_shopGuideStatus[i] = false;
			}
			SaveShopGuideStatus();
		}
	}

	/// <summary>
	/// Returns the unshifted level, or 1 when the index is outside the array.
	/// </summary>
	public int GetCharacterLevel(int index)
	{
		if (index >= 0 && index < m_charLevel.Length)
		{
			return UnCheafValue(m_charLevel[index], m_charLevelCheafCode[index]);
		}
		return 1;
	}

	/// <summary>
	/// Copies level and experience from the character's live Actor and shifts the level. It does
	/// nothing when LevelInfo.Active has no object for that character, and it does not save.
	/// </summary>
	public void CopyLevelExpTemp(Global.CharIndex chartype)
	{
		GameObject character = LevelInfo.Active.m_charObject[(int)chartype];
		if (character)
		{
			Actor tmpActor = character.GetComponent<Actor>();
			m_charLevel[(int)chartype] = tmpActor.m_level;
			m_charExp[(int)chartype] = tmpActor.m_exp;
			CheafValue(ref m_charLevel[(int)chartype], ref m_charLevelCheafCode[(int)chartype]);
		}
	}
	/// <summary>
	/// Does the same as CopyLevelExpTemp, and also logs the level and checks for an achievement.
	/// The level is compared with Global.MAX_WEAPON_LEVEL before the shift, so the check sees the
	/// real level.
	/// </summary>
	public void CopyLevelExp(Global.CharIndex chartype)
	{
		GameObject character = LevelInfo.Active.m_charObject[(int)chartype];
		if (character)
		{
			Actor tmpActor = character.GetComponent<Actor>();
            
			m_charLevel[(int)chartype] = tmpActor.m_level;
			m_charExp[(int)chartype] = tmpActor.m_exp;
			FlurryManager.LogEventWithPara("LevelUp", string.Empty + tmpActor.m_level, Global.CharString[(int)chartype]);

			// If characters reaches the max level
			if(tmpActor.m_level >= Global.MAX_WEAPON_LEVEL)
			{
				AchievementManager.ReportAchievement(AchievementManager.Achievement.Achievement_TheSaferTheBetter);
			}
			CheafValue(ref m_charLevel[(int)chartype], ref m_charLevelCheafCode[(int)chartype]);
		}
	}

	/// <summary>
	/// Levels are unshifted and written Base64-encoded under "Level". Experience is written as
	/// plain '|'-joined floats under "Exp".
	/// </summary>
	public void SaveLevelExp()
	{
		string levelString = string.Empty;
		for (int i = 0; i < 4; i++)
		{
			int value = UnCheafValue(m_charLevel[i], m_charLevelCheafCode[i]);
			levelString = levelString + (i == 0 ? string.Empty : "|") + value;
		}
		PlayerPrefs.SetString(Encode(GameCenter + "Level"), Encode(levelString));

		levelString = string.Empty;
		for (int i = 0; i < 4; i++)
		{
			levelString = levelString + (i == 0 ? string.Empty : "|") + m_charExp[i];
		}
		PlayerPrefs.SetString(GameCenter + "Exp", levelString);
	}

	/// <summary>
	/// Levels are read from the encoded or plain key according to the flag. Experience is always
	/// read from the plain "Exp" key.
	/// </summary>
	public void LoadLevelExp()
	{
		string tempString;
		if (IsFinishedEncode())
		{
			tempString = Decode(PlayerPrefs.GetString(Encode(GameCenter + "Level"), Encode(string.Empty)));
		}
		else
		{
			tempString = PlayerPrefs.GetString(GameCenter + "Level");
		}
		string[] levelStrings = tempString.Split(new char[] { '|' });
		bool toSave = false;
		// An empty level string sets every character to level 1 and marks the data for saving. A
		// missing "Exp" also triggers the save.
		if (levelStrings[0] == string.Empty)
		{
			toSave = true;
			for (int i = 0; i < 4; i++)
			{
				m_charLevel[i] = 1;
			}
		}
		else
		{
			for (int i = 0; i < 4; i++)
			{
				if (i < levelStrings.Length)
				{
					m_charLevel[i] = int.Parse(levelStrings[i]);
				}
			}
		}
		tempString = PlayerPrefs.GetString(GameCenter + "Exp");
		levelStrings = tempString.Split(new char[] { '|' });
		if (levelStrings[0] == string.Empty)
		{
			toSave = true;
		}
		else
		{
			for (int i = 0; i < 4; i++)
			{
				if (i < levelStrings.Length)
				{
					m_charExp[i] = float.Parse(levelStrings[i]);
				}
			}
		}
		if (toSave)
		{
			SaveLevelExp();
		}
	}

	/// <summary>
	/// The enum values index the arrays directly, with no bounds check.
	/// </summary>
	public int GetWeaponLevel(Global.CharIndex characterType, Global.WeaponType weaponType)
	{
		return UnCheafValue(m_weaponLevel[(int)characterType, (int)weaponType], m_weaponLevelCheafCode[(int)characterType, (int)weaponType]);
	}

	/// <summary>
	/// Order matters here. The level is raised and stored raw, the analytics log and the
	/// MAX_WEAPON_LEVEL test read that raw value, and only then does CheafValue shift it. Shifting
	/// earlier would make both see the offset value. The method always returns true.
	/// </summary>
	public bool LevelUpWeaponLevel(Global.CharIndex characterType, Global.WeaponType weaponType)
	{
		int level = UnCheafValue(m_weaponLevel[(int)characterType, (int)weaponType], m_weaponLevelCheafCode[(int)characterType, (int)weaponType]);
		level++;
		m_weaponLevel[(int)characterType, (int)weaponType] = level;
		FlurryManager.LogEventWithPara("UpgradeWeapon", string.Empty + m_weaponLevel[(int)characterType, (int)weaponType], Global.CharString[(int)characterType] + "/" + weaponType.ToString());

		AchievementManager.ReportAchievement(AchievementManager.Achievement.Achievement_WhoIsTheBoss);
		if (m_weaponLevel[(int)characterType, (int)weaponType] == Global.MAX_WEAPON_LEVEL)
		{
			AchievementManager.ReportAchievement(AchievementManager.Achievement.Achievement_Veteran);
		}

		CheafValue(ref m_weaponLevel[(int)characterType, (int)weaponType], ref m_weaponLevelCheafCode[(int)characterType, (int)weaponType]);
		bool allMaxLevel = true;
		// Warlord needs both weapon types of this character at exactly Global.MAX_WEAPON_LEVEL. A
		// level above the maximum does not count.
		for (int i = 0; i < 2; i++)
		{
			int levelTmp2 = UnCheafValue(m_weaponLevel[(int)characterType, i], m_weaponLevelCheafCode[(int)characterType, i]);
			if (levelTmp2 != Global.MAX_WEAPON_LEVEL)
			{
				allMaxLevel = false;
			}
		}
		if (allMaxLevel)
		{
			AchievementManager.ReportAchievement(AchievementManager.Achievement.Achievement_Warlord);
		}
		SaveWeaponLevel();
		
		return true;
	}
	/// <summary>
	/// Works like LevelUpWeaponLevel, but sets the given level. WhoIsTheBoss is reported on every
	/// call, whatever the level.
	/// </summary>
	public bool SetWeaponLevel(Global.CharIndex characterType, Global.WeaponType weaponType, int newLevel)
	{
		int level = newLevel;
		m_weaponLevel[(int)characterType, (int)weaponType] = level;
		FlurryManager.LogEventWithPara("UpgradeWeapon", string.Empty + m_weaponLevel[(int)characterType, (int)weaponType], Global.CharString[(int)characterType] + "/" + weaponType.ToString());

		AchievementManager.ReportAchievement(AchievementManager.Achievement.Achievement_WhoIsTheBoss);
		if (m_weaponLevel[(int)characterType, (int)weaponType] == Global.MAX_WEAPON_LEVEL)
		{
			AchievementManager.ReportAchievement(AchievementManager.Achievement.Achievement_Veteran);
		}

		CheafValue(ref m_weaponLevel[(int)characterType, (int)weaponType], ref m_weaponLevelCheafCode[(int)characterType, (int)weaponType]);
		bool allMaxLevel = true;
		for (int i = 0; i < 2; i++)
		{
			int levelTmp2 = UnCheafValue(m_weaponLevel[(int)characterType, i], m_weaponLevelCheafCode[(int)characterType, i]);
			if (levelTmp2 != Global.MAX_WEAPON_LEVEL)
			{
				allMaxLevel = false;
			}
		}
		if (allMaxLevel)
		{
			AchievementManager.ReportAchievement(AchievementManager.Achievement.Achievement_Warlord);
		}
		SaveWeaponLevel();

		return true;
	}

	/// <summary>
	/// Characters are split by '|' and their two weapon types by '\t'. Example:
	/// [[3,1],[1,1],[1,1],[2,4]] becomes "3\t1|1\t1|1\t1|2\t4", then Base64.
	/// </summary>
	public void SaveWeaponLevel()
	{
		string weapontoString = string.Empty;
		weapontoString = string.Empty;
		for (int i = 0; i < 4; i++)
		{
			weapontoString += i == 0 ? string.Empty : "|";
			for (int j = 0; j < 2; j++)
			{
				int value = UnCheafValue(m_weaponLevel[i, j], m_weaponLevelCheafCode[i, j]);
				weapontoString = weapontoString + (j == 0 ? string.Empty : "\t") + value;
			}
		}
		PlayerPrefs.SetString(Encode(GameCenter + "WeaponLevel"), Encode(weapontoString));
	}

	/// <summary>
	/// An empty string, or an empty character field, leaves those levels at their current values
	/// and triggers a save. Parsed levels go raw into the shifted table.
	/// </summary>
	public void LoadWeaponLevel()
	{
		string tempString;
		if (IsFinishedEncode())
		{
			tempString = Decode(PlayerPrefs.GetString(Encode(GameCenter + "WeaponLevel"), Encode(string.Empty)));
		}
		else
		{
			tempString = PlayerPrefs.GetString(GameCenter + "WeaponLevel");
		}
		string[] weaponStrings = tempString.Split(new char[] { '|' });
		bool toSave = false;
		if (weaponStrings[0] == string.Empty)
		{
			toSave = true;
		}
		else
		{
			for (int i = 0; i < 4; i++)
			{
				if (i < weaponStrings.Length)
				{
					string[] weaponStrings2 = weaponStrings[i].Split(new char[] { '\t' });
					if (weaponStrings2[0] == string.Empty)
					{
						toSave = true;
						continue;
					}
					for (int j = 0; j < 2; j++)
					{
						if (j < weaponStrings2.Length)
						{
							m_weaponLevel[i, j] = int.Parse(weaponStrings2[j]);
						}
					}
				}
			}
		}
		if (toSave)
		{
			SaveWeaponLevel();
		}
	}

	/// <summary>
	/// Only characters 0 to 3 and enemy indices 4 to 20 are accepted. Enemy 4 lands in column 0 and
	/// enemy 20 in column 16. Counts are not saved here. Each threshold reports on every call once
	/// the total passes it.
	/// </summary>
	public bool AddEnemyKillNum(Global.CharIndex chartype, Global.CharIndex enemytype, int num)
	{
		if ((int)chartype >= 4 || (int)enemytype < 4 || (int)enemytype > 20)
		{
			return false;
		}
		m_enemyKilledNum[(int)chartype, (int)enemytype - 4] += num;
		m_totalKilledNum += num;

		// for Achievement
		if (m_totalKilledNum >= 100000)
		{
			AchievementManager.ReportAchievement(AchievementManager.Achievement.Achievement_Death);
		}
		if (m_totalKilledNum >= 20000)
		{
			AchievementManager.ReportAchievement(AchievementManager.Achievement.Achievement_Undertaker);
		}
		if (m_totalKilledNum >= 2500)
		{
			AchievementManager.ReportAchievement(AchievementManager.Achievement.Achievement_Reaper);
		}
		if (m_totalKilledNum >= 300)
		{
			AchievementManager.ReportAchievement(AchievementManager.Achievement.Achievement_300);
		}
		if (m_totalKilledNum >= 1)
		{
			AchievementManager.ReportAchievement(AchievementManager.Achievement.Achievement_FirstBlood);
		}
		return true;
	}

	/// <summary>
	/// Characters are split by '|' and enemy columns by '\t', Global.EnemyNum values per character.
	/// </summary>
	public void SaveEnemyKillNum()
	{
		string toString = string.Empty;
		for (int i = 0; i < 4; i++)
		{
			toString += i == 0 ? string.Empty : "|";
			for (int j = 0; j < Global.EnemyNum; j++)
			{
				toString = toString + (j == 0 ? string.Empty : "\t") + m_enemyKilledNum[i, j];
			}
		}
		PlayerPrefs.SetString(Encode(GameCenter + "EnemyKillNum"), Encode(toString));
	}

	/// <summary>
	/// Parses the per-character kill rows. The total is not stored, so it is rebuilt below from the
	/// table.
	/// </summary>
	public void LoadEnemyKillNum()
	{
		string tempString;
		if (IsFinishedEncode())
		{
			tempString = Decode(PlayerPrefs.GetString(Encode(GameCenter + "EnemyKillNum"), Encode(string.Empty)));
		}
		else
		{
			tempString = PlayerPrefs.GetString(GameCenter + "EnemyKillNum");
		}
		string[] enemyKillStrings = tempString.Split(new char[] { '|' });
		bool toSave = false;
		if (enemyKillStrings[0] == string.Empty)
		{
			toSave = true;
		}
		else
		{
			for (int i = 0; i < 4; i++)
			{
				if (i < enemyKillStrings.Length)
				{
					string[] enemyKillStrings2 = enemyKillStrings[i].Split(new char[] { '\t' });
					if (enemyKillStrings2[0] == string.Empty)
					{
						toSave = true;
						continue;
					}
					for (int j = 0; j < Global.EnemyNum; j++)
					{
						if (j < enemyKillStrings2.Length)
						{
							m_enemyKilledNum[i, j] = int.Parse(enemyKillStrings2[j]);
						}
					}
				}
			}
		}

		// Rebuilds the total from the loaded table, so m_totalKilledNum always equals the sum of
		// every cell after loading.
		m_totalKilledNum = 0;
		for (int i = 0; i < 4; i++)
		{
			for (int j = 0; j < Global.EnemyNum; j++)
			{
				m_totalKilledNum += m_enemyKilledNum[i, j];
			}
		}

		if (toSave)
		{
			SaveEnemyKillNum();
		}
	}

	// 返回值是是否解锁了新的技能
	public bool DoSkillUnlock()
	{
		// 第一次进来的时候，进到的游戏界面的UI关卡会进入3，2，1，最高关卡1-1进入时跳过第一波唰新，可能会影响技能解锁;改为直接获取等级
		int levelNum = GetWaveLevel((int)UICharacterSelect.SelectCharacterType);

		// 获取角色技能解锁列表
		List<string> skillList = DataCache.m_stringSkill[(int)UICharacterSelect.SelectCharacterType];
		// Only the first skill, in DataCache.m_stringSkill order, whose m_unlockLevel exactly
		// equals the current wave level is handled. Between unlock levels the method returns
		// false. It returns true even when AddEquippedSkill refuses because every slot is full.
		for (int i = 0; i < skillList.Count; i++)
		{
			GameObject skillPerfab = Actor.GetSkillPerfabObject(skillList[i]);
			if (skillPerfab)
			{
				Skill skill = skillPerfab.GetComponent<Skill>();
				if (skill && skill.m_unlockLevel == levelNum)
				{
					AddEquippedSkill(UICharacterSelect.SelectCharacterType, skillList[i]);
					AddNewSkill(UICharacterSelect.SelectCharacterType, (short)skill.m_skillType);
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Changes one weapon's status and, when equipping, rearranges the other weapons. Before that,
	/// the name's entry is read through the indexer, so it must already be a loaded weapon of
	/// chartype or a KeyNotFoundException is thrown.
	/// </summary>
	public void SetWeaponStatus(Global.CharIndex chartype, string name, PlayerInfo.EquipmentStatus es)
	{
		short nameIndex = DataCache.GetPerfabIndexFromStr(name);
		
		bool isbought = false;
		// A purchase is a move from Locked to Owned, Equipped or Prepared.
		if (m_weaponStatus[(int)chartype][nameIndex] == PlayerInfo.EquipmentStatus.Locked && es != EquipmentStatus.Available && es != EquipmentStatus.Locked)
		{
			isbought = true;
		}

		int count = 0;
		// Only when equipping: every other Equipped or Prepared weapon is compared with the new
		// one on the '_'-split name. count gathers how many weapons were Owned, Equipped or
		// Prepared before this change.
		if (es == PlayerInfo.EquipmentStatus.Equipped)
		{
			for (int i = 0; i < DataCache.m_stringWeapon[(int)chartype].Count; i++)
			{
				short index = DataCache.GetPerfabIndexFromStr(DataCache.m_stringWeapon[(int)chartype][i]);
				if (index != -1)
				{
					if (m_weaponStatus[(int)chartype][index] == PlayerInfo.EquipmentStatus.Equipped
						|| m_weaponStatus[(int)chartype][index] == PlayerInfo.EquipmentStatus.Prepared)
					{
						string[] tmpString1 = DataCache.m_stringWeapon[(int)chartype][i].Split(new char[] { '_' });
						string[] tmpString2 = name.Split(new char[] { '_' });
						// Example: equipping "k_1_a" while "k_1_b" is Equipped turns "k_1_b" to
						// Owned, and an Equipped "k_2_c" becomes Prepared. A weapon whose first
						// part differs keeps its status.
						if (tmpString1[0] == tmpString2[0])
						{
							if (tmpString1[1] == tmpString2[1])
							{
								m_weaponStatus[(int)chartype][index] = PlayerInfo.EquipmentStatus.Owned;
							}
							else
							{
								m_weaponStatus[(int)chartype][index] = PlayerInfo.EquipmentStatus.Prepared;
							}
						}
						count++;
					}
					else if (m_weaponStatus[(int)chartype][index] == PlayerInfo.EquipmentStatus.Owned)
					{
						count++;
					}
				}
			}
		}
		// The target is set last, so it ends with es even if the loop above demoted it.
		if (m_weaponStatus[(int)chartype].ContainsKey(nameIndex))
		{
			m_weaponStatus[(int)chartype][nameIndex] = es;
		}
		// for achievement
		if (isbought && count >= 2)
		{
            AchievementManager.ReportAchievement(AchievementManager.Achievement.Achievement_Mercenary);
			
			int playerlevel = DataCache.CurrentPlayerInfo.GetWaveLevel((int)UICharacterSelect.SelectCharacterType);
			FlurryManager.LogEventWithPara("BuyWeapon", "Level " + playerlevel, name);
		}
		SaveWeaponStatus(chartype);
	}

	/// <summary>
	/// Stores "index\tstatusCode" pairs in DataCache.m_stringWeapon order, Base64-encoded with the
	/// key.
	/// </summary>
	public void SaveWeaponStatus(Global.CharIndex chartype)
	{
		int chartypeInt = (int)chartype;
		string key = GameCenter + "_weapon_" + Global.CharString[chartypeInt];
		string store = string.Empty;
		for (int i = 0; i < DataCache.m_stringWeapon[chartypeInt].Count; i++)
		{
			short index = DataCache.GetPerfabIndexFromStr(DataCache.m_stringWeapon[chartypeInt][i]);
			if (m_weaponStatus[chartypeInt].ContainsKey(index))
			{
				if (store != string.Empty)
				{
					store += "|";
				}
				store = store + index + "\t" + (int)m_weaponStatus[chartypeInt][index];
			}
		}
		PlayerPrefs.SetString(Encode(key), Encode(store));
	}

	/// <summary>
	/// Both branches seed every listed weapon as Locked. A stored pair overwrites only weapons
	/// still listed, and the result is saved back in the encoded layout. It throws if the
	/// dictionaries already have entries.
	/// </summary>
	public bool LoadWeaponStatus()
	{
		for (int i = 0; i < 4; i++)
		{
			string key = GameCenter + "_weapon_" + Global.CharString[i];
			string tempString;
			if (IsFinishedEncode())
			{
				tempString = Decode(PlayerPrefs.GetString(Encode(key), Encode(string.Empty)));
			}
			else
			{
				tempString = PlayerPrefs.GetString(key);
			}
			string[] strings = tempString.Split(new char[] { '|' });
			if (strings[0] == string.Empty)
			{
				for (int j = 0; j < DataCache.m_stringWeapon[i].Count; j++)
				{
					short index = DataCache.GetPerfabIndexFromStr(DataCache.m_stringWeapon[i][j]);
					m_weaponStatus[i].Add(index, PlayerInfo.EquipmentStatus.Locked);
				}
				SaveWeaponStatus((Global.CharIndex)i);
			}
			else
			{
				for (int j = 0; j < DataCache.m_stringWeapon[i].Count; j++)
				{
					short index = DataCache.GetPerfabIndexFromStr(DataCache.m_stringWeapon[i][j]);
					m_weaponStatus[i].Add(index, PlayerInfo.EquipmentStatus.Locked);
				}

				for (int j = 0; j < strings.Length; j++)
				{
					string[] strings2 = strings[j].Split(new char[] { '\t' });
					if (strings2.Length == 2)
					{
						short index = short.Parse(strings2[0]);
						if (m_weaponStatus[i].ContainsKey(index))
						{
							m_weaponStatus[i][index] = (PlayerInfo.EquipmentStatus)int.Parse(strings2[1]);
						}
					}
				}
				SaveWeaponStatus((Global.CharIndex)i);
			}
		}
		return true;
	}

	/// <summary>
	/// Sets one armor piece's status. The indexer read requires the name to be a loaded piece of
	/// that character and part. Unlike weapons, every Equipped piece in the part drops to Owned,
	/// with no name matching.
	/// </summary>
	public void SetArmorStatus(Global.CharIndex chartype, Armor.Category armorpart, string name, PlayerInfo.EquipmentStatus es)
	{
		short nameIndex = DataCache.GetPerfabIndexFromStr(name);
		bool isbought = false;
		if (m_armorStatus[(int)chartype, (int)armorpart][nameIndex] == PlayerInfo.EquipmentStatus.Locked && es != EquipmentStatus.Available && es != EquipmentStatus.Locked)
		{
			isbought = true;
		}
		// 将已经装备的设置为拥有
		for (int i = 0; i < DataCache.m_stringArmor[(int)chartype, (int)armorpart].Count; i++)
		{
			short index = DataCache.GetPerfabIndexFromStr(DataCache.m_stringArmor[(int)chartype, (int)armorpart][i]);
			if (m_armorStatus[(int)chartype, (int)armorpart][index] == PlayerInfo.EquipmentStatus.Equipped)
			{
				m_armorStatus[(int)chartype, (int)armorpart][index] = EquipmentStatus.Owned;
			}
		}
		if (m_armorStatus[(int)chartype, (int)armorpart].ContainsKey(nameIndex))
		{
			m_armorStatus[(int)chartype, (int)armorpart][nameIndex] = es;
		}
		SaveArmorStatus(chartype, armorpart);

		// After the change, counts pieces owned or better in this character's hat, upper and pants
		// parts (counters 1, 2 and 3).
		int categorycount1 = 0;
		int categorycount2 = 0;
		int categorycount3 = 0;
		for (int i = 0; i < 3; i++)
		{
			foreach (EquipmentStatus item in m_armorStatus[(int)chartype, i].Values)
			{
				if (item != EquipmentStatus.Available && item != EquipmentStatus.Locked)
				{
					if (i == (int)Armor.Category.Hat)
					{
						categorycount1++;
					}
					if (i == (int)Armor.Category.Pants)
					{
						categorycount3++;
					}
					if (i == (int)Armor.Category.Upper)
					{
						categorycount2++;
					}
				}
			}
		}
		// Fashionist needs at least two owned pieces in each of the three parts.
		if (categorycount1 >= 2 && categorycount2 >= 2 && categorycount3 >= 2)
		{
            AchievementManager.ReportAchievement(AchievementManager.Achievement.Achievement_Fashionist);
		}
		// Achievement
        bool needReportBuy = false;
		// On a purchase, each part with two or more owned pieces reports its matching achievement.
		// Any such report also logs one BuyArmor event.
		if (isbought && categorycount2 >= 2)
		{
            AchievementManager.ReportAchievement(AchievementManager.Achievement.Achievement_NewJacket);
            needReportBuy = true;
		}
		if (isbought && categorycount3 >= 2)
		{
            AchievementManager.ReportAchievement(AchievementManager.Achievement.Achievement_NewPants);
            needReportBuy = true;
		}
		if (isbought && categorycount1 >= 2)
		{
            AchievementManager.ReportAchievement(AchievementManager.Achievement.Achievement_NewCap);
            needReportBuy = true;
		}
		if (needReportBuy)
		{
			FlurryManager.LogEventWithPara("BuyArmor", name, "ArmorName");
		}

		//achievement_masquerade
		if (!AchievementManager.IsHaveAchievement(AchievementManager.Achievement.Achievement_Masquerade))
		{
            int categorycount = 0;
            foreach (EquipmentStatus item in m_armorStatus[(int)chartype, (int)Armor.Category.Hat].Values)
            {
                if (item != EquipmentStatus.Available && item != EquipmentStatus.Locked)
                {
                    categorycount++;
                }
            }
            if (categorycount >= 4)
            {
                AchievementManager.ReportAchievement(AchievementManager.Achievement.Achievement_Masquerade);
            }
		}

        // Checks the two named armor sets across all characters after every armor change.
        ReportArmorSetAchievement(AchievementManager.Achievement.Achievement_Oni, "ninja");
        ReportArmorSetAchievement(AchievementManager.Achievement.Achievement_Bullfighter, "spanish");
	}

	/// <summary>
	/// Same "index\tstatusCode" layout as weapons, keyed by character and category string.
	/// </summary>
	public void SaveArmorStatus(Global.CharIndex chartype, Armor.Category armorpart)
	{
		int i = (int)chartype;
		int j = (int)armorpart;
		string key = GameCenter + "_armor_" + Global.CharString[i]+ "_" + Armor.categoryStr[j];
		string store = string.Empty;
		for (int k = 0; k < DataCache.m_stringArmor[i,j].Count; k++)
		{
			short index = DataCache.GetPerfabIndexFromStr(DataCache.m_stringArmor[i, j][k]);
			if (m_armorStatus[i,j].ContainsKey(index))
			{
				if (store != string.Empty)
				{
					store += "|";
				}
				store = store + index + "\t" + (int)m_armorStatus[i,j][index];
			}
		}
		PlayerPrefs.SetString(Encode(key), Encode(store));
	}

	/// <summary>
	/// Seeds every listed piece as Locked, applies stored codes for pieces still listed, and saves
	/// in the encoded layout. The part dictionaries must be empty beforehand.
	/// </summary>
	public bool LoadArmorStatus()
	{
		for (int i = 0; i < 4; i++)
		{
			for(int j = 0; j < 3; j++)
			{
				string key = GameCenter + "_armor_" + Global.CharString[i]+ "_" + Armor.categoryStr[j];
				string tempString;
				if (IsFinishedEncode())
				{
					tempString = Decode(PlayerPrefs.GetString(Encode(key), Encode(string.Empty)));
				}
				else
				{
					tempString = PlayerPrefs.GetString(key);
				}
				string[] strings = tempString.Split(new char[] { '|' });
				if (strings[0] == string.Empty)
				{
					for (int k = 0; k < DataCache.m_stringArmor[i,j].Count; k++)
					{
						short index = DataCache.GetPerfabIndexFromStr(DataCache.m_stringArmor[i, j][k]);
						m_armorStatus[i,j].Add(index, PlayerInfo.EquipmentStatus.Locked);
					}
					SaveArmorStatus((Global.CharIndex)i, (Armor.Category)j);
				}
				else
				{
					for (int k = 0; k < DataCache.m_stringArmor[i,j].Count; k++)
					{
						short index = DataCache.GetPerfabIndexFromStr(DataCache.m_stringArmor[i,j][k]);
						m_armorStatus[i,j].Add(index, PlayerInfo.EquipmentStatus.Locked);
					}

					for (int k = 0; k < strings.Length; k++)
					{
						string[] strings2 = strings[k].Split(new char[] { '\t' });
						if (strings2.Length == 2)
						{
							short index = short.Parse(strings2[0]);
							if (m_armorStatus[i,j].ContainsKey(index))
							{
								m_armorStatus[i,j][index] = (PlayerInfo.EquipmentStatus)int.Parse(strings2[1]);
							}
						}
					}
					SaveArmorStatus((Global.CharIndex)i, (Armor.Category)j);
				}
			}
		}
		return true;
	}

    /// <summary>
    /// For each character, counts owned-or-better pieces whose names end with setname + "_" + a
    /// category string, and separately those ending with the same text plus "_2". Because "_2"
    /// names do not end with the plain suffix, the counters do not overlap. The achievement is
    /// reported for the first character where either count is exactly 3.
    /// </summary>
    private void ReportArmorSetAchievement(AchievementManager.Achievement achievement, string setname)
    {
        if (!AchievementManager.IsHaveAchievement(achievement))
        {
            for (int i = 0; i < 4; i++)
            {
                int categorycount = 0;
                int categorycount2 = 0;
                for (int j = 0; j < 3; j++)
                {
                    foreach (short index in m_armorStatus[i, j].Keys)
                    {
                        if(DataCache.GetPerfabStrFromIndex(index).EndsWith(setname + "_" + Armor.categoryStr[0]) && m_armorStatus[i,j][index] >= EquipmentStatus.Owned
                            || DataCache.GetPerfabStrFromIndex(index).EndsWith(setname + "_" + Armor.categoryStr[1]) && m_armorStatus[i,j][index] >= EquipmentStatus.Owned
                            || DataCache.GetPerfabStrFromIndex(index).EndsWith(setname + "_" + Armor.categoryStr[2]) && m_armorStatus[i,j][index] >= EquipmentStatus.Owned)
                        {
                            categorycount++;
                        }
                        if(DataCache.GetPerfabStrFromIndex(index).EndsWith(setname + "_" + Armor.categoryStr[0] + "_2") && m_armorStatus[i,j][index] >= EquipmentStatus.Owned
                            || DataCache.GetPerfabStrFromIndex(index).EndsWith(setname + "_" + Armor.categoryStr[1] + "_2") && m_armorStatus[i,j][index] >= EquipmentStatus.Owned
                            || DataCache.GetPerfabStrFromIndex(index).EndsWith(setname + "_" + Armor.categoryStr[2] + "_2") && m_armorStatus[i,j][index] >= EquipmentStatus.Owned)
                        {
                            categorycount2++;
                        }
                    }
                }
                if (categorycount == 3 || categorycount2 == 3)
                {
                    AchievementManager.ReportAchievement(achievement);
                    break;
                }
            }
        }
    }

	/// <summary>
	/// Trinkets are shared, so any Equipped trinket drops to Owned before the named one gets es.
	/// The indexer read requires every trinket in DataCache.m_stringTrinket to be loaded first, or
	/// it throws.
	/// </summary>
	public void SetTrinketStatus(Global.CharIndex chartype, string name, PlayerInfo.EquipmentStatus es) 
	{
		for (int i = 0; i < DataCache.m_stringTrinket.Count; i++)
		{
			short index = DataCache.GetPerfabIndexFromStr(DataCache.m_stringTrinket[i]);
			if (m_trinketStatus[index] == PlayerInfo.EquipmentStatus.Equipped)
			{
				m_trinketStatus[index] = EquipmentStatus.Owned;
			}
		}
		short nameIndex = DataCache.GetPerfabIndexFromStr(name);
		if (m_trinketStatus.ContainsKey(nameIndex))
		{
			m_trinketStatus[nameIndex] = es;
		}
		SaveTrinketStatus();
	}

	/// <summary>
	/// Unlike weapons and armor, trinket pairs are written as plain text under a plain key.
	/// </summary>
	public void SaveTrinketStatus()
	{
		string key = GameCenter + "_trinket";
		string store = string.Empty;
		for (int k = 0; k < DataCache.m_stringTrinket.Count; k++)
		{
			short index = DataCache.GetPerfabIndexFromStr(DataCache.m_stringTrinket[k]);
			if (m_trinketStatus.ContainsKey(index))
			{
				if (store != string.Empty)
				{
					store += "|";
				}
				store = store + index + "\t" + (int)m_trinketStatus[index];
			}
		}
		PlayerPrefs.SetString(key, store);
	}

	/// <summary>
	/// Always reads the plain key, with no encode-flag branch. It seeds Locked, applies stored
	/// codes and saves back. m_trinketStatus must be empty, since Add throws on existing keys.
	/// </summary>
	public bool LoadTrinketStatus()
	{
		string key = GameCenter + "_trinket";
		string tempString = PlayerPrefs.GetString(key);
		string[] strings = tempString.Split(new char[] { '|' });
		if (strings[0] == string.Empty)
		{
			for (int i = 0; i < DataCache.m_stringTrinket.Count; i++)
			{
				short index = DataCache.GetPerfabIndexFromStr(DataCache.m_stringTrinket[i]);
				m_trinketStatus.Add(index, PlayerInfo.EquipmentStatus.Locked);
			}
			SaveTrinketStatus();
		}
		else
		{
			for (int i = 0; i < DataCache.m_stringTrinket.Count; i++)
			{
				short index = DataCache.GetPerfabIndexFromStr(DataCache.m_stringTrinket[i]);
				m_trinketStatus.Add(index, PlayerInfo.EquipmentStatus.Locked);
			}

			for (int i = 0; i < strings.Length; i++)
			{
				string[] strings2 = strings[i].Split(new char[] { '\t' });
				if (strings2.Length == 2)
				{
					short index = short.Parse(strings2[0]);
					if (m_trinketStatus.ContainsKey(index))
					{
						m_trinketStatus[index] = (PlayerInfo.EquipmentStatus)int.Parse(strings2[1]);
					}
				}
			}
			SaveTrinketStatus();
		}
		return true;
	}

    /// <summary>
    /// Returns the live list, so changes made through it skip SaveEquippedSkill. Returns null for
    /// chartype 4 or above.
    /// </summary>
    public List<short> GetEquippedSkill(Global.CharIndex chartype)
	{
		if ((int)chartype < 4)
			return m_skillEquipped[(int)chartype];
		else
			return null;
	}

	public int GetEquippedSkillCount(Global.CharIndex chartype)
	{
		if ((int)chartype < 4)
			return m_skillEquipped[(int)chartype].Count;
		else
			return 0;
	}

	public bool IsEquippedSkill(Global.CharIndex chartype, string name)
	{
		short nameIndex = DataCache.GetPerfabIndexFromStr(name);
		if ((int)chartype < 4)
			return m_skillEquipped[(int)chartype].Contains(nameIndex);
		else
			return false;
	}

	/// <summary>
	/// Compares names after mapping each stored index back to its name. Returns the slot position,
	/// or -1 when the skill is not equipped.
	/// </summary>
	public int GetEquippedSkillIndex(Global.CharIndex chartype, string skill)
	{
		if ((int)chartype < 4)
		{
			for (int i = 0; i < m_skillEquipped[(int)chartype].Count; i++)
			{
				string tmp = DataCache.GetPerfabStrFromIndex(m_skillEquipped[(int)chartype][i]);
				if (tmp == skill)
				{
					return i;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Replaces slot i only when it already exists. It does not check whether the skill is already
	/// in another slot.
	/// </summary>
	public void SetEquippedSkill(Global.CharIndex chartype, int i, string skill)
	{
		if ((int)chartype >= 4)
		{
			return;
		}
		if (i < 0 || i >= m_skillEquipped[(int)chartype].Count)
		{
			return;
		}
		short index = DataCache.GetPerfabIndexFromStr(skill);
		m_skillEquipped[(int)chartype][i] = index;

		SaveEquippedSkill(chartype);
	}

	/// <summary>
	/// Capacity is Global.MAX_EQUIPPED_SKILL, one fewer while the extra slot is locked on
	/// DataCache.CurrentPlayerInfo. A full list returns false. An already equipped skill is not
	/// added twice, but the call still saves and returns true.
	/// </summary>
	public bool AddEquippedSkill(Global.CharIndex chartype, string skill)
	{
		if ((int)chartype >= 4)
		{
			return false;
		}

		int maxEquippedSkillTmp = Global.MAX_EQUIPPED_SKILL;
		if (!DataCache.CurrentPlayerInfo.IsSkillSlotUnlock(chartype))
		{
			maxEquippedSkillTmp--;
		}

		if (m_skillEquipped[(int)chartype].Count >= maxEquippedSkillTmp)
		{
			PrintSkills(chartype);
			return false;
		}

		short index = DataCache.GetPerfabIndexFromStr(skill);

		if (!m_skillEquipped[(int)chartype].Contains(index))
		{
			m_skillEquipped[(int)chartype].Add(index);
			PrintSkills(chartype);
		}

		SaveEquippedSkill(chartype);
		return true;
	}

	/// <summary>
	/// Each of these getters returns the live list for characters 0 to 3, or null otherwise.
	/// </summary>
	public List<short> GetNewSkill(Global.CharIndex chartype)
	{
		if ((int)chartype < 4)
			return m_skillNew[(int)chartype];
		else
			return null;
	}

	public List<string> GetNewWeapon(Global.CharIndex chartype)
	{
		if ((int)chartype < 4)
			return m_weaponNew[(int)chartype];
		else
			return null;
	}

	public List<string> GetNewOutfit(Global.CharIndex chartype)
	{
		if ((int)chartype < 4)
			return m_outfitNew[(int)chartype];
		else
			return null;
	}

	public List<short> GetNewFacilities(Global.CharIndex chartype)
	{
		if ((int)chartype < 4)
			return m_facilitiesNew[(int)chartype];
		else
			return null;
	}

	/// <summary>
	/// Adds the type only if it is not already listed, then saves the list.
	/// </summary>
	public void AddNewSkill(Global.CharIndex chartype, short type)
	{
		if ((int)chartype >= 4)
		{
			return;
		}
		if (!m_skillNew[(int)chartype].Contains(type))
		{
			m_skillNew[(int)chartype].Add(type);
		}

		SaveNewSkill(chartype);
	}

	/// <summary>
	/// Weapons and outfits share one save call, so adding either rewrites both lists.
	/// </summary>
	public void AddNewWeapon(Global.CharIndex chartype, string equipName)
	{
		if ((int)chartype >= 4)
		{
			return;
		}
		if (!m_weaponNew[(int)chartype].Contains(equipName))
		{
			m_weaponNew[(int)chartype].Add(equipName);
		}

		SaveNewEquip(chartype);
	}

	public void AddNewOutfit(Global.CharIndex chartype, string equipName)
	{
		if ((int)chartype >= 4)
		{
			return;
		}
		if (!m_outfitNew[(int)chartype].Contains(equipName))
		{
			m_outfitNew[(int)chartype].Add(equipName);
		}

		SaveNewEquip(chartype);
	}

	public void AddNewFacilities(Global.CharIndex chartype, short type)
	{
		if ((int)chartype >= 4)
		{
			return;
		}
		if (!m_facilitiesNew[(int)chartype].Contains(type))
		{
			m_facilitiesNew[(int)chartype].Add(type);
		}

		SaveNewFacilities(chartype);
	}

	/// <summary>
	/// Clears the character's new-skill marks and saves the empty list.
	/// </summary>
	public void ClearNewSkill(Global.CharIndex chartype)
	{
		if ((int)chartype >= 4)
		{
			return;
		}
		m_skillNew[(int)chartype].Clear();

		SaveNewSkill(chartype);
	}

	/// <summary>
	/// Clears both new-weapon and new-outfit names, then saves both keys.
	/// </summary>
	public void ClearNewEquip(Global.CharIndex chartype)
	{
		if ((int)chartype >= 4)
		{
			return;
		}
		m_weaponNew[(int)chartype].Clear();
		m_outfitNew[(int)chartype].Clear();

		SaveNewEquip(chartype);
	}

	public void ClearNewFacilities(Global.CharIndex chartype)
	{
		if ((int)chartype >= 4)
		{
			return;
		}
		m_facilitiesNew[(int)chartype].Clear();

		SaveNewFacilities(chartype);
	}

	public void PrintSkills(Global.CharIndex chartype)
	{
		string tmp = Global.CharString[(int)chartype] + "'s current equipped skills:";
		for (int i = 0; i < m_skillEquipped[(int)chartype].Count; i++)
		{
			tmp = tmp + " " + DataCache.GetPerfabStrFromIndex(m_skillEquipped[(int)chartype][i]) + (i == m_skillEquipped[(int)chartype].Count - 1 ? "." : ",");
		}
	}

	/// <summary>
	/// Indices at or past the end are ignored. The list shifts down after removal, so later slot
	/// positions drop by one.
	/// </summary>
	public void DelEquippedSkill(Global.CharIndex chartype, int index)
	{
		if ((int)chartype >= 4)
		{
			return;
		}
		if (index >= m_skillEquipped[(int)chartype].Count)
		{
			return;
		}
		m_skillEquipped[(int)chartype].RemoveAt(index);

		SaveEquippedSkill(chartype);
	}

	/// <summary>
	/// Removes the skill by name if equipped, then saves either way.
	/// </summary>
	public void DelEquippedSkill(Global.CharIndex chartype, string skill)
	{
		if ((int)chartype >= 4)
		{
			return;
		}
		short index = DataCache.GetPerfabIndexFromStr(skill);
		if (m_skillEquipped[(int)chartype].Contains(index))
		{
			m_skillEquipped[(int)chartype].Remove(index);
			PrintSkills(chartype);
		}

		SaveEquippedSkill(chartype);
	}

	/// <summary>
	/// Stores the equipped prefab indices joined by '|', as plain text.
	/// </summary>
	public void SaveEquippedSkill(Global.CharIndex chartype)
	{
		string key = GameCenter + "_equippedskill_" + Global.CharString[(int)chartype];
		string store = string.Empty;
		for (int i = 0; i < m_skillEquipped[(int)chartype].Count; i++)
		{
			if (store != string.Empty)
			{
				store += "|";
			}
			store += m_skillEquipped[(int)chartype][i];
		}
		PlayerPrefs.SetString(key, store);
	}

	/// <summary>
	/// Clears and refills each character's list, skipping empty fields. It stops at
	/// Global.MAX_EQUIPPED_SKILL entries even if more are stored.
	/// </summary>
	public void LoadEquippedSkill()
	{
		for (int i = 0; i < 4; i++)
		{
			string key = GameCenter + "_equippedskill_" + Global.CharString[i];
			string tempString = PlayerPrefs.GetString(key);
			string[] strings = tempString.Split(new char[] { '|' });
			m_skillEquipped[i].Clear();
			for (int j = 0; j < strings.Length; j++)
			{
				if (m_skillEquipped[i].Count >= Global.MAX_EQUIPPED_SKILL)
				{
					break;
				}
				if (strings[j] != string.Empty)
				{
					m_skillEquipped[i].Add(short.Parse(strings[j]));
				}
			}
		}
	}

	/// <summary>
	/// Plain '|'-joined skill type values.
	/// </summary>
	public void SaveNewSkill(Global.CharIndex chartype)
	{
		string key = GameCenter + "_newSkill_" + Global.CharString[(int)chartype];
		string store = string.Empty;
		for (int i = 0; i < m_skillNew[(int)chartype].Count; i++)
		{
			if (store != string.Empty)
			{
				store += "|";
			}
			store += m_skillNew[(int)chartype][i];
		}
		PlayerPrefs.SetString(key, store);
	}

	/// <summary>
	/// Names are joined with '|', so a name containing '|' would come back as two entries.
	/// </summary>
	public void SaveNewEquip(Global.CharIndex chartype)
	{
		string key = GameCenter + "_newWeapon_" + Global.CharString[(int)chartype];
		string store = string.Empty;
		for (int i = 0; i < m_weaponNew[(int)chartype].Count; i++)
		{
			if (store != string.Empty)
			{
				store += "|";
			}
			store += m_weaponNew[(int)chartype][i];
		}
		PlayerPrefs.SetString(key, store);
		key = GameCenter + "_newOutfit_" + Global.CharString[(int)chartype];
		store = string.Empty;
		for (int i = 0; i < m_outfitNew[(int)chartype].Count; i++)
		{
			if (store != string.Empty)
			{
				store += "|";
			}
			store += m_outfitNew[(int)chartype][i];
		}
		PlayerPrefs.SetString(key, store);
	}

	/// <summary>
	/// Empty fields are skipped, so an empty stored string gives an empty list.
	/// </summary>
	public void LoadNewEquip()
	{
		for (int i = 0; i < 4; i++)
		{
			string key = GameCenter + "_newWeapon_" + Global.CharString[i];
			string tempString = PlayerPrefs.GetString(key);
			string[] strings = tempString.Split(new char[] { '|' });
			m_weaponNew[i].Clear();
			for (int j = 0; j < strings.Length; j++)
			{
				if (strings[j] != string.Empty)
				{
					m_weaponNew[i].Add(strings[j]);
				}
			}
		}
		for (int i = 0; i < 4; i++)
		{
			string key = GameCenter + "_newOutfit_" + Global.CharString[i];
			string tempString = PlayerPrefs.GetString(key);
			string[] strings = tempString.Split(new char[] { '|' });
			m_outfitNew[i].Clear();
			for (int j = 0; j < strings.Length; j++)
			{
				if (strings[j] != string.Empty)
				{
					m_outfitNew[i].Add(strings[j]);
				}
			}
		}
	}

	/// <summary>
	/// Parses each non-empty field with short.Parse, which throws on non-numeric text.
	/// </summary>
	public void LoadNewSkill()
	{
		for (int i = 0; i < 4; i++)
		{
			string key = GameCenter + "_newSkill_" + Global.CharString[i];
			string tempString = PlayerPrefs.GetString(key);
			string[] strings = tempString.Split(new char[] { '|' });
			m_skillNew[i].Clear();
			for (int j = 0; j < strings.Length; j++)
			{
				if (strings[j] != string.Empty)
				{
					m_skillNew[i].Add(short.Parse(strings[j]));
				}
			}
		}
	}

	/// <summary>
	/// Plain '|'-joined facility type values, like the new skills.
	/// </summary>
	public void SaveNewFacilities(Global.CharIndex chartype)
	{
		string key = GameCenter + "_newFacilities_" + Global.CharString[(int)chartype];
		string store = string.Empty;
		for (int i = 0; i < m_facilitiesNew[(int)chartype].Count; i++)
		{
			if (store != string.Empty)
			{
				store += "|";
			}
			store += m_facilitiesNew[(int)chartype][i];
		}
		PlayerPrefs.SetString(key, store);
	}

	public void LoadNewFacilities()
	{
		for (int i = 0; i < 4; i++)
		{
			string key = GameCenter + "_newFacilities_" + Global.CharString[i];
			string tempString = PlayerPrefs.GetString(key);
			string[] strings = tempString.Split(new char[] { '|' });
			m_facilitiesNew[i].Clear();
			for (int j = 0; j < strings.Length; j++)
			{
				if (strings[j] != string.Empty)
				{
					m_facilitiesNew[i].Add(short.Parse(strings[j]));
				}
			}
		}
	}

	/// <summary>
	/// Flattens weapon, armor and trinket status into two parallel lists, tagging each entry with
	/// its Actor.EquipEnum type. Both lists are cleared first, so repeated calls do not pile up
	/// entries.
	/// </summary>
	public void TransformToServerEquipData()
	{
		m_ServerEquipDataIndexKey.Clear();
		m_ServerEquipDataValue.Clear();
		for (int i = 0; i < 4; i++)
		{
			foreach (short index in m_weaponStatus[i].Keys)
			{
				ServerEquipData serverData = new ServerEquipData();
				serverData.m_status = (byte)m_weaponStatus[i][index];
				serverData.m_equipType = (byte)Actor.EquipEnum.Weapon;
				m_ServerEquipDataIndexKey.Add(index);
				m_ServerEquipDataValue.Add(serverData);
			}
		}
		for (int i = 0; i < 4; i++)
		{
			for (int j = 0; j < 3; j++)
			{
				// Maps armor category 0 to 2 onto the matching EquipEnum value. Hat is the
				// fallback.
				Actor.EquipEnum equipType = Actor.EquipEnum.Hat;
				switch ((Armor.Category)j)
				{
				case Armor.Category.Hat:
					equipType = Actor.EquipEnum.Hat;
					break;
				case Armor.Category.Upper:
					equipType = Actor.EquipEnum.Upper;
					break;
				case Armor.Category.Pants:
					equipType = Actor.EquipEnum.Pants;
					break;
				}
				foreach (short index in m_armorStatus[i, j].Keys)
				{
					ServerEquipData serverData = new ServerEquipData();
					serverData.m_status = (byte)m_armorStatus[i, j][index];
					serverData.m_equipType = (byte)equipType;
					m_ServerEquipDataIndexKey.Add(index);
					m_ServerEquipDataValue.Add(serverData);
				}
			}
		}
		foreach (short index in m_trinketStatus.Keys)
		{
			ServerEquipData serverData = new ServerEquipData();
			serverData.m_status = (byte)m_trinketStatus[index];
			serverData.m_equipType = (byte)Actor.EquipEnum.Trinket;
			m_ServerEquipDataIndexKey.Add(index);
			m_ServerEquipDataValue.Add(serverData);
		}
	}

	/// <summary>
	/// Empties every equipment dictionary. This is needed before Load or
	/// TransformToClientEquipData, which both Add keys.
	/// </summary>
	public void cleanAllDictionary()
	{
		for (int i = 0; i < 4; i++)
		{
			m_weaponComponent[i].Clear();
			m_weaponStatus[i].Clear();
			for (int j = 0; j < 3; j++)
			{
				m_armorComponent[i, j].Clear();
				m_armorStatus[i, j].Clear();
			}
		}
		m_trinketStatus.Clear();
	}

	/// <summary>
	/// Rebuilds the equipment dictionaries from the parallel server lists. The character is found
	/// by matching the first '_' part of each item name against Global.CharString. Entries of other
	/// EquipEnum types are ignored, and a repeated index within one dictionary makes Add throw.
	/// </summary>
	public void TransformToClientEquipData()
	{
		cleanAllDictionary();
		for (int i = 0; i < m_ServerEquipDataIndexKey.Count; i++)
		{
			short index = m_ServerEquipDataIndexKey[i];
			ServerEquipData serverData = m_ServerEquipDataValue[i];
			string equipName = DataCache.GetPerfabStrFromIndex(index);
			// Warrior is the fallback character when no CharString matches the name prefix.
			Global.CharIndex chartype = Global.CharIndex.Warrior;
			string[] nameParts = equipName.Split(new char[] { '_' });
			for (int j = 0; j < 4; j++)
			{
				if (nameParts[0] == Global.CharString[j])
				{
					chartype = (Global.CharIndex)j;
				}
			}
			EquipmentStatus status = (EquipmentStatus)serverData.m_status;
			switch ((Actor.EquipEnum)serverData.m_equipType)
			{
			case Actor.EquipEnum.Weapon:
				m_weaponStatus[(int)chartype].Add(index, status);
				break;
			case Actor.EquipEnum.Hat:
				m_armorStatus[(int)chartype, 0].Add(index, status);
				break;
			case Actor.EquipEnum.Upper:
				m_armorStatus[(int)chartype, 1].Add(index, status);
				break;
			case Actor.EquipEnum.Pants:
				m_armorStatus[(int)chartype, 2].Add(index, status);
				break;
			case Actor.EquipEnum.Trinket:
				m_trinketStatus.Add(index, status);
				break;
			}
		}
	}

	/// <summary>
	/// Serializers that honour OnDeserializing skip the constructor and field initializers, so the
	/// list is created here before its fields are filled.
	/// </summary>
	[System.Runtime.Serialization.OnDeserializing]
	internal void OnDeserializingCallBack(System.Runtime.Serialization.StreamingContext streamingContext)
	{
		m_ServerEquipDataValue = new List<ServerEquipData>();
	}

#region Reset
	/// <summary>
	/// Clears the equipment dictionaries so Load can rebuild them with the full key sets, then
	/// resets the cheaf codes so the raw defaults below read correctly. Gold and Silicon are set
	/// through their setters and re-shifted. Equipment keeps its keys but every status becomes
	/// Locked through the server round trip. Save writes the whole reset state at the end.
	/// </summary>
	public void ResetSaveData()
	{
        cleanAllDictionary();
		Load();
		InitAllCheafCode();
        Gold = Global.DefaultGold;
		Silicon = 0;
		m_combos = 0;
		m_canSelectExpload = 0;
		m_canAutoAddSkill = 1;
		m_canAutoAddFacities = 1;
		m_Language = -1;
		m_IsFirstToGame = 1;
		m_BonusWalnutriumLevel = 0;
		m_IsFirstToPlayMovie = 1;
		m_failureCount = 0;
		for (int i = 0; i < m_WaveLevel.Length; i++)
		{
			m_WaveLevel[i] = 1;
		}
		for (int i = 0; i < m_playTime.Length; i++)
		{
			m_playTime[i] = 0f;
		}
		for (int i = 0; i < m_itemLevel.GetLength(0); i++)
		{
			for (int j = 0; j < m_itemLevel.GetLength(1); j++)
			{
				m_itemLevel[i, j] = 1;
			}
		}
		for (int i = 0; i < m_missionStatus.GetLength(0); i++)
		{
			for (int j = 0; j < m_missionStatus.GetLength(1); j++)
			{
				m_missionStatus[i, j] = false;
			}
		}
		for (int i = 0; i < m_stageTimeSpent.Length; i++)
		{
			m_stageTimeSpent[i] = 0;
		}
		for (int i = 0; i < m_achievementStatus.Length; i++)
		{
			m_achievementStatus[i] = false;
		}
		for (int i = 0; i < m_achievementSendStatus.Length; i++)
		{
			m_achievementSendStatus[i] = false;
		}
		for (int i = 0; i < m_achievementRewardStatus.Length; i++)
		{
			m_achievementRewardStatus[i] = false;
		}
		for (int i = 0; i < m_charLevel.Length; i++)
		{
			m_charLevel[i] = 1;
		}
		for (int i = 0; i < m_charExp.Length; i++)
		{
			m_charExp[i] = 0f;
		}
		for (int i = 0; i < m_weaponLevel.GetLength(0); i++)
		{
			for (int j = 0; j < m_weaponLevel.GetLength(1); j++)
			{
				m_weaponLevel[i, j] = 1;
			}
		}
		for (int i = 0; i < m_enemyKilledNum.GetLength(0); i++)
		{
			for (int j = 0; j < m_enemyKilledNum.GetLength(1); j++)
			{
				m_enemyKilledNum[i, j] = 0;
			}
		}
		for (int i = 0; i < m_skillEquipped.Length; i++)
		{
			m_skillEquipped[i].Clear();
		}
		for (int i = 0; i < m_skillLevel.GetLength(0); i++)
		{
			for (int j = 0; j < m_skillLevel.GetLength(1); j++)
			{
				m_skillLevel[i, j] = 1;
			}
		}
		for (int i = 0; i < m_FacilitiesLevel.GetLength(0); i++)
		{
			for (int j = 0; j < m_FacilitiesLevel.GetLength(1); j++)
			{
				m_FacilitiesLevel[i, j] = 1;
			}
		}
		for (int i = 0; i < m_FacilitiesPosType.GetLength(0); i++)
		{
			for (int j = 0; j < m_FacilitiesPosType.GetLength(1); j++)
			{
				m_FacilitiesPosType[i, j] = -1;
			}
		}
		for (int i = 0; i < m_componentLevel.GetLength(0); i++)
		{
			for (int j = 0; j < m_componentLevel.GetLength(1); j++)
			{
				m_componentLevel[i, j] = 0;
				m_componentLevelCheafCode[i, j] = CHEAF_CODE_INIT;
			}
		}
		// The round trip rebuilds the dictionaries with every loaded item set to Locked, and every
		// server entry's level set to 0.
		TransformToServerEquipData();
		foreach (ServerEquipData serverData in m_ServerEquipDataValue)
		{
			serverData.m_level = 0;
			serverData.m_status = (byte)EquipmentStatus.Locked;
		}
		TransformToClientEquipData();
		for (int i = 0; i < m_tutorialStatus.Length; i++)
		{
			m_tutorialStatus[i] = false;
		}
		for (int i = 0; i < m_shopGuideStatus.Length; i++)
		{
			m_shopGuideStatus[i] = false;
		}
		Save();
	}
#endregion

	/// <summary>
	/// Resets the codes for gold, silicon, character, weapon, skill and facility levels. Component
	/// codes are reset separately in ResetSaveData.
	/// </summary>
	public void InitAllCheafCode()
	{
		m_siliconCheafCode = CHEAF_CODE_INIT;
		m_goldCheafCode = CHEAF_CODE_INIT;
		for (int i = 0; i < m_charLevelCheafCode.Length; i++)
		{
			m_charLevelCheafCode[i] = CHEAF_CODE_INIT;
		}
		for (int i = 0; i < m_weaponLevelCheafCode.GetLength(0); i++)
		{
			for (int j = 0; j < m_weaponLevelCheafCode.GetLength(1); j++)
			{
				m_weaponLevelCheafCode[i, j] = CHEAF_CODE_INIT;
			}
		}
		for (int i = 0; i < m_skillLevelCheafCode.GetLength(0); i++)
		{
			for (int j = 0; j < m_skillLevelCheafCode.GetLength(1); j++)
			{
				m_skillLevelCheafCode[i, j] = CHEAF_CODE_INIT;
			}
		}
		for (int i = 0; i < m_FacilitiesLevelCheafCode.GetLength(0); i++)
		{
			for (int j = 0; j < m_FacilitiesLevelCheafCode.GetLength(1); j++)
			{
				m_FacilitiesLevelCheafCode[i, j] = CHEAF_CODE_INIT;
			}
		}
	}

	public int GetRealGold()
	{
		return Gold;
	}

	public int GetRealSilicon()
	{
		return Silicon;
	}

	/// <summary>
	/// Does nothing unless Global.IsNeedCheafCodeForDate is on. Random.Range(0, 10) gives 0 to 9,
	/// so 0 to 4 add the offset with the LEFT code and 5 to 9 subtract it with the RIGHT code,
	/// about half each.
	/// </summary>
	public void CheafValue(ref int num, ref int cheafCode)
	{
		if (!Global.IsNeedCheafCodeForDate)
		{
			return;
		}
		int side = UnityEngine.Random.Range(0, 10);
		if (side < 5)
		{
			num = num + Global.UnCheatCode;
			cheafCode = CHEAF_CODE_LEFT;
		}
		else
		{
			num = num - Global.UnCheatCode;
			cheafCode = CHEAF_CODE_RIGHT;
		}
	}

	/// <summary>
	/// Undoes a shift by code: LEFT subtracts Global.UnCheatCode and RIGHT adds it. Any other code,
	/// or masking being off, returns num unchanged.
	/// </summary>
	public int UnCheafValue(int num, int cheafCode)
	{
		if (!Global.IsNeedCheafCodeForDate)
		{
			return num;
		}
		if (cheafCode == CHEAF_CODE_LEFT)
		{
			num -= Global.UnCheatCode;
		}
		else if (cheafCode == CHEAF_CODE_RIGHT)
		{
			num += Global.UnCheatCode;
		}
		return num;
	}

	public string SaveData(int num)
	{
		return Encode(num.ToString());
	}

	public string SaveEncodeData(string str)
	{
		return Encode(str);
	}

	/// <summary>
	/// Decodes only when m_finishedLoadFlag is non-zero. Otherwise the input is returned as is.
	/// </summary>
	public string LoadEncodeData(string str)
	{
		if (m_finishedLoadFlag == 0)
		{
			return str;
		}
		return Decode(str);
	}

	/// <summary>
	/// Keys are CharString + "_" + blueprintName, and unknown keys are ignored. Finding a blueprint
	/// also sets shop guide 10, starts a 7200 half-price timer and reports Discoverer. Hunter is
	/// reported once every blueprint of the character is found, a scan skipped when achievement
	/// entry 34 is already set.
	/// </summary>
	public void SetBlueprintStatus(Global.CharIndex chartype, string blueprintName, bool bStatus)
	{
		int i = (int)chartype;
		string key = Global.CharString[i] + "_" + blueprintName;
		if (m_blueprint[i].ContainsKey(key))
		{
			m_blueprint[i][key] = bStatus;
			SaveBlueprint(chartype);
			if (bStatus)
			{
				SetShopGuideStatus(10, true);
				BeginHalfPrice(chartype, key, 7200f);
				AchievementManager.ReportAchievement(AchievementManager.Achievement.Achievement_Discoverer);
				if (!DataCache.CurrentPlayerInfo.m_achievementStatus[34])
				{
					bool allFound = true;
					foreach (string name in m_blueprint[i].Keys)
					{
						if (!m_blueprint[i][name])
						{
							allFound = false;
							break;
						}
					}
					if (allFound)
					{
						AchievementManager.ReportAchievement(AchievementManager.Achievement.Achievement_Hunter);
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns false for a blueprint key not known to the character.
	/// </summary>
	public bool GetBlueprintStatus(Global.CharIndex chartype, string blueprintName)
	{
		int i = (int)chartype;
		string key = Global.CharString[i] + "_" + blueprintName;
		if (m_blueprint[i].ContainsKey(key))
		{
			return m_blueprint[i][key];
		}
		return false;
	}

	/// <summary>
	/// Checks the key that TransToRealName produces, so weapon names must have four '_' parts to
	/// match.
	/// </summary>
	public bool IsBlueprint(Global.CharIndex chartype, Actor.EquipEnum equipType, string equipName)
	{
		string key = TransToRealName(chartype, equipType, equipName);
		return m_blueprint[(int)chartype].ContainsKey(key);
	}

	/// <summary>
	/// Returns the stored found flag, or true when the item is not a blueprint at all.
	/// </summary>
	public bool GetBlueprintLock(Global.CharIndex chartype, Actor.EquipEnum equipType, string blueprintResName)
	{
		int i = (int)chartype;
		string key = TransToRealName(chartype, equipType, blueprintResName);
		if (m_blueprint[i].ContainsKey(key))
		{
			return m_blueprint[i][key];
		}
		return true;
	}

	/// <summary>
	/// Writes "name\tflag" pairs in Global.BlueprintString order. bool.ToString gives "True" or
	/// "False", which bool.Parse reads back.
	/// </summary>
	public void SaveBlueprint(Global.CharIndex chartype)
	{
		int i = (int)chartype;
		string key = GameCenter + "_blueprint_" + Global.CharString[i];
		string store = string.Empty;
		for (int j = 0; j < Global.BlueprintString.Length; j++)
		{
			string name = Global.BlueprintString[j];
			if (m_blueprint[i].ContainsKey(name))
			{
				if (store != string.Empty)
				{
					store += "|";
				}
				store = store + name + "\t" + m_blueprint[i][name];
			}
		}
		PlayerPrefs.SetString(Encode(key), Encode(store));
	}

	/// <summary>
	/// Rebuilds each character's set from Global.BlueprintString entries containing its CharString,
	/// all unfound, then applies stored flags for names still present and saves.
	/// </summary>
	public bool LoadBlueprint()
	{
		for (int i = 0; i < 4; i++)
		{
			string key = GameCenter + "_blueprint_" + Global.CharString[i];
			string tempString;
			if (IsFinishedEncode())
			{
				tempString = Decode(PlayerPrefs.GetString(Encode(key), Encode(string.Empty)));
			}
			else
			{
				tempString = PlayerPrefs.GetString(key);
			}
			string[] strings = tempString.Split(new char[] { '|' });
			m_blueprint[i].Clear();
			for (int j = 0; j < Global.BlueprintString.Length; j++)
			{
				string name = Global.BlueprintString[j];
				if (name.Contains(Global.CharString[i]))
				{
					m_blueprint[i].Add(name, false);
				}
			}
			if (strings[0] != string.Empty)
			{
				for (int j = 0; j < strings.Length; j++)
				{
					string[] strings2 = strings[j].Split(new char[] { '\t' });
					if (strings2.Length == 2 && m_blueprint[i].ContainsKey(strings2[0]))
					{
						m_blueprint[i][strings2[0]] = bool.Parse(strings2[1]);
					}
				}
			}
			SaveBlueprint((Global.CharIndex)i);
		}
		return true;
	}

	/// <summary>
	/// For weapons, a four-part name drops its third part: "a_b_c_d" becomes "a_b_d". Any other
	/// weapon name gives an empty string. Other equipment names pass through unchanged.
	/// </summary>
	public string TransToRealName(Global.CharIndex chartype, Actor.EquipEnum equipType, string equipName)
	{
		string realName = string.Empty;
		if (equipType == Actor.EquipEnum.Weapon)
		{
			string[] nameParts = equipName.Split(new char[] { '_' });
			if (nameParts.Length == 4)
			{
				realName = nameParts[0] + "_" + nameParts[1] + "_" + nameParts[3];
			}
		}
		else
		{
			realName = equipName;
		}
		return realName;
	}

	/// <summary>
	/// True while an entry exists, including one set to 0 by EndHalfPrice but not yet removed.
	/// </summary>
	public bool IsInHalfPriceTime(Global.CharIndex chartype, Actor.EquipEnum equipType, string equipName)
	{
		string key = TransToRealName(chartype, equipType, equipName);
		return m_halfPriceLastTime[(int)chartype].ContainsKey(key);
	}

	public float GetHalfPriceLastTime(Global.CharIndex chartype, Actor.EquipEnum equipType, string equipName)
	{
		int i = (int)chartype;
		string key = TransToRealName(chartype, equipType, equipName);
		if (m_halfPriceLastTime[i].ContainsKey(key))
		{
			return m_halfPriceLastTime[i][key];
		}
		return 0f;
	}

	/// <summary>
	/// Iterates over a copy of the keys, because changing the dictionary while enumerating it
	/// throws. An expired entry is removed and saved at once. The rest are saved once 60 of the
	/// elapsed time has gathered. Example: 59.5 already gathered plus 1.0 reaches 60.5, so it saves
	/// and resets.
	/// </summary>
	public void ReduceHalfPriceTime(Global.CharIndex chartype, float deltaTime)
	{
		int i = (int)chartype;
		List<string> keys = new List<string>(m_halfPriceLastTime[i].Keys);
		for (int j = 0; j < keys.Count; j++)
		{
			string key = keys[j];
			float lastTime = m_halfPriceLastTime[i][key];
			lastTime -= deltaTime;
			if (lastTime <= 0f)
			{
				m_halfPriceLastTime[i].Remove(key);
				m_LastSaveTimeHalfPrice = 0f;
				SaveHalfPriceLastTime(chartype);
			}
			else
			{
				m_halfPriceLastTime[i][key] = lastTime;
			}
		}
		m_LastSaveTimeHalfPrice += deltaTime;
		if (m_LastSaveTimeHalfPrice >= 60f)
		{
			m_LastSaveTimeHalfPrice = 0f;
			SaveHalfPriceLastTime(chartype);
		}
	}

	/// <summary>
	/// Starts or restarts the timer for a blueprint key and saves at once.
	/// </summary>
	public void BeginHalfPrice(Global.CharIndex chartype, string blueprintName, float lastTime)
	{
		int i = (int)chartype;
		if (!m_halfPriceLastTime[i].ContainsKey(blueprintName))
		{
			m_halfPriceLastTime[i].Add(blueprintName, lastTime);
		}
		else
		{
			m_halfPriceLastTime[i][blueprintName] = lastTime;
		}
		SaveHalfPriceLastTime(chartype);
	}

	/// <summary>
	/// Sets the time to 0 but keeps the entry. The next ReduceHalfPriceTime call removes it.
	/// </summary>
	public void EndHalfPrice(Global.CharIndex chartype, string blueprintName)
	{
		int i = (int)chartype;
		if (m_halfPriceLastTime[i].ContainsKey(blueprintName))
		{
			m_halfPriceLastTime[i][blueprintName] = 0f;
		}
		SaveHalfPriceLastTime(chartype);
	}

	/// <summary>
	/// Writes "name\ttime" pairs in dictionary order, Base64-encoded with the key.
	/// </summary>
	public void SaveHalfPriceLastTime(Global.CharIndex chartype)
	{
		int i = (int)chartype;
		string key = GameCenter + "_halfPriceTime_" + Global.CharString[i];
		string store = string.Empty;
		foreach (string name in m_halfPriceLastTime[i].Keys)
		{
			if (store != string.Empty)
			{
				store += "|";
			}
			store = store + name + "\t" + m_halfPriceLastTime[i][name];
		}
		PlayerPrefs.SetString(Encode(key), Encode(store));
	}

	/// <summary>
	/// Clears and refills each character's timers from stored pairs, then saves them in the encoded
	/// layout.
	/// </summary>
	public void LoadHalfPriceLastTime()
	{
		for (int i = 0; i < 4; i++)
		{
			string key = GameCenter + "_halfPriceTime_" + Global.CharString[i];
			string tempString;
			if (IsFinishedEncode())
			{
				tempString = Decode(PlayerPrefs.GetString(Encode(key), Encode(string.Empty)));
			}
			else
			{
				tempString = PlayerPrefs.GetString(key);
			}
			string[] strings = tempString.Split(new char[] { '|' });
			m_halfPriceLastTime[i].Clear();
			for (int j = 0; j < strings.Length; j++)
			{
				if (strings[j] != string.Empty)
				{
					string[] strings2 = strings[j].Split(new char[] { '\t' });
					if (strings2.Length == 2)
					{
						m_halfPriceLastTime[i].Add(strings2[0], float.Parse(strings2[1]));
					}
				}
			}
			SaveHalfPriceLastTime((Global.CharIndex)i);
		}
	}

	/// <summary>
	/// level is not range-checked and must be below Global.MAX_MISSION_LEVEL_NUM.
	/// </summary>
	public void SetMissionStatus(Global.CharIndex idx, int level)
	{
		m_missionStatus[(int)idx, level] = true;
		SaveMissionStatus();
	}

	public bool GetMissionStatus(Global.CharIndex idx, int level)
	{
		return m_missionStatus[(int)idx, level];
	}

	/// <summary>
	/// Each character gets its own key, holding one 1 or 0 per mission joined by '|'.
	/// </summary>
	public void SaveMissionStatus()
	{
		for (int i = 0; i < 4; i++)
		{
			string tempString = string.Empty;
			for (int j = 0; j < Global.MAX_MISSION_LEVEL_NUM; j++)
			{
				tempString = tempString + (j == 0 ? string.Empty : "|") + (m_missionStatus[i, j] ? 1 : 0);
			}
			PlayerPrefs.SetString(Encode(GameCenter + "MissionStatus_" + Global.CharString[i]), Encode(tempString));
		}
	}

	/// <summary>
	/// Each field may be "1"/"0" or "True"/"False". Anything else, and any missing field, reads as
	/// false.
	/// </summary>
	public void LoadMissionStatus()
	{
		if (IsFinishedEncode())
		{
			for (int i = 0; i < 4; i++)
			{
				string tempString = Decode(PlayerPrefs.GetString(Encode(GameCenter + "MissionStatus_" + Global.CharString[i]), Encode("0")));
				string[] status = tempString.Split(new char[] { '|' });
				for (int j = 0; j < Global.MAX_MISSION_LEVEL_NUM; j++)
				{
					m_missionStatus[i, j] = false;
					if (j < status.Length)
					{
						int value = 0;
						bool flag = false;
						if (int.TryParse(status[j], out value))
						{
							m_missionStatus[i, j] = value == 1 ? true : false;
						}
						else if (bool.TryParse(status[j], out flag))
						{
							m_missionStatus[i, j] = flag;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Base64 of the UTF-8 bytes. Used for both keys and values, so an encoded key never equals its
	/// plain form.
	/// </summary>
	public string Encode(string Text)
	{
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(Text);
		return System.Convert.ToBase64String(bytes);
	}

	/// <summary>
	/// Convert.FromBase64String throws FormatException on text that is not Base64. This is why the
	/// loaders decode only when IsFinishedEncode says the data was written encoded.
	/// </summary>
	public string Decode(string encodeText)
	{
		byte[] bytes = System.Convert.FromBase64String(encodeText);
		return System.Text.Encoding.UTF8.GetString(bytes);
	}
}
