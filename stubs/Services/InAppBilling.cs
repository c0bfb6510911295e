// Stand-in for the store's in-app billing SDK: every purchase answers "not paid", except the one
// right after a test's own call to PayNextPurchaseForTest.
using System;

public static class InAppBilling
{
	private static bool payNext = false;

	public static void Purchase(string sku, Action<string, bool> onResult)
	{
		bool paid = payNext;
		payNext = false;
		onResult(sku, paid);
	}

	/// <summary>
	/// Test only: the next purchase is answered as paid.
	/// </summary>
	public static void PayNextPurchaseForTest()
	{
		payNext = true;
	}
}
