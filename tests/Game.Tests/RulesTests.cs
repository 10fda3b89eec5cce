using UnityEngine;
using Xunit;

public class RulesTests : GameTest
{
	[Fact]
	public void FirstGameWaitsOnTheLoadingScreenForATapBeforeWaveOne()
	{
		Host.Start(Scenes.FirstScene);		// a new save: the first game
		Host.RunSeconds(7);
		Program.Run("touch 300 360");		// picks the Gunner
		Host.RunSeconds(3);
		Assert.Equal(Global.LoadSceneName, Application.loadedLevelName);
		Assert.Equal(Global.FisrtWaveSceneName, UILoading.LOAD_SCENE);
		Program.Run("touch 640 360");
		Program.Run("frames 3");
		Assert.Equal(Global.FisrtWaveSceneName, Application.loadedLevelName);
	}

	[Fact]
	public void AnOldPlainSaveIsReadAndKeptOnceRewrittenInBase64()
	{
		PlayerPrefs.DeleteAll();	// the store holds only an older version's plain save
		PlayerPrefs.SetInt(Global.DefalutSaveName + "Gold", 777);
		PlayerPrefs.SetInt(Global.DefalutSaveName + "Silicon", 12);
		DataCache.InitData();		// PlayerInfo.Load reads it plain and saves it all again encoded
		Assert.Equal(777, DataCache.CurrentPlayerInfo.Gold);
		DataCache.CurrentPlayerInfo.AddGold(100);		// saved in Base64

		Host.Reset();
		DataCache.InitData();		// the next start
		Assert.Equal(877, DataCache.CurrentPlayerInfo.Gold);
		Assert.Equal(12, DataCache.CurrentPlayerInfo.Silicon);
	}
}
