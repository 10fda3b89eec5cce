using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

// The game's servers, through their stand-in (stubs/Server) on a free port: the daily bonus goes by the date
// the server gives (UIGameLogo.GetServerTime), never by this machine's clock; the master server lists the hosts.
public class ServerTests : GameTest, IDisposable
{
	public ServerTests() { Dispose(); }

	public void Dispose()		// what a new start has
	{
		Global.ServerDateTime = "0";
		Global.ServerInfoList.Clear();
		Global.DailyBonusIndex = -1;
	}

	static string Day(int fromToday) { return DateTime.UtcNow.AddDays(fromToday).ToString("yyyy-M-d", CultureInfo.InvariantCulture); }

	static UIShop IntoTheShop()
	{
		Program.Run("touch 300 360");		// picks the Gunner
		Program.Run("frames 30");
		Assert.Equal(Global.ShopSceneName, Application.loadedLevelName);
		return UIShop.Active;
	}

	// A returning player who has done the shop guides and took day 2's bonus yesterday goes from the logo to the shop.
	static UIShop StartToTheShop()
	{
		PlayerInfo player = DataCache.CurrentPlayerInfo;
		player.SetFirstToGame(false);
		foreach (int guide in new[] { 2, 3, 4, 9 })
			player.SetShopGuideStatus(guide, true);
		player.SetDailyBonus(Day(-1), 2);
		Host.Start(Scenes.FirstScene);
		for (int i = 0; i < 400 && Global.ServerInfoList.Count == 0; i++) { Host.RunFrame(); Thread.Sleep(5); }	// both requests end
		Host.RunSeconds(7);
		return IntoTheShop();
	}

	[Fact]
	public void NoBonusWhenTheServerCantBeReached()
	{
		int gold = DataCache.CurrentPlayerInfo.Gold;
		Assert.False(StartToTheShop().m_DailyBonus.activeSelf);
		Assert.Equal(-1, Global.DailyBonusIndex);
		Assert.Equal(gold, DataCache.CurrentPlayerInfo.Gold);
		Assert.Equal("0", Global.ServerDateTime);	// the failed requests leave the date unknown and list no server
		Assert.Empty(Global.ServerInfoList);
	}

	[Fact]
	public void NextDaysBonusIsPaidOnceADayAndABreakStartsAgain()
	{
		GameServers servers = new GameServers(port);
		try
		{
			int gold = DataCache.CurrentPlayerInfo.Gold, bonus = Global.GetDailyBonusCurrencyNumber(3);
			UIShop shop = StartToTheShop();
			Assert.True(shop.m_DailyBonus.activeSelf);
			Assert.Equal(3, Global.DailyBonusIndex);		// the day after day 2
			Program.Run("press HideAndDelDailyBonus");
			Assert.False(shop.m_DailyBonus.activeSelf);
			Assert.Equal(gold + bonus, DataCache.CurrentPlayerInfo.Gold);

			Program.Run("press ReturnGroup");		// back to the characters and into the shop again, the same day
			Assert.False(IntoTheShop().m_DailyBonus.activeSelf);
			Assert.Equal(gold + bonus, DataCache.CurrentPlayerInfo.Gold);

			DataCache.CurrentPlayerInfo.SetDailyBonus(Day(-3), 5);		// the last one three days ago
			Program.Run("press ReturnGroup");
			shop = IntoTheShop();
			Assert.True(shop.m_DailyBonus.activeSelf);
			Assert.Equal(0, Global.DailyBonusIndex);

			// The Online panel lists the server that the stand-in names (the multiplayer map bought: a paid answer only a test gives).
			DataCache.CurrentPlayerInfo.MapLocked = false;
			shop.SendMessage("PressWanButton");
			IUIListObject row = shop.m_SM_Naming.transform.FindChild("ScrollList").GetComponent<UIScrollList>().GetItem(0);
			Assert.Equal("Local", row.transform.FindChild("Text").GetComponent<SpriteText>().Text);
			Assert.Equal(port, MasterServer.port);
		}
		finally { servers.Stop(); }
	}

	// Hosts of the debug lobby (ConnectGUI): this one and another Player's are listed by game type, till this one
	// unregisters and the other Player ends.
	[Fact]
	public void OnlineHostsAreListedTillUnregisteredOrGone()
	{
		GameServers servers = new GameServers(port);
		Process other = Process.Start(new ProcessStartInfo("dotnet", new[] { Path.Combine(AppContext.BaseDirectory, "Player.dll"),
			"--scene", "ConnectGUI", "--prefs", Host.PlayerPrefsPath + ".other", "--server", "127.0.0.1:" + port }) { RedirectStandardInput = true, RedirectStandardOutput = true });
		other.BeginOutputReadLine();
		try
		{
			other.StandardInput.WriteLine("frames 3");
			other.StandardInput.WriteLine("press WifiStartServer");
			other.StandardInput.Flush();
			Host.Start("ConnectGUI");
			int mine = FreePort();
			((ConnectGUI)UnityEngine.Object.FindObjectOfType(typeof(ConnectGUI))).listenPort = mine;
			Host.RunFrames(3);
			Assert.True(Scenes.Press("WifiStartServer"));
			Host.RunFrames(3);
			HostData[] hosts = Hosts(2);
			Assert.Equal(new[] { "room", "room" }, hosts.Select(h => h.gameName));
			Assert.Contains(mine, hosts.Select(h => h.port));

			Assert.True(Scenes.Press("Disconnect"));
			Host.RunFrames(3);
			Assert.DoesNotContain(mine, Hosts(1).Select(h => h.port));

			other.StandardInput.Close();		// the other Player ends
			Assert.True(other.WaitForExit(10000));
			Assert.Empty(Hosts(0));
		}
		finally
		{
			if (!other.HasExited)
				other.Kill();
			servers.Stop();
		}
	}

	// The shop Online: a name typed in the naming panel; another device's room found by its host's name; this one's
	// room, with a password, listed for every client without it.
	[Fact]
	public void AnOnlineRoomIsFoundByItsHostsNameAndListedWithoutItsPassword()
	{
		GameServers servers = new GameServers(port);
		try
		{
			Host.Start(Global.ShopSceneName);
			Host.RunFrames(3);
			DataCache.CurrentPlayerInfo.MapLocked = false;		// the multiplayer map bought: a paid answer only a test gives
			UIShop shop = UIShop.Active;
			shop.SendMessage("PressWanButton");
			foreach (string command in new[] { "frames 30", "press NameBar", "type hoster", "key Return" })
				Program.Run(command);
			Assert.Equal("hoster", DataCache.CurrentPlayerInfo.GetPlayerName());
			Assert.Equal("UIShop", shop.name);

			using (TcpClient other = new TcpClient("127.0.0.1", port))	// another device's room, as its master server link registers it
			{
				StreamWriter writer = new StreamWriter(other.GetStream()) { AutoFlush = true, NewLine = "\n" };
				writer.WriteLine(string.Join("\t", "register", Global.GAMENAME + Global.VERSION, "OTHER", "|0", "127.0.0.3", "25000", "2", "1"));
				new StreamReader(other.GetStream()).ReadLine();
				shop.SendMessage("ShowSearchInput");
				foreach (string command in new[] { "frames 30", "press NameBar", "type other", "key Return", "press OK", "frames 300" })
					Program.Run(command);
				Assert.Contains("Text_Name: OTHER", Scenes.Screen());
			}

			Global.RoomPassword = "secret";
			shop.SendMessage("ShowWanHostSetting");
			MasterServer.RequestHostList(Global.GAMENAME + Global.VERSION);
			HostData room = MasterServer.PollHostList().Single(h => h.gameName == "HOSTER");
			Assert.DoesNotContain("SECRET", room.comment.ToUpperInvariant());
		}
		finally { servers.Stop(); }
	}

	// The hosts that the master server lists for the lobby's game type, asked again for a while till there are that many.
	static HostData[] Hosts(int count)
	{
		for (int i = 0; i < 200; i++, Thread.Sleep(50))
		{
			MasterServer.RequestHostList("FinalFury" + Global.VERSION);
			if (MasterServer.PollHostList().Length == count)
				break;
		}
		return MasterServer.PollHostList();
	}
}
