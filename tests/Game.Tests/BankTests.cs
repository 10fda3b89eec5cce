using UnityEngine;
using Xunit;

public class BankTests : GameTest
{
	// A gem pack bought in the shop's bank: billing answers unpaid, through NativeCodeListener's failure
	// callback; only the paid answer, which the test sends to the listener as the billing plug-in would,
	// grants the pack.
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
		GameObject.Find("NativeCodeListener").SendMessage("BuyGoogleItemReslutOk", GooglePlay.Instance.prefix + UIShop.BankButtonType.HARD_1.ToString().ToLower());
		Host.RunSeconds(1);
		Assert.Equal(gems + PurchaseManager.GemNumber[0], player.Silicon);
	}
}
