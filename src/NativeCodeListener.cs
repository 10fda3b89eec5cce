/*
 * Receives string messages from platform purchase, ad-currency and licensing plugins, and turns
 * them into player currency, shop and revive UI updates, and analytics events. Only one instance
 * is kept: Awake renames the object and keeps it across loads, and Start stores the first instance
 * in Active and destroys later ones. Purchase callbacks either parse an amount from the message
 * (BuySuccess, CurrencyEarned) or pass a product name to SendMoneyToUser. SendMoneyToUser looks
 * the amount up in PurchaseManager tables, credits DataCache.CurrentPlayerInfo, and refreshes
 * UIShop and UIGameManager when they are active. A coroutine also fetches pending server grants by
 * device id, credits them, then asks the server to delete them.
 */
using System;
using System.Collections;
using UnityEngine;

public class NativeCodeListener : MonoBehaviour
{
	/// <summary>
	/// Start sets this to the first instance; later instances destroy themselves.
	/// </summary>
	public static NativeCodeListener Active;
    /// <summary>
    /// Product id credited by BuyCMGCItemReslutOk, which ignores its own parameter.
    /// </summary>
    public static string LAST_BUY_ITEM_ID = string.Empty;
    /// <summary>
    /// Product name credited by the Verizon and Tstore success callbacks, which ignore the item id
    /// they receive.
    /// </summary>
    public static string BuyItemName = "";
	
	void Awake () 
	{
		{
			// Gives the object the class name so that messages addressed by object name can reach
			// it; a duplicate gets the same name.
			gameObject.name = GetType().ToString();
			// Runs before the duplicate check in Start, so a duplicate is also kept across loads
			// until Start destroys it.
			DontDestroyOnLoad(gameObject);
		}
    }
	private void Start()
	{
        // Keeps the first instance; a second one, for example from a reloaded scene, removes its
        // whole GameObject.
        if (Active != null)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            Active = this;
        }
	}

    public void EarnGemViaTapjoy(string str)
    {
    }

    public void CurrencyEarned(string message)
	{
        // int.Parse throws on a message that is not a whole number, and then no currency, alert or
        // log follows. Example: "25" adds 25 silicon.
        int earnedAmount = int.Parse(message);

        DataCache.CurrentPlayerInfo.AddSilicon(earnedAmount);
        TapjoyPlugin.ShowDefaultEarnedCurrencyAlert();

        FlurryManager.LogEventWithPara("EarnCurrencyViaTapjoyAndroid", "" + earnedAmount, "TapjoyGemNumber");

        // Unity's bool conversion makes this false when there is no shop or it has been destroyed.
        if (UIShop.Active)
        {
            UIShop.Active.UpdateText();
        }
	}
    public void DisplayAdLoaded(string message)
    {
    }
    public void FullScreenAdLoaded(string message)
    {
    }

    void BuySuccess(string str)
    {
        // Gem is tested first, so a message containing both tokens is treated as gems. The amount
        // is the text after the first occurrence of the token: "xgems90" gives "90" and adds 90
        // silicon.
        if (str.Contains(PurchaseManager.Gem))
        {
            int value = 0;
            if (int.TryParse(str.Substring(str.IndexOf(PurchaseManager.Gem) + PurchaseManager.Gem.Length), out value))
            {
                DataCache.CurrentPlayerInfo.AddSilicon(value);

                FlurryManager.LogEventWithPara("EarnCurrency", "" + value, "GemViaIap");
            }

            // Revive success is reported even when the amount did not parse and nothing was added.
            if (UIGameManager.Active)
            {
                 UIGameManager.Active.ReviveBuySuccess(true); 
            }
        }
        else if (str.Contains(PurchaseManager.Coin))
        {
            int value = 0;
            if (int.TryParse(str.Substring(str.IndexOf(PurchaseManager.Coin) + PurchaseManager.Coin.Length), out value))
            {
                DataCache.CurrentPlayerInfo.AddGold(value);

                FlurryManager.LogEventWithPara("EarnCurrency", "" + value, "CoinViaIap");
            }

            if (UIGameManager.Active)
            {
                UIGameManager.Active.ReviveBuySuccess(true);
            }
        }

        // Runs for every message, including one with neither token, so the shop shows success in
        // every case.
        if (UIShop.Active)
        {
            UIShop.Active.ShowBuyResult(true, "success" + str);
        }
    }

    /// <summary>
    /// Reports failure to whichever of the shop and game UI is active; no currency changes.
    /// </summary>
    void BuyFailure(string str)
    {
        if (UIShop.Active)
        {
            UIShop.Active.ShowBuyResult(false, "failure" + str);
        }

        if (UIGameManager.Active)
        {
           UIGameManager.Active.ReviveBuySuccess(false); 
        }
    }
	
	/// <summary>
	/// Expects "&lt;token&gt;&lt;count&gt;|&lt;prefix&gt;|&lt;price&gt;". Example:
	/// "coins32000|$|0.99" gives Coin, 32000 and "$0.99". The price goes through float.Parse, so
	/// "1.50" comes back as "1.5", and a non-numeric price throws.
	/// </summary>
	void RefreshPrice(string str)
	{
		if (UIShop.Active)
		{
			string[] infos = str.Split ('|');
			string toPurchase = string.Empty;
			int coinGem = -1;
			if (infos[0].Contains(PurchaseManager.Coin))
			{
				toPurchase = PurchaseManager.Coin;
				int.TryParse(infos[0].Substring(infos[0].IndexOf(PurchaseManager.Coin) + PurchaseManager.Coin.Length), out coinGem);
			}
			else if (infos[0].Contains(PurchaseManager.Gem))
			{
				toPurchase = PurchaseManager.Gem;
				int.TryParse(infos[0].Substring(infos[0].IndexOf(PurchaseManager.Gem) + PurchaseManager.Gem.Length), out coinGem);
			}
			else
			{
				return;
			}
			// int.TryParse writes 0 when parsing fails, so an unparsable count reaches the shop as
			// 0; only a parsed negative count is dropped here.
			if (coinGem > -1)
			{
				 string currency = infos[1] + float.Parse(infos[2]);
				UIShop.Active.RefreshPrice (toPurchase, coinGem, currency);
			}
		}
	}

    public void OnApplicationPause(bool pause)
    {
        // Ends the analytics session on pause and starts a new one on resume; the StartGameSession
        // event with the local hour is logged only on resume.
        if (pause)
        {
            if (FlurryAgent.Instance != null)
            {
                FlurryAgent.Instance.onEndSession();
            }
        }
        else
        {
            if (FlurryAgent.Instance != null)
            {
                FlurryAgent.Instance.onStartSession(Global.FlurryAndroidUseId);
            }
        }

        if (!pause)
            FlurryManager.LogEventWithPara("StartGameSession", Global.GetLocalHourTime(), "Enter Game");
    }

    public void OnApplicationQuit()
    {
        if (FlurryAgent.Instance != null)
        {
            FlurryAgent.Instance.onEndSession();
        }
    }


    void Update()
    {
        // GetKey is true on every frame the key is held, so each key logs once per frame while it
        // is down.
        if (Input.GetKey(KeyCode.Menu))
        {
            Debug.Log("KeyCode.Menu");
        }
		
        if (Input.GetKey(KeyCode.Escape))
        {
            Debug.Log("KeyCode.Escape");
        }

        if (Input.GetKey(KeyCode.Home))
        {
            Debug.Log("KeyCode.Home");
        }

        // Runs every frame, so any change to the orientation flags made elsewhere is reverted to
        // landscape-only within a frame.
        CheckAutoRotation();
    }

	// Fix auto rotation issue.
	private void CheckAutoRotation()
	{
		// Each flag is written only when it differs from the wanted value.
		if (!Screen.autorotateToLandscapeLeft)
		{
			Screen.autorotateToLandscapeLeft = true;
		}
		if (!Screen.autorotateToLandscapeRight)
		{
			Screen.autorotateToLandscapeRight = true;
		}
		if (Screen.autorotateToPortrait)
		{
			Screen.autorotateToPortrait = false;
		}
		if (Screen.autorotateToPortraitUpsideDown)
		{
			Screen.autorotateToPortraitUpsideDown = false;
		}
	}

    private void BuyWiItemReslutOk(string param)
    {
        // Expects "<itemId>|<count>"; a message with fewer than two fields is ignored, and a
        // non-numeric count throws from int.Parse.
        string[] infos = param.Split(new char[] { '|' });
        if (infos.Length >= 2)
        {
            int buynum = int.Parse(infos[1]);
            int aftnum = 0;
            // Consumes up to count items, stops at the first failed UseItem, and credits only the
            // number consumed. Example: "soft_1|3" with the second use failing credits 1.
            for (int i = 0; i < buynum; i++)
            {
                if (WiGameWrapper.UseItem(infos[0]))
                { 
                    aftnum++;
                }
                else
                {
                    break;
                }
            }
            SendMoneyToUser(infos[0], aftnum);
        }
    }

    private void BuyWiGameCmgcPayReslutOk(string itemCode)
    {
        SendMoneyToUserCmgcPay(itemCode);
    }

    /// <summary>
    /// Static, so it runs without an instance; it drains every held unit of the twelve soft and
    /// hard ids through the wrapper and credits each id in turn.
    /// </summary>
    public static void CheckAllUserCost()
    {
        string[] idall = new string[] { "soft_1", "soft_2", "soft_3", "soft_4", "soft_5", "soft_6", "hard_1", "hard_2", "hard_3", "hard_4", "hard_5", "hard_6" };
        foreach (string ids in idall)
        {
            int numcalc = WiGameWrapper.GetItemNum(ids);
            int nnnn = 0;
            // Unlike BuyWiItemReslutOk, a failed use does not stop this loop; every held unit is
            // tried and only the successes are credited.
            for (int i = 0; i < numcalc; i++)
            {
                if (WiGameWrapper.UseItem(ids))
                {
                    nnnn++;
                }
            }
            SendMoneyToUser(ids, nnnn);
        }
    }

    private static void SendMoneyToUser(string name, int buynum)
    {
        // Rejecting buynum <= 0 here also keeps the division by buynum below from dividing by
        // zero.
        if (name == string.Empty || buynum <= 0)
        {
            return;
        }
        // Success is shown before the name is matched, so an unknown name still shows success but
        // credits nothing.
        if (UIShop.Active)
        {
            UIShop.Active.ShowBuyResult(true, string.Empty);
        }
        string title = name;
        string prefix = string.Empty;
            // Names are compared as this prefix followed by the short id, so callers must pass the
            // full product name.
            prefix = GooglePlay.Instance.prefix;

        Debug.Log("SendMoneyToUser: title: " + title + ", prefix: " + prefix);
        int consumeType = -1; // 1 gold, 2 gem.
        int consumeAmount = 0;
        // soft_N adds CoinNumber[N-1] gold and hard_N adds GemNumber[N-1] silicon, each multiplied
        // by buynum. Example: prefix + "hard_2" with buynum 2 adds 90 * 2 = 180 silicon and sets
        // consumeAmount to 180.
        if (title == prefix + "soft_1") // Gold
        {
            Debug.Log("soft_1");
            DataCache.CurrentPlayerInfo.AddGold(PurchaseManager.CoinNumber[0] * buynum);
            consumeType = 1;
            consumeAmount = PurchaseManager.CoinNumber[0] * buynum;
        }
        else if (title == prefix + "soft_2") // Gold
        {
            Debug.Log("soft_2");
            DataCache.CurrentPlayerInfo.AddGold(PurchaseManager.CoinNumber[1] * buynum);
            consumeType = 1;
            consumeAmount = PurchaseManager.CoinNumber[1] * buynum;
        }
        else if (title == prefix + "soft_3") // Gold
        {
            Debug.Log("soft_3");
            DataCache.CurrentPlayerInfo.AddGold(PurchaseManager.CoinNumber[2] * buynum);
            consumeType = 1;
            consumeAmount = PurchaseManager.CoinNumber[2] * buynum;
        }
        else if (title == prefix + "soft_4") // Gold
        {
            Debug.Log("soft_4");
            DataCache.CurrentPlayerInfo.AddGold(PurchaseManager.CoinNumber[3] * buynum);
            consumeType = 1;
            consumeAmount = PurchaseManager.CoinNumber[3] * buynum;
        }
        else if (title == prefix + "soft_5") // Gold
        {
            Debug.Log("soft_5");
            DataCache.CurrentPlayerInfo.AddGold(PurchaseManager.CoinNumber[4] * buynum);
            consumeType = 1;
            consumeAmount = PurchaseManager.CoinNumber[4] * buynum;
        }
        else if (title == prefix + "soft_6") // Gold
        {
            Debug.Log("soft_6");
            DataCache.CurrentPlayerInfo.AddGold(PurchaseManager.CoinNumber[5] * buynum);
            consumeType = 1;
            consumeAmount = PurchaseManager.CoinNumber[5] * buynum;
        }
        else if (title == prefix + "hard_1") // Gem
        {
            Debug.Log("hard_1");
            DataCache.CurrentPlayerInfo.AddSilicon(PurchaseManager.GemNumber[0] * buynum);
            consumeType = 2;
            consumeAmount = PurchaseManager.GemNumber[0] * buynum;
        }
        else if (title == prefix + "hard_2") // Gem
        {
            Debug.Log("hard_2");
            DataCache.CurrentPlayerInfo.AddSilicon(PurchaseManager.GemNumber[1] * buynum);
            consumeType = 2;
            consumeAmount = PurchaseManager.GemNumber[1] * buynum;
        }
        else if (title == prefix + "hard_3") // Gem
        {
            Debug.Log("hard_3");
            DataCache.CurrentPlayerInfo.AddSilicon(PurchaseManager.GemNumber[2] * buynum);
            consumeType = 2;
            consumeAmount = PurchaseManager.GemNumber[2] * buynum;
        }
        else if (title == prefix + "hard_4") // Gem
        {
            Debug.Log("hard_4");
            DataCache.CurrentPlayerInfo.AddSilicon(PurchaseManager.GemNumber[3] * buynum);
            consumeType = 2;
            consumeAmount = PurchaseManager.GemNumber[3] * buynum;
        }
        else if (title == prefix + "hard_5") // Gem
        {
            Debug.Log("hard_5");
            DataCache.CurrentPlayerInfo.AddSilicon(PurchaseManager.GemNumber[4] * buynum);
            consumeType = 2;
            consumeAmount = PurchaseManager.GemNumber[4] * buynum;
        }
        else if (title == prefix + "hard_6") // Gem
        {
            Debug.Log("hard_6");
            DataCache.CurrentPlayerInfo.AddSilicon(PurchaseManager.GemNumber[5] * buynum);
            consumeType = 2;
            consumeAmount = PurchaseManager.GemNumber[5] * buynum;
        }
        else if (title == prefix + "hard_7") // Gem
        {
            Debug.Log("hard_7");
            DataCache.CurrentPlayerInfo.AddSilicon(PurchaseManager.GemNumber[6] * buynum);
            consumeType = 2;
            consumeAmount = PurchaseManager.GemNumber[6] * buynum;
        }

        // Recovers the per-unit amount for the log: 180 / 2 = 90. For an unknown name it is 0 /
        // buynum = 0.
        int moneyperitem = consumeAmount / buynum;

        // consumeType stays -1 when no name matched, so the revive signal and the earn event are
        // skipped, but the shop text is still refreshed.
        if (consumeType > 0 && UIGameManager.Active)
        {
            UIGameManager.Active.ReviveBuySuccess(true);
        }
        if (consumeType == 1)
            FlurryManager.LogEventWithPara("EarnCurrency", "Value:" + moneyperitem + "Num:" + buynum , "CoinViaIap");
        else if (consumeType == 2)
            FlurryManager.LogEventWithPara("EarnCurrency", "Value:" + moneyperitem + "Num:" + buynum , "GemViaIap");
        if (UIShop.Active)
        {
            UIShop.Active.UpdateText();
        }
    }

    private void SendMoneyToUserCmgcPay(string itemCode)
    {
        if (itemCode == string.Empty)
        {
            return;
        }
        if (UIShop.Active)
        {
            UIShop.Active.ShowBuyResult(true, string.Empty);
        }
        // Codes "000" to "002" add WiGameCmgcCoinNumber gold and "003" to "005" add
        // WiGameCmgcGemNumber silicon; "004" adds 15. An unknown code credits nothing, yet success
        // is shown and the event is still logged.
        if (itemCode == "000")
        {
            DataCache.CurrentPlayerInfo.AddGold(PurchaseManager.WiGameCmgcCoinNumber[0]);
        }
        else if (itemCode == "001")
        {
            DataCache.CurrentPlayerInfo.AddGold(PurchaseManager.WiGameCmgcCoinNumber[1]);
        }
        else if (itemCode == "002")
        {
            DataCache.CurrentPlayerInfo.AddGold(PurchaseManager.WiGameCmgcCoinNumber[2]);
        }
        else if (itemCode == "003")
        {
            DataCache.CurrentPlayerInfo.AddSilicon(PurchaseManager.WiGameCmgcGemNumber[0]);
        }
        else if (itemCode == "004")
        {
            DataCache.CurrentPlayerInfo.AddSilicon(PurchaseManager.WiGameCmgcGemNumber[1]);
        }
        else if (itemCode == "005")
        {
            DataCache.CurrentPlayerInfo.AddSilicon(PurchaseManager.WiGameCmgcGemNumber[2]);
        }

        FlurryManager.LogEventWithPara("EarnCurrencyCMGC", "Value:" , itemCode);

        if (UIShop.Active)
        {
            UIShop.Active.UpdateText();
        }
    }

    private void BuyWiItemCancell()
    {
    }

    private void BuyWiItemReslutNo(string param)
    {
        if (UIShop.Active)
        {
            UIShop.Active.ShowBuyResult(false, string.Empty);
        }

        if (UIGameManager.Active)
        {
            UIGameManager.Active.ReviveBuySuccess(false);
        }
    }

    private void BuyVerizonItemReslutOk(string itemId)
    {
        // Credits one unit of BuyItemName, not the itemId received, so BuyItemName must hold the
        // full product name when this arrives.
        SendMoneyToUser(BuyItemName, 1);

        if (UICharacterSelect.Active)
        {
            UICharacterSelect.Active.BuyIapItem(true);
        }

        // Runs after BuyIapItem, so the character screen hears of the purchase before
        // PurchaseConfirmFinished is called.
        if (UICharacterSelect.Active)
        {
            UICharacterSelect.Active.PurchaseConfirmFinished();
        }
    }

    private void BuyVerizonItemReslutNo(string itemId)
    {
        if (UIShop.Active)
        {
            UIShop.Active.ShowBuyResult(false, itemId);
        }
        if (UIGameManager.Active)
        {
            UIGameManager.Active.ReviveBuySuccess(false);
        }

        // Failure also finishes the confirmation on the character screen, unlike the Tstore
        // failure path.
        if (UICharacterSelect.Active)
        {
            UICharacterSelect.Active.PurchaseConfirmFinished();
        }
    }

    private void VerizonTestMessage(string message)
    {
    }

    private void VerizonCheckLicense(string result)
    {
        // Any value other than "1", including empty text, passes 1.
        if (result == "1")
        {
            Movies.ProcessVerizonCheck(2);
        }
        else
        {
            Movies.ProcessVerizonCheck(1);
        }
    }

    private void BuyCMGCItemReslutOk(string param)
    {
        SendMoneyToUser(LAST_BUY_ITEM_ID, 1);
    }

    private void BuyCMGCItemReslutNo(string param)
    {
        if (UIShop.Active)
        {
            UIShop.Active.ShowBuyResult(false, string.Empty);
        }
        if (UIGameManager.Active)
        {
            UIGameManager.Active.ReviveBuySuccess(false);
        }
    }

    private void BuyTstoreItemReslutOk(string itemId)
    {
        SendMoneyToUser(BuyItemName, 1);

        if (UICharacterSelect.Active)
        {
            UICharacterSelect.Active.BuyIapItem(true);
        }
    }

    private void BuyTstoreItemReslutNo(string itemId)
    {
        if (UIShop.Active)
        {
            UIShop.Active.ShowBuyResult(false, itemId);
        }
        if (UIGameManager.Active)
        {
            UIGameManager.Active.ReviveBuySuccess(false);
        }
    }

    private void BuyGoogleItemReslutOk(string param)
    {
        // param must be the full product name, prefix included, because SendMoneyToUser compares
        // it whole.
        SendMoneyToUser(param, 1);
    }

    private void BuyGoogleItemReslutNo(string param)
    {
        if (UIShop.Active)
        {
            UIShop.Active.ShowBuyResult(false, param);
        }
        if (UIGameManager.Active)
        {
            UIGameManager.Active.ReviveBuySuccess(false);
        }
    }

    private void BuyGoogleItemReslutConsumeNo(string param)
    {
        if (UIShop.Active)
        {
            // Uses the one-argument ShowBuyResult with the raw message, unlike the other failure
            // callbacks.
            UIShop.Active.ShowBuyResult(param);
        }
        if (UIGameManager.Active)
        {
            UIGameManager.Active.ReviveBuySuccess(false);
        }
    }

	public void UnlockMapOK(string param)
	{
		DataCache.CurrentPlayerInfo.MapLocked = false;

		if (UIShop.Active)
		{
			UIShop.Active.ShowUnlockMapResult(true);
		}
	}

	/// <summary>
	/// Clears the lock like UnlockMapOK but tells no UI.
	/// </summary>
	public void SetMapUnlock(string param)
	{
		DataCache.CurrentPlayerInfo.MapLocked = false;
	}

    public void StartRojoServerPackage()
    {
        // Starting by method name with a string argument lets the coroutine be stopped by name; an
        // empty id makes it use the device MAC address.
        StartCoroutine("GetRojoServerPackage", string.Empty);
    }

    public void StartRojoServerPackage(string macId)
    {
        StartCoroutine("GetRojoServerPackage", macId);
    }

    private IEnumerator GetRojoServerPackage(string macId)
    {
        string Geturl = Global.ServerRockPayGetUrl;
        string Delurl = Global.ServerRockPayDelUrl;
        string checkKey = Global.ServerCheckKey;

        if (string.IsNullOrEmpty(macId))
        {
            macId = Global.GetMacAddress();
        }
        // Lowercased before hashing, so the hash and the query carry the same text whatever casing
        // the id arrived in.
        macId = macId.ToLower();
        // v_code is Global.Md5Sum of the check key followed by the id.
        string md5 = Global.Md5Sum(checkKey + macId);

        string url = Geturl + "macid=" + macId + "&v_code=" + md5;

        WWW httpRequest = new WWW(url);
        yield return httpRequest;

        if (httpRequest.isDone)
        {
            string result = httpRequest.text;
            // "0" means nothing is pending; any other reply needs exactly three '|' fields, and
            // the first is ignored. Example: "x|500|20" adds 500 gold and 20 silicon. Unparsable
            // fields count as 0.
            if (result != "0")
            {
                string[] strs = result.Split('|');
                if (strs.Length == 3)
                {
                    int serverMoney = 0;
                    int.TryParse(strs[1], out serverMoney);
                    int serverWalnutrium = 0;
                    int.TryParse(strs[2], out serverWalnutrium);
                    if (DataCache.CurrentPlayerInfo != null)
                    {
                        if (serverMoney > 0 || serverWalnutrium > 0)
                        {
                            if (serverMoney > 0)
                            {
                                DataCache.CurrentPlayerInfo.AddGold(serverMoney);

                                FlurryManager.LogEventWithPara("EarnCurrency", "" + serverMoney, "CoinViaRockpay");
                            }
                            if (serverWalnutrium > 0)
                            {
                                DataCache.CurrentPlayerInfo.AddSilicon(serverWalnutrium);

                                FlurryManager.LogEventWithPara("EarnCurrency", "" + serverWalnutrium, "GemViaRockpay");
                            }
                            if (UIShop.Active)
                            {
                                UIShop.Active.UpdateText();
                            }
                            if (UIGameManager.Active)
                            {
                                UIGameManager.Active.StartReviveMenu();
                            }
                            // The delete request reuses macid and v_code and is sent only after
                            // something was credited; its reply is not read.
                            url = Delurl + "macid=" + macId + "&v_code=" + md5;
                            httpRequest = new WWW(url);
                            yield return httpRequest;
                        }
                    }
                }
            }
        }
    }
}
