/*
 * Keeps usage statistics in PlayerPrefs: a count of returns to the game, the largest human player
 * count, a started-games total, and UTC times of the last reminders and the last leave. The static
 * init loads stored values and counts one return, guarded so it runs once per process; Awake calls
 * it. Focus and pause callbacks pair leavingApp and backInApp through appIsActive: a leave saves
 * data and stamps the time, and a later return counts only once at least 15 minutes have passed.
 * Reminder checks compare stored dates against a 24 hour interval.
 */
using UnityEngine;
using System;

public class ExtraStatistics : MonoBehaviour
{
    /// <summary>
    /// Static and shared by all instances; the focus and pause callbacks ignore everything until it
    /// is set.
    /// </summary>
    private static bool isInitialized = false;

    public const string KEY_GAMES_STARTED = "GameStartTotal";
    private const int INTERVAL_PURCHASE_REMINDER_SECONDS = 24 * 60 * 60;
    private const int INTERVAL_MULTIPLAYER_REMINDER_SECONDS = 24 * 60 * 60;
    /// <summary>
    /// A return sooner than 15 minutes after a leave is not counted.
    /// </summary>
    private const int INTERVAL_RETURN_TO_GAME_MINIMUM_SECONDS = 15 * 60;
    private const string KEY_RETURNS_TOTAL = "returnsTotal";
    private const string KEY_MAX_HUMAN_PLAYERS_USED = "maxHumanPlayersUsed";
    private const string KEY_LAST_MULTIPLAYER_REMINDER_SHOWN = "multiplayerLastReminder";
    private const string KEY_LAST_PURCHASE_REMINDER_SHOWN = "incentiveLastShown";
    private const string KEY_LAST_LEAVE_FROM_GAME = "lastReturnToGame";

    /// <summary>
    /// Per-instance guard, so when focus and pause callbacks both fire for one switch, the data is
    /// saved and counted only once.
    /// </summary>
    private bool appIsActive = true;

    static public event Action roundEndEvent;
    static public event Action roundStartEvent;

    static public int returnsToGameTotal { get; private set; }

    static public int maxHumanPlayersUsed { get; private set; }

    static public DateTime lastMultiplayerReminderShownDate { get; private set; }

    static public DateTime lastPurchaseReminderShownDate { get; private set; }

    static private DateTime lastLeaveFromGameDateTime { get; set; }

    static public void init()
    {
        if (isInitialized == true)
        {
            return;
        }

        isInitialized = true;
        loadStatisticData();
        // A fresh start always counts as a return, without the 15 minute check that applies to
        // focus and pause returns.
        markLastReturnToGameNow();
    }

    static public void loadStatisticData()
    {
        // Missing keys read as 0, so on a first run both counts start at zero.
        returnsToGameTotal = PlayerPrefs.GetInt(KEY_RETURNS_TOTAL);
        maxHumanPlayersUsed = PlayerPrefs.GetInt(KEY_MAX_HUMAN_PLAYERS_USED);

        // Load timestamps
        lastMultiplayerReminderShownDate =
            loadDateFromPlayerPrefs(KEY_LAST_MULTIPLAYER_REMINDER_SHOWN, false, TimeCheckDefaultValue.EightDaysInThePast);
        lastPurchaseReminderShownDate =
            loadDateFromPlayerPrefs(KEY_LAST_PURCHASE_REMINDER_SHOWN, false, TimeCheckDefaultValue.EightDaysInThePast);
        // A missing leave time defaults to now. Missing reminder times default to eight days ago,
        // so both 24 hour reminders are ready at once.
        lastLeaveFromGameDateTime =
            loadDateFromPlayerPrefs(KEY_LAST_LEAVE_FROM_GAME, false, TimeCheckDefaultValue.Now);

    }

    static public void saveStatisticData()
    {
        PlayerPrefs.SetInt(KEY_RETURNS_TOTAL, returnsToGameTotal);
        PlayerPrefs.SetInt(KEY_MAX_HUMAN_PLAYERS_USED, maxHumanPlayersUsed);

        saveDateToPlayerPrefs(KEY_LAST_MULTIPLAYER_REMINDER_SHOWN, lastMultiplayerReminderShownDate);
        saveDateToPlayerPrefs(KEY_LAST_PURCHASE_REMINDER_SHOWN, lastPurchaseReminderShownDate);
        saveDateToPlayerPrefs(KEY_LAST_LEAVE_FROM_GAME, lastLeaveFromGameDateTime);

        PlayerPrefs.Save();
    }

    static public void signalCommonRoundEnd()
    {
        if (ExtraStatistics.roundEndEvent != null)
        {
            ExtraStatistics.roundEndEvent();
        }
    }

    static public void signalCommonRoundStart()
    {
        if (ExtraStatistics.roundStartEvent != null)
        {
            ExtraStatistics.roundStartEvent();
        }
    }

    static public void tryToSetNewMaximumHumanPlayers(int _humanPlayers)
    {
        // Only raises the value; for example, a stored 3 with input 2 stays 3. SetInt stores the
        // new maximum, and the next PlayerPrefs.Save writes it out.
        if (_humanPlayers > maxHumanPlayersUsed)
        {
            maxHumanPlayersUsed = _humanPlayers;
            PlayerPrefs.SetInt(KEY_MAX_HUMAN_PLAYERS_USED, maxHumanPlayersUsed);
        }
    }

    static public void markLastPurchaseReminderNow()
    {
        lastPurchaseReminderShownDate = DateTime.UtcNow;
        saveDateToPlayerPrefs(KEY_LAST_PURCHASE_REMINDER_SHOWN, lastPurchaseReminderShownDate);
    }

    static public void markLastMultiplayerReminderNow()
    {
        lastMultiplayerReminderShownDate = DateTime.UtcNow;
        saveDateToPlayerPrefs(KEY_LAST_MULTIPLAYER_REMINDER_SHOWN, lastMultiplayerReminderShownDate);
    }

    static public void incrementGamesStartedTotal()
    {
        // Reads and writes PlayerPrefs directly with no cached field, so the stored value is the
        // only copy.
        int gamesStartedTotal = PlayerPrefs.GetInt(KEY_GAMES_STARTED);
        gamesStartedTotal++;
        PlayerPrefs.SetInt(KEY_GAMES_STARTED, gamesStartedTotal);
    }

    static public void checkGameEndPlayers()
    {
    }

    static private void markLastReturnToGameNow()
    {
        returnsToGameTotal++;
        PlayerPrefs.SetInt(KEY_RETURNS_TOTAL, returnsToGameTotal);
    }

    static private void markLastLeaveFromGameNow()
    {
        lastLeaveFromGameDateTime = DateTime.UtcNow;
        saveDateToPlayerPrefs(KEY_LAST_LEAVE_FROM_GAME, lastLeaveFromGameDateTime);
        // Saved immediately so the leave time is written out while the app is in the background.
        PlayerPrefs.Save();
    }

    static public bool readyToShowPurchaseReminder()
    {
        return enoughTimeSinceDate(lastPurchaseReminderShownDate, INTERVAL_PURCHASE_REMINDER_SECONDS);
    }

    static public bool readyToShowMultiplayerReminder()
    {
        return enoughTimeSinceDate(lastMultiplayerReminderShownDate, INTERVAL_MULTIPLAYER_REMINDER_SECONDS);
    }

    static private bool enoughTimeSinceDate(DateTime _lastOccurred, int _intervalInSeconds, bool _doDebug = false)
    {
        DateTime now = DateTime.UtcNow;
        TimeSpan delta = now - _lastOccurred;

        // The interval is inclusive: exactly 86400 seconds after a reminder the check passes. A
        // stored date in the future gives a negative delta and returns false.
        if (delta.TotalSeconds >= _intervalInSeconds)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    static private void saveDateToPlayerPrefs(string _playerPrefsKey, DateTime _date)
    {
        // ToBinary packs the ticks and DateTimeKind into one long, which is stored as a decimal
        // string because PlayerPrefs has no long setter.
        long asLong = _date.ToBinary();
        PlayerPrefs.SetString(_playerPrefsKey, asLong.ToString());
    }

    static private DateTime loadDateFromPlayerPrefs(string _playerPrefsKey, bool _debug = false, TimeCheckDefaultValue _defaultValue = TimeCheckDefaultValue.EightDaysInThePast)
    {
        string lastString = PlayerPrefs.GetString(_playerPrefsKey);
        long lastLong = 0;
        // A missing key gives an empty string, so TryParse fails and leaves 0, which selects the
        // default below; a stored 0 is treated the same way.
        long.TryParse(lastString, out lastLong);

        // With EightDaysInThePast on a first run, a 24 hour reminder check sees 192 hours elapsed.
        DateTime newMemory = DateTime.UtcNow;
        if (_defaultValue == TimeCheckDefaultValue.EightDaysInThePast)
        {
            newMemory = newMemory.AddDays(-8);
        }

        if (lastLong != 0)
        {
            newMemory = DateTime.FromBinary(lastLong);
        }

        return newMemory;
    }

    static private void checkForReturn()
    {

        // True when at least 15 minutes have passed since the last leave; for example, coming back
        // after 10 minutes counts nothing.
        bool returningFromQuickLeave =
            enoughTimeSinceDate(lastLeaveFromGameDateTime, INTERVAL_RETURN_TO_GAME_MINIMUM_SECONDS, false);

        if (returningFromQuickLeave)
        {
            markLastReturnToGameNow();
        }
    }

    private void Awake()
    {
        init();
    }

    // This gets called when another window gets activated
    void OnApplicationFocus(bool _hasFocus)
    {
        if (isInitialized == false)
        {
            return;
        }

        if (_hasFocus == true)
        {
            backInApp();
        }
        else
        {
            leavingApp();
        }
    }

    private void leavingApp()
    {
        // A second leave callback for the same switch does nothing. Statistics are saved before
        // the leave time is stamped, and stamping saves once more.
        if (appIsActive == false)
        {
            return;
        }

        saveStatisticData();
        appIsActive = false;

        markLastLeaveFromGameNow();
    }

    private void backInApp()
    {
        if (appIsActive == true)
        {
            return;
        }

        // Set before the return check, so a duplicate focus or pause callback returns early above.
        appIsActive = true;

        checkForReturn();
    }




    void OnApplicationPause(bool _paused)
    {
        if (isInitialized == false)
        {
            return;
        }

        if (_paused == true)
        {
            leavingApp();
        }
        else
        {
            backInApp();
        }
    }

    private void OnApplicationQuit()
    {
        // The leave time is stamped before saving, so the quit time is what gets stored;
        // appIsActive is not checked, so a quit after a pause stamps again.
        markLastLeaveFromGameNow();
        saveStatisticData();
    }
}
