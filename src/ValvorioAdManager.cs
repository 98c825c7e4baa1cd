/*
 * Inactive ad facade: show returns AdDisplayResult.Fail and both readiness checks return false.
 * The void methods are empty, and their calls are compiled out unless VALVORIO_USE_ADS is defined.
 */
using UnityEngine;

public class ValvorioAdManager : MonoBehaviour {
	#region Unity API
	#endregion Unity API

	#region AdService interface
	[System.Diagnostics.Conditional("VALVORIO_USE_ADS")]
	public static void showMoreApps() {
	}
	/// <summary>
	/// Both parameters are ignored; callers get Fail even when they pass a preferred result.
	/// </summary>
	public static AdDisplayResult show(AdPlacement _placement = AdPlacement.Default, AdDisplayResult _preferredResult = AdDisplayResult.NormalShown) {
		return AdDisplayResult.Fail;
	}
	[System.Diagnostics.Conditional("VALVORIO_USE_ADS")]
	public static void abortIncomingAdDisplay() {
	}
	[System.Diagnostics.Conditional("VALVORIO_USE_ADS")]
	public static void disableAds() {
	}
	[System.Diagnostics.Conditional("VALVORIO_USE_ADS")]
	public static void cacheInterstitials(AdPlacement _placement = AdPlacement.Default) {
	}
	public static bool hasMoreAppsCacheReady() {
		return false;
	}
	public static bool hasAnyInterstitialsReady(AdPlacement _placement) {
		return false; 
	}
	#endregion AdService interface
}
