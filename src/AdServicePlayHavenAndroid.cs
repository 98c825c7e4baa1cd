/// <summary>
/// Implements IAdService as a no-op: no ad is ever ready, caching and showing do nothing, and only
/// the name is reported.
/// </summary>
public class AdServicePlayHavenAndroid : IAdService {
    #region Inspector exposed
	private const string SERVICE_NAME = "PlayHavenAndroid";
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
	#endregion
}
