// Stand-in for the Android in-app billing plug-in (IABAndroid and IABAndroidManager), not the
// plug-in itself. Billing answers supported; every purchase answers unpaid (purchaseFailedEvent),
// unless a test's own call to SucceedNextPurchase, visible to the test assembly only, came first.
using System;

public static class IABAndroid
{
	static bool s_SucceedNext;

	public static void init(string publicKey) { }

	public static void startCheckBillingAvailableRequest() { IABAndroidManager.billingSupportedEvent?.Invoke(true); }

	public static void purchaseProduct(string productId)
	{
		Console.WriteLine("IABAndroid.purchaseProduct: " + productId + (s_SucceedNext ? " (paid, by the test)" : " (unpaid)"));
		if(s_SucceedNext)
		{
			s_SucceedNext = false;
			IABAndroidManager.purchaseSucceededEvent?.Invoke(productId);
		}
		else
		{
			IABAndroidManager.purchaseFailedEvent?.Invoke("unpaid");
		}
	}

	internal static void SucceedNextPurchase() { s_SucceedNext = true; }
}

public static class IABAndroidManager
{
	public static Action<bool> billingSupportedEvent;
	public static Action<string> purchaseSucceededEvent;
	public static Action<string> purchaseCancelledEvent;
	public static Action<string> purchaseFailedEvent;
}
