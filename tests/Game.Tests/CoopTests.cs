// Co-op over the loopback link: this test is the host, a Player process the one who joins.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

public class CoopTests : GameTest
{
	[Fact]
	public void APlayerJoinsAHostFoundThroughConnectGuiPlaysTheLevelAndSeesTheHostQuit()
	{
		string folder = Path.GetDirectoryName(Host.PlayerPrefsPath);
		Directory.CreateDirectory(folder);
		string session = Path.Combine(folder, "host.txt");
		File.WriteAllLines(session, new[] { "frames 2", "press LocalStartServer", "wait 5", "press Start Game", "wait 10", "quit" });
		ProcessStartInfo start = new ProcessStartInfo("dotnet") { WorkingDirectory = AppContext.BaseDirectory, RedirectStandardOutput = true };
		foreach (string arg in new[] { "Player.dll", "--scene", "ConnectGUI", "--lan-bind", "127.0.0.2", "--prefs", Path.Combine(folder, "host.prefs"), session })
			start.ArgumentList.Add(arg);
		StringBuilder printed = new StringBuilder();
		Process host = Process.Start(start);
		host.OutputDataReceived += (sender, line) => { lock (printed) printed.AppendLine(line.Data); };
		host.BeginOutputReadLine();
		try
		{
			Host.Start("ConnectGUI");
			Host.RunFrames(2);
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
			Enemy enemy = null;
			Until(() => (enemy = (Enemy)UnityEngine.Object.FindObjectOfType(typeof(Enemy))) != null);
			Assert.False(enemy.networkView.isMine);
			Vector3 at = enemy.transform.position;
			Until(() => !enemy || enemy.transform.position != at);
			// Standing together, the characters gain power, and with it the power-ups: speed first.
			CharacterAi mine = LevelInfo.Active.m_currentCharObjects.Single(c => c.networkView.isMine).GetComponent<CharacterAi>();
			Until(() => mine.m_powerLevel == 1);
			Assert.Equal("Run Up +7%", mine.m_powerUpText);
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

	// Runs frames until the condition holds (at most 15 s).
	static void Until(Func<bool> condition)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!condition())
		{
			Assert.True(clock.Elapsed.TotalSeconds < 15, "timed out");
			Host.RunFrame();
			Thread.Sleep(33);	// about the game's frame rate, as the host Player runs
		}
	}
}
