/*
 * The game's analytics events, sent to the SDK's TDLogEvent as an event name and string
 * parameters. The "First" events go once per install: a PlayerPrefs flag, like TournamentManager's
 * record flags, notes that one was sent. firstPlayEndDataDictionary gathers what happens in the
 * round that ends first after the tutorial (such as whether a revive was used) and is sent with
 * that round's payout choice.
 */
using System;
using System.Collections.Generic;
using BeltarixUnityWrapper;
using UnityEngine;

/// <summary>
/// Each "First" sender checks its PlayerPrefs flag before building anything and sets the flag only
/// after TDLogEvent returns, so a send that throws leaves the flag unset and is tried again on the
/// next call; the other senders have no flag and send on every call.
/// </summary>
public static class AnalyticsData
{
    /// <summary>
    /// Filled by other code during the round; its entries are copied into First_Play_End, and it is
    /// emptied when First_Play_Game is first sent and again after First_Play_End is sent.
    /// </summary>
    public static Dictionary<string, string> firstPlayEndDataDictionary = new Dictionary<string, string>();

    // Start of the first tutorial round, kept until its end or abandon is sent.
    private static Dictionary<string, string> firstTutorialDataDictionary = new Dictionary<string, string>();

    /// <summary>
    /// These strings are the PlayerPrefs keys of the once-per-install flags; renaming one makes
    /// installs that already sent its event send it again.
    /// </summary>
    private const string FirstMainMenuKey = "WillFirstMainMenuRecordData";
    private const string FirstPlayGameKey = "WillFirstPlayGameRecordData";
    private const string FirstPlayEndKey = "WillFirstPlayEndRecordData";
    private const string FirstTutorialKey = "WillFirstTutorialRecordData";
    private const string FirstTutorialAbandonKey = "WillFirstTutorialAbandonRecordData";

    public static void SendMainMenuDataAnalytics(string action, int sessionTime)
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("Action", action);
        data.Add("Session_Time", sessionTime.ToString());
        NAZARASDK.Analytics.TDLogEvent("Main_Menu_Screen", data);
    }

    public static void SendFirstMainMenuScreenDataAnalytics(string action)
    {
        // Once the flag is set this returns before any data is built, so later calls send nothing.
        if (IsRecorded(FirstMainMenuKey))
        {
            return;
        }

        Dictionary<string, string> data = PlayerData();
        data.Add("Action", action);
        NAZARASDK.Analytics.TDLogEvent("First_Main_Menu_Screen", data);
        SetRecorded(FirstMainMenuKey);
    }

    public static void SendPlayAnalytics(bool isRevive, bool isTournament, FriendBoosterType friendBoosterType)
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        // Online mode is a literal and offline mode is the enum's name, giving the sent values
        // "Play_Online" and "Play_Offline".
        data.Add("Mode", isTournament ? "Play_Online" : GameActions.Play_Offline.ToString());
        // Key and value are enum names: isRevive true sends Use_Revive = "Yes", false sends
        // Use_Revive = "No".
        data.Add(GameActions.Use_Revive.ToString(), (isRevive ? GameActions.Yes : GameActions.No).ToString());
        data.Add("Friend_Booster", friendBoosterType.ToString());
        NAZARASDK.Analytics.TDLogEvent("Play", data);
    }

    public static void SendFirstPlayGameDataAnalytics()
    {
        if (IsRecorded(FirstPlayGameKey))
        {
            return;
        }

        // The data of the first round's end start empty with that round.
        firstPlayEndDataDictionary.Clear();

        // The emptying above happens only on this first call, because later calls return at the
        // flag check.
        NAZARASDK.Analytics.TDLogEvent("First_Play_Game", PlayerData());
        SetRecorded(FirstPlayGameKey);
    }

    public static void SendPlayEnd(string action, bool isTournament)
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("Action", action);
        data.Add("Mode", isTournament ? "Play_Online" : GameActions.Play_Offline.ToString());
        NAZARASDK.Analytics.TDLogEvent("Play_End", data);
    }

    public static void SendFirstPlayEndDataAnalytics(string action)
    {
        if (IsRecorded(FirstPlayEndKey))
        {
            return;
        }

        Dictionary<string, string> data = PlayerData();
        foreach (KeyValuePair<string, string> entry in firstPlayEndDataDictionary)
        {
            // The indexer rather than Add, so a round entry with the same key as a player field
            // (Date, UserID, Lifetime_Session_Number) replaces it instead of throwing.
            data[entry.Key] = entry.Value;
        }
        // Written after the round entries, so the payout choice wins over any Game_Result_Screen
        // entry they hold.
        data["Game_Result_Screen"] = action;
        NAZARASDK.Analytics.TDLogEvent("First_Play_End", data);
        SetRecorded(FirstPlayEndKey);
        // Once the flag is set this method returns before reading the round data again.
        firstPlayEndDataDictionary.Clear();
    }

    public static void SetFirstTutorialData()
    {
        // Replaces the stored start data on each call, so a later call moves Date and Start_Time
        // to that moment.
        firstTutorialDataDictionary = PlayerData();
        // Local time in 24-hour form, e.g. 2:05:09 pm gives "14:05:09"; Add cannot clash because
        // PlayerData has no Start_Time key.
        firstTutorialDataDictionary.Add("Start_Time", DateTime.Now.ToString("HH:mm:ss"));
    }

    public static void SendFirstTutorialDataAnalytics(int coin, int score)
    {
        // The end and abandon events have separate flags, so one install can send both.
        if (IsRecorded(FirstTutorialKey))
        {
            return;
        }

        // A copy of the start data, so the keys added here do not stay in the stored dictionary
        // and reach the abandon event.
        Dictionary<string, string> data = TutorialData();
        data.Add("End_Time", DateTime.Now.ToString("HH:mm:ss"));
        data.Add("Coins", coin.ToString());
        data.Add("Score", score.ToString());
        NAZARASDK.Analytics.TDLogEvent("First_Tutorial", data);
        SetRecorded(FirstTutorialKey);
    }

    public static void SendFirstTutorialAbandonDataAnalytics()
    {
        if (IsRecorded(FirstTutorialAbandonKey))
        {
            return;
        }

        Dictionary<string, string> data = TutorialData();
        data.Add("Abandon_Time", DateTime.Now.ToString("HH:mm:ss"));
        NAZARASDK.Analytics.TDLogEvent("First_Tutorial_Abandon", data);
        SetRecorded(FirstTutorialAbandonKey);
    }

    public static void SendSkipTutorial(string skip)
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("Skip", skip);
        NAZARASDK.Analytics.TDLogEvent("Skip_Tutorial", data);
    }

    public static void SendPauseDataAnalytics(string action)
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("Action", action);
        NAZARASDK.Analytics.TDLogEvent("Pause", data);
    }

    public static void SendAbandonLoadingScreen(string eventName)
    {
        // The caller names the event, and with no flag it is sent on every call.
        Dictionary<string, string> data = PlayerData();
        data.Add("Time", DateTime.Now.ToString("HH:mm:ss"));
        NAZARASDK.Analytics.TDLogEvent(eventName, data);
    }

    public static void SendRewardClaim(int amount)
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("Amount", amount.ToString());
        NAZARASDK.Analytics.TDLogEvent("Reward_Claim", data);
    }

    public static void SendLeaderboardAnalytics(string title, int score, string rank)
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("Tournament", title);
        data.Add("Score", score.ToString());
        data.Add("Rank", rank);
        NAZARASDK.Analytics.TDLogEvent("Leaderboard", data);
    }

    // Who and when: the date, the device and the number of rounds played so far.
    private static Dictionary<string, string> PlayerData()
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        // The "/" in the format is replaced by the current culture's date separator, so the sent
        // text depends on the device's culture.
        data.Add("Date", DateTime.Now.ToString("dd/MM/yyyy"));
        data.Add("UserID", SystemInfo.deviceUniqueIdentifier);
        data.Add(ParameterName.Lifetime_Session_Number.ToString(), SaveCore.GetLifetimeSessionCount().ToString());
        return data;
    }

    // The tutorial's start data when SetFirstTutorialData recorded it, else the player's data.
    private static Dictionary<string, string> TutorialData()
    {
        // Before SetFirstTutorialData runs, the field is still the empty dictionary it starts as,
        // so the tutorial events then carry fresh player data and no Start_Time.
        return firstTutorialDataDictionary.Count > 0
            ? new Dictionary<string, string>(firstTutorialDataDictionary)
            : PlayerData();
    }

    private static bool IsRecorded(string key)
    {
        // A missing key reads as 0, and any nonzero value counts as sent.
        return PlayerPrefs.GetInt(key, 0) != 0;
    }

    private static void SetRecorded(string key)
    {
        PlayerPrefs.SetInt(key, 1);
    }
}
