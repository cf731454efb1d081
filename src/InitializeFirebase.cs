/*
 * Starts Firebase on launch and, once its dependencies check out, copies Remote Config values into
 * the static fields of RemoteConfigs. The component survives scene loads. Start runs the
 * dependency check, whose continuation sets FirebaseAnalyticsController.IsInitialized and, on
 * success, calls Initialize. Initialize starts FetchDataAsync, whose continuation FetchComplete
 * logs the outcome, activates fetched values only after a successful fetch and then calls
 * SetRemoteConfigVariables, which ends by starting the cross-promo download. These steps run in
 * task continuations rather than on Unity's main thread, and errors are reported as GameAnalytics
 * error events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Firebase.RemoteConfig;
using System.Threading.Tasks;
using UnityEngine;
using GameAnalyticsSDK;
using Common;

public class InitializeFirebase : MonoBehaviour
{
    /// <summary>
    /// Set once Initialize runs, which happens only after the dependency check reports Available.
    /// </summary>
    protected bool isFirebaseInitialized = false;
    /// <summary>
    /// Holds UnavailableOther until the check's continuation overwrites it, so it reads as not
    /// available before the check finishes.
    /// </summary>
    Firebase.DependencyStatus dependencyStatus = Firebase.DependencyStatus.UnavailableOther;

    // Start is called before the first frame update
    void Start()
    {
        // Keeps this object alive across scene loads, so the pending continuations still have a
        // live component to call into.
        DontDestroyOnLoad(this.gameObject);
        // The catch covers only what is thrown while starting the check; exceptions inside the
        // continuation stay in that task.
        try
        {
            DebugLog("###### Firebase Initialization start!");
            // The continuation runs on a thread-pool thread once the check finishes, not on
            // Unity's main thread, so Initialize and everything it starts run there too.
            Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task => {
                // A faulted check reads as unavailable, so it is logged below.
                dependencyStatus = task.IsFaulted ? Firebase.DependencyStatus.UnavailableOther : task.Result;
                if (dependencyStatus == Firebase.DependencyStatus.Available)
                {
                    // Set before Initialize, so the shared flag already reads true while Remote
                    // Config is being fetched.
                    FirebaseAnalyticsController.IsInitialized = true;
                    var app = Firebase.FirebaseApp.DefaultInstance;

                    Initialize();
                }
                else
                {
                    FirebaseAnalyticsController.IsInitialized = false;
                    UnityEngine.Debug.LogError(
                      "Could not resolve all Firebase dependencies: " + dependencyStatus);
                    // Firebase Unity SDK is not safe to use here.
                }
            });
        }
        catch (Exception e)
        {
            FirebaseAnalyticsController.IsInitialized = false;
            // Errors go to GameAnalytics with the class name as prefix, the same format Initialize
            // and GetFloatValue use.
            GameAnalytics.NewErrorEvent(GAErrorSeverity.Error, "InitializeFirebase: " + e.Message);
        }
        
    }

    void Initialize()
    {
        DebugLog("######## Initialized");
        isFirebaseInitialized = true;
        // What the fetch's continuation throws is logged here instead of staying in the task.
        FetchDataAsync().ContinueWith(task => GameAnalytics.NewErrorEvent(GAErrorSeverity.Error, "InitializeFirebase: " + task.Exception.GetBaseException().Message), TaskContinuationOptions.OnlyOnFaulted);
    }

    /// <summary>
    /// Any key that is absent reads as the Remote Config default. An empty or malformed float reads
    /// as not set (see GetFloatValue), so the rest of the assignments and the cross-promo download
    /// still run.
    /// </summary>
    public void SetRemoteConfigVariables()
    {
        // Each LongValue is narrowed with Convert.ToInt32, which throws OverflowException outside
        // int range; that stops the remaining assignments and the cross-promo download and
        // surfaces through the OnlyOnFaulted continuation in Initialize.
        RemoteConfigs.RM_AB_test_Value = Convert.ToInt32(Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("AB_test_Value").LongValue);
        RemoteConfigs.RM_sg_timePlayed_Alpha_Fast = Convert.ToInt32(Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("sg_timePlayed_Alpha_Fast").LongValue);
        RemoteConfigs.RM_sg_timePlayed_Delta_Fast = Convert.ToInt32(Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("sg_timePlayed_Delta_Fast").LongValue);

        RemoteConfigs.RM_sg_timePlayed_Alpha_Zen = Convert.ToInt32(Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("sg_timePlayed_Alpha_Zen").LongValue);
        RemoteConfigs.RM_sg_timePlayed_Delta_Zen = Convert.ToInt32(Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("sg_timePlayed_Delta_Zen").LongValue);

        RemoteConfigs.RM_sg_convertedUser_LevelsPlayed = Convert.ToInt32(Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("sg_convertedUser_LevelsPlayed").LongValue);

        RemoteConfigs.RM_fm_GameTimerValue = Convert.ToInt32(Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("fm_GameTimerValue").LongValue);
        RemoteConfigs.RM_fm_EachBlockScore = GetFloatValue("fm_EachBlockScore");
        RemoteConfigs.RM_fm_LevelUpExtraTime = GetFloatValue("fm_LevelUpExtraTime");

        RemoteConfigs.RM_fm_Combo1Time = GetFloatValue("fm_Combo1Time");
        RemoteConfigs.RM_fm_Combo1Alpha = GetFloatValue("fm_Combo1Alpha");
        RemoteConfigs.RM_fm_Combo1BlockCount = Convert.ToInt32(Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("fm_Combo1BlockCount").LongValue);
        RemoteConfigs.RM_fm_Combo1Advantega = Convert.ToInt32(Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("fm_Combo1Advantega").LongValue);

        RemoteConfigs.RM_fm_Combo2Time = GetFloatValue("fm_Combo2Time");
        RemoteConfigs.RM_fm_Combo2Alpha = GetFloatValue("fm_Combo2Alpha");
        RemoteConfigs.RM_fm_Combo2BlockCount = Convert.ToInt32(Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("fm_Combo2BlockCount").LongValue);
        RemoteConfigs.RM_fm_Combo2Advantega = Convert.ToInt32(Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("fm_Combo2Advantega").LongValue);

        RemoteConfigs.RM_fm_LevelUpAlpha = GetFloatValue("fm_LevelUpAlpha");
        RemoteConfigs.RM_fm_LevelUpPow = GetFloatValue("fm_LevelUpPow");

        RemoteConfigs.RM_fm_PowerUpItemExtraTimeValue = GetFloatValue("fm_PowerUpItemExtraTimeValue");
        RemoteConfigs.RM_fm_PowerUpItemTimeProbability = Convert.ToInt32(Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("fm_PowerUpItemTimeProbability").LongValue);
        RemoteConfigs.RM_fm_NoPowerUpItemExtraTimeValue = GetFloatValue("fm_NoPowerUpItemExtraTimeValue");
        RemoteConfigs.RM_fm_NoPowerUpItemTimeProbability = Convert.ToInt32(Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("fm_NoPowerUpItemTimeProbability").LongValue);
        RemoteConfigs.RM_fm_ReviveTime = GetFloatValue("fm_ReviveTime");
        RemoteConfigs.RemoteConfig_Ads_Ratio = Convert.ToInt32(Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("ads_ratio").LongValue);
        RemoteConfigs.RemoteConfig_Rate_MaybeLater = Convert.ToInt32(Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("rate_maybelater").LongValue);
        RemoteConfigs.RemoteConfig_Rate_NoThanks = Convert.ToInt32(Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("rate_nothanks").LongValue);
        RemoteConfigs.RemoteConfig_CrossPromo_Freq = Convert.ToInt32(Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("cross_promo_freq_hour").LongValue);

        RemoteConfigs.RemoteConfig_Ads_Ratio_FastMode = Convert.ToInt32(Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("ads_ratio_fast").LongValue);

        // Percent keys become fractions: 25 becomes 25 / 100.0F = 0.25, and dividing by a float
        // literal keeps the fraction that integer division would drop.
        RemoteConfigs.RM_BigRewardType3LaterPossibility = (Convert.ToInt32(Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("notif_type_3_big_reward_possibility_percent").LongValue) / 100.0F);
        RemoteConfigs.RM_BigRewardType2LaterPossibility = (Convert.ToInt32(Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("notif_type_2_big_reward_possibility_percent").LongValue) / 100.0F);
        RemoteConfigs.RM_BigRewardType1LaterPossibility = (Convert.ToInt32(Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("notif_type_1_big_reward_possibility_percent").LongValue) / 100.0F);
        RemoteConfigs.RM_NotifBigRewardCount = Convert.ToInt32(Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("notif_big_reward_count_int").LongValue);


        RemoteConfigs.RM_type1NotifHour = Convert.ToInt32(Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("type1_Notif_Hour").LongValue);
        RemoteConfigs.RM_type2NotifHour = Convert.ToInt32(Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("type2_Notif_Hour").LongValue);
        RemoteConfigs.RM_type3NotifHour = Convert.ToInt32(Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("type3_Notif_Hour").LongValue);

        RemoteConfigs.ShowAdOnPLevels = Convert.ToInt32(Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("show_ad_on_p_levels").LongValue);
        RemoteConfigs.InitialHints = Convert.ToInt32(Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("initial_hints").LongValue);

        RemoteConfigs.RemoteConfig_TimeToShowAds = Convert.ToInt32(Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("time_to_show_ads").LongValue);
        RemoteConfigs.RemoteConfig_TimeToShowRate = Convert.ToInt32(Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("time_to_show_rate").LongValue);
        RemoteConfigs.RemoteConfig_TimeToShowRate_VIPVersion = Convert.ToInt32(Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("time_to_show_rate_vip_version").LongValue);
        RemoteConfigs.RemoteConfig_NoAds_ReShown = Convert.ToInt32(Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("time_to_reshow_noads").LongValue);
        RemoteConfigs.RemoteConfig_TimetoShowNoAdsShop_VIPVersion = Convert.ToInt32(Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("time_to_show_noads_shop_vip_version").LongValue);
        RemoteConfigs.RemoteConfig_FirstTimetoShowVIP = Convert.ToInt32(Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("time_to_show_vip").LongValue);

        RemoteConfigs.RemoteConfig_TimeToShowAds_SecondPhase = Convert.ToInt32(Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("time_to_show_ads_second_phase").LongValue);

        RemoteConfigs.RemoteConfig_Ads_Ratio_SecondPhase = Convert.ToInt32(Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("ads_ratio_second_phase").LongValue);

        RemoteConfigs.is_active_disable_ironsource_test_for_crash = Convert.ToInt32(Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("is_active_disable_ironsource_test_for_crash").LongValue);
        // Runs only after every assignment above has completed without throwing.
        CrossPromoManager.DownloadCrossPromoAppsData();

    }


    /// <summary>
    /// Reads a float as the console writes it, with a dot, whatever the device's culture. An empty
    /// or malformed value is logged and reads as -999, which RemoteConfigSetter takes for not set.
    /// </summary>
    float GetFloatValue(string key)
    {
        float value;
        // NumberStyles.Float accepts surrounding whitespace, a leading sign, a dot and an exponent
        // but no thousands separator: " 2.5 " gives 2.5 and "1e2" gives 100, while "1,000" fails.
        if (float.TryParse(Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(key).StringValue, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            return value;
        GameAnalytics.NewErrorEvent(GAErrorSeverity.Error, "InitializeFirebase: " + key + " is not a number");
        // A console value of exactly -999 can't be told apart from this fallback.
        return -999;
    }

    /// <summary>
    /// Lists the keys known to Remote Config through DebugLog, one per line with four spaces of
    /// indent.
    /// </summary>
    public void DisplayAllKeys()
    {
        DebugLog("Current Keys:");
        System.Collections.Generic.IEnumerable<string> keys = Firebase.RemoteConfig.FirebaseRemoteConfig.Keys;
        foreach (string key in keys)
        {
            DebugLog("    " + key);
        }
    }

    public Task FetchDataAsync()
    {
        DebugLog("######## Fetching data...");
        // A zero cache expiration asks the backend for fresh values on every call instead of
        // serving cached ones, leaving the backend's throttling, handled in FetchComplete, as the
        // only limit.
        System.Threading.Tasks.Task fetchTask = Firebase.RemoteConfig.FirebaseRemoteConfig.FetchAsync(
            TimeSpan.Zero);
        // ContinueWith with no options runs FetchComplete whether the fetch succeeded, faulted or
        // was canceled; the returned task faults only if FetchComplete itself throws.
        return fetchTask.ContinueWith(FetchComplete);
    }

    void FetchComplete(Task fetchTask)
    {
        // IsCompleted is also true for canceled and faulted tasks, so these checks must stay in
        // this order for the last branch to mean success.
        if (fetchTask.IsCanceled)
        {
            DebugLog("######## Fetch canceled.");
        }
        else if (fetchTask.IsFaulted)
        {
            DebugLog("######## Fetch encountered an error.");
        }
        else if (fetchTask.IsCompleted)
        {
            DebugLog("######## Fetch completed successfully!");
        }

        // The log above only reports the task; what happens to the values is decided by
        // Info.LastFetchStatus, which describes the most recent fetch.
        var info = FirebaseRemoteConfig.Info;
        switch (info.LastFetchStatus)
        {
            case LastFetchStatus.Success:
                // Fetched values become visible to GetValue only once activated, so a failed or
                // pending fetch leaves the previously active values or defaults in place.
                FirebaseRemoteConfig.ActivateFetched();
                DebugLog(String.Format("######## Remote data loaded and ready (last fetch time {0}).",
                                      info.FetchTime));
                break;
            case LastFetchStatus.Failure:
                // Reasons other than Error and Throttled fall through with nothing logged.
                switch (info.LastFetchFailureReason)
                {
                    case FetchFailureReason.Error:
                        DebugLog("######## Fetch failed for unknown reason");
                        break;
                    case FetchFailureReason.Throttled:
                        DebugLog("######## Fetch throttled until " + info.ThrottledEndTime);
                        break;
                }
                break;
            case LastFetchStatus.Pending:
                DebugLog("######## Latest Fetch call still pending.");
                break;
        }
        // Reached after every fetch outcome, so RemoteConfigs is filled from fresh values after a
        // success and from the earlier active values or defaults otherwise.
        SetRemoteConfigVariables();

    }

    public void DebugLog(string s)
    {
    }
}
