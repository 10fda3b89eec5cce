// Co-op over the loopback link: this test and a Player process, one hosting, the other joining.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

public class CoopTests : GameTest
{
	[Fact]
	public void APlayerJoinsAHostFoundThroughConnectGuiPlaysTheLevelSeesTheHostsWeaponSwitchAndTheHostQuit()
	{
		// Both Players from copies of one save: past the tutorials (which pause the play), the Gunner's two weapons got,
		// the rifle in hand, as its first battle leaves them.
		PlayerInfo save = DataCache.CurrentPlayerInfo;
		for (int i = 0; i < save.m_tutorialStatus.Length; i++)
			save.SetTutorialStatus(i, true);
		save.SetWeaponStatus(Global.CharIndex.Gunner, "Gunner_B_1_Shotgun", PlayerInfo.EquipmentStatus.Equipped);
		save.SetWeaponStatus(Global.CharIndex.Gunner, "Gunner_A_1_Rifle", PlayerInfo.EquipmentStatus.Equipped);
		Host.Start("ConnectGUI");
		Host.RunFrames(2);
		File.Copy(Host.PlayerPrefsPath, Path.Combine(Path.GetDirectoryName(Host.PlayerPrefsPath), "host.prefs"));
		StringBuilder printed = new StringBuilder();
		Process host = StartPlayer(printed, "host", new[] { "frames 2", "press LocalStartServer", "wait 5", "press Start Game", "wait 8",
			"press ChangeWeapon", "wait 4", "quit" }, "--scene", "ConnectGUI", "--lan-bind", "127.0.0.2");
		try
		{
			Program.Run("press LocalSearch");
			Until(() => Host.GuiTexts.Contains("127.0.0.2"));
			Program.Run("press 127.0.0.2");
			Until(() => Host.GuiTexts.Contains("PlayerCount: 2"));
			Assert.Equal(NetworkPeerType.Client, Network.peerType);
			Assert.Equal("127.0.0.2", Network.connections.Single().ipAddress);
			// The host starts the game: both characters, each made by its own side, and the host's enemies, whose
			// moves stream here.
			Until(() => LevelInfo.Active && LevelInfo.Active.m_currentCharObjects.Count == 2);
			Assert.StartsWith("Scene2_", Application.loadedLevelName);
			Assert.Single(LevelInfo.Active.m_currentCharObjects, c => c.networkView.isMine);
			// Standing together, the characters gain power, and with it the power-ups: speed first.
			CharacterAi mine = LevelInfo.Active.m_currentCharObjects.Single(c => c.networkView.isMine).GetComponent<CharacterAi>();
			Until(() => mine.m_powerLevel == 1);
			Assert.Equal("Run Up +7%", mine.m_powerUpText);
			Enemy enemy = null;
			Until(() => (enemy = (Enemy)UnityEngine.Object.FindObjectOfType(typeof(Enemy))) != null);
			Assert.False(enemy.networkView.isMine);
			Vector3 at = enemy.transform.position;
			Until(() => !enemy || enemy.transform.position != at);
			// The host's character here holds the rifle its save has in hand; the host's weapon button: it takes the shotgun.
			Actor partner = LevelInfo.Active.m_currentCharObjects.Single(c => !c.networkView.isMine).GetComponent<Actor>();
			foreach (string weapon in new[] { "Gunner_A_1_Rifle(Clone)", "Gunner_B_1_Shotgun(Clone)" })
				Until(() => partner.GetEquipObject(Actor.EquipEnum.Weapon) && partner.GetEquipObject(Actor.EquipEnum.Weapon).name == weapon);
			// The host's Player quits: the lost connection shows here.
			Until(() => UIManager.VisibleTexts().Contains("Text: The connection was lost."));
			Assert.Equal(NetworkPeerType.Disconnected, Network.peerType);
			Assert.True(host.WaitForExit(5000));
			host.WaitForExit();
			Assert.Contains("Player 1 connected from 127.0.0.1", printed.ToString());
		}
		finally
		{
			if (!host.HasExited)
				host.Kill();
		}
	}

	[Fact]
	public void InACoopMissionACharacterRevivedByItsPartnerStandsAgainThereAndTheMissionFailsWhenBothHaveFallen()
	{
		// Both Players from copies of one save: the co-op map bought, the last mission reached, past the tutorials, gems
		// for a partner's revive.
		PlayerInfo save = DataCache.CurrentPlayerInfo;
		save.SetFirstToGame(false);
		save.MapLocked = false;
		save.SetWaveLevel((int)Global.CharIndex.Gunner, 35);
		save.AddSilicon(50);
		for (int i = 0; i < save.m_tutorialStatus.Length; i++)
			save.SetTutorialStatus(i, true);
		Host.Start(Global.ShopSceneName);
		Host.RunSeconds(2);
		File.Copy(Host.PlayerPrefsPath, Path.Combine(Path.GetDirectoryName(Host.PlayerPrefsPath), "join.prefs"));
		// The joiner searches from the multiplayer mission's LAN panel, as the README's session, and joins; in the battle
		// it pays for its partner's revive with the gamepad's LB once that button shows.
		StringBuilder printed = new StringBuilder();
		string[] route = { "wait 12", "press SelectGun", "wait 2", "touch 640 360", "wait 3", "press nextGroupButton", "wait 1",
			"press nextGroupButton", "wait 1", "press ArrowRight", "wait 1", "press ArrowRight", "wait 1", "press Button_MultiPlayer_Lan",
			"wait 1", "press startGroupButton", "wait 1", "press Button_Search", "wait 10", "press ButtonJoin" };
		string[] battle = Enumerable.Repeat(new[] { "wait 1", "key JoystickButton6", "screen" }, 70).SelectMany(l => l).ToArray();
		Process joiner = StartPlayer(printed, "join", route.Concat(battle).ToArray());
		try
		{
			foreach (string button in new[] { "NextGroup", "NextGroup", "ArrowRight", "ArrowRight", "PressLanButton", "PressStartButton" })
				ShopTests.Press(button);
			Global.LANBindAddress = Network.localAddress = "127.0.0.2";	// this one hosts, as a Player with --lan-bind 127.0.0.2
			ShopTests.Press("ShowLanHostSetting");
			Until(() => Network.connections.Length == 1, 60);
			ShopTests.Press("PressStartButton");
			Until(() => LevelInfo.Active && LevelInfo.Active.m_currentCharObjects.Count == 2);
			// An enemy that no character has hit falls to what hurts it (a mine's blast, a turret's ray) all the same.
			Actor unhit = null;
			Until(() => (unhit = UnityEngine.Object.FindObjectsOfType(typeof(Enemy)).Cast<Enemy>().Where(e => !e.Attacker)
				.Select(e => e.GetComponent<Actor>()).FirstOrDefault(a => !a.IsDead() && !a.IsVanishing())) != null);
			unhit.OnApplyDamage(100000);
			Assert.True(unhit.IsDead());
			// This Player's character falls once it has fought; the partner revives it, and there it stands again.
			Actor mine = LevelInfo.Active.m_currentCharObjects.Single(c => c.networkView.isMine).GetComponent<Actor>();
			Actor partner = LevelInfo.Active.m_currentCharObjects.Single(c => !c.networkView.isMine).GetComponent<Actor>();
			Until(() => LevelInfo.GetCurLevelMaxCombos() > 0);
			Until(() => { mine.OnApplyDamage(mine.Hitpoint); return mine.IsDead(); });
			Until(() => !mine.IsDead());
			int revived;
			lock (printed) revived = printed.Length;
			Until(() => { lock (printed) return Regex.IsMatch(printed.ToString(revived, printed.Length - revived), @"\[character\] partner hp [1-9]"); });
			// The partner falls to the enemies while this one stands: the mission goes on; this one falls too: the server
			// ends the mission failed, on both.
			Until(() => partner.IsDead(), 40);
			Host.RunSeconds(2);
			Assert.DoesNotContain("Title_MissionCompleted: Mission 10 Failed", UIManager.VisibleTexts());
			Until(() => { mine.OnApplyDamage(mine.Hitpoint); return mine.IsDead(); });
			Until(() => UIManager.VisibleTexts().Contains("Title_MissionCompleted: Mission 10 Failed"));
			Until(() => { lock (printed) return printed.ToString().Contains("Title_MissionCompleted: Mission 10 Failed"); }, 20);
		}
		finally
		{
			Global.LANBindAddress = Network.localAddress = "127.0.0.1";
			if (!joiner.HasExited)
				joiner.Kill();
		}
	}

	// A Player process with its own save, running the session's commands; what it prints is added to printed.
	static Process StartPlayer(StringBuilder printed, string name, string[] session, params string[] options)
	{
		string folder = Path.GetDirectoryName(Host.PlayerPrefsPath);
		Directory.CreateDirectory(folder);
		File.WriteAllLines(Path.Combine(folder, name + ".txt"), session);
		ProcessStartInfo start = new ProcessStartInfo("dotnet") { WorkingDirectory = AppContext.BaseDirectory, RedirectStandardOutput = true };
		foreach (string arg in new[] { "Player.dll", "--prefs", Path.Combine(folder, name + ".prefs") }.Concat(options))
			start.ArgumentList.Add(arg);
		start.ArgumentList.Add(Path.Combine(folder, name + ".txt"));
		Process player = Process.Start(start);
		player.OutputDataReceived += (sender, line) => { lock (printed) printed.AppendLine(line.Data); };
		player.BeginOutputReadLine();
		return player;
	}

	// Runs frames until the condition holds (at most the given seconds).
	static void Until(Func<bool> condition, int seconds = 15)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!condition())
		{
			Assert.True(clock.Elapsed.TotalSeconds < seconds, "timed out");
			Host.RunFrame();
			Thread.Sleep(33);	// about the game's frame rate, as the host Player runs
		}
	}
}
