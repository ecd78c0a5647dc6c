// Stand-in for Prime31's StoreKit plug-in, a billing service: no store is reached. Answers come on
// a later frame. Every purchase is unpaid (purchaseFailedEvent) unless a test's own call has set
// the stand-in to paid.
using System;
using System.Collections.Generic;
using UnityEngine;

public class StoreKitProduct
{
	public string productIdentifier;
	public override string ToString() { return "StoreKitProduct " + productIdentifier; }
}

public class StoreKitTransaction
{
	public string productIdentifier;
}

public static class StoreKitManager
{
	public static event Action<StoreKitTransaction> purchaseSuccessfulEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<string> purchaseCancelledEvent;
	public static event Action<List<StoreKitProduct>> productListReceivedEvent;

	internal static void ProductsReceived(List<StoreKitProduct> products) { if (productListReceivedEvent != null) productListReceivedEvent(products); }
	internal static void PurchaseSucceeded(StoreKitTransaction t) { if (purchaseSuccessfulEvent != null) purchaseSuccessfulEvent(t); }
	internal static void PurchaseFailed(string error) { if (purchaseFailedEvent != null) purchaseFailedEvent(error); }
}

public static class StoreKitBinding
{
	static bool paid;

	// For a test's own call only: later purchases are answered as paid.
	public static void SetPaidForTest(bool value) { paid = value; }

	public static bool canMakePayments() { return true; }

	public static void requestProductData(string[] productIdentifiers)
	{
		var products = new List<StoreKitProduct>();
		foreach (string id in productIdentifiers) products.Add(new StoreKitProduct { productIdentifier = id });
		Engine.Later(() => StoreKitManager.ProductsReceived(products));
	}

	public static void purchaseProduct(string productIdentifier, int quantity)
	{
		bool wasPaid = paid;
		Engine.Later(() =>
		{
			if (wasPaid) StoreKitManager.PurchaseSucceeded(new StoreKitTransaction { productIdentifier = productIdentifier });
			else StoreKitManager.PurchaseFailed("payment not made (billing stand-in)");
		});
	}
}
