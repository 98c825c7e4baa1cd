// Stand-in for Prime31's Google Play In-App Billing plug-in (GoogleIAB, GoogleIABManager, GooglePurchase,
// GoogleSkuInfo). There is no Google Play store behind it and nothing is paid: billing is supported,
// the inventory holds no purchase and a purchase fails. Only a test's own call may make it answer
// paid, by putting a sku into ownedSkus. It answers at once, from inside the call.
using System;
using System.Collections.Generic;

public static class GoogleIAB {
	/// <summary>
	/// Skus the inventory reports as purchased. Only tests fill it; it starts empty.
	/// </summary>
	public static readonly List<string> ownedSkus = new List<string>();

	private const string PURCHASE_FAILED_MESSAGE = "Item unavailable";
	private const int BILLING_RESPONSE_ITEM_UNAVAILABLE = 4;

	public static void init( string _publicKey ) {
		Console.WriteLine( "[GoogleIAB] init" );
		GoogleIABManager.billingSupported();
	}

	public static void setAutoVerifySignatures( bool _shouldVerify ) {
	}

	public static void queryInventory( string[] _skus ) {
		List<GooglePurchase> purchases = new List<GooglePurchase>();
		foreach( string sku in _skus ) {
			if( ownedSkus.Contains( sku ) ) {
				purchases.Add( new GooglePurchase { productId = sku, purchaseState = GooglePurchase.GooglePurchaseState.Purchased } );
			}
		}
		Console.WriteLine( "[GoogleIAB] queryInventory: " + purchases.Count + " purchase(s)" );
		GoogleIABManager.queryInventorySucceeded( purchases, new List<GoogleSkuInfo>() );
	}

	public static void purchaseProduct( string _sku ) {
		Console.WriteLine( "[GoogleIAB] purchaseProduct " + _sku + ": " + PURCHASE_FAILED_MESSAGE );
		GoogleIABManager.purchaseFailed( PURCHASE_FAILED_MESSAGE, BILLING_RESPONSE_ITEM_UNAVAILABLE );
	}
}

public static class GoogleIABManager {
	// The callers subscribe to every event; the ones this stand-in never raises warn as unused.
#pragma warning disable 0067
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string, int> purchaseFailedEvent;
#pragma warning restore 0067

	internal static void billingSupported() {
		if( billingSupportedEvent != null ) billingSupportedEvent();
	}

	internal static void queryInventorySucceeded( List<GooglePurchase> _purchases, List<GoogleSkuInfo> _skus ) {
		if( queryInventorySucceededEvent != null ) queryInventorySucceededEvent( _purchases, _skus );
	}

	internal static void purchaseFailed( string _error, int _response ) {
		if( purchaseFailedEvent != null ) purchaseFailedEvent( _error, _response );
	}
}

public class GooglePurchase {
	public enum GooglePurchaseState {
		Purchased
	}

	public string productId { get; internal set; }
	public GooglePurchaseState purchaseState { get; internal set; }
}

/// <summary>
/// A product's store listing. The callers only pass the list along.
/// </summary>
public class GoogleSkuInfo {
}
