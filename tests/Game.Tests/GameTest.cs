// Every test runs alone on a fresh engine: the engine stand-in is static.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest
{
	protected GameTest()
	{
		Host.Reset();
		Host.PlayerPrefsPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"), "PlayerPrefs.txt");
		Host.ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
	}
}
