/*
 * Holds six string constants used as keys for stored preferences. Being const, they are compiled
 * into every caller. Renaming a string means values already saved under the old key are no longer
 * found.
 */
using UnityEngine;

public static class SaveDataKeys {

    // keys used with SaveDataPrefs:
    public const string AI_ENABLED_STATE = "aiTwistState";
    public const string FAST_ENABLED_STATE = "speedTwistState";
    public const string BULL_ENABLED_STATE = "bullTwistState";
    public const string IAP_PURCHASED_AD_REMOVAL = "adRemovalPurchased";
    public const string IAP_PURCHASED_POWERUPS = "powerupsPurchased";
    public const string FB_VISITED = "FBvisited";
};
