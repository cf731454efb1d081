/*
 * Wraps Firebase Analytics calls in static methods that drop each event while IsInitialized is
 * false. Event names are built by appending a number to a fixed prefix, or structured parameters
 * are attached. SetPlayModeUserProperty also adds session play time to stored per-mode totals. It
 * then classifies the player as Peaceful, Shredder or Moderator and reports a change of class to
 * Firebase and GameAnalytics.
 */
using Firebase.Analytics;
using UnityEngine;

public static class FirebaseAnalyticsController
{
    /// <summary>
    /// Events sent while this is false are discarded, not queued.
    /// </summary>
    public static bool IsInitialized;
    
    /// <summary>
    /// For example, no = 3 logs an event named back_3, so each number becomes its own event name
    /// rather than a parameter value.
    /// </summary>
    public static void SendEvent_back_n(int no)
    {
        if (!IsInitialized)
        {
            return;
        }

        FirebaseAnalytics.LogEvent("back_" + no);
    }
    
    public static void SendEvent_installs()
    {
        if (!IsInitialized)
        {
            return;
        }

        FirebaseAnalytics.LogEvent("installs");
    }
    
    public static void SendEvent_view_interstetial(int no)
    {
        if (!IsInitialized)
        {
            return;
        }
        FirebaseAnalytics.LogEvent("view_interstetial_" + no);
    }
    
    public static void SendEvent_clicked_interstetial(int no)
    {
        if (!IsInitialized)
        {
            return;
        }
        FirebaseAnalytics.LogEvent("clicked_interstetial_" + no);
    }
    
    public static void SendEvent_view_rewarded(int no)
    {
        if (!IsInitialized)
        {
            return;
        }
        FirebaseAnalytics.LogEvent("view_rewarded_" + no);
    }
    
    public static void SendEvent_rewardedads_view()
    {
        if (!IsInitialized)
        {
            return;
        }
        FirebaseAnalytics.LogEvent("rewardedads_view");
    }
    
    public static void SendEvent_spent_minutes(int no)
    {
        if (!IsInitialized)
        {
            return;
        }
        FirebaseAnalytics.LogEvent("spent_minutes_" + no);
    }
    
    public static void SendEvent_level_completed(int no)
    {
        if (!IsInitialized)
        {
            return;
        }
        FirebaseAnalytics.LogEvent("level_completed_" + no);
    }
    
    public static void SendEvent_Custom(string eventName)
    {
        if (!IsInitialized)
        {
            return;
        }
        FirebaseAnalytics.LogEvent(eventName);
    }

    /// <summary>
    /// Uses Firebase's predefined post-score event name with custom parameters; long and double
    /// values go through the matching Parameter overloads.
    /// </summary>
    public static void SendEvent_FM_Round_Results(long score, long level, double roundTime, double blockTime, double combo1Perc, double combo2Perc)
    {
        if (!IsInitialized)
        {
            return;
        }

        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventPostScore, new Parameter[]{
            new Parameter("FM_Score", score),
            new Parameter("FM_Level", level),
            new Parameter("RoundTime", roundTime),
            new Parameter("BlockTime", blockTime),
            new Parameter("Combo_1_perc", combo1Perc),
            new Parameter("Combo_2_perc", combo2Perc)
        });
    }
    
    /// <summary>
    /// Each float argument is widened to double when passed to Parameter.
    /// </summary>
    public static void SendEvent_PlayTime(float totalPlayTime, float zenModePlayTime, float fastModePlayTime)
    {
        if (!IsInitialized)
        {
            return;
        }

        FirebaseAnalytics.LogEvent("session_play_time", new Parameter[]{
            new Parameter("TotalPlayTime", totalPlayTime),
            new Parameter("ZenModePlayTime", zenModePlayTime),
            new Parameter("FastModePlayTime", fastModePlayTime)
        });
    }
    
    /// <summary>
    /// The totals are added and saved before any early return, so time accumulates even when
    /// sendData is false or analytics is not ready.
    /// </summary>
    public static void SetPlayModeUserProperty(float zenModePlayTime, float fastModePlayTime, bool sendData)
    {
        zenModePlayTime += DataStoredOnDevice.GameData.zenModePlayedTime;
        DataStoredOnDevice.GameData.zenModePlayedTime = zenModePlayTime;
        
        fastModePlayTime += DataStoredOnDevice.GameData.fastModePlayedTime;
        DataStoredOnDevice.GameData.fastModePlayedTime = fastModePlayTime;

        if (!sendData)
        {
            return;
        }

        // PlayerPrefs returns 0 for a missing key, so no classification happens until at least one
        // fast-mode round is counted; Shredder also needs more than one.
        if (PlayerPrefs.GetInt("FastModePlayCounter") < 1)
        {
            return;
        }

        // Peaceful is tested first, using weights from stored game data. For example, with alpha 2
        // and delta 60, 300 s of zen against 100 s of fast gives 300 > 2 × 100 + 60 = 260, so the
        // player is Peaceful.
        if (zenModePlayTime > fastModePlayTime * DataStoredOnDevice.GameData.RM_sg_timePlayed_Alpha_Zen + DataStoredOnDevice.GameData.RM_sg_timePlayed_Delta_Zen)
        {
            // Each branch returns when the stored mode already matches, so the property and event
            // are sent only on a change; the stored codes are 1 Peaceful, 2 Shredder and 0
            // Moderator.
            if (DataStoredOnDevice.GameData.UserProperty_PlayMode == 1)
            {
                return;
            }

            if (IsInitialized)
            {
                FirebaseAnalytics.SetUserProperty("PlayMode", "Peaceful");
                FirebaseAnalytics.LogEvent("SetUserPoperty_Peaceful");
            }
            
            // The GameAnalytics dimension and the stored mode are updated even when Firebase is
            // not initialized.
            GameAnalyticsSDK.GameAnalytics.SetCustomDimension01("Peaceful");
            DataStoredOnDevice.GameData.UserProperty_PlayMode = 1;
        }
        else if (fastModePlayTime > zenModePlayTime * DataStoredOnDevice.GameData.RM_sg_timePlayed_Alpha_Fast + DataStoredOnDevice.GameData.RM_sg_timePlayed_Delta_Fast && PlayerPrefs.GetInt("FastModePlayCounter") > 1)
        {
            if (DataStoredOnDevice.GameData.UserProperty_PlayMode == 2)
            {
                return;
            }
            
            if (IsInitialized)
            {
                FirebaseAnalytics.SetUserProperty("PlayMode", "Shredder");
                FirebaseAnalytics.LogEvent("SetUserPoperty_Shredder");
            }
            
            GameAnalyticsSDK.GameAnalytics.SetCustomDimension01("Shredder");
            DataStoredOnDevice.GameData.UserProperty_PlayMode = 2;
        }
        else
        {
            // Moderator is the fallback when neither mode's time exceeds the other's weighted
            // total plus its margin.
            if (DataStoredOnDevice.GameData.UserProperty_PlayMode == 0)
            {
                return;
            }

            if (IsInitialized)
            {
                FirebaseAnalytics.SetUserProperty("PlayMode", "Moderator");
                FirebaseAnalytics.LogEvent("SetUserPoperty_Moderator");
            }
            
            GameAnalyticsSDK.GameAnalytics.SetCustomDimension01("Moderator");
            DataStoredOnDevice.GameData.UserProperty_PlayMode = 0;
        }
    }
}
