/*
 * Bridges the Batch unlock plugin to the game's menu. initialize builds a persistent component and
 * the plugin, subscribes to automatic offers, URL-detected codes and sliding-menu entry, starts
 * the plugin and reloads queued offers from save. Offers reach BatchRedeemAutomaticOffer either by
 * automatic redemption or from a code typed into an Android prompt or found in a URL. Each offer
 * is processed at once only while the sliding menu is active and no code redeem is pending;
 * otherwise it is queued. Queued offers are handed out one per menu entry and written to save as a
 * delimited string when the app loses focus, pauses or quits.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Batch;


public class ValvorioBatch : MonoBehaviour {
    private const string API_KEY_ANDROID_LIVE = "YOUR_BATCH_ANDROID_LIVE_API_KEY";
    private const string API_KEY_ANDROID_DEV = "YOUR_BATCH_ANDROID_DEV_API_KEY";
    private const string API_KEY_IOS_LIVE = null;
    private const string API_KEY_IOS_DEV = null;

    public const bool isBatchInUse = true;

    private const string DEFAULT_DIALOG_TITLE = "FREE OFFER";
    /// <summary>
    /// Used by splitToLinesSmarter: once a line holds 15 characters the next space becomes a line
    /// break, and at 30 characters a break is forced even inside a word.
    /// </summary>
    private const int LINE_SAFE_LENGTH = 15;
    private const int LINE_MAX_LENGTH = 30;

    private const string CACHED_BATCH_OFFERS_SAVE_KEY = "cachedBatchOffers";
    /// <summary>
    /// Saved cache format: offers are joined by '^', and each offer is
    /// reference;features;parameters. Features are joined by '*', and parameters are key&lt;value
    /// pairs joined by '*'.
    /// </summary>
    private const char SEPARATOR_BETWEEN_OFFERS = '^';
    private const char SEPARATOR_BETWEEN_OFFER_DATA_TYPES = ';';
    private const char SEPARATOR_WITHIN_DATA_TYPES = '*';
    private const char SEPARATOR_WITHIN_KEY_VALUE_PAIRS = '<';
    /// <summary>
    /// Positions within the ';'-split offer string; index 0 is the reference.
    /// </summary>
    private const int DATA_TYPE_INDEX_FEATURES = 1;
    private const int DATA_TYPE_INDEX_PARAMETERS = 2;

	/// <summary>
	/// Created once by initialize and kept alive across scenes, so the Unity focus, pause and quit
	/// callbacks below keep reaching this class.
	/// </summary>
	private static ValvorioBatch instance = null;
    private static Batch.BatchPlugin plugin;
    /// <summary>
    /// Counts every offer passed to BatchRedeemAutomaticOffer, whether processed or queued; nothing
    /// here resets it.
    /// </summary>
    public static int offersReceived = 0;
    /// <summary>
    /// Returns 0 before the queue exists instead of throwing.
    /// </summary>
    public static int getCacheCount() {
        if (cachedOffers == null) {
            return 0;
        }
        return cachedOffers.Count;
    }
    /// <summary>
    /// Becomes true after the first processOffer run, even when the offer unlocked nothing.
    /// </summary>
    public static bool hasProcessed = false;

    /// <summary>
    /// True from the start of a code redeem until its prompt is cancelled or verification ends.
    /// While it is set, arriving offers are queued instead of shown.
    /// </summary>
    private static bool isAttemptingCodeRedeem = false;
    private static Queue<Batch.Offer> cachedOffers;
    /// <summary>
    /// Per-instance guard so the save in leavingApp runs once per departure, even when both focus
    /// loss and pause are reported.
    /// </summary>
    private bool appIsActive = true;
    private static bool isInitialized = false;

    /// <summary>
    /// Calls to this method compile away unless VALVORIO_USE_BATCH is defined. The plugin null
    /// check makes every call after the first do nothing.
    /// </summary>
    [System.Diagnostics.Conditional("VALVORIO_USE_BATCH")]
    public static void initialize() {
        if (plugin == null) {
		    // setup batch's instance so that we get a Unity component for him, receiving various events
            if (instance == null) {
			    // Create a tmp object
			    GameObject tmp = new GameObject();

			    // That object must not be destroyed during the whole life of the app
			    DontDestroyOnLoad(tmp);

			    // As part of a MonoBehaviour instance, as he needs to be in the Unity component chain
			    instance = (ValvorioBatch)tmp.AddComponent<ValvorioBatch>();
		    }

            // Only the live keys go into the config.
            Batch.Config config = new Batch.Config();
            config.IOSAPIKey = API_KEY_IOS_LIVE;
            config.AndroidAPIKey = API_KEY_ANDROID_LIVE;
            GameObject batchObject = new GameObject();
            DontDestroyOnLoad(batchObject);
            plugin = batchObject.AddComponent<Batch.BatchPlugin>();

            // Each entry into the sliding menu delivers at most one queued offer through
            // onEnterSlideMenu.
            SlidingMenuState.isEnteredEvent += onEnterSlideMenu;

            // Register to Batch events: how to handle a successful redeem
            plugin.Unlock.RedeemAutomaticOffer += BatchRedeemAutomaticOffer;
            // Register to Batch events: handle an offer code which has been auto detected in a message
            plugin.Unlock.RedeemURLCodeFound += onBatchAutoUrlCodeFound;
            // The saved queue is loaded after the plugin starts. loadReceivedCache appends to a
            // queue that may already exist, so offers queued earlier stay ahead of the saved ones.
            plugin.StartPlugin(config);

            // load the previously saved cache
            loadReceivedCache();
        }
    }

    /// <summary>
    /// Only compiled in with DEBUG_VALVORIO_BATCH. Feeds a hand-built full-unlock offer with a
    /// dialog title and message through the same entry point a real redemption uses.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG_VALVORIO_BATCH")]
    public static void test() {
        Debug.Log("Testing...");

        Batch.Offer offer = new Batch.Offer("TEST2");
        offer.Features.Add(new Batch.Feature("UNLOCK_FULL_VERSION", string.Empty, string.Empty, 0));
        offer.AdditionalParameters.Add("dialogtitle", "Congrats!");
        offer.AdditionalParameters.Add("dialogmessage", "You've unlocked King of Opera full game thanks to AppGratis.");

        BatchRedeemAutomaticOffer(offer);
    }

    [System.Diagnostics.Conditional("DEBUG_VALVORIO_BATCH")]
    public static void test2() {
        Debug.Log("Testing...");

        Batch.Offer offer = new Batch.Offer("TEST2");
        offer.Features.Add(new Batch.Feature("MEGA_PARTY", string.Empty, string.Empty, 0));

        BatchRedeemAutomaticOffer(offer);
    }

    /// <summary>
    /// Opens the Android text prompt for a gift code. The flag is set first so offers arriving
    /// meanwhile are queued. Handlers are removed before being added, so repeated calls never
    /// subscribe twice; removing an absent delegate does nothing.
    /// </summary>
    [System.Diagnostics.Conditional("VALVORIO_USE_BATCH")]
    public static void attemptCodeRedeem() {
        isAttemptingCodeRedeem = true;
        EtceteraAndroidManager.promptCancelledEvent -= onPromptCancelled;
        EtceteraAndroidManager.promptFinishedWithTextEvent -= verifyCodeRedeem;

        EtceteraAndroidManager.promptCancelledEvent += onPromptCancelled;
        EtceteraAndroidManager.promptFinishedWithTextEvent += verifyCodeRedeem;
        EtceteraAndroid.showAlertPrompt("Redeem gift code", "Codes are case-sensitive and require Internet connection.", string.Empty, string.Empty, "Verify", "Cancel");
    }

    /// <summary>
    /// Runs when Batch finds a code in a URL: shows a progress dialog and hooks the URL result
    /// events using the same remove-then-add pattern. The outcome arrives later through
    /// RedeemURLFailed or RedeemURLSuccess.
    /// </summary>
    static private void onBatchAutoUrlCodeFound(string _code) {
        isAttemptingCodeRedeem = true;
        EtceteraAndroid.showProgressDialog("Verifying", "Please wait...");

        plugin.Unlock.RedeemURLFailed -= onRedeemCodeVerificationFailed;
        plugin.Unlock.RedeemURLSuccess -= onRedeemCodeVerificationSuccess;

        // Add your own delegates to handle offer retrieving results
        plugin.Unlock.RedeemURLFailed += onRedeemCodeVerificationFailed;
        plugin.Unlock.RedeemURLSuccess += onRedeemCodeVerificationSuccess;
    }

    /// <summary>
    /// Unhooks the prompt handlers and clears the flag so offers are processed immediately again.
    /// </summary>
    static private void onPromptCancelled() {
        EtceteraAndroidManager.promptCancelledEvent -= onPromptCancelled;
        EtceteraAndroidManager.promptFinishedWithTextEvent -= verifyCodeRedeem;

        isAttemptingCodeRedeem = false;
    }
    /// <summary>
    /// Runs when the prompt returns text. It detaches the prompt handlers, hooks the code result
    /// events and sends the text unchanged to RedeemCode.
    /// </summary>
    static private void verifyCodeRedeem(string _textEnteredInPrompt) {
        EtceteraAndroid.showProgressDialog("Verifying", "Please wait...");

        EtceteraAndroidManager.promptCancelledEvent -= onPromptCancelled;
        EtceteraAndroidManager.promptFinishedWithTextEvent -= verifyCodeRedeem;

        plugin.Unlock.RedeemCodeFailed -= onRedeemCodeVerificationFailed;
        plugin.Unlock.RedeemCodeSuccess -= onRedeemCodeVerificationSuccess;

        plugin.Unlock.RedeemCodeFailed += onRedeemCodeVerificationFailed;
        plugin.Unlock.RedeemCodeSuccess += onRedeemCodeVerificationSuccess;

        plugin.Unlock.RedeemCode(_textEnteredInPrompt);
    }

    /// <summary>
    /// Shared by the typed-code and URL paths, so it detaches all four result handlers rather than
    /// tracking which were hooked. The alert shows the reason and the error type joined by " / ".
    /// </summary>
    static private void onRedeemCodeVerificationFailed(string _code, Batch.FailReason _reason, Batch.CodeErrorInfo _info)
    {
        plugin.Unlock.RedeemURLFailed -= onRedeemCodeVerificationFailed;
        plugin.Unlock.RedeemURLSuccess -= onRedeemCodeVerificationSuccess;
        plugin.Unlock.RedeemCodeFailed -= onRedeemCodeVerificationFailed;
        plugin.Unlock.RedeemCodeSuccess -= onRedeemCodeVerificationSuccess;
        EtceteraAndroid.hideProgressDialog();
        isAttemptingCodeRedeem = false;
        string responseText = _reason.ToString() + " / " + _info.Type.ToString();
        EtceteraAndroid.showAlert("Code redemption failed", responseText, "OK");
    }

    /// <summary>
    /// Clears the flag before handing the offer on, so BatchRedeemAutomaticOffer can process it at
    /// once if the sliding menu is active instead of queueing it.
    /// </summary>
    static private void onRedeemCodeVerificationSuccess(string _code, Batch.Offer _offer)
    {
        plugin.Unlock.RedeemCodeFailed -= onRedeemCodeVerificationFailed;
        plugin.Unlock.RedeemCodeSuccess -= onRedeemCodeVerificationSuccess;
        plugin.Unlock.RedeemURLFailed -= onRedeemCodeVerificationFailed;
        plugin.Unlock.RedeemURLSuccess -= onRedeemCodeVerificationSuccess;
        EtceteraAndroid.hideProgressDialog();
        isAttemptingCodeRedeem = false;

        BatchRedeemAutomaticOffer(_offer);
    }

    /// <summary>
    /// Single entry point for every offer. Processing needs the menu, the active sliding-menu state
    /// and no pending code redeem; otherwise the offer is queued, and the queue is created on first
    /// use.
    /// </summary>
    static private void BatchRedeemAutomaticOffer(Batch.Offer _offer)
    {
        offersReceived++;

        bool canProcess = BattleScene.isInMenu() && SlidingMenuState.isActiveState && !isAttemptingCodeRedeem;

        if (canProcess) {
            processOffer(_offer);
        } else {
            if (cachedOffers == null) {
                cachedOffers = new Queue<Batch.Offer>(1);
            }
            cachedOffers.Enqueue(_offer);
        }
    }

    /// <summary>
    /// Inserts line breaks into dialog text. For example, "Congratulations you won" becomes
    /// "Congratulations" and "you won" on two lines, because the space arrives when the line
    /// already holds 15 characters. Empty input returns empty.
    /// </summary>
    static private string splitToLinesSmarter(string _original) {
        string savedString = string.Empty;

        int length = _original.Length;
        int linePosition = 0;
        for (int i = 0; i < length; i++) {
            char nextChar = _original[i];

            if (linePosition >= LINE_SAFE_LENGTH && nextChar == ' ') {
                nextChar = '\n';
            }

            if (linePosition >= LINE_MAX_LENGTH) {
                nextChar = '\n';
                if (nextChar != ' ') {
                    // Stepping i back makes the next pass re-read the character displaced by the
                    // forced break, so no character is dropped; a word longer than 30 characters
                    // is cut every 30.
                    i--;
                }
            }

            savedString += nextChar;
            linePosition++;
            if (nextChar == '\n') {
                linePosition = 0;
            }
        }

        return savedString;
    }

    /// <summary>
    /// Builds the dialog text, then acts only on UNLOCK_FULL_VERSION and only when the game is not
    /// already the full version.
    /// </summary>
    static private void processOffer(Batch.Offer _offer) {
        string dialogTitle = DEFAULT_DIALOG_TITLE;
        // TryGetValue leaves the out value null on a miss, so the default title is restored here.
        if (!_offer.AdditionalParameters.TryGetValue("dialogtitle", out dialogTitle)) {
            dialogTitle = DEFAULT_DIALOG_TITLE;
        }
        string dialogMessSuffix = string.Empty;
        // A missing or null message becomes empty, so splitToLinesSmarter never receives null.
        if (!_offer.AdditionalParameters.TryGetValue("dialogmessage", out dialogMessSuffix) || dialogMessSuffix == null) {
            dialogMessSuffix = string.Empty;
        }
        dialogMessSuffix = splitToLinesSmarter(dialogMessSuffix);

        if (_offer.ContainsFeature("UNLOCK_FULL_VERSION") && !Main.IS_FULL_GAME) {

            MenuScene menu = BattleScene.m_menuScene;
            // The briefing shows the title, a blank line, then the wrapped message.
            menu.customBriefingSelected(CustomBriefingOptions.FreeUnlock, dialogTitle + "\n\n" + dialogMessSuffix);

        }

        // Set for every processed offer, including offers with no recognised feature.
        hasProcessed = true;
    }

    /// <summary>
    /// Hands out at most one queued offer per menu entry, oldest first; the rest wait for later
    /// entries.
    /// </summary>
    static private void onEnterSlideMenu() {
        if (cachedOffers == null) {
            cachedOffers = new Queue<Batch.Offer>(1);
        }

        if (cachedOffers.Count > 0) {
            Batch.Offer dequeuedOffer = cachedOffers.Dequeue();
            processOffer(dequeuedOffer);
        }
    }

    /// <summary>
    /// Writes the queue as '^'-joined serialized offers, skipping null entries. Nothing is written
    /// when the queue is missing or empty, and the queue itself is left intact.
    /// </summary>
    static private void saveReceivedCache() {
        string result = string.Empty;
        if (cachedOffers != null && cachedOffers.Count > 0) {
            foreach (Batch.Offer offer in cachedOffers) {
                if (offer == null) {
                    continue;
                }
                if (result.Length > 0) {
                    result += SEPARATOR_BETWEEN_OFFERS;
                }
                result += serializeOffer(offer);
            }
            PmSaveInterface.saveValue(CACHED_BATCH_OFFERS_SAVE_KEY, result);
        }
    }

    /// <summary>
    /// Ensures the queue exists, then enqueues each non-empty '^'-separated segment from save after
    /// any offers already queued. A stored "A^^B" yields two offers.
    /// </summary>
    static private void loadReceivedCache() {
        if (cachedOffers == null) {
            cachedOffers = new Queue<Batch.Offer>();
        }

        string combinedString = PmSaveInterface.loadValueString(CACHED_BATCH_OFFERS_SAVE_KEY);
        if (String.IsNullOrEmpty(combinedString)) {
            return;
        }

        string[] offerStrings = combinedString.Split(SEPARATOR_BETWEEN_OFFERS);
        foreach (string offerString in offerStrings) {
            if (string.IsNullOrEmpty(offerString)) {
                continue;
            }
            Batch.Offer newOffer = deserializeOffer(offerString);
            cachedOffers.Enqueue(newOffer);
        }
    }

    /// <summary>
    /// Splits on ';'. Part 0 is the reference, part 1 holds the '*'-joined feature references and
    /// part 2 holds the '*'-joined key&lt;value pairs. Each feature is rebuilt from its reference
    /// alone, with empty strings and zero for the other arguments.
    /// </summary>
    static private Batch.Offer deserializeOffer(string _serializedData) {
        string reference = string.Empty;

        string[] features = _serializedData.Split(SEPARATOR_BETWEEN_OFFER_DATA_TYPES);
        reference = features[0];

        Batch.Offer result = new Batch.Offer(reference);

        bool hasFeatures = features.Length > 1;
        if (hasFeatures) {
            string encodedFeatures = features[DATA_TYPE_INDEX_FEATURES];
            if (!String.IsNullOrEmpty(encodedFeatures)) {
                string[] featureStrings = encodedFeatures.Split(SEPARATOR_WITHIN_DATA_TYPES);
                foreach (string featureString in featureStrings) {
                    if (string.IsNullOrEmpty(featureString)) {
                        continue;
                    }

                    Batch.Feature feature = new Batch.Feature(featureString, string.Empty, string.Empty, 0);
                    result.Features.Add(feature);
                }
            }
        }

        bool hasParameters = features.Length > 2;
        if (hasParameters) {
            string encodedParameters = features[DATA_TYPE_INDEX_PARAMETERS];
            if (!String.IsNullOrEmpty(encodedParameters)) {
                string[] keyValuePairStrings = encodedParameters.Split(SEPARATOR_WITHIN_DATA_TYPES);
                foreach (string keyValuePairString in keyValuePairStrings) {
                    // Only the first two '<' parts are used; pairs with fewer parts, or with an
                    // empty key or value, are skipped.
                    string[] keyValuePair = keyValuePairString.Split(SEPARATOR_WITHIN_KEY_VALUE_PAIRS);
                    if (keyValuePair.Length < 2) {
                        continue;
                    }
                    string loadedKey = keyValuePair[0];
                    string loadedValue = keyValuePair[1];

                    if (string.IsNullOrEmpty(loadedKey) || string.IsNullOrEmpty(loadedValue)) {
                        continue;
                    }

                    result.AdditionalParameters.Add(loadedKey, loadedValue);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Returns null for a missing feature or an empty reference; string concatenation treats that
    /// null as empty.
    /// </summary>
    static private string serializeFeature(Batch.Feature _feature) {
        if (_feature == null) {
            return null;
        }
        if (String.IsNullOrEmpty(_feature.Reference)) {
            return null;
        }
        return _feature.Reference;
    }

    /// <summary>
    /// Inverse of deserializeOffer. For example, reference TEST2 with feature UNLOCK_FULL_VERSION
    /// and parameter dialogtitle=Congrats! gives
    /// TEST2;UNLOCK_FULL_VERSION;dialogtitle&lt;Congrats!.
    /// </summary>
    static private string serializeOffer(Batch.Offer _offer) {
        string result = _offer.Reference;

        if (_offer.HasFeatures()) {
            string encodedFeatures = string.Empty;
            foreach (Batch.Feature feature in _offer.Features) {
                if (encodedFeatures.Length > 0) {
                    encodedFeatures += SEPARATOR_WITHIN_DATA_TYPES;
                }

                encodedFeatures += serializeFeature(feature);
            }
            if (result.Length > 0) {
                result += SEPARATOR_BETWEEN_OFFER_DATA_TYPES;
            }
            result += encodedFeatures;
        }

        if (_offer.AdditionalParameters != null && _offer.AdditionalParameters.Count > 0) {
            result += SEPARATOR_BETWEEN_OFFER_DATA_TYPES;
            string mergedParameters = string.Empty;
            foreach (KeyValuePair<string, string> keyValuePair in _offer.AdditionalParameters) {
                if (mergedParameters.Length > 0) {
                    mergedParameters += SEPARATOR_WITHIN_DATA_TYPES;
                }
                mergedParameters += keyValuePair.Key + SEPARATOR_WITHIN_KEY_VALUE_PAIRS + keyValuePair.Value;
            }
            result += mergedParameters;
        }

        return result;
    }

    /// <summary>
    /// Marks the class initialized when the first component wakes. Before that, the focus and pause
    /// callbacks do nothing.
    /// </summary>
    void Awake() {
        if (isInitialized) {
            return;
        }
        isInitialized = true;
    }

    /// <summary>
    /// Unity reports focus gain and loss here; each is routed to the matching guarded handler.
    /// </summary>
    void OnApplicationFocus(bool _hasFocus) {
        if (!isInitialized) {
            return;
        }
        if (_hasFocus) {
            backInApp();
        } else {
            leavingApp();
        }
    }

    /// <summary>
    /// Saves the queue once per departure; the flag stops a second save when focus loss and pause
    /// both arrive.
    /// </summary>
    void leavingApp() {
        if (!appIsActive) {
            return;
        }
        appIsActive = false;
        saveReceivedCache();
    }

    /// <summary>
    /// Re-arms leavingApp so the next departure saves again.
    /// </summary>
    void backInApp() {
        if (appIsActive) {
            return;
        }
        appIsActive = true;
    }

    /// <summary>
    /// Pause maps to leaving and resume to returning, through the same guards as focus changes.
    /// </summary>
    void OnApplicationPause(bool _paused) {
        if (!isInitialized) {
            return;
        }
        if (_paused) {
            leavingApp();
        } else {
            backInApp();
        }
    }

    /// <summary>
    /// Saves on quit unless a focus loss or pause has already saved.
    /// </summary>
    void OnApplicationQuit() {
        leavingApp();
    }
}
