using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
	/// <summary>The shop (the Player's builder) for a player who has seen its guide (flag 10, the
	/// half-price hint, stays off), its gamepad groups in place.</summary>
	internal static void OpenShop()
	{
		PlayerInfo player = DataCache.CurrentPlayerInfo;
		for (int i = 0; i < player.m_shopGuideStatus.Length; i++)
			player.SetShopGuideStatus(i, i != 10);
		Host.Start(Global.ShopSceneName);
		Host.RunSeconds(2);
	}

	/// <summary>The Player's `press NAME` once the button is there: here a gamepad handler, the cursor put on
	/// its button and A pressed.</summary>
	internal static void Press(string name)
	{
		bool pressed = false;
		for (int i = 0; i < 90 && !(pressed = Scenes.Press(name)); i++)
			Host.RunFrame();
		Assert.True(pressed, name);
		Host.RunSeconds(1);
	}

	// The Exploder's purchase panel: UICharacterSelect names the Yes button's handler (methodToInvoke); pressed
	// through EZ GUI's own press path, PurchaseExploder spends the gems and unlocks the Exploder.
	[Fact]
	public void PressingYesOnTheExploderPurchaseSpendsGemsAndUnlocksIt()
	{
		PlayerInfo player = DataCache.CurrentPlayerInfo;
		player.AddSilicon(60);
		int gems = player.GetRealSilicon();
		Host.Start(Global.CharacterSceneName);
		Host.RunSeconds(1);
		Press("BuyExploader");
		Assert.False(player.IsCanSelectExpload());
		Assert.True(UIManager.Press("Yes"));
		Host.RunFrames(2);
		Assert.True(player.IsCanSelectExpload());
		Assert.Equal(gems - 50, player.GetRealSilicon());
	}

	[Fact]
	public void PadAOnTheComponentEquipButtonEquipsThePreviewedComponent()
	{
		OpenShop();
		Assert.True(JoystickCtrl.Active.TurnOn);
		Global.CharIndex who = UIShop.SelectCharacterType;
		string weapon = DataCache.m_stringWeapon[(int)who][0];
		Press("TapWeaponItem " + weapon);
		Press("ShowComponentPreview");
		string component = (string)JoystickCtrl.Active.menuBG.Cast<ButtonParams>().Last(b => b.method == "ChooseComponent").args;
		Press("ChooseComponent " + component);
		Press("ConfirmComponent");
		Press("EquipAComponent");
		Assert.Equal(component, DataCache.CurrentPlayerInfo.GetWeaponComponentName(who, weapon));
	}
}
