/*
 * Static product tokens and per-tier amount tables read by the purchase callbacks; the store
 * methods do nothing or return false.
 */
using UnityEngine;

public class PurchaseManager
{
    public static string ProductIdPrefix = "com.example.finalfuryboat";
    public static string Gem = "gems";
    public static string Coin = "coins";
	/// <summary>
	/// Index N-1 serves product hard_N; CoinNumber likewise serves soft_N.
	/// </summary>
	public static int[] GemNumber = {53, 90, 138, 288, 450, 650, 1750};
	public static int[] CoinNumber = { 32000, 110000, 260000, 428000, 683000,1870000};

	public static int[] WiGameCmgcCoinNumber = { 7000, 21000, 44000 };
    public static int[] WiGameCmgcGemNumber = { 5, 15,30 };
	public static void LoadStore()
	{
	}

	public static bool CanPurchase()
	{
		return false;
	}

	public static bool BuyGem(int num)
	{
		return false;
	}

	public static bool BuyCoin(int num)
	{
		return false;
	}
}
