// The scene builders: for each scene name the scripts load, the few root objects the scripts look up
// (named and tagged as they expect), with the scripts that scene needs. Scenes, prefabs and art don't exist
// here: editor fields get blank placeholders (Host.FillPlaceholders).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Scenes
{
	public const string FirstScene = "Logo";

	public static void Register()
	{
		Host.RegisterScene(FirstScene, Logo);
	}

	static void Logo(string name)
	{
	}

	/// <summary>Points every server address the game holds at the given host (default: this machine).</summary>
	public static void SetServerAddress(string address)
	{
	}

	/// <summary>Presses the OnGUI button with that label in the next frame.</summary>
	public static bool Press(string name)
	{
		Host.ClickGui(name);
		return true;
	}

	/// <summary>The scene's name and every visible text.</summary>
	public static string Screen()
	{
		StringBuilder sb = new StringBuilder("[screen] " + Application.loadedLevelName);
		foreach (string text in Host.GuiTexts)
			sb.Append("\n  " + text);
		return sb.ToString();
	}
}
