// Stand-in for the Prime31 in-app purchase plug-in (IAP, IAPProduct, GooglePurchase,
// GoogleIABManager) over Google Play billing: billing is supported (the event comes at once from
// init); product data comes from a small catalogue; nothing is owned; every purchase answers unpaid
// and every restore finds nothing, printing "[billing] ...". Only a test sets
// Bounce.StandIns.TestSwitches.PurchasesPaid, which makes purchases paid (non-consumables then owned).
using System;
using System.Collections.Generic;
using Bounce.StandIns;

public class IAPProduct
{
	public string productId { get; private set; }
	public string price { get; private set; }
	public string currencyCode { get; private set; }

	internal IAPProduct(string productId, string price, string currencyCode)
	{
		this.productId = productId;
		this.price = price;
		this.currencyCode = currencyCode;
	}
}

public class GooglePurchase
{
	public string productId { get; private set; }

	internal GooglePurchase(string productId)
	{
		this.productId = productId;
	}
}

public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;

	internal static void reportBillingSupported()
	{
		if (billingSupportedEvent != null) {
			billingSupportedEvent();
		}
	}
}

public static class IAP
{
	// The store's products: id, price as shown, currency.
	static readonly IAPProduct[] s_catalogue = new IAPProduct[] {
		new IAPProduct("remove_ads", "$1.99", "USD"),
		new IAPProduct("fez_hat", "$0.99", "USD"),
		new IAPProduct("tier_one", "$0.99", "USD"),
		new IAPProduct("tier_two", "$1.99", "USD"),
		new IAPProduct("tier_three", "$4.99", "USD"),
		new IAPProduct("tier_four", "$6.99", "USD"),
	};

	static readonly List<string> s_owned = new List<string>();

	public static List<GooglePurchase> androidPurchasedItems
	{
		get { return s_owned.ConvertAll(id => new GooglePurchase(id)); }
	}

	/// <summary>
	/// The public key is ignored in this stub, whereas the real plug-in hands it to Google Play
	/// billing, which uses it to verify purchase signatures.
	/// </summary>
	public static void init(string androidPublicKey)
	{
		Console.WriteLine("[billing] billing supported");
		GoogleIABManager.reportBillingSupported();
	}

	/// <summary>
	/// Only androidSkus are looked up, and iosProductIdentifiers is ignored. Skus missing from the
	/// catalogue are dropped silently, and the handler runs before this method returns, unlike the
	/// real plug-in, which answers after a store query.
	/// </summary>
	public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
	{
		List<IAPProduct> products = new List<IAPProduct>();
		List<string> shown = new List<string>();
		foreach (string sku in androidSkus) {
			IAPProduct product = find(sku);
			if (product != null) {
				products.Add(product);
				shown.Add(product.productId + " " + product.price);
			}
		}
		Console.WriteLine("[billing] products: " + string.Join(", ", shown));
		if (completionHandler != null) {
			completionHandler(products);
		}
	}

	public static void purchaseConsumableProduct(string productId, Action<bool, string> completionHandler)
	{
		purchase(productId, false, completionHandler);
	}

	public static void purchaseNonconsumableProduct(string productId, Action<bool, string> completionHandler)
	{
		purchase(productId, true, completionHandler);
	}

	public static void restoreCompletedTransactions(Action<string> completionHandler)
	{
		if (s_owned.Count == 0) {
			Console.WriteLine("[billing] restore: nothing to restore");
			return;
		}
		foreach (string productId in s_owned.ToArray()) {
			Console.WriteLine("[billing] restore: " + productId);
			if (completionHandler != null) {
				completionHandler(productId);
			}
		}
	}

	static IAPProduct find(string productId)
	{
		foreach (IAPProduct product in s_catalogue) {
			if (product.productId == productId) {
				return product;
			}
		}
		return null;
	}

	static void purchase(string productId, bool nonConsumable, Action<bool, string> completionHandler)
	{
		bool paid = false;
		string message;
		if (find(productId) == null) {
			message = "unknown product " + productId;
		} else if (!TestSwitches.PurchasesPaid) {
			message = "purchase of " + productId + " not paid";
		} else {
			paid = true;
			message = productId;
			if (nonConsumable && !s_owned.Contains(productId)) {
				s_owned.Add(productId);
			}
		}
		Console.WriteLine("[billing] purchase " + productId + ": " + (paid ? "paid" : "unpaid"));
		if (completionHandler != null) {
			completionHandler(paid, message);
		}
	}
}
