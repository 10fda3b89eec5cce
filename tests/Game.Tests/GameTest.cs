// Every test runs alone on a fresh engine: the engine stand-in is static.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest
{
	static GameTest() { Scenes.Register(); }	// the Player's scene builders

	protected readonly int port = FreePort();	// the game's servers' address: nothing listens there unless a test starts the stand-in

	protected static int FreePort()
	{
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		return port;
	}

	protected GameTest()
	{
		Host.Reset();
		Environment.SetEnvironmentVariable("LANG", "C.UTF-8");	// an English device's
		Host.PlayerPrefsPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"), "PlayerPrefs.txt");
		Host.ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
		DataCache.InitData();		// a fresh save from that empty store
		Scenes.SetServerAddress("127.0.0.1:" + port);
		// what a new start has, where earlier tests left a co-op game or a paused wave
		if (Network.isServer || Network.isClient) Network.Disconnect();
		Network.isMessageQueueRunning = true;	// a co-op level load ends by turning it back on
		Global.IsNetWork = false;
		Global.RoomPassword = string.Empty;
		UIGameLogo.LanguageType = UICharacterSelect.LanguageType = TextDataEnum.ENGLISH;
		LevelInfo.GAME_PAUSE = false;
		UILoading.LOAD_SCENE = Global.CharacterSceneName;
		UILoading.GAME_MODE = "Single";
	}
}
