// Stand-in for the billing plug-ins (Google in-app billing, the IAP helper): nothing is charged; every purchase answers unpaid.
using System;
using System.Collections.Generic;
using System.Linq;

public class GooglePurchase { public string productId; }
public class GoogleSkuInfo { }
public class IAPProduct { public string productId, price; }

public static class GoogleIABManager
{
	public static Action billingSupportedEvent;
	public static Action<string> billingNotSupportedEvent, queryInventoryFailedEvent, purchaseFailedEvent;
	public static Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static Action<GooglePurchase> purchaseSucceededEvent, consumePurchaseSucceededEvent;
}

public static class GoogleIAB
{
	internal static bool paid;	// tests only: purchases succeed (and are owned until consumed)
	internal static List<string> owned = new List<string>();	// tests only: the purchases the inventory returns

	/// <summary>
	/// The key is ignored and billing is always reported supported; the real plug-in asks Google
	/// Play and may raise billingNotSupportedEvent.
	/// </summary>
	public static void init(string publicKey) { PluginStandIn.Later(() => GoogleIABManager.billingSupportedEvent?.Invoke()); }
	public static void queryInventory(string[] skus)
	{
		PluginStandIn.Later(() => GoogleIABManager.queryInventorySucceededEvent?.Invoke(
			owned.Select(id => new GooglePurchase { productId = id }).ToList(), new List<GoogleSkuInfo>()));
	}
	public static void purchaseProduct(string sku)
	{
		PluginStandIn.Later(() => {
			if (!paid) { GoogleIABManager.purchaseFailedEvent?.Invoke("unpaid"); return; }
			owned.Add(sku);
			GoogleIABManager.purchaseSucceededEvent?.Invoke(new GooglePurchase { productId = sku });
		});
	}
	public static void consumeProduct(string sku)
	{
		PluginStandIn.Later(() => {
			// An unowned sku raises no event here; the real plug-in reports a failed consume.
			if (owned.Remove(sku)) GoogleIABManager.consumePurchaseSucceededEvent?.Invoke(new GooglePurchase { productId = sku });
		});
	}
	public static void consumeProducts(string[] skus) { foreach (string sku in skus) consumeProduct(sku); }
}

public static class IAP
{
	/// <summary>The store's price list.</summary>
	public static Dictionary<string, string> prices = new Dictionary<string, string> {
		{ "mp5000", "$0.99" }, { "mp15000", "$2.99" }, { "mp40000", "$6.99" }, { "mp100000", "$14.99" },
		{ "ticket5", "$0.99" }, { "ticket15", "$2.99" }, { "ticket40", "$6.99" },
		{ "starterpack", "$1.99" }, { "dribbling_mode", "$1.99" }, { "practice_mode", "$0.99" } };

	public static void requestProductData(string[] iosIds, string[] androidIds, Action<List<IAPProduct>> completion)
	{
		PluginStandIn.Later(() => completion(androidIds.Where(prices.ContainsKey).Select(id => new IAPProduct { productId = id, price = prices[id] }).ToList()));
	}
}
