// Stands in for the game's Google Play billing front (the Android in-app billing bridge). No store
// is reached: billing reports supported, no price is known, and every purchase ends unpaid in
// NativeCodeListener's own failure callback, as a cancelled purchase does.
using UnityEngine;

public class GooglePlay : MonoBehaviour
{
	public static GooglePlay Instance;

	public string prefix = string.Empty;

	void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	// 1: supported (GoogleIabController.BillingSupported holds the other answers).
	public int GetIabSupported()
	{
		return 1;
	}

	public void QuerySkuDetails()
	{
	}

	public string GetPrice(UIShop.BankButtonType type)
	{
		return string.Empty;
	}

	public void BuyGoogleItem(UIShop.BankButtonType type)
	{
		Answer("BuyGoogleItemReslutNo", prefix + type.ToString().ToLower());
	}

	public void BuyUnlockMap()
	{
		Answer("BuyGoogleItemReslutNo", string.Empty);
	}

	// The store's answer goes to the listener object by name, as the native bridge sends it.
	void Answer(string method, string param)
	{
		GameObject listener = GameObject.Find("NativeCodeListener");
		if (listener != null)
		{
			listener.SendMessage(method, param);
		}
	}
}
