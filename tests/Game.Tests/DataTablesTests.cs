using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class DataTablesTests : GameTest
{
	[Fact]
	public void TablesAnswerTheGamesLookups()
	{
		Host.Start(Scenes.FirstScene);		// its DataTables reads Resources/Txt on Awake
		CharacterData level1 = DataTables.GetCharacterData(Global.CharIndex.Gunner, 1);
		CharacterData level10 = DataTables.GetCharacterData(Global.CharIndex.Gunner, 10);
		Assert.True(level10.m_hp > level1.m_hp);
		Assert.Null(DataTables.GetCharacterData(Global.CharIndex.Gunner, 11));

		WeaponData weapon = DataTables.GetWeaponData(Global.CharIndex.Gunner, Global.WeaponType.Weapon_2, Global.MAX_WEAPON_LEVEL);
		Assert.True(weapon.m_atkPow > DataTables.GetWeaponData(Global.CharIndex.Gunner, Global.WeaponType.Weapon_2, 1).m_atkPow);
		Assert.Null(DataTables.GetWeaponData(Global.CharIndex.Gunner, Global.WeaponType.Weapon_2, Global.MAX_WEAPON_LEVEL + 1));
		Assert.True(DataTables.GetSkillData((int)Skill.SKILL_TYPE.MAX_NUM - 1, 1).m_skillCd >= 0);

		// a text id is its row: a missing or repeated row shifts every text after it
		Assert.Equal("Equip Skills", DataTables.GetTextDataByID((int)TEXT.MENU_EQUIP_SKILL, TextDataEnum.ENGLISH));
		Assert.Equal("Co-op Mode", DataTables.GetTextDataByID((int)TEXT.MENU_GUEST_MODE, TextDataEnum.ENGLISH));
		// each language's column holds its own text
		Assert.NotEqual("Equip Skills", DataTables.GetTextDataByID((int)TEXT.MENU_EQUIP_SKILL, TextDataEnum.JAPANESE));
	}

	[Fact]
	public void FirstStartOnAKoreanDeviceListsTheAchievementsInKorean()
	{
		Environment.SetEnvironmentVariable("LANG", "ko_KR.UTF-8");
		Host.Start(Scenes.FirstScene);
		Host.RunSeconds(7);
		Program.Run("press ShowAchievements");
		Assert.Equal(TextDataEnum.KOREAN, UICharacterSelect.LanguageType);
		string[] descs = Scenes.Screen().Split('\n').Where(l => l.Trim().StartsWith("DescText: ")).ToArray();
		Assert.Equal(AchievementManager.ACHIEVEMENT_COUNT, descs.Length);
		Assert.Contains(descs, d => d.EndsWith("DescText: 첫 번째 적을 처치하세요."));	// the first one's, "Kill your first enemy."
		Assert.DoesNotContain(descs, d => Regex.IsMatch(d, "DescText: (text \\d+)?$"));	// a filler row, or none
	}
}
