/// <summary>
/// Declares ad results, where Fail is -1, and ad placements, plus IAdService: name, init, and
/// per-placement checks, caching and showing.
/// </summary>
public enum AdDisplayResult {
    Fail = -1,
    NormalShown = 0,
    IncentivizedShown = 1
}

public enum AdPlacement {
    Default,
    Startup,
    CoinGuy,
    Preroll
}

public interface IAdService {
    string getName();
    void init();
    bool hasAdReady(AdPlacement _placement);
    void cacheAd(AdPlacement _placement);
    void showAd(AdPlacement _placement);
}
