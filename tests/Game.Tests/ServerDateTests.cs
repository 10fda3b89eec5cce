using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// The daily bonus goes by the date the game's server gives (UIGameLogo.GetServerTime), never by this machine's clock.
public class ServerDateTests : GameTest, IDisposable
{
	static readonly string DateUrl = Global.ServerDateUrl, InfoUrl = Global.ServerInfoUrl;
	readonly int port;

	public ServerDateTests()
	{
		Dispose();
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		port = ((IPEndPoint)free.LocalEndpoint).Port;	// nothing listens there unless a test serves it
		free.Stop();
		Global.ServerDateUrl = "http://127.0.0.1:" + port + "/date";
		Global.ServerInfoUrl = "http://127.0.0.1:" + port + "/serverinfo";
	}

	public void Dispose()		// what a new start has
	{
		Global.ServerDateUrl = DateUrl;
		Global.ServerInfoUrl = InfoUrl;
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
	}

	[Fact]
	public void NextDaysBonusIsPaidOnceADayAndABreakStartsAgain()
	{
		HttpListener server = new HttpListener();
		server.Prefixes.Add("http://127.0.0.1:" + port + "/");
		server.Start();
		Task.Run(() =>
		{
			for (;;)		// till Close makes GetContext throw
			{
				HttpListenerContext c = server.GetContext();
				byte[] body = Encoding.ASCII.GetBytes(c.Request.Url.AbsolutePath == "/date" ? DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString() : "");
				c.Response.OutputStream.Write(body, 0, body.Length);
				c.Response.Close();
			}
		});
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
			Assert.True(IntoTheShop().m_DailyBonus.activeSelf);
			Assert.Equal(0, Global.DailyBonusIndex);
		}
		finally { server.Close(); }
	}
}
