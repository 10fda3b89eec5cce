// The Player: the start of the game. It does the host's part (the engine itself can't be had): registers a
// builder for each scene the scripts load, loads the first scene, runs frames and takes typed commands,
// one a line, from a file or standard input (see README).
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		// The data tables parse numbers with the current culture: the game's data is written the invariant way.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		string first = Scenes.FirstScene, file = null;
		Host.PlayerPrefsPath = Path.Combine(Path.GetTempPath(), "game-playerprefs.txt");
		for (int i = 0; i < args.Length; i++)
		{
			switch (args[i])
			{
				case "--scene": first = args[++i]; break;
				case "--prefs": Host.PlayerPrefsPath = args[++i]; break;
				case "--width": Screen.SetResolution(int.Parse(args[++i]), Screen.height, true); break;
				case "--height": Screen.SetResolution(Screen.width, int.Parse(args[++i]), true); break;
				case "--server": Scenes.SetServerAddress(args[++i]); break;
				case "--lan-bind": Global.LANBindAddress = Network.localAddress = args[++i]; break;
				case "--debug": Scenes.WithDebugTools = true; break;
				default: file = args[i]; break;
			}
		}
		Scenes.Register();
		Host.Start(first);
		TextReader input = file != null ? new StreamReader(file) : Console.In;
		string line;
		while (!Host.QuitRequested && (line = input.ReadLine()) != null)
		{
			if (!Run(line.Trim()))
				break;
		}
		return 0;
	}

	/// <summary>Runs S seconds of frames at the game's frame rate, so scripts that time by the clock (PhotonClient) see it pass.</summary>
	static void Wait(float seconds)
	{
		Stopwatch clock = Stopwatch.StartNew();
		for (int i = 1; i <= Math.Ceiling(seconds / Time.deltaTime - 1e-4) && !Host.QuitRequested; i++)
		{
			Host.RunFrame();
			int ahead = (int)(i * Time.deltaTime * 1000 - clock.ElapsedMilliseconds);
			if (ahead > 0)
				Thread.Sleep(ahead);
		}
	}

	/// <summary>`drag X1 Y1 X2 Y2`: a touch held at X1 Y1 and moved to X2 Y2 over a second of frames, then lifted.</summary>
	static void Drag(string arg)
	{
		float[] p = Array.ConvertAll(arg.Split(' '), s => float.Parse(s, CultureInfo.InvariantCulture));
		Host.Drag(p[0], p[1], p[2], p[3], 30);
		Host.RunFrames(32);
	}

	/// <summary>Runs one typed command; false on quit.</summary>
	public static bool Run(string line)
	{
		if (line.Length == 0 || line.StartsWith("#"))
			return true;
		int space = line.IndexOf(' ');
		string cmd = space < 0 ? line : line.Substring(0, space);
		string arg = space < 0 ? "" : line.Substring(space + 1).Trim();
		switch (cmd)
		{
			case "frames": Host.RunFrames(int.Parse(arg)); break;
			case "wait": Wait(float.Parse(arg, CultureInfo.InvariantCulture)); break;
			case "press":
				if (!Scenes.Press(arg))
					Console.WriteLine("[press] nothing named " + arg);
				Host.RunFrames(8);	// the gamepad takes its A button again 0.2 s after a press
				break;
			case "key":
				Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
				Host.RunFrame();
				break;
			case "touch":
				string[] xy = arg.Split(' ');
				Host.Touch(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
				Host.RunFrames(2);
				break;
			case "drag": Drag(arg); break;
			case "type": Host.TypeText(arg); Host.RunFrame(); break;
			case "screen": Console.WriteLine(Scenes.Screen()); break;
			case "quit": return false;
			default: Console.WriteLine("[player] unknown command: " + cmd); break;
		}
		return true;
	}
}
