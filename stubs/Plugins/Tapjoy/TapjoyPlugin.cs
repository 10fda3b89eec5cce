// Stands in for the Tapjoy offers and ads plug-in. The service is not available: calls are logged,
// no ad is shown, no offer is ever completed, so no currency is earned and tap points stay 0.
using UnityEngine;

public class TapjoyPlugin
{
	static string handlerName;

	public static void SetCallbackHandler(string handlerName)
	{
		TapjoyPlugin.handlerName = handlerName;
	}

	public static void RequestTapjoyConnect(string appID, string secretKey)
	{
		Debug.Log("[tapjoy] connect: not available (callbacks to " + handlerName + ")");
	}

	public static void GetTapPoints()
	{
	}

	public static void ShowOffers()
	{
		Debug.Log("[tapjoy] offers: not available");
	}

	public static void ShowDefaultEarnedCurrencyAlert()
	{
	}

	public static void GetDisplayAd()
	{
	}

	public static void HideDisplayAd()
	{
	}
}
