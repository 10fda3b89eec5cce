using UnityEngine;
using Xunit;

public class BankTests : GameTest
{
	// A gem pack bought in the shop's bank: billing answers unpaid, through NativeCodeListener's failure
	// callback; only a test's paid setting grants the pack.
	[Fact]
	public void AGemPackEndsUnpaidAndIsGrantedOnlyWhenPaid()
	{
		ShopTests.OpenShop();
		ShopTests.Press("TapBank");
		PlayerInfo player = DataCache.CurrentPlayerInfo;
		int gems = player.Silicon;
		string pack = "TapBankButton " + (int)UIShop.BankButtonType.HARD_1;

		ShopTests.Press(pack);
		Assert.Equal(gems, player.Silicon);
		Assert.Contains("ResultStr: " + DataTables.GetTextDataByID(195, UIShop.LanguageType), UIManager.VisibleTexts());

		Host.RunSeconds(2);		// the result closes itself
		try
		{
			GooglePlay.TestPaid = true;
			ShopTests.Press(pack);
		}
		finally
		{
			GooglePlay.TestPaid = false;
		}
		Assert.Equal(gems + PurchaseManager.GemNumber[0], player.Silicon);
	}
}
