/*
 * Holds the leaderboard enum and two id tables indexed by its values, plus static entry points for
 * reporting scores and showing the board. ReportLeaderboard returns early when the network is
 * unreachable, and ShowLeaderboard returns early when not logged in to Game Center.
 */
using System;

public class LeaderboardManager {
	public enum Leaderboard
	{
		Leaderboard_Invalid = -1,
		Leaderboard_Kills = 0,
		Leaderboard_Coins,
		Leaderboard_Combos,
	};
	
	/// <summary>
	/// Indexed by the Leaderboard value, so Leaderboard_Kills (0) maps to "Kills"; the order must
	/// stay in step with the enum.
	/// </summary>
	public static String[] LeaderboardIds = {
			"Kills",
			"Coin",
			"Combo"
	};

	//WiGames platform
	public static String[] WiGameLeaderboardIds = {
		"WIGAME_LEADERBOARD_KILLS_ID",
		"WIGAME_LEADERBOARD_COINS_ID",
		"WIGAME_LEADERBOARD_COMBOS_ID"
	};

	public static void ReportAllLeaderboards()
	{
		Int32 combos = DataCache.CurrentPlayerInfo.GetCombos();
		if(combos < 100000)
		{
		}
		
			Int32 kills = DataCache.CurrentPlayerInfo.m_totalKilledNum;
		if(kills < 1000000)
		{
		}
		Int32 coins = DataCache.CurrentPlayerInfo.GetHistoryGold();
		if(coins < 300000000)
		{
		}
	}

	public static void ReportLeaderboard(int score, Leaderboard id)
	{
		if(!Global.IsNetworkReachable())
		{
			return;
		}
	}

	static public void reportScoreFinished(String category) {

    }

	static public void reportScoreFailed(String category) {
     }

	public static void ShowLeaderboard()
	{
		if(!Global.IsLoginedGameCenter())
		{
			return;
		}
	}
}
