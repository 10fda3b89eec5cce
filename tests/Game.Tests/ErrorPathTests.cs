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

		// another machine's game announces itself (from a second loopback address); joining it fails
		Global.LANBindAddress = "127.0.0.2";
		LANBroadcastService other = new GameObject("OtherHost").AddComponent<LANBroadcastService>();
		other.StartAnnounceBroadCasting();
		Global.LANBindAddress = "127.0.0.1";
		SearchTheLan();
		other.StopAllLANFunction();
		Match join = Regex.Match(Scenes.Screen(), @"PressConnectToHost 127\.0\.0\.2\|[^,\n]*");	// its Join entry
		Assert.True(join.Success && Scenes.Press(join.Value));
		Host.RunFrame();
		Assert.Contains("Text: Connecting...", Scenes.Screen());
		Host.RunFrame();
		string screen = Scenes.Screen();
		Assert.Contains("ResultStr: Could not connect to the game.", screen);
		Assert.DoesNotContain("Connecting...", screen);
	}
}
