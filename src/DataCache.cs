/*
 * The static constructor builds every name list and then loads the save for the current user, so
 * the first touch of any member triggers both steps. Names are built from fixed pieces for each
 * character. Each list is also merged into m_perfabStr, and the position of a name there is the
 * short index stored in saves, so the order of the steps in LoadGameDataList fixes every index.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 数据缓存：当前存档（CurrentPlayerInfo），以及每个角色可用的武器、服装、技能、零件和饰品的预制体名字表。
/// 所有名字按固定顺序排成一张总表，存档里的装备和技能保存的是名字在总表里的序号。
/// 第一次用到时就载入名字表和默认存档，所以第一个场景的脚本读到的已经是载入好的存档。
/// </summary>
public class DataCache
{
	public static PlayerInfo CurrentPlayerInfo = null;
	public static bool m_dataLoadReady = false;

	public static List<string>[] m_stringWeapon = new List<string>[4];
	public static List<string>[,] m_stringArmor = new List<string>[4, 3];	// 第二维：0 帽子，1 上衣，2 裤子
	public static List<string>[] m_stringSkill = new List<string>[4];
	public static List<string>[] m_stringComponent = new List<string>[4];
	public static List<string> m_stringTrinket = new List<string>();

	// 武器名：角色_槽位(A/B)_序号_种类
	private static string[] m_weaponNames = { "A_1_Rifle", "A_2_Laser", "B_1_Shotgun", "B_2_Rocket" };
	// 服装名：角色_款式_部位
	private static string[] m_armorStyles = { "default", "ninja", "spanish" };
	// 零件装在哪里，按 EquipComponent.ComponentType 的顺序：A、B 两把武器（AB 都行）或服装的部位
	private static string[] m_componentParts = { "A", "A", "B", "B", "AB", "hat", "upper", "pants" };
	private static string[] m_trinketNames = { "Trinket_1", "Trinket_2" };

	private static List<string> m_perfabStr = new List<string>();
	private static string m_curGcUser = Global.DefalutSaveName;

	static DataCache()
	{
		LoadGameDataList();
		InitData();
	}

	/// <summary>
	/// This only changes whose save the next InitData loads; the static constructor has already
	/// loaded the default save.
	/// </summary>
	public static void SetCurGcUser(string user)
	{
		m_curGcUser = user;
	}

	// 建立各角色的名字表和总表
	public static void LoadGameDataList()
	{
		// The master list is cleared and rebuilt in one fixed order: trinkets first, then for each
		// of the four characters the weapons, the three armour parts, the skills and the
		// components. Reordering any step shifts every later index.
		m_perfabStr.Clear();
		m_stringTrinket = AddNames(m_trinketNames);
		for (int i = 0; i < 4; i++)
		{
			string c = Global.CharString[i];
			List<string> names = new List<string>();
			foreach (string weapon in m_weaponNames)
			{
				names.Add(c + "_" + weapon);
			}
			m_stringWeapon[i] = AddNames(names.ToArray());
			for (int j = 0; j < 3; j++)
			{
				names.Clear();
				foreach (string style in m_armorStyles)
				{
					names.Add(c + "_" + style + "_" + Armor.categoryStr[j]);
				}
				m_stringArmor[i, j] = AddNames(names.ToArray());
			}
			names.Clear();
			for (int t = 0; t < (int)Skill.SKILL_TYPE.MAX_NUM; t++)
			{
				names.Add("Skill_" + (Skill.SKILL_TYPE)t);
			}
			m_stringSkill[i] = AddNames(names.ToArray());
			names.Clear();
			for (int t = 0; t < (int)EquipComponent.ComponentType.MAX_NUM; t++)
			{
				// The component name takes the enum name without its ADDON_ prefix and puts the
				// part from m_componentParts in front. That array is read at index t, so it needs
				// an entry for each component type.
				names.Add("Component_" + m_componentParts[t] + "_" + ((EquipComponent.ComponentType)t).ToString().Replace("ADDON_", string.Empty));
			}
			m_stringComponent[i] = AddNames(names.ToArray());
		}
	}

	private static List<string> AddNames(string[] names)
	{
		foreach (string name in names)
		{
			// Duplicates are skipped, so names shared by all characters, such as skill and
			// component names that carry no character prefix, map to a single index.
			if (!m_perfabStr.Contains(name))
			{
				m_perfabStr.Add(name);
			}
		}
		// The returned per-character list keeps the given order and all entries, separate from the
		// master list.
		return new List<string>(names);
	}

	// 载入当前用户的存档
	public static void InitData()
	{
		// The flag is false only while the save is loading.
		m_dataLoadReady = false;
		CurrentPlayerInfo = new PlayerInfo(m_curGcUser);
		CurrentPlayerInfo.Load();
		m_dataLoadReady = true;
	}

	public static short GetPerfabIndexFromStr(string name)
	{
		// IndexOf gives -1 for an unknown name, and the cast keeps it at -1. GetPerfabStrFromIndex
		// turns -1, or any index out of range, back into an empty string.
		return (short)m_perfabStr.IndexOf(name);
	}

	public static string GetPerfabStrFromIndex(short index)
	{
		if (index >= 0 && index < m_perfabStr.Count)
		{
			return m_perfabStr[index];
		}
		return string.Empty;
	}
}
