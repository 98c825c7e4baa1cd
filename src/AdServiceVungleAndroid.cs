/*
 * Implements IAdService without doing any work: getName returns the constant below, hasAdReady
 * reports false for every placement, and init, cacheAd and showAd return immediately.
 */
using UnityEngine;

public class AdServiceVungleAndroid : IAdService {
	private const string SERVICE_NAME = "VungleAndroid";
	public string getName() {
		return SERVICE_NAME;
	}
	
	public void init() {
	}
	
	public bool hasAdReady(AdPlacement _placement) {
		return false;
	}
	
	public void cacheAd(AdPlacement _placement) {
		
	}
	
	public void showAd(AdPlacement _placement) {
	}

	private readonly static string APP_ID = "YOUR_VUNGLE_APP_ID";

	private void appSuspension() {
	}

	private void appResume() {
	}
}
