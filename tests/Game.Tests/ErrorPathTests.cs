using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

public class ErrorPathTests : GameTest
{
	static void SearchTheLan()
	{
		UIShop.Active.SendMessage("ShowLanSearch");		// the LAN naming pop-up's Search button
		for (int i = 0; i < 300; i++) { Host.RunFrame(); Thread.Sleep(2); }	// the shop searches 8 s, lists what it found
	}

	[Fact]
	public void LanSearchFindingNoneOrAGameThatCantBeJoinedSaysSo()
	{
		Host.Start(Global.ShopSceneName);
		Host.RunFrames(3);
		Global.RoomPassword = "";		// no password: Join connects at once
		SearchTheLan();
		Assert.Contains("ResultStr: No game found.", Scenes.Screen());

		// another machine's game, with a password, announces itself (from a second loopback address): a wrong
		// password is refused here; with the right one, joining fails, as nothing listens there
		Global.LANBindAddress = "127.0.0.2";
		Global.RoomPassword = "secret";
		LANBroadcastService other = new GameObject("OtherHost").AddComponent<LANBroadcastService>();
		other.StartAnnounceBroadCasting();
		Global.LANBindAddress = "127.0.0.1";
		SearchTheLan();
		other.StopAllLANFunction();
		Match join = Regex.Match(Scenes.Screen(), @"PressConnectToHost 127\.0\.0\.2\|[^,\n]*");	// its Join entry
		foreach (string password in new[] { "wrong", "secret" })
		{
			Assert.True(join.Success && Scenes.Press(join.Value));
			foreach (string command in new[] { "frames 30", "press NameBar", "type " + password, "key Return", "press OK" })
				Program.Run(command);
			if (password == "wrong")
				Assert.Contains("ResultStr: Wrong password.", Scenes.Screen());
		}
		string screen = Scenes.Screen();
		Assert.Contains("ResultStr: Could not connect to the game.", screen);
		Assert.DoesNotContain("Connecting...", screen);
	}
}
