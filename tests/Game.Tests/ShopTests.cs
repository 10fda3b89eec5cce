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

	// The options' language buttons have no link of their own: a tap does what the gamepad pairs with them.
	[Fact]
	public void TappingALanguageButtonChangesTheLanguage()
	{
		Host.Start(Global.CharacterSceneName);
		Host.RunSeconds(1);	// the gamepad takes its A button a second after it starts
		Press("Option");
		Press("4KR");
		Assert.Equal(TextDataEnum.KOREAN, UICharacterSelect.LanguageType);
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
		Press("ChooseComponent " + DataCache.m_stringComponent[(int)who][0]);	// its attack row adds a percentage of the weapon's attack
		int[] attack = Scenes.Screen().Split('\n').Where(l => l.Contains("Num1_TEXT") || l.Contains("Num2_TEXT")).Take(2).Select(l => int.Parse(l.Split(": ")[1])).ToArray();
		float percent = DataTables.GetComponentData(0, DataCache.CurrentPlayerInfo.GetComponentLevel(0, (int)who)).m_atkPercent;
		Assert.Equal(attack[0] + Mathf.CeilToInt(attack[0] * percent / 100f), attack[1]);
		string component = (string)JoystickCtrl.Active.menuBG.Cast<ButtonParams>().Last(b => b.method == "ChooseComponent").args;
		Press("ChooseComponent " + component);
		Press("ConfirmComponent");
		Press("EquipAComponent");
		Assert.Equal(component, DataCache.CurrentPlayerInfo.GetWeaponComponentName(who, weapon));
	}

	// A weapon (its Buy button tapped) and an outfit part bought at their prefabs' prices: the coins go down by the price and the item
	// is still owned when the save is loaded again; with too few coins the preview offers no Buy button, and
	// a buy that comes anyway (BuyOutfites) takes nothing and grants nothing. In a battle the hat adds its hp.
	[Fact]
	public void BuyingChargesThePriceKeepsTheItemAndIsRefusedWithTooFewCoins()
	{
		PlayerInfo player = DataCache.CurrentPlayerInfo;
		player.AddGold(1000);
		OpenShop();
		Global.CharIndex who = UIShop.SelectCharacterType;
		string rocket = DataCache.m_stringWeapon[(int)who].Last(), hat = DataCache.m_stringArmor[(int)who, 0].Last();
		int coins = player.GetRealGold();
		Press("ButtonSystem");
		Press("Button#2");		// the B weapons' second tile
		Press("ButtonBuy");		// a tap on the preview's Buy button (no link of its own) does what the gamepad's BuyWeapon does
		int price = Actor.GetEquipPerfabObject(rocket, Actor.EquipEnum.Weapon, who).GetComponent<Equipment>().m_softCurrency;
		Assert.True(price > 0);
		Assert.Equal(coins - price, player.GetRealGold());
		Press("TapOutFits");
		Press("TapOutfitsItem " + hat);
		Press("BuyOutfites");
		coins -= price + Actor.GetEquipPerfabObject(hat, Actor.EquipEnum.Hat, who).GetComponent<Equipment>().m_softCurrency;
		Assert.Equal(coins, player.GetRealGold());

		DataCache.InitData();		// a restart: the save loaded again
		player = DataCache.CurrentPlayerInfo;
		Assert.Equal(coins, player.GetRealGold());
		Assert.Equal(PlayerInfo.EquipmentStatus.Equipped, player.GetEquipStatus(rocket));
		Assert.Equal(PlayerInfo.EquipmentStatus.Equipped, player.GetEquipStatus(hat));

		player.SubGold(player.GetRealGold() - 1);
		OpenShop();
		string upper = DataCache.m_stringArmor[(int)who, 1].Last();
		Press("TapOutFits");
		Press("ChangeSelectEquipForTorso");
		Press("TapOutfitsItem " + upper);
		Assert.False(Scenes.Press("BuyOutfites"));
		UIShop.Active.SendMessage("BuyOutfites");
		Assert.Equal(1, player.GetRealGold());
		Assert.NotEqual(PlayerInfo.EquipmentStatus.Equipped, player.GetEquipStatus(upper));

		Host.Start("Wave_1");
		FightTests.FirstEnemy();
		Actor hero = GameObject.FindGameObjectWithTag(Global.CHARACTER_TAG).GetComponent<Actor>();
		Equipment worn = hero.GetEquipObject(Actor.EquipEnum.Hat).GetComponent<Equipment>();
		Assert.StartsWith(hat, worn.name);
		float outfits = new[] { Actor.EquipEnum.Upper, Actor.EquipEnum.Pants }.Sum(part => hero.GetEquipObject(part).GetComponent<Equipment>().m_hp);
		Assert.True(worn.m_hp > 0);
		Assert.Equal(hero.GetActorAttrOnlyBase(Attribute.AttributeEnum.MaxHP) + worn.m_hp + outfits, hero.GetActorAttr(Attribute.AttributeEnum.MaxHP));
	}

	// Switching the outfit part or weapon B rebuilds the list: each tile keeps its one button, so the pad's
	// entries name the new list's items.
	[Fact]
	public void SwitchedListsNameTheirItems()
	{
		OpenShop();
		Global.CharIndex who = UIShop.SelectCharacterType;
		Press("ChangeSelectEquipWeapon");
		Assert.Equal(DataCache.m_stringWeapon[(int)who].Where(w => w.Contains("_B_")), ListedItems("TapWeaponItem"));
		Press("TapOutFits");
		Press("ChangeSelectEquipForTorso");
		Press("ChangeSelectEquipForPants");
		Assert.Equal(DataCache.m_stringArmor[(int)who, 2], ListedItems("TapOutfitsItem"));
	}

	static object[] ListedItems(string handler)
	{
		return JoystickCtrl.Active.scrollBG.Cast<ButtonParams>().Where(b => b.method == handler).Select(b => b.args).ToArray();
	}
}
