using System;

/// <summary>
/// 成就：达成的成就记录在 PlayerInfo 里，玩家在成就菜单中领取金币或宝石奖励。
/// 成就描述在文字表中，第 i 个成就的描述是第 ACHIEVEMENT_DESC_TEXT_ID + i 行。
/// 成就不提交到 Game Center。
/// </summary>
public class AchievementManager {
	public enum Achievement
	{
		Achievement_FirstBlood = 0,		// 杀敌 1
		Achievement_300,				// 杀敌 300
		Achievement_Reaper,				// 杀敌 2500
		Achievement_Undertaker,			// 杀敌 20000
		Achievement_Death,				// 杀敌 100000
		Achievement_RichMan,			// 累计金币 10000
		Achievement_Wealthy,			// 累计金币 100000
		Achievement_Millionaire,		// 累计金币 1000000
		Achievement_StartFromHere,		// 第 1 波
		Achievement_ComeOnAliens,		// 第 10 波
		Achievement_NotEnough,			// 第 20 波
		Achievement_HowManyOfThem,		// 第 30 波
		Achievement_HangOn,				// 第 40 波
		Achievement_LegendaryProtector,	// 第 50 波
		Achievement_JustABeginning,		// 游戏 1 小时
		Achievement_StillAlive,			// 游戏 5 小时
		Achievement_Savior,				// 游戏 20 小时
		Achievement_Skilled,			// 500 连击
		Achievement_Expert,				// 1000 连击
		Achievement_Master,				// 2000 连击
		Achievement_WhoIsTheBoss,		// 升级武器
		Achievement_Veteran,			// 武器升到满级
		Achievement_Warlord,			// 两把武器都满级
		Achievement_Mercenary,			// 买武器
		Achievement_TheSaferTheBetter,	// 角色满级
		Achievement_Artillerist,		// 炮台满级
		Achievement_NewCap,				// 买帽子
		Achievement_NewJacket,			// 买上衣
		Achievement_NewPants,			// 买裤子
		Achievement_Fashionist,			// 每类服装各两件
		Achievement_Masquerade,			// 四顶帽子
		Achievement_Oni,				// 忍者套装
		Achievement_Bullfighter,		// 西班牙套装
		Achievement_Discoverer,			// 找到图纸
		Achievement_Hunter = 34,		// 找到全部图纸
		Achievement_ExtremeBlack,		// 黑洞
	};

	public const int ACHIEVEMENT_DESC_TEXT_ID = 518;

	// 成就个数：成就菜单列出的就是这些
	public const int ACHIEVEMENT_COUNT = (int)Achievement.Achievement_ExtremeBlack + 1;

	// 奖励：金币大于0时奖励金币，否则奖励宝石
	public static int[] AchievementRewardsCoins = {
		100, 500, 0, 0, 0,
		500, 0, 0,
		100, 1000, 0, 0, 0, 0,
		500, 0, 0,
		1000, 0, 0,
		500, 0, 0, 500, 0, 0,
		500, 500, 500, 0, 0, 0, 0,
		1000, 0, 0 };

	public static int[] AchievementRewardsGems = {
		0, 0, 5, 10, 20,
		0, 5, 20,
		0, 0, 5, 10, 15, 20,
		0, 5, 10,
		0, 5, 10,
		0, 5, 10, 0, 10, 10,
		0, 0, 0, 5, 5, 10, 10,
		0, 10, 5 };

	public static String GetAchievementIdString(Achievement achievement)
	{
		return achievement.ToString().Replace("Achievement_", String.Empty);
	}

	public static String GetAchievementDescription(Achievement achievement)
	{
		return DataTables.GetTextDataByID(ACHIEVEMENT_DESC_TEXT_ID + (int)achievement, UICharacterSelect.LanguageType);
	}

	public static bool IsHaveAchievement(Achievement achievement)
	{
		return DataCache.CurrentPlayerInfo.m_achievementStatus[(int)achievement];
	}

	public static void ReportAchievement(Achievement achievement)
	{
		if (!IsHaveAchievement(achievement))
		{
			DataCache.CurrentPlayerInfo.SetAchievementStatus((int)achievement, true);
		}
	}

	public static void ReportAllAchievements()
	{
		// 不提交到 Game Center：成就只记录在 PlayerInfo 中
	}
}
