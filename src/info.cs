/*
 * Loads game balance and text tables from tab-separated text into static arrays, then answers
 * lookups from them. Awake calls a reader for each table that is still null, so the parse runs
 * once per process however many DataTables objects wake up. Each reader splits the resource into
 * lines, skips the first IndexOffSet lines, splits each remaining line on tabs and parses the
 * cells by column position into a new row object. The static getters search those arrays: most
 * match a type and level, and the text and buffer getters index by row position. A reader that
 * throws logs the exception and leaves its table as far as it got.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using UnityEngine;

public class DataTables : MonoBehaviour
{
	/// <summary>
	/// Static, so every DataTables instance and every static getter shares these arrays; each stays
	/// null until its reader succeeds far enough to allocate it.
	/// </summary>
	private static CharacterData[] CharacterTable;

	private static WeaponData[] WeaponTable;

	private static DirectorData[] TextTable;

	private static DirectorData[] OtherTextTable;

	private static SkillData[] SkillTable;

	private static BufferData[] BufferTable;

	private static ItemData[] ItemTable;

	private static WaveData[] WaveTable;

	private static FacilitiesData[] FacilitiesTable;

	private static WaveData[] MissionWaveTable;

	private static ComponentData[] ComponentTable;

	/// <summary>
	/// These paths are passed to Resources.Load, so they carry no file extension and are relative
	/// to a Resources folder.
	/// </summary>
	private string CharacterTablePath = "Txt/CharacterDatabase";

	private string WeaponTablePath = "Txt/WeaponDatabase";

	private string TextTablePath = "Txt/TextDatabase";

	private string OtherTextTablePath = "Txt/OtherDatabase";

	private string SkillTablePath = "Txt/SkillDatabase";

	/// <summary>
	/// ReadBufferTable opens this path with a StreamReader rather than Resources.Load, so it
	/// resolves against the process working directory.
	/// </summary>
	private string BufferTablePath = "Txt/BuffDatabase";

	private string ItemTablePath = "Txt/ItemDatabase";

	private string WaveTablePath = "Txt/WaveData";

	private string FacilitiesTablePath = "Txt/FacilitiesData";

	private string MissionWaveTablePath = "Txt/MissionWaveData";

	private string ComponentTablePath = "Txt/ComponentDatabase";

	/// <summary>
	/// Number of lines at the top of each table file that are not data rows; data starts at line
	/// index 2.
	/// </summary>
	private static int IndexOffSet = 2;

	/// <summary>
	/// Each null check keeps an already loaded table from being parsed again when a later instance
	/// wakes, for example after a scene reload. DontDestroyOnLoad keeps this object alive across
	/// scene loads.
	/// </summary>
	private void Awake()
	{
		if (DataTables.CharacterTable == null)
		{
			ReadCharacterTable();
		}
		if (DataTables.WeaponTable == null)
		{
			ReadEquipmentTable();
		}
		if (DataTables.ItemTable == null)
		{
			ReadItemTable();
		}
		if (DataTables.WaveTable == null)
		{
			ReadWaveTable();
		}
		if (DataTables.MissionWaveTable == null)
		{
			ReadMissionWaveTable();
		}
		if (DataTables.SkillTable == null)
		{
			ReadSkillTable();
		}
		if (DataTables.FacilitiesTable == null)
		{
			ReadFacilitiesTable();
		}
		if (DataTables.TextTable == null)
		{
			ReadTextTable();
		}
		if (DataTables.ComponentTable == null)
		{
			ReadComponentTable();
		}
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
	}

	/// <summary>
	/// Expects six columns per row: ID, character type, level, unlock wave level, hp (float) and
	/// cost. If the resource is missing, the table stays null and GetCharacterData returns null.
	/// </summary>
	private void ReadCharacterTable()
	{
		try
		{
			TextAsset textAsset = Resources.Load(CharacterTablePath) as TextAsset;
			if (textAsset)
			{
				string[] lines = textAsset.text.Split('\n');
				if (lines == null)
				{
					throw new Exception();
				}
				// For a file with two header lines and three data rows, Split gives 5 lines, so
				// rowCount is 3 and rows come from lines[2] to lines[4]. A file with a trailing
				// newline yields one more, empty line, and int.Parse on its empty first cell
				// throws. A file with fewer than two lines makes rowCount negative, and allocating
				// the array throws.
				int rowCount = lines.Length - DataTables.IndexOffSet;
				CharacterTable = new CharacterData[rowCount];
				for (int i = 0; i < rowCount; i++)
				{
					// Removes the carriage return that CRLF line endings leave at the end of each
					// line, so the last cell of a row carries no stray \r.
					lines[i + DataTables.IndexOffSet] = lines[i + DataTables.IndexOffSet].Replace("\r", string.Empty);
					CharacterTable[i] = new CharacterData();
					string[] cells = lines[i + DataTables.IndexOffSet].Split('\t');
					CharacterTable[i].m_ID = int.Parse(cells[0]);
					CharacterTable[i].m_characterType = int.Parse(cells[1]);
					CharacterTable[i].m_level = int.Parse(cells[2]);
					CharacterTable[i].m_unlockWaveLevel = int.Parse(cells[3]);
					// InvariantCulture makes a value such as 1.5 parse the same way on devices
					// whose locale uses a comma as the decimal separator.
					CharacterTable[i].m_hp = float.Parse(cells[4], CultureInfo.InvariantCulture);
					CharacterTable[i].m_cost = int.Parse(cells[5]);
				}
			}
		}
		catch (Exception ex)
		{
			// The exception is logged, not rethrown. The array assigned before the loop stays in
			// place, with every row after the failing one left null.
			Debug.LogException(ex);
		}
	}

	/// <summary>
	/// Linear search on character type and level. The first matching row wins when several rows
	/// share a pair. Returns the table's own instance, so changes a caller makes to it are seen by
	/// every later lookup.
	/// </summary>
	public static CharacterData GetCharacterData(Global.CharIndex type, int level)
	{
		if (CharacterTable != null)
		{
			int characterType = (int)type;
			for (int i = 0; i < CharacterTable.Length; i++)
			{
				if (CharacterTable[i].m_characterType == characterType && CharacterTable[i].m_level == level)
				{
					return CharacterTable[i];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Three columns per row: ID, level and gain money.
	/// </summary>
	private void ReadWaveTable()
	{
		try
		{
			TextAsset textAsset = Resources.Load(WaveTablePath) as TextAsset;
			if (textAsset)
			{
				string[] lines = textAsset.text.Split('\n');
				if (lines == null)
				{
					throw new Exception();
				}
				int rowCount = lines.Length - DataTables.IndexOffSet;
				WaveTable = new WaveData[rowCount];
				for (int i = 0; i < rowCount; i++)
				{
					lines[i + DataTables.IndexOffSet] = lines[i + DataTables.IndexOffSet].Replace("\r", string.Empty);
					WaveTable[i] = new WaveData();
					string[] cells = lines[i + DataTables.IndexOffSet].Split('\t');
					WaveTable[i].m_ID = int.Parse(cells[0]);
					WaveTable[i].m_Level = int.Parse(cells[1]);
					WaveTable[i].m_GainMoney = int.Parse(cells[2]);
				}
			}
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
		}
	}

	/// <summary>
	/// Same three-column layout as ReadWaveTable, read from its own resource into a separate array.
	/// </summary>
	private void ReadMissionWaveTable()
	{
		try
		{
			TextAsset textAsset = Resources.Load(MissionWaveTablePath) as TextAsset;
			if (textAsset)
			{
				string[] lines = textAsset.text.Split('\n');
				if (lines == null)
				{
					throw new Exception();
				}
				int rowCount = lines.Length - DataTables.IndexOffSet;
				MissionWaveTable = new WaveData[rowCount];
				for (int i = 0; i < rowCount; i++)
				{
					lines[i + DataTables.IndexOffSet] = lines[i + DataTables.IndexOffSet].Replace("\r", string.Empty);
					MissionWaveTable[i] = new WaveData();
					string[] cells = lines[i + DataTables.IndexOffSet].Split('\t');
					MissionWaveTable[i].m_ID = int.Parse(cells[0]);
					MissionWaveTable[i].m_Level = int.Parse(cells[1]);
					MissionWaveTable[i].m_GainMoney = int.Parse(cells[2]);
				}
			}
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
		}
	}

	/// <summary>
	/// Matches on m_Level only; m_ID plays no part in the lookup.
	/// </summary>
	public static WaveData GetWaveData(int level)
	{
		if (WaveTable != null)
		{
			for (int i = 0; i < WaveTable.Length; i++)
			{
				if (WaveTable[i].m_Level == level)
				{
					return WaveTable[i];
				}
			}
		}
		return null;
	}

	public static WaveData GetMissionWaveData(int level)
	{
		if (MissionWaveTable != null)
		{
			for (int i = 0; i < MissionWaveTable.Length; i++)
			{
				if (MissionWaveTable[i].m_Level == level)
				{
					return MissionWaveTable[i];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Nine columns per row. The icon in column 6 is kept as the raw cell string; the attack power
	/// and interval in columns 7 and 8 are parsed as floats.
	/// </summary>
	private void ReadEquipmentTable()
	{
		try
		{
			TextAsset textAsset = Resources.Load(WeaponTablePath) as TextAsset;
			if (textAsset)
			{
				string[] lines = textAsset.text.Split('\n');
				if (lines == null)
				{
					throw new Exception();
				}
				int rowCount = lines.Length - DataTables.IndexOffSet;
				WeaponTable = new WeaponData[rowCount];
				for (int i = 0; i < rowCount; i++)
				{
					lines[i + DataTables.IndexOffSet] = lines[i + DataTables.IndexOffSet].Replace("\r", string.Empty);
					WeaponTable[i] = new WeaponData();
					string[] cells = lines[i + DataTables.IndexOffSet].Split('\t');
					WeaponTable[i].m_ID = int.Parse(cells[0]);
					WeaponTable[i].m_characterType = int.Parse(cells[1]);
					WeaponTable[i].m_weaponType = int.Parse(cells[2]);
					WeaponTable[i].m_level = int.Parse(cells[3]);
					WeaponTable[i].m_unlockWaveLevel = int.Parse(cells[4]);
					WeaponTable[i].m_cost = int.Parse(cells[5]);
					WeaponTable[i].m_icon = cells[6];
					WeaponTable[i].m_atkPow = float.Parse(cells[7], CultureInfo.InvariantCulture);
					WeaponTable[i].m_atkInterval = float.Parse(cells[8], CultureInfo.InvariantCulture);
				}
			}
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
		}
	}

	/// <summary>
	/// A row matches only when character type, weapon type and level all agree; both enums are
	/// compared through their integer values.
	/// </summary>
	public static WeaponData GetWeaponData(Global.CharIndex type, Global.WeaponType weaponType, int level)
	{
		if (WeaponTable != null)
		{
			int characterType = (int)type;
			int weaponTypeIndex = (int)weaponType;
			for (int i = 0; i < WeaponTable.Length; i++)
			{
				if (WeaponTable[i].m_characterType == characterType && WeaponTable[i].m_level == level && WeaponTable[i].m_weaponType == weaponTypeIndex)
				{
					return WeaponTable[i];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Eight columns: ID followed by seven language strings kept exactly as written in the cells. A
	/// row with fewer than eight cells throws and ends the read.
	/// </summary>
	private void ReadTextTable()
	{
		try
		{
			TextAsset textAsset = Resources.Load(TextTablePath) as TextAsset;
			if (textAsset)
			{
				string[] lines = textAsset.text.Split('\n');
				if (lines == null)
				{
					throw new Exception();
				}
				int rowCount = lines.Length - DataTables.IndexOffSet;
				TextTable = new DirectorData[rowCount];
				for (int i = 0; i < rowCount; i++)
				{
					lines[i + DataTables.IndexOffSet] = lines[i + DataTables.IndexOffSet].Replace("\r", string.Empty);
					TextTable[i] = new DirectorData();
					string[] cells = lines[i + DataTables.IndexOffSet].Split('\t');
					TextTable[i].m_ID = int.Parse(cells[0]);
					TextTable[i].m_English = cells[1];
					TextTable[i].m_Chinese = cells[2];
					TextTable[i].m_Korea = cells[3];
					TextTable[i].m_Turkey = cells[4];
					TextTable[i].m_Arabic = cells[5];
					TextTable[i].m_ChineseTra = cells[6];
					TextTable[i].m_Japanese = cells[7];
				}
			}
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
		}
	}

	/// <summary>
	/// Indexes by row position, not by m_ID. With Id 5, the sixth data row is returned, which is
	/// lines[7] of the file. An out-of-range Id or an unloaded table gives an empty string instead
	/// of null.
	/// </summary>
	public static string GetTextDataByID(int Id, TextDataEnum type)
	{
		if (TextTable != null && Id >= 0 && Id < TextTable.Length)
		{
			if (type == TextDataEnum.CHINESE)
			{
				return TextTable[Id].m_Chinese;
			}
			if (type == TextDataEnum.KOREAN)
			{
				return TextTable[Id].m_Korea;
			}
			if (type == TextDataEnum.TURKEY)
			{
				return TextTable[Id].m_Turkey;
			}
			if (type == TextDataEnum.ARABIC)
			{
				return TextTable[Id].m_Arabic;
			}
			if (type == TextDataEnum.CHINESETRA)
			{
				return TextTable[Id].m_ChineseTra;
			}
			if (type == TextDataEnum.JAPANESE)
			{
				return TextTable[Id].m_Japanese;
			}
			// Any TextDataEnum value not tested above, English included, falls through to the
			// English column.
			return TextTable[Id].m_English;
		}
		return string.Empty;
	}

	/// <summary>
	/// Fourteen columns. Valkyrie number (column 7) is read before attack power (column 8), so the
	/// file's column order differs from the field order in SkillData.
	/// </summary>
	private void ReadSkillTable()
	{
		try
		{
			TextAsset textAsset = Resources.Load(SkillTablePath) as TextAsset;
			if (textAsset)
			{
				string[] lines = textAsset.text.Split('\n');
				if (lines == null)
				{
					throw new Exception();
				}
				int rowCount = lines.Length - DataTables.IndexOffSet;
				SkillTable = new SkillData[rowCount];
				for (int i = 0; i < rowCount; i++)
				{
					lines[i + DataTables.IndexOffSet] = lines[i + DataTables.IndexOffSet].Replace("\r", string.Empty);
					SkillTable[i] = new SkillData();
					string[] cells = lines[i + DataTables.IndexOffSet].Split('\t');
					SkillTable[i].m_id = int.Parse(cells[0]);
					SkillTable[i].m_type = int.Parse(cells[1]);
					SkillTable[i].m_level = int.Parse(cells[2]);
					SkillTable[i].m_unlock_level = int.Parse(cells[3]);
					SkillTable[i].m_upgrade_cost = int.Parse(cells[4]);
					SkillTable[i].m_duration = float.Parse(cells[5], CultureInfo.InvariantCulture);
					SkillTable[i].m_energy_orb_number = int.Parse(cells[6]);
					SkillTable[i].m_valkyrie_number = int.Parse(cells[7]);
					SkillTable[i].m_attack_power = int.Parse(cells[8]);
					SkillTable[i].m_attack_interval = float.Parse(cells[9], CultureInfo.InvariantCulture);
					SkillTable[i].m_radius = float.Parse(cells[10], CultureInfo.InvariantCulture);
					SkillTable[i].m_slowTime = float.Parse(cells[11], CultureInfo.InvariantCulture);
					SkillTable[i].m_shieldHp = int.Parse(cells[12]);
					SkillTable[i].m_skillCd = float.Parse(cells[13], CultureInfo.InvariantCulture);
				}
			}
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
		}
	}

	/// <summary>
	/// Linear search on skill type and level; returns the first match or null.
	/// </summary>
	public static SkillData GetSkillData(int type, int level)
	{
		if (SkillTable != null)
		{
			for (int i = 0; i < SkillTable.Length; i++)
			{
				if (SkillTable[i].m_type == type && SkillTable[i].m_level == level)
				{
					return SkillTable[i];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Twenty-three columns: ids, four coin and gem costs as ints, then sixteen float modifiers
	/// from hp percent in column 7 to radius percent in column 22.
	/// </summary>
	private void ReadComponentTable()
	{
		try
		{
			TextAsset textAsset = Resources.Load(ComponentTablePath) as TextAsset;
			if (textAsset)
			{
				string[] lines = textAsset.text.Split('\n');
				if (lines == null)
				{
					throw new Exception();
				}
				// A file that contains no newline at all yields one element, so it is split again
				// on carriage returns to handle CR-only line endings; after that split, the
				// Replace below has nothing left to remove.
				if (lines.Length == 1)
				{
					lines = textAsset.text.Split('\r');
				}
				int rowCount = lines.Length - DataTables.IndexOffSet;
				ComponentTable = new ComponentData[rowCount];
				for (int i = 0; i < rowCount; i++)
				{
					lines[i + DataTables.IndexOffSet] = lines[i + DataTables.IndexOffSet].Replace("\r", string.Empty);
					ComponentTable[i] = new ComponentData();
					string[] cells = lines[i + DataTables.IndexOffSet].Split('\t');
					ComponentTable[i].m_id = int.Parse(cells[0]);
					ComponentTable[i].m_type = int.Parse(cells[1]);
					ComponentTable[i].m_level = int.Parse(cells[2]);
					ComponentTable[i].m_equipCoinCost = int.Parse(cells[3]);
					ComponentTable[i].m_upgradeCoinCost = int.Parse(cells[4]);
					ComponentTable[i].m_equipGemCost = int.Parse(cells[5]);
					ComponentTable[i].m_upgradeGemCost = int.Parse(cells[6]);
					ComponentTable[i].m_hpPercent = float.Parse(cells[7], CultureInfo.InvariantCulture);
					ComponentTable[i].m_atkPercent = float.Parse(cells[8], CultureInfo.InvariantCulture);
					ComponentTable[i].m_atkValue = float.Parse(cells[9], CultureInfo.InvariantCulture);
					ComponentTable[i].m_upgradePossibility = float.Parse(cells[10], CultureInfo.InvariantCulture);
					ComponentTable[i].m_dizzyPossibility = float.Parse(cells[11], CultureInfo.InvariantCulture);
					ComponentTable[i].m_dizzyTime = float.Parse(cells[12], CultureInfo.InvariantCulture);
					ComponentTable[i].m_damagePossibility = float.Parse(cells[13], CultureInfo.InvariantCulture);
					ComponentTable[i].m_damagePercent = float.Parse(cells[14], CultureInfo.InvariantCulture);
					ComponentTable[i].m_damageTime = float.Parse(cells[15], CultureInfo.InvariantCulture);
					ComponentTable[i].m_damageIntervel = float.Parse(cells[16], CultureInfo.InvariantCulture);
					ComponentTable[i].m_immunityPossibility = float.Parse(cells[17], CultureInfo.InvariantCulture);
					ComponentTable[i].m_immunityPercent = float.Parse(cells[18], CultureInfo.InvariantCulture);
					ComponentTable[i].m_revivePercent = float.Parse(cells[19], CultureInfo.InvariantCulture);
					ComponentTable[i].m_reviveDizzyTime = float.Parse(cells[20], CultureInfo.InvariantCulture);
					ComponentTable[i].m_speedPercent = float.Parse(cells[21], CultureInfo.InvariantCulture);
					ComponentTable[i].m_radiusPercent = float.Parse(cells[22], CultureInfo.InvariantCulture);
				}
			}
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
		}
	}

	/// <summary>
	/// Linear search on component type and level; returns the first match or null.
	/// </summary>
	public static ComponentData GetComponentData(int componentType, int level)
	{
		if (ComponentTable != null)
		{
			for (int i = 0; i < ComponentTable.Length; i++)
			{
				if (ComponentTable[i].m_type == componentType && ComponentTable[i].m_level == level)
				{
					return ComponentTable[i];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Ten columns: ints for id, type, level, unlock level, upgrade cost, hp, attack power and
	/// attack count; floats for radius (column 6) and attack interval (column 8).
	/// </summary>
	private void ReadFacilitiesTable()
	{
		try
		{
			TextAsset textAsset = Resources.Load(FacilitiesTablePath) as TextAsset;
			if (textAsset)
			{
				string[] lines = textAsset.text.Split('\n');
				if (lines == null)
				{
					throw new Exception();
				}
				int rowCount = lines.Length - DataTables.IndexOffSet;
				FacilitiesTable = new FacilitiesData[rowCount];
				for (int i = 0; i < rowCount; i++)
				{
					lines[i + DataTables.IndexOffSet] = lines[i + DataTables.IndexOffSet].Replace("\r", string.Empty);
					FacilitiesTable[i] = new FacilitiesData();
					string[] cells = lines[i + DataTables.IndexOffSet].Split('\t');
					FacilitiesTable[i].m_id = int.Parse(cells[0]);
					FacilitiesTable[i].m_type = int.Parse(cells[1]);
					FacilitiesTable[i].m_level = int.Parse(cells[2]);
					FacilitiesTable[i].m_unlockLevel = int.Parse(cells[3]);
					FacilitiesTable[i].m_upgradeCost = int.Parse(cells[4]);
					FacilitiesTable[i].m_hp = int.Parse(cells[5]);
					FacilitiesTable[i].m_radius = float.Parse(cells[6], CultureInfo.InvariantCulture);
					FacilitiesTable[i].m_attackPow = int.Parse(cells[7]);
					FacilitiesTable[i].m_attackInterval = float.Parse(cells[8], CultureInfo.InvariantCulture);
					FacilitiesTable[i].m_attackNum = int.Parse(cells[9]);
				}
			}
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
		}
	}

	/// <summary>
	/// Linear search on facility type and level; returns the first match or null.
	/// </summary>
	public static FacilitiesData GetFacilitiesData(int type, int level)
	{
		if (FacilitiesTable != null)
		{
			for (int i = 0; i < FacilitiesTable.Length; i++)
			{
				if (FacilitiesTable[i].m_type == type && FacilitiesTable[i].m_level == level)
				{
					return FacilitiesTable[i];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Unlike the other readers, this one reads the file line by line from disk. ReadLine already
	/// drops line terminators, so no \r cleanup is needed.
	/// </summary>
	private void ReadBufferTable()
	{
		try
		{
			using (StreamReader streamReader = new StreamReader(BufferTablePath))
			{
				string text;
				ArrayList arrayList = new ArrayList();
				int lineIndex = 0;
				while ((text = streamReader.ReadLine()) != null)
				{
					// lineIndex above 1 skips the same two header lines that IndexOffSet skips in
					// the other readers.
					if (lineIndex > 1)
					{
						arrayList.Add(text);
					}
					lineIndex++;
				}
				// ToArray with typeof(string) builds a string[] whose length equals the number of
				// data lines gathered.
				string[] lines = arrayList.ToArray(typeof(string)) as string[];
				if (lines == null)
				{
					throw new Exception();
				}
				int rowCount = lines.Length;
				BufferTable = new BufferData[rowCount];
				for (int i = 0; i < rowCount; i++)
				{
					BufferTable[i] = new BufferData();
					string[] cells = lines[i].Split('\t');
					BufferTable[i].m_ID = int.Parse(cells[0]);
					BufferTable[i].m_nameID = int.Parse(cells[1]);
					BufferTable[i].m_Type = int.Parse(cells[2]);
					BufferTable[i].m_perfab = int.Parse(cells[3]);
					BufferTable[i].m_param1 = float.Parse(cells[4], CultureInfo.InvariantCulture);
					BufferTable[i].m_param2 = float.Parse(cells[5], CultureInfo.InvariantCulture);
					BufferTable[i].m_param3 = float.Parse(cells[6], CultureInfo.InvariantCulture);
				}
			}
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
		}
	}

	/// <summary>
	/// Indexes by row position like GetTextDataByID and returns null when the table is not loaded
	/// or Id is out of range.
	/// </summary>
	public static BufferData GetBufferTableByID(int Id)
	{
		if (BufferTable != null && Id >= 0 && Id < BufferTable.Length)
		{
			return BufferTable[Id];
		}
		return null;
	}

	/// <summary>
	/// Thirteen columns, but the assignments do not follow column order: recovery comes from column
	/// 5, duration from 6, shield hp from 7 and radius from 8.
	/// </summary>
	private void ReadItemTable()
	{
		try
		{
			TextAsset textAsset = Resources.Load(ItemTablePath) as TextAsset;
			if (textAsset)
			{
				string[] lines = textAsset.text.Split('\n');
				if (lines == null)
				{
					throw new Exception();
				}
				int rowCount = lines.Length - DataTables.IndexOffSet;
				ItemTable = new ItemData[rowCount];
				for (int i = 0; i < rowCount; i++)
				{
					lines[i + DataTables.IndexOffSet] = lines[i + DataTables.IndexOffSet].Replace("\r", string.Empty);
					ItemTable[i] = new ItemData();
					string[] cells = lines[i + DataTables.IndexOffSet].Split('\t');
					ItemTable[i].m_ID = int.Parse(cells[0]);
					ItemTable[i].m_Type = int.Parse(cells[1]);
					ItemTable[i].m_Level = int.Parse(cells[2]);
					ItemTable[i].m_UnLockWaveLevel = int.Parse(cells[3]);
					ItemTable[i].m_UpgradeMoney = int.Parse(cells[4]);
					ItemTable[i].m_Duration = float.Parse(cells[6], CultureInfo.InvariantCulture);
					ItemTable[i].m_Radius = float.Parse(cells[8], CultureInfo.InvariantCulture);
					ItemTable[i].m_Recovery = int.Parse(cells[5]);
					ItemTable[i].m_shieldHp = float.Parse(cells[7], CultureInfo.InvariantCulture);
					ItemTable[i].m_attackPower = int.Parse(cells[9]);
					ItemTable[i].m_slowTime = float.Parse(cells[10], CultureInfo.InvariantCulture);
					ItemTable[i].m_attackInterval = float.Parse(cells[11], CultureInfo.InvariantCulture);
					ItemTable[i].m_skillCd = float.Parse(cells[12], CultureInfo.InvariantCulture);
				}
			}
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
		}
	}

	/// <summary>
	/// Linear search on item type and level; returns the first match or null.
	/// </summary>
	public static ItemData GetItemData(int itemType, int itemLevel)
	{
		if (ItemTable != null)
		{
			for (int i = 0; i < ItemTable.Length; i++)
			{
				if (ItemTable[i].m_Type == itemType && ItemTable[i].m_Level == itemLevel)
				{
					return ItemTable[i];
				}
			}
		}
		return null;
	}
}
/// <summary>
/// One row of the character table, filled from columns 0 to 5 in field order.
/// </summary>
public class CharacterData
{
	public int m_ID;

	public int m_characterType;

	public int m_level;

	public int m_unlockWaveLevel;

	public float m_hp;

	public int m_cost;
}
/// <summary>
/// One skill-table row. Fields are parsed from columns 0 to 13, and m_valkyrie_number comes from
/// column 7.
/// </summary>
public class SkillData
{
	public int m_id;

	public int m_type;

	public int m_level;

	public int m_unlock_level;

	public int m_upgrade_cost;

	public float m_duration;

	public int m_energy_orb_number;

	public int m_attack_power;

	public float m_attack_interval;

	public float m_radius;

	public float m_slowTime;

	public int m_shieldHp;

	public float m_skillCd;

	public int m_valkyrie_number;
}
/// <summary>
/// One component-table row. Field order matches columns 0 to 22 exactly.
/// </summary>
public class ComponentData
{
	public int m_id;

	public int m_type;

	public int m_level;

	public int m_equipCoinCost;

	public int m_upgradeCoinCost;

	public int m_equipGemCost;

	public int m_upgradeGemCost;

	public float m_hpPercent;

	public float m_atkPercent;

	public float m_atkValue;

	public float m_upgradePossibility;

	public float m_dizzyPossibility;

	public float m_dizzyTime;

	public float m_damagePossibility;

	public float m_damagePercent;

	public float m_damageTime;

	public float m_damageIntervel;

	public float m_immunityPossibility;

	public float m_immunityPercent;

	public float m_revivePercent;

	public float m_reviveDizzyTime;

	public float m_speedPercent;

	public float m_radiusPercent;
}
/// <summary>
/// One buffer-table row from seven columns. Its params are floats whose meaning depends on m_Type
/// in the code that reads them.
/// </summary>
public class BufferData
{
	public int m_ID;

	public int m_nameID;

	public int m_Type;

	public int m_perfab;

	public float m_param1;

	public float m_param2;

	public float m_param3;
}
/// <summary>
/// One item-table row. Recovery (column 5) and shield hp (column 7) are not adjacent to their
/// neighbours in the file.
/// </summary>
public class ItemData
{
	public int m_ID;

	public int m_Type;

	public int m_Level;

	public int m_UnLockWaveLevel;

	public int m_UpgradeMoney;

	public int m_Recovery;

	public float m_Duration;

	public float m_shieldHp;

	public float m_Radius;

	public int m_attackPower;

	public float m_slowTime;

	public float m_attackInterval;

	public float m_skillCd;
}
/// <summary>
/// Row type shared by the wave table and the mission wave table.
/// </summary>
public class WaveData
{
	public int m_ID;

	public int m_Level;

	public int m_GainMoney;
}
/// <summary>
/// One facilities-table row, filled from columns 0 to 9 in field order.
/// </summary>
public class FacilitiesData
{
	public int m_id;

	public int m_type;

	public int m_level;

	public int m_unlockLevel;

	public int m_upgradeCost;

	public int m_hp;

	public float m_radius;

	public int m_attackPow;

	public float m_attackInterval;

	public int m_attackNum;
}
/// <summary>
/// One text-table row holding a string per language column; GetTextDataByID picks the field.
/// </summary>
public class DirectorData
{
	public int m_ID;

	public string m_English;

	public string m_Chinese;

	public string m_Korea;

	public string m_Turkey;

	public string m_Arabic;

	public string m_ChineseTra;

	public string m_Japanese;
}
/// <summary>
/// One weapon-table row. m_icon comes from column 6, after cost in column 5, so the field order
/// differs from the file's column order.
/// </summary>
public class WeaponData
{
	public int m_ID;

	public int m_characterType;

	public int m_weaponType;

	public int m_level;

	public string m_icon;

	public int m_unlockWaveLevel;

	public float m_atkPow;

	public float m_atkInterval;

	public int m_cost;
}
