using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using Xunit;

public class LanTests : GameTest
{
	[Fact]
	public void ShopHostIsFoundOnTheLanAndLoadsTheCoopLevel()
	{
		Host.Start(Global.ShopSceneName);
		Host.RunFrames(3);
		DataCache.CurrentPlayerInfo.SetPlayerName("HOSTER");
		Global.RoomPassword = "secret";
		UIShop.MultiDiffLeve = 2;
		// One machine: the host binds another loopback address, as the searcher drops packets from its own.
		Global.LANBindAddress = "127.0.0.2";
		UIShop.Active.SendMessage("ShowLanHostSetting");	// the LAN naming pop-up's Host button
		Global.LANBindAddress = "127.0.0.1";
		Assert.True(Network.isServer);

		LANBroadcastService searcher = new GameObject("Searcher").AddComponent<LANBroadcastService>();
		List<LANBroadcastService.ReceivedMessage> found = new List<LANBroadcastService.ReceivedMessage>();
		searcher.StartSearchBroadCasting();
		searcher.delWhenServerFound = m => found.Add(m);
		for (int i = 0; i < 120 && found.Count == 0; i++) { Host.RunFrame(); Thread.Sleep(5); }
		searcher.StopAllLANFunction();
		Assert.NotEmpty(found);
		Assert.Equal("HOSTER", found[0].hostName);
		Assert.Equal("SECRET", found[0].password);
		Assert.Equal(2, found[0].diffcult);

		// What the shop's Start does once a partner has joined (here none has).
		NetworkLevelLoad.ACTIVE.OnStartLoadNetWorkGame();
		Host.RunFrames(3);
		Assert.StartsWith("Scene2_", Application.loadedLevelName);
		Assert.True(Global.IsNetWork);
	}
}
