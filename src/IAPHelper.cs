using UnityEngine;

/// <summary>
/// The game's side of buying: hands a purchase to the store and, once the store answers paid,
/// gives the gold that the SKU stands for.
/// </summary>
public class IAPHelper : Singleton<IAPHelper>
{
	public void Purchase(string sku)
	{
		InAppBilling.Purchase(sku, OnPurchaseResult);
	}

	private void OnPurchaseResult(string sku, bool paid)
	{
		if(!paid)
		{
			Debug.Log("Purchase not paid: " + sku);
			return;
		}

		int gold = GetGoldCount(sku);
		// UseResource gives the pack's count without the gain multipliers.
		Singleton<GameManager>.Instance.playerManager.UseResource("Gold", -gold);
		Debug.Log("Purchase paid: " + sku + ", gold +" + gold);
	}

	public static int GetGoldCount(string sku)
	{
		switch(sku)
		{
			case Constants.GOLD_SKU1: return Constants.GOLD_COUNT1;
			case Constants.GOLD_SKU2: return Constants.GOLD_COUNT2;
			case Constants.GOLD_SKU3: return Constants.GOLD_COUNT3;
			case Constants.GOLD_SKU4: return Constants.GOLD_COUNT4;
		}
		return 0;
	}
}
