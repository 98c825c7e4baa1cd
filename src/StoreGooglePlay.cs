/*
 * Sells the full-game unlock through Google Play billing on Android. Awake removes the component
 * in the full game, the editor and on other platforms; otherwise it starts billing. Only once
 * billing is supported does the component become Instance and subscribe to inventory and purchase
 * events; until then the static API treats the store as unavailable. A purchase first queries
 * inventory, unlocks at once if the SKU was already bought, and otherwise buys. Success or failure
 * resets purchaseOnGoing and reports to the CustomBriefingState given to startFullUnlockPurchase.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StoreGooglePlay : MonoBehaviour {
	#region Inspector exposed
	private const string FULL_GAME_SKU = "valvorio.opera.fullgame";

	private readonly static string GOOGLE_APP_LICENSING_KEY = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
	readonly static string[] PRODUCT_SKU_LIST = new string[] { FULL_GAME_SKU };

	void Awake() {
		if( Main.IS_FULL_GAME ) {
			// DestroyObject on this removes only the component, not its GameObject.
			DestroyObject(this);
			return;
		}
		if( Application.isEditor ) {
			DestroyObject(this);
			return;
		}
		if( Application.platform != RuntimePlatform.Android ) {
			DestroyObject(this);
			return;
		}
		// Kept across scene loads so billing callbacks still reach this subscriber.
		DontDestroyOnLoad(gameObject);
		GoogleIABManager.billingSupportedEvent += billingSupportedCallback;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedCallback;

		GoogleIAB.init( GOOGLE_APP_LICENSING_KEY );
	}
	void OnDestroy() {
		unsubscribeEvents();
	}
	private void billingSupportedCallback() {
		GoogleIABManager.billingSupportedEvent -= billingSupportedCallback;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedCallback;
		Instance = this;
		GoogleIAB.setAutoVerifySignatures( true );
		//Only after Google billing is supported set up methods to handle the queries&purchases
		subscribeToEvents();
	}
	/// <summary>
	/// Instance stays null, so later purchase requests show TEXT_STORE_UNAVAILABLE.
	/// </summary>
	private void billingNotSupportedCallback(string _errorMessage) {
		GoogleIABManager.billingSupportedEvent -= billingSupportedCallback;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedCallback;
		DestroyObject(this);
	}
	private void subscribeToEvents() {
		GoogleIABManager.queryInventorySucceededEvent += QueryOnSuccessGateway;
		GoogleIABManager.queryInventoryFailedEvent += QueryOnFailureGateway;
		GoogleIABManager.purchaseSucceededEvent += PurchaseOnSuccess;
		GoogleIABManager.purchaseFailedEvent += PurchaseOnFailure;
	}
	/// <summary>
	/// Removing handlers that were never added has no effect, so this works whatever state the
	/// component reached.
	/// </summary>
	private void unsubscribeEvents() {
		GoogleIABManager.billingSupportedEvent -= billingSupportedCallback;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedCallback;
		GoogleIABManager.queryInventorySucceededEvent -= QueryOnSuccessGateway;
		GoogleIABManager.queryInventoryFailedEvent -= QueryOnFailureGateway;
		GoogleIABManager.purchaseSucceededEvent -= PurchaseOnSuccess;
		GoogleIABManager.purchaseFailedEvent -= PurchaseOnFailure;
	}
	#endregion

	#region Public static API
	/// <summary>
	/// False whenever billing never became available, because Instance is then null.
	/// </summary>
	public static bool areRequestsOngoing() {
		if( Instance == null ) return false;
		return Instance.purchaseOnGoing;
	}
	public static void unlockStateExited() {
		if( Instance == null ) return;
		Instance.unlockState = null;
	}
	/// <summary>
	/// With no Instance the state is released at once; otherwise it is held until a success or
	/// failure callback reports to it.
	/// </summary>
	public static void startFullUnlockPurchase( CustomBriefingState _unlockState ) {
		if( Instance != null ) {
			Instance.unlockState = _unlockState;
			_unlockState.setMainText(TEXT_PURCHASING);
			Instance.buyButtonPressedStartPurchaseFlow();
		} else {
			_unlockState.setMainText(TEXT_STORE_UNAVAILABLE);
			_unlockState.releaseAfterNotCompletingPurchase();
		}
	}
	private static StoreGooglePlay Instance;

	private const string TEXT_STORE_UNAVAILABLE = "Purchase failed.\n\n\nStore unavailable.\n\nTap to return to menu.\n\n";
	private const string TEXT_CANCELLED = "Purchase cancelled.\n\n\nUse unlock card\nin menu to unlock later.\n\nTap to return to menu.\n\n";
	private const string FORMAT_TEXT_OTHER_ERROR = "Purchase failed.\n\n{0}\n\nUse unlock card\nin menu to try again.\n\nTap to return to menu.\n\n";
	private const string TEXT_PURCHASING = "Purchasing...\nPlease wait...";
	#endregion

	#region Private helpers
	private void buyButtonPressedStartPurchaseFlow() {
		// A second press while a request is pending is ignored until a callback clears the flag.
		if( purchaseOnGoing ) return;
		purchaseOnGoing = true;
		// Inventory events reach these handlers through the gateways below, so the actions are set
		// before queryInventory runs.
		productListSuccessAction = new Action<List<GooglePurchase>,List<GoogleSkuInfo>>(QueryOnSuccessLookingForOldPurchases);
		productListFailAction = new Action<string> (QueryOnFailureLookingForOldPurchases);
		GoogleIAB.queryInventory( PRODUCT_SKU_LIST );
	}

	private void displayErrorAndReleaseUnlockScreen(string _errorMessage) {
		purchaseOnGoing = false;
		string errorMessageToDisplay = string.Empty;
		// Matching is case-insensitive, so "User canceled" shows TEXT_CANCELLED; any other message
		// is inserted into FORMAT_TEXT_OTHER_ERROR.
		if( _errorMessage.ToUpper().Contains("CANCEL") ) {
			errorMessageToDisplay = TEXT_CANCELLED;
		} else {
			errorMessageToDisplay = string.Format( FORMAT_TEXT_OTHER_ERROR, _errorMessage );
		}
		unlockState.setMainText( errorMessageToDisplay );
		unlockState.releaseAfterNotCompletingPurchase();
	}
	#endregion

	#region Receipt check
	public void QueryOnSuccessLookingForOldPurchases(List<GooglePurchase> _products,List<GoogleSkuInfo> _skuData) {
		bool fullGamePackageFound = false;
		foreach( GooglePurchase purchase in _products ) {
			// Only the full-game SKU in Purchased state counts; an earlier purchase unlocks
			// without buying again, and anything else starts a new purchase.
			bool purchaseSucceeded = purchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased;
			if ( purchase.productId == FULL_GAME_SKU  &&  purchaseSucceeded ) {
				fullGamePackageFound = true;
				break;
			}
		}
		if( fullGamePackageFound ) {
			purchaseOnGoing = false;
			unlockState.unlockAfterSuccessfulPurchase();
		} else {
			startPurchase();
		}
	}
	
	private void QueryOnFailureLookingForOldPurchases(string _errorMessage) {
		displayErrorAndReleaseUnlockScreen(_errorMessage);
	}
	
	private bool purchaseOnGoing;
	private System.Action<List<GooglePurchase>,List<GoogleSkuInfo>> productListSuccessAction;
	private System.Action<string> productListFailAction;
	/// <summary>
	/// Requires buyButtonPressedStartPurchaseFlow to have stored the actions first.
	/// </summary>
	private void QueryOnSuccessGateway(List<GooglePurchase> _products,List<GoogleSkuInfo> _skuData) {
		productListSuccessAction.Invoke(_products,_skuData);
	}
	private void QueryOnFailureGateway(string _errorMessage) {
		productListFailAction.Invoke(_errorMessage);
	}
	#endregion Receipt check

	private CustomBriefingState unlockState;
	private void startPurchase() {
		GoogleIAB.purchaseProduct( FULL_GAME_SKU );
	}

	/// <summary>
	/// Any purchase success unlocks; the full-game SKU is the only product this component buys.
	/// </summary>
	private void PurchaseOnSuccess(GooglePurchase _purchase){
		purchaseOnGoing = false;
		unlockState.unlockAfterSuccessfulPurchase();
	}
	private void PurchaseOnFailure(string _errorMessage,int _response) {
		displayErrorAndReleaseUnlockScreen(_errorMessage);
	}
}
