using System;
using UnityEngine;
using Xunit;

// The game's tools for its testers, as the Player's --debug puts them in the scenes.
public class DebugToolsTests : GameTest, IDisposable
{
	public DebugToolsTests() { Dispose(); }

	public void Dispose()		// what a start without --debug has
	{
		Scenes.WithDebugTools = false;
		Cheat.isCheat = Cheat.IsCanSelectLevel = false;
	}

	// Reset Data loaded the save over the blueprints still held (LoadBlueprint adding a key twice) and stopped there;
	// the blueprint table it reloads stays, so the blueprints found are kept, now and after a restart.
	[Fact]
	public void CheatsResetDataAfterAllBlueprintsAreFoundStartsTheSaveAgainKeepingTheBlueprintTable()
	{
		Scenes.WithDebugTools = true;
		Host.Start(Global.CharacterSceneName);
		Host.RunFrames(2);
		Program.Run("touch 5 5");
		Program.Run("touch 1275 5");		// both corners open the cheat menu
		ShopTests.Press("Add Asset");
		ShopTests.Press("Get All Blueprints");
		Assert.True(DataCache.CurrentPlayerInfo.GetBlueprintStatus(Global.CharIndex.Gunner, "A_Laser"));
		ShopTests.Press("Reset Data");
		Assert.Equal(Global.DefaultGold, DataCache.CurrentPlayerInfo.GetRealGold());
		ShopTests.Press("Get All Blueprints");
		Assert.True(DataCache.CurrentPlayerInfo.GetBlueprintStatus(Global.CharIndex.Gunner, "A_Laser"));
		DataCache.InitData();		// the save as the next start reads it
		Assert.True(DataCache.CurrentPlayerInfo.GetBlueprintStatus(Global.CharIndex.Gunner, "A_Laser"));
	}

	// Application.levelCount counts each wave scene, so the list reaches the last one; the shop's Start goes there
	// once the cheat's Select Level is on, and a chosen wave loads.
	[Fact]
	public void ShopsStartOpensTheLevelSelectListingEveryWave()
	{
		DataCache.CurrentPlayerInfo.SetFirstToGame(false);
		Cheat.IsCanSelectLevel = true;
		ShopTests.OpenShop();
		for (int i = 0; i < 3; i++)
			ShopTests.Press("NextGroup");
		ShopTests.Press("PressStartButton");
		Host.RunSeconds(3);
		Assert.Equal(Global.LevelSelectSceneName, Application.loadedLevelName);
		for (int wave = 1; wave <= Global.MAX_LEVEL; wave++)
			Assert.Contains("Wave_" + wave, Host.GuiTexts);
		ShopTests.Press("Wave_" + Global.MAX_LEVEL);
		Host.RunSeconds(3);
		Program.Run("touch 640 360");		// passes the loading screen
		Assert.Equal("Wave_" + Global.MAX_LEVEL, Application.loadedLevelName);
	}
}
