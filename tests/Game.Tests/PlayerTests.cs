/*
 * Takes a returning player from the logo through character select into the shop. It then checks
 * that the shop shows the weapons tab and the save's gold.
 */
using UnityEngine;
using Xunit;

public class PlayerTests : GameTest
{
	[Fact]
	public void PlayerGoesFromTheLogoToTheShop()
	{
		DataCache.CurrentPlayerInfo.SetFirstToGame(false);	// a returning player: the first game goes to wave 1
		Host.Start(Scenes.FirstScene);
		Host.RunSeconds(7);
		Assert.Equal(Global.CharacterSceneName, Application.loadedLevelName);
		Program.Run("touch 640 360");		// picks the character
		// The thirty frames let the shop scene load before its screen is read.
		Program.Run("frames 30");
		Assert.Equal(Global.ShopSceneName, Application.loadedLevelName);
		string screen = Scenes.Screen();
		Assert.Contains("m_TapNameText: Weapons", screen);
		Assert.Contains("Money_num_1: " + DataCache.CurrentPlayerInfo.Gold, screen);
	}
}
