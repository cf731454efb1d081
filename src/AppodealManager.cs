/*
 * Wraps the Appodeal ad SDK for the game's two modes. It sets the SDK up once, decides at each
 * break whether an interstitial is due, shows rewarded videos and hands their rewards to the
 * matching game controller, and reports play time to analytics. Awake registers this object as
 * listener and initializes the SDK, and Start then replaces the default interstitial intervals
 * with remote-config values. Update adds frame time to per-mode timers only while a level is
 * actually being played; the show methods read and clear those timers, as does a finished rewarded
 * video. Pause and quit send the collected play time.
 */
using System;
using System.Collections;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using Controller;
using GameAnalyticsSDK;
using UnityEngine;

/// <summary>
/// Lives on a scene object; the listener interfaces let the SDK call back into this component,
/// which is why Awake passes this instance to the permission and callback setters.
/// </summary>
public class AppodealManager : MonoBehaviour, IRewardedVideoAdListener, IPermissionGrantedListener, IInterstitialAdListener
{
    private const string appKey_android = "YOUR_APPODEAL_ANDROID_APP_KEY";

    private const string appKey_ios = "YOUR_APPODEAL_IOS_APP_KEY";

    /// <summary>
    /// Update dereferences this field and fastModeController every frame without a null check, so
    /// both must be assigned before the first frame; the reward callback also calls into them.
    /// </summary>
    public InGameController InGameController;

    public WorldController WorldController;

    public SFXController SFXController;

    /// <summary>
    /// Receives the hint reward from onRewardedVideoFinished.
    /// </summary>
    public ShopUIController shopUIController;

    public FastModeController fastModeController;

    private bool lastStateMenuMusic;

    /// <summary>
    /// Reads Android's Build.VERSION.SDK_INT through the Java bridge; the using block disposes the
    /// Java class reference once the value is read.
    /// </summary>
    private int GetSDKInt()
    {
        using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("android.os.Build$VERSION"))
        {
            return androidJavaClass.GetStatic<int>("SDK_INT");
        }
    }

    /// <summary>
    /// Runs before any Start, so the SDK is configured and initialized before Start reads remote
    /// values. The device check runs first, so any network it disables is disabled before
    /// initialize is called.
    /// </summary>
    public void Awake()
    {
        CheckForDisableIronsourceTestForCrash();
        Appodeal.requestAndroidMPermissions(this);
        Appodeal.setInterstitialCallbacks(this);
        Appodeal.setRewardedVideoCallbacks(this);
        Appodeal.disableLocationPermissionCheck();
        Appodeal.disableWriteExternalStoragePermissionCheck();
        Appodeal.setChildDirectedTreatment(false);
        Appodeal.setLogLevel(Appodeal.LogLevel.None);
        // Only interstitials get auto-caching here; other types are loaded through CachAd.
        Appodeal.setAutoCache(Appodeal.INTERSTITIAL, true);
        // PlayerPrefs.GetInt returns 0 for a missing key, so consent is passed as true only when
        // "result_gdpr" was stored as exactly 1. The iOS key is used on the iPhone player, and the
        // Android key on every other platform, the editor included.
        Appodeal.initialize(Application.platform == RuntimePlatform.IPhonePlayer ? appKey_ios : appKey_android, 131, PlayerPrefs.GetInt("result_gdpr") == 1);
    }

    /// <summary>
    /// Turns off one ad network for a fixed list of device models on Android API level 26 and
    /// above. The flag pref defaults to 1, so the check is on unless other code stores a different
    /// value. Because &amp;&amp; short-circuits, the SDK level is only queried when the flag is on.
    /// </summary>
    private void CheckForDisableIronsourceTestForCrash()
    {
        try
        {
            if ((PlayerPrefs.GetInt("is_active_disable_ironsource_test_for_crash", 1) == 1) && (GetSDKInt() >= 26))
            {
                string deviceModel = SystemInfo.deviceModel;
                // Each entry is a substring test on SystemInfo.deviceModel: one hit is enough,
                // order does not matter, and a model that merely contains an entry also matches.
                // string.Contains is ordinal and case-sensitive, so entries must match the
                // reported casing exactly.
                if (deviceModel.Contains("SM-A530F") ||
                    deviceModel.Contains("SM-A530X") ||
                    deviceModel.Contains("SM-G960U") ||
                    deviceModel.Contains("SM-G950F") ||
                    deviceModel.Contains("SM-N950N") ||
                    deviceModel.Contains("SM-N950XN") ||
                    deviceModel.Contains("ANE-LX2J") ||
                    deviceModel.Contains("HWV32") ||
                    deviceModel.Contains("ANE-LX1") ||
                    deviceModel.Contains("ANE-LX2") ||
                    deviceModel.Contains("ANE-LX3") ||
                    deviceModel.Contains("EML-AL00") ||
                    deviceModel.Contains("EML-L09") ||
                    deviceModel.Contains("EML-L29") ||
                    deviceModel.Contains("EML-TL00") ||
                    deviceModel.Contains("Redmi Note 5") ||
                    deviceModel.Contains("Redmi Note 5 Pro") ||
                    deviceModel.Contains("RNE-AL00") ||
                    deviceModel.Contains("SNE-AL00") ||
                    deviceModel.Contains("SM-N960U") ||
                    deviceModel.Contains("Pixel 2") ||
                    deviceModel.Contains("ONEPLUS A5010") ||
                    deviceModel.Contains("SM-G965F") ||
                    deviceModel.Contains("SM-G960F") ||
                    deviceModel.Contains("SM-G965U") ||
                    deviceModel.Contains("HTC U11 life") ||
                    deviceModel.Contains("X2-HT") ||
                    deviceModel.Contains("SM-G965N") ||
                    deviceModel.Contains("ASUS_X00TD") ||
                    deviceModel.Contains("LG-AS998") ||
                    deviceModel.Contains("LG-H930") ||
                    deviceModel.Contains("LG-H931") ||
                    deviceModel.Contains("LG-H932") ||
                    deviceModel.Contains("LG-H932PR") ||
                    deviceModel.Contains("LG-H933") ||
                    deviceModel.Contains("LG-LS998") ||
                    deviceModel.Contains("LG-US998") ||
                    deviceModel.Contains("LGM-V300K") ||
                    deviceModel.Contains("LGM-V300L") ||
                    deviceModel.Contains("LGM-V300S") ||
                    deviceModel.Contains("VS996") ||
                    deviceModel.Contains("LG-G710") ||
                    deviceModel.Contains("LM-G710") ||
                    deviceModel.Contains("LM-G710N") ||
                    deviceModel.Contains("LM-G710VM") ||
                    deviceModel.Contains("SM-A730F") ||
                    deviceModel.Contains("SM-A730X") ||
                    deviceModel.Contains("SM-A520L") ||
                    deviceModel.Contains("ONEPLUS A6013") ||
                    deviceModel.Contains("Moto G (5) Plus") ||
                    deviceModel.Contains("moto g(6) plus") ||
                    deviceModel.Contains("MI 8") ||
                    deviceModel.Contains("Pixel XL") ||
                    deviceModel.Contains("POT-LX1") ||
                    deviceModel.Contains("POT-LX1AF") ||
                    deviceModel.Contains("POT-LX3") ||
                    deviceModel.Contains("BLA-A09") ||
                    deviceModel.Contains("BLA-AL00") ||
                    deviceModel.Contains("BLA-L09") ||
                    deviceModel.Contains("BLA-L29") ||
                    deviceModel.Contains("BLA-TL00") ||
                    deviceModel.Contains("SM-G960F") ||
                    deviceModel.Contains("SM-G930F") ||
                    deviceModel.Contains("SM-G930X") ||
                    deviceModel.Contains("SM-A600N")
                )
                {
                    // The marker key makes the unique-user event fire once per install, until
                    // PlayerPrefs is cleared. The session event below fires on every matching
                    // Awake.
                    if (!PlayerPrefs.HasKey("disable_ironsource_test_for_crash_event_count"))
                    {
                        GameAnalytics.NewDesignEvent("disable_ironsource_test_for_crash:uniq_user_count");
                        PlayerPrefs.SetInt("disable_ironsource_test_for_crash_event_count", 1);
                    }
                    GameAnalytics.NewDesignEvent("disable_ironsource_test_for_crash:session_count");
                    // Runs on every matching Awake, not only the first, since nothing here records
                    // that it was done.
                    Appodeal.disableNetwork("ironsource");
                }
            }
        }
        catch (Exception e)
        {
            // Any failure in the check, the Java call included, is logged with the AM221 prefix
            // and swallowed, so Awake carries on with the rest of the SDK setup.
            GameAnalytics.NewErrorEvent(GAErrorSeverity.Error,"AM221:"+e.Message);
        }
    }

    /// <summary>
    /// Picks the zen interval in seconds. Example: if RemoteConfig_TimeToShowAds_SecondPhase is 10,
    /// a player with 51 levels played gets RemoteConfig_Ads_Ratio_SecondPhase, while one with
    /// exactly 50 still gets RemoteConfig_Ads_Ratio. Fast mode has a single remote interval.
    /// </summary>
    private void Start()
    {
        if (Common.Progress.TotalLevelPlayed() > DataStoredOnDevice.GameData.RemoteConfig_TimeToShowAds_SecondPhase * 5)
        {
            adTimer_Zen = DataStoredOnDevice.GameData.RemoteConfig_Ads_Ratio_SecondPhase;
        }
        else
        {
            adTimer_Zen = DataStoredOnDevice.GameData.RemoteConfig_Ads_Ratio;
        }
        adTimer_Fast = DataStoredOnDevice.GameData.RemoteConfig_Ads_Ratio_FastMode;

        // These are the persisted play-time fields, not this session's counters, which are still
        // zero here. The user property is pushed with sendData true only when both modes exceed
        // 10; PlayTimeUserPropertySetter still applies its own level threshold.
        if (DataStoredOnDevice.GameData.fastModePlayedTime > 10f && DataStoredOnDevice.GameData.zenModePlayedTime>10f)
        {
            PlayTimeUserPropertySetter(true);
        }
    }


    /// <summary>
    /// Seconds since this component started, counted every frame whatever the game state and never
    /// reset, so each pause event sends the running session total.
    /// </summary>
    public float totalPlayTime;

    /// <summary>
    /// Time collected for the user property. PlayTimeUserPropertySetter zeroes both D fields after
    /// each use, so they only hold time since the last call.
    /// </summary>
    public float zenModePlayTimeD;

    public float fastModePlayTimeD;

    /// <summary>
    /// Session totals sent with the play-time event. They are never cleared, so successive pause
    /// events repeat a growing total.
    /// </summary>
    public float zenModePlayTime;

    public float fastModePlayTime;

    /// <summary>
    /// Zen timers advance only while InGameController is enabled and in State.InGame. Fast timers
    /// advance only while fast mode is InGame and GameRunning, so menus and other states do not
    /// count toward an interval. Time.deltaTime is scaled, so frames with timeScale 0 add nothing.
    /// </summary>
    private void Update()
    {
        totalPlayTime += Time.deltaTime;

        if (InGameController.enabled)
        {
            if (InGameController.state == InGameController.State.InGame)
            {
                t_Zen_Interstitial = t_Zen_Interstitial + Time.deltaTime;
                t_Zen_Played = t_Zen_Played + Time.deltaTime;
            }
           
        }
     

        if (fastModeController.enabled)
        {
            if(fastModeController.FastModeState == FastMode.FastModeState.InGame)
            {
                if (fastModeController.FastMode_InGame_State == FastMode.FastMode_InGame_State.GameRunning)
                {
                    t_Fast_Interstitial = t_Fast_Interstitial + Time.deltaTime;
                    t_Fast_Played = t_Fast_Played + Time.deltaTime;
                }
            }
         
        }
    }


    /// <summary>
    /// Default of 60 seconds; Start overwrites both intervals before the first Update, so the
    /// default only matters if Start has not run.
    /// </summary>
    private float adTimer_Zen = 60f;

    private float adTimer_Fast = 60f;

    /// <summary>
    /// Seconds of active play since the last interstitial shown by this class or the last finished
    /// rewarded video. The value keeps growing while no ad can be shown, so once one loads, the
    /// next eligible break shows it at once.
    /// </summary>
    private float t_Zen_Interstitial;

    private float t_Fast_Interstitial;

    /// <summary>
    /// Play time not yet added to the totals. Unlike the interstitial timers, these are cleared
    /// each time they are added, so no second of play is counted twice.
    /// </summary>
    private float t_Zen_Played;

    private float t_Fast_Played;

    /// <summary>
    /// Each value maps to one placement family in ShowRewardedVideoDelay, and that placement's
    /// prefix maps back to one reward handler in onRewardedVideoFinished. Adding a value needs an
    /// entry in both places.
    /// </summary>
    public enum RewardedAd_Type
    {
        ShopHint_1,
        FastMode_Revive,
        FastMode_Powerup,
        SpecialHint,
        PreviewWorld
    }

    /// <summary>
    /// 0 loads the interstitial and 1 the rewarded video, each only if not already loaded. 2 loads
    /// whichever of the two is missing; when both are missing it issues a single cache with 131
    /// (both types), the same value initialize gets. When both are loaded, and for any other
    /// argument, nothing happens.
    /// </summary>
    public static void CachAd(int type)
    {
        // Static, and it reads only the SDK's loaded flags, so it can be called without an
        // AppodealManager instance.
        if (type == 0)
        {
            if (!Appodeal.isLoaded(Appodeal.INTERSTITIAL))
            {
                Appodeal.cache(Appodeal.INTERSTITIAL);
            }
        }
        else if (type == 1)
        {
            if (!Appodeal.isLoaded(Appodeal.REWARDED_VIDEO))
            {
                Appodeal.cache(Appodeal.REWARDED_VIDEO);
            }
        }
        else if (type == 2)
        {
            if (Appodeal.isLoaded(Appodeal.INTERSTITIAL) && !Appodeal.isLoaded(Appodeal.REWARDED_VIDEO))
            {
                Appodeal.cache(Appodeal.REWARDED_VIDEO);
                return;
            }
            if (Appodeal.isLoaded(Appodeal.REWARDED_VIDEO) && !Appodeal.isLoaded(Appodeal.INTERSTITIAL))
            {
                Appodeal.cache(Appodeal.INTERSTITIAL);
                return;
            }
            if (!Appodeal.isLoaded(Appodeal.REWARDED_VIDEO) && !Appodeal.isLoaded(Appodeal.INTERSTITIAL))
            {
                Appodeal.cache(131);
            }
        }
    }

    /// <summary>
    /// Adds the fast-mode play time since the last call to both play-time totals. The interstitial
    /// timer itself is cleared only when an ad is shown here or a rewarded video finishes.
    /// </summary>
    public bool ShowInterstitialVideo_FastMode()
    {
        fastModePlayTimeD += t_Fast_Played;
        fastModePlayTime += t_Fast_Played;
        t_Fast_Played = 0f;

        // Because the play time is added before this early return, it is still collected for
        // no-ads users.
        if (DataStoredOnDevice.GameData.IsNoAds)
        {
            return false;
        }



        if (Appodeal.isLoaded(Appodeal.INTERSTITIAL))
        {
            // This path has no progress gate and checks isLoaded only. Example: with adTimer_Fast
            // at 90, a break after 60 s of running play returns false and keeps the 60 s; after
            // another 30 s, the next break shows an ad.
            if (t_Fast_Interstitial >= adTimer_Fast)
            {
                // The view counter is bumped and the timer cleared before show is called, so both
                // happen even when show returns false.
                FA_Send_event_view_interstitial();
                t_Fast_Interstitial = 0f;


                // RM_AB_test_Value 999 selects the plain placement and 0 the A placement. Every
                // other value, 1 included, selects the B placement. The method returns show's own
                // result.
                if (DataStoredOnDevice.GameData.RM_AB_test_Value == 999)
                {
                    return Appodeal.show(Appodeal.INTERSTITIAL, "interstitial_fast");
                }
                else if (DataStoredOnDevice.GameData.RM_AB_test_Value == 0)
                {
                    return Appodeal.show(Appodeal.INTERSTITIAL, "interstitial_fast_A");
                }
                else
                {
                    return Appodeal.show(Appodeal.INTERSTITIAL, "interstitial_fast_B");
                }

            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Zen play time since the last call is only added to the totals once more than 50 levels have
    /// been played.
    /// </summary>
    public bool ShowInterstitialVideo(bool isPLevel)
    {
        // At 50 or fewer levels, the zen time since the last call is dropped rather than carried
        // over, because t_Zen_Played is cleared either way.
        if (DataStoredOnDevice.GameData.TotalLevelPlayed > 50)
        {
            zenModePlayTimeD += t_Zen_Played;
            zenModePlayTime += t_Zen_Played;
        }
        t_Zen_Played = 0f;

        if (DataStoredOnDevice.GameData.IsNoAds)
        {
            return false;
        }

        // Ads start only after the player is past world 1 or ProgressWorld1 exceeds
        // RemoteConfig_TimeToShowAds * 5. Example: with a remote value of 4, ProgressWorld1 must
        // be at least 21.
        if (DataStoredOnDevice.GameData.WorldProgress > 1 ||
            DataStoredOnDevice.GameData.ProgressWorld1 > DataStoredOnDevice.GameData.RemoteConfig_TimeToShowAds * 5)
        {
            // An ad must be both loaded and showable. Otherwise the method returns false and
            // t_Zen_Interstitial keeps growing.
            if (Appodeal.isLoaded(Appodeal.INTERSTITIAL) && Appodeal.canShow(Appodeal.INTERSTITIAL))
            {
                // Three ways to show, tried in order. First, when isPLevel is true and the
                // ShowAdOnPLevels pref is 1, the ad shows whatever the timer says. Second, the
                // one-time first show. Third, the timer branch.
                if (isPLevel && PlayerPrefs.GetInt("ShowAdOnPLevels") == 1)
                {
                    FA_Send_event_view_interstitial();
                    t_Zen_Interstitial = 0f;
                    
                    // Zen mapping: 0 selects A, 1 selects B, and any other value the plain
                    // placement. The fast-mode method maps 999 to plain instead.
                    if (DataStoredOnDevice.GameData.RM_AB_test_Value == 0)
                    {
                        return Appodeal.show(Appodeal.INTERSTITIAL, "interstitial_zen_A");
                    }

                    else if (DataStoredOnDevice.GameData.RM_AB_test_Value == 1)
                    {
                        return Appodeal.show(Appodeal.INTERSTITIAL, "interstitial_zen_B");
                    }
      
                    else
                    {
                        return Appodeal.show(Appodeal.INTERSTITIAL, "interstitial_zen");

                    }


                }

                // İlk defa show edilecekse
                else if (DataStoredOnDevice.GameData.ProgressWorld1 ==
                         DataStoredOnDevice.GameData.RemoteConfig_TimeToShowAds * 5 + 1 &&
                         PlayerPrefs.GetInt("firstTimeShowAd") == 0)
                {
                    // The first-time check needs ProgressWorld1 to equal exactly the gate value
                    // plus one (21 when the remote value is 4) and the firstTimeShowAd pref to
                    // still be 0. The pref is set before show, so this branch fires at most once
                    // per install, even if show fails.
                    FA_Send_event_view_interstitial();
                    PlayerPrefs.SetInt("firstTimeShowAd", 1);
                    t_Zen_Interstitial = 0f;
                    
                    if (DataStoredOnDevice.GameData.RM_AB_test_Value == 0)
                    {
                        return Appodeal.show(Appodeal.INTERSTITIAL, "interstitial_zen_A");
                    }

                    else if (DataStoredOnDevice.GameData.RM_AB_test_Value == 1)
                    {
                        return Appodeal.show(Appodeal.INTERSTITIAL, "interstitial_zen_B");
                    }
        
                    else
                    {
                        return Appodeal.show(Appodeal.INTERSTITIAL, "interstitial_zen");

                    }

                }


                //interstitial zamanlayıcısı ona ulaştıysa göster
                else if (t_Zen_Interstitial >= adTimer_Zen)
                {
                    // Example: with adTimer_Zen at 45 and 50 s of in-game time, this shows an ad
                    // and counting restarts from zero. At 40 s, the method falls through to false
                    // and the 40 s carry over to the next break.
                    FA_Send_event_view_interstitial();
                    t_Zen_Interstitial = 0f;
                    
                    if (DataStoredOnDevice.GameData.RM_AB_test_Value == 0)
                    {
                        return Appodeal.show(Appodeal.INTERSTITIAL, "interstitial_zen_A");
                    }

                    else if (DataStoredOnDevice.GameData.RM_AB_test_Value == 1)
                    {
                        return Appodeal.show(Appodeal.INTERSTITIAL, "interstitial_zen_B");
                    }
      
                    else
                    {
                        return Appodeal.show(Appodeal.INTERSTITIAL, "interstitial_zen");

                    }

                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        // Reached only when the progress gate is closed. Timers are not touched, so play before
        // the gate opens still counts toward the first timed ad.
        return false;
    }

    /// <summary>
    /// Returns immediately. The ad, or the unavailable message, comes 0.2 s later from the
    /// coroutine, and the reward arrives later still through onRewardedVideoFinished.
    /// </summary>
    public void ShowRewardedVideo(RewardedAd_Type rewardedAd_Type)
    {
        StartCoroutine(ShowRewardedVideoDelay(rewardedAd_Type));
    }

    private IEnumerator ShowRewardedVideoDelay(RewardedAd_Type rewardedAd_Type)
    {
        // WaitForSeconds uses scaled time, so with Time.timeScale at 0 the coroutine waits until
        // time runs again. It also stops if this GameObject is deactivated or destroyed.
        yield return new WaitForSeconds(0.2f);
        // When IsNBO is true, the request is dropped silently: no ad and no message box.
        if (!DataStoredOnDevice.GameData.IsNBO)
        {
            var placement = "";
            // The placement name carries the reward kind, and onRewardedVideoFinished matches on
            // its prefix, so names here and the Contains checks there must agree. Test value 0
            // adds _A, 1 adds _B, and any other value uses the plain name.
            switch (rewardedAd_Type)
            {
                case RewardedAd_Type.ShopHint_1:
                    if (DataStoredOnDevice.GameData.RM_AB_test_Value == 0)
                    {
                        placement = "reward_hint_A";
                    }
                    else if (DataStoredOnDevice.GameData.RM_AB_test_Value == 1)
                    {
                        placement = "reward_hint_B";
                    }
                    else
                    {
                        placement = "reward_hint";
                    }

                    break;
                case RewardedAd_Type.FastMode_Revive:
                    if (DataStoredOnDevice.GameData.RM_AB_test_Value == 0)
                    {
                        placement = "reward_revive_A";
                    }
                    else if (DataStoredOnDevice.GameData.RM_AB_test_Value == 1)
                    {
                        placement = "reward_revive_B";
                    }
                    else
                    {
                        placement = "reward_revive";
                    }

                    break;
                case RewardedAd_Type.FastMode_Powerup:
                    if (DataStoredOnDevice.GameData.RM_AB_test_Value == 0)
                    {
                        placement = "reward_powerup_A";
                    }
                    else if (DataStoredOnDevice.GameData.RM_AB_test_Value == 1)
                    {
                        placement = "reward_powerup_B";
                    }
                    else
                    {
                        placement = "reward_powerup";
                    }

                    break;
                case RewardedAd_Type.SpecialHint:
                    if (DataStoredOnDevice.GameData.RM_AB_test_Value == 0)
                    {
                        placement = "reward_specialhint_A";
                    }
                    else if (DataStoredOnDevice.GameData.RM_AB_test_Value == 1)
                    {
                        placement = "reward_specialhint_B";
                    }
                    else
                    {
                        placement = "reward_specialhint";
                    }

                    break;
                case RewardedAd_Type.PreviewWorld:
                    if (DataStoredOnDevice.GameData.RM_AB_test_Value == 0)
                    {
                        placement = "reward_prevworld_A";
                    }
                    else if (DataStoredOnDevice.GameData.RM_AB_test_Value == 1)
                    {
                        placement = "reward_prevworld_B";
                    }
                    else
                    {
                        placement = "reward_prevworld";
                    }

                    break;
            }

            // Both loaded and canShow are required. Otherwise the player gets the AD_NotAvailable
            // message, and nothing is cached here, so a later attempt depends on a CachAd call
            // made elsewhere.
            if (Appodeal.isLoaded(Appodeal.REWARDED_VIDEO) && Appodeal.canShow(Appodeal.REWARDED_VIDEO))
            {
                Appodeal.show(Appodeal.REWARDED_VIDEO, placement);
            }
            else
            {
                WorldController.ShowMessageBox(WorldController.MessageBoxReason.AD_NotAvailable);
            }
        }
    }

    /// <summary>
    /// Checks only the loaded flag, so it can be true while ShowRewardedVideo still shows the
    /// unavailable message because canShow is false.
    /// </summary>
    public bool IsRewardedAdLoaded()
    {
        return Appodeal.isLoaded(Appodeal.REWARDED_VIDEO);
    }

    #region INTERSTITIAL

    /// <summary>
    /// The load, failure, show, close and expiry callbacks have no body; the listener interfaces
    /// require them, and nothing in this class reacts to those events.
    /// </summary>
    public void onInterstitialLoaded(bool isPrecache)
    {
    }

    public void onInterstitialFailedToLoad()
    {
    }

    public void onInterstitialShown()
    {
    }

    /// <summary>
    /// Keeps a persisted count of interstitial show attempts and reports only the milestones 1
    /// through 10, then 20, 30, 40 and 50. Example: the 11th call stores 11 and sends nothing,
    /// while the 20th stores 20 and sends 20. It runs before show, so a failed show still counts,
    /// and exceptions are logged with the FA102 prefix.
    /// </summary>
    void FA_Send_event_view_interstitial()
    {
        try
        {
            PlayerPrefs.SetInt("firebase_analytic_view_interstetial", PlayerPrefs.GetInt("firebase_analytic_view_interstetial", 0) + 1);

            if (PlayerPrefs.GetInt("firebase_analytic_view_interstetial", 0) == 1)
            {
                FirebaseAnalyticsController.SendEvent_view_interstetial(1);
            }
            else if (PlayerPrefs.GetInt("firebase_analytic_view_interstetial", 0) == 2)
            {
                FirebaseAnalyticsController.SendEvent_view_interstetial(2);
            }
            else if (PlayerPrefs.GetInt("firebase_analytic_view_interstetial", 0) == 3)
            {
                FirebaseAnalyticsController.SendEvent_view_interstetial(3);
            }
            else if (PlayerPrefs.GetInt("firebase_analytic_view_interstetial", 0) == 4)
            {
                FirebaseAnalyticsController.SendEvent_view_interstetial(4);
            }
            else if (PlayerPrefs.GetInt("firebase_analytic_view_interstetial", 0) == 5)
            {
                FirebaseAnalyticsController.SendEvent_view_interstetial(5);
            }
            else if (PlayerPrefs.GetInt("firebase_analytic_view_interstetial", 0) == 6)
            {
                FirebaseAnalyticsController.SendEvent_view_interstetial(6);
            }
            else if (PlayerPrefs.GetInt("firebase_analytic_view_interstetial", 0) == 7)
            {
                FirebaseAnalyticsController.SendEvent_view_interstetial(7);
            }
            else if (PlayerPrefs.GetInt("firebase_analytic_view_interstetial", 0) == 8)
            {
                FirebaseAnalyticsController.SendEvent_view_interstetial(8);
            }
            else if (PlayerPrefs.GetInt("firebase_analytic_view_interstetial", 0) == 9)
            {
                FirebaseAnalyticsController.SendEvent_view_interstetial(9);
            }
            else if (PlayerPrefs.GetInt("firebase_analytic_view_interstetial", 0) == 10)
            {
                FirebaseAnalyticsController.SendEvent_view_interstetial(10);
            }

            else if (PlayerPrefs.GetInt("firebase_analytic_view_interstetial", 0) == 20)
            {
                FirebaseAnalyticsController.SendEvent_view_interstetial(20);
            }

            else if (PlayerPrefs.GetInt("firebase_analytic_view_interstetial", 0) == 30)
            {
                FirebaseAnalyticsController.SendEvent_view_interstetial(30);
            }

            else if (PlayerPrefs.GetInt("firebase_analytic_view_interstetial", 0) == 40)
            {
                FirebaseAnalyticsController.SendEvent_view_interstetial(40);
            }

            else if (PlayerPrefs.GetInt("firebase_analytic_view_interstetial", 0) == 50)
            {
                FirebaseAnalyticsController.SendEvent_view_interstetial(50);
            }




        }
        catch(Exception e)
        {
            GameAnalytics.NewErrorEvent(GAErrorSeverity.Error, "FA102:" + e.Message);
        }
    }

    public void onInterstitialClosed()
    {
    }

    /// <summary>
    /// Uses the same milestone scheme as the view counter but with its own key, driven by the SDK
    /// click callback. Events go out at clicks 1 to 10, 20, 30, 40 and 50, and any exception is
    /// logged with the FA103 prefix.
    /// </summary>
    public void onInterstitialClicked()
    {
        try
        {
            PlayerPrefs.SetInt("firebase_analytic_clicked_interstetial", PlayerPrefs.GetInt("firebase_analytic_clicked_interstetial", 0) + 1);

            if (PlayerPrefs.GetInt("firebase_analytic_clicked_interstetial", 0) == 1)
            {
                FirebaseAnalyticsController.SendEvent_clicked_interstetial(1);
            }
            else if (PlayerPrefs.GetInt("firebase_analytic_clicked_interstetial", 0) == 2)
            {
                FirebaseAnalyticsController.SendEvent_clicked_interstetial(2);
            }
            else if (PlayerPrefs.GetInt("firebase_analytic_clicked_interstetial", 0) == 3)
            {
                FirebaseAnalyticsController.SendEvent_clicked_interstetial(3);
            }
            else if (PlayerPrefs.GetInt("firebase_analytic_clicked_interstetial", 0) == 4)
            {
                FirebaseAnalyticsController.SendEvent_clicked_interstetial(4);
            }
            else if (PlayerPrefs.GetInt("firebase_analytic_clicked_interstetial", 0) == 5)
            {
                FirebaseAnalyticsController.SendEvent_clicked_interstetial(5);
            }
            else if (PlayerPrefs.GetInt("firebase_analytic_clicked_interstetial", 0) == 6)
            {
                FirebaseAnalyticsController.SendEvent_clicked_interstetial(6);
            }
            else if (PlayerPrefs.GetInt("firebase_analytic_clicked_interstetial", 0) == 7)
            {
                FirebaseAnalyticsController.SendEvent_clicked_interstetial(7);
            }
            else if (PlayerPrefs.GetInt("firebase_analytic_clicked_interstetial", 0) == 8)
            {
                FirebaseAnalyticsController.SendEvent_clicked_interstetial(8);
            }
            else if (PlayerPrefs.GetInt("firebase_analytic_clicked_interstetial", 0) == 9)
            {
                FirebaseAnalyticsController.SendEvent_clicked_interstetial(9);
            }
            else if (PlayerPrefs.GetInt("firebase_analytic_clicked_interstetial", 0) == 10)
            {
                FirebaseAnalyticsController.SendEvent_clicked_interstetial(10);
            }

            else if (PlayerPrefs.GetInt("firebase_analytic_clicked_interstetial", 0) == 20)
            {
                FirebaseAnalyticsController.SendEvent_clicked_interstetial(20);
            }

            else if (PlayerPrefs.GetInt("firebase_analytic_clicked_interstetial", 0) == 30)
            {
                FirebaseAnalyticsController.SendEvent_clicked_interstetial(30);
            }

            else if (PlayerPrefs.GetInt("firebase_analytic_clicked_interstetial", 0) == 40)
            {
                FirebaseAnalyticsController.SendEvent_clicked_interstetial(40);
            }

            else if (PlayerPrefs.GetInt("firebase_analytic_clicked_interstetial", 0) == 50)
            {
                FirebaseAnalyticsController.SendEvent_clicked_interstetial(50);
            }
        }
        catch (Exception e)
        {
            GameAnalytics.NewErrorEvent(GAErrorSeverity.Error, "FA103:" + e.Message);
        }
    }

    public void onInterstitialExpired()
    {
    }

    #endregion


    /// <summary>
    /// Responses to the permission request made in Awake are ignored.
    /// </summary>
    public void writeExternalStorageResponse(int result)
    {
    }

    public void accessCoarseLocationResponse(int result)
    {
    }

    #region REWARDED VIDEO

    public void onRewardedVideoLoaded()
    {
    }

    public void onRewardedVideoFailedToLoad()
    {
    }

    public void onRewardedVideoShown()
    {
    }

    public void onRewardedVideoLoaded(bool precache)
    {
    }

    /// <summary>
    /// A finished rewarded video counts as an ad for both modes. Pending play time in each mode is
    /// folded into the totals, and both interstitial timers restart, so the next interstitial in
    /// either mode needs a full interval. Zen time is added here without the 50-level condition
    /// used in ShowInterstitialVideo.
    /// </summary>
    public void onRewardedVideoFinished(double amount, string name)
    {
        try {
            zenModePlayTime += t_Zen_Played;
            zenModePlayTimeD += t_Zen_Played;
            t_Zen_Interstitial = 0f;
            t_Zen_Played = 0f;

            fastModePlayTime += t_Fast_Played;
            fastModePlayTimeD += t_Fast_Played;
            t_Fast_Interstitial = 0f;
            t_Fast_Played = 0f;
            // Matching is by substring in this order, so A and B names reach the same handler as
            // the plain name. reward_specialhint does not contain reward_hint, so it reaches its
            // own branch. Only hint rewards advance the rewarded view counter.
            if (name.Contains("reward_hint"))
            {
                FA_SendEvent_rewardAds();
                shopUIController.OnRewardedVideoFinished();
            }
            else if (name.Contains("reward_revive"))
            {
                fastModeController.Revive();
            }
            else if (name.Contains("reward_powerup"))
            {
                fastModeController.PlayWithPowerUp();
            }
            else if (name.Contains("reward_specialhint"))
            {
                InGameController.OnRewardedVideoFinished_SpecialHint();
            }
            else if (name.Contains("reward_prevworld"))
            {
                WorldController.OnRewardedVideoFinished_PreviewWorld();
            }
            else
            {
                // An unknown name, or a null name that makes Contains throw, ends in the catch
                // with the AM479 prefix. No reward is given, but the timers above have already
                // been cleared.
                throw new Exception("unkown placement name for rewarded ads:" + name);
            }
        }
        catch (Exception e)
        {
            GameAnalytics.NewErrorEvent(GAErrorSeverity.Error, "AM479:" + e.Message);
        }
    }

    public void onRewardedVideoExpired()
    {
    }

    /// <summary>
    /// Closing without finishing grants nothing, since rewards are handed out only in
    /// onRewardedVideoFinished.
    /// </summary>
    public void onRewardedVideoClosed(bool finished)
    {
    }


    /// <summary>
    /// Counts completed hint rewards in a persisted pref and reports milestones 1 to 10, 15, 20,
    /// 25, 30, every 10 up to 100, then 150, 200, 300, 400 and 500. The first reward also sends
    /// rewardedads_view. Example: the 35th reward stores 35 and sends nothing.
    /// </summary>
    void FA_SendEvent_rewardAds()
    {
        try
        {
            PlayerPrefs.SetInt("firebase_analytic_view_rewarded", PlayerPrefs.GetInt("firebase_analytic_view_rewarded", 0) + 1);

            if (PlayerPrefs.GetInt("firebase_analytic_view_rewarded", 0) == 1)
            {
                FirebaseAnalyticsController.SendEvent_view_rewarded(1);


                FirebaseAnalyticsController.SendEvent_rewardedads_view();

            }
            else if (PlayerPrefs.GetInt("firebase_analytic_view_rewarded", 0) == 2)
            {
                FirebaseAnalyticsController.SendEvent_view_rewarded(2);
            }
            else if (PlayerPrefs.GetInt("firebase_analytic_view_rewarded", 0) == 3)
            {
                FirebaseAnalyticsController.SendEvent_view_rewarded(3);
            }
            else if (PlayerPrefs.GetInt("firebase_analytic_view_rewarded", 0) == 4)
            {
                FirebaseAnalyticsController.SendEvent_view_rewarded(4);
            }
            else if (PlayerPrefs.GetInt("firebase_analytic_view_rewarded", 0) == 5)
            {
                FirebaseAnalyticsController.SendEvent_view_rewarded(5);
            }
            else if (PlayerPrefs.GetInt("firebase_analytic_view_rewarded", 0) == 6)
            {
                FirebaseAnalyticsController.SendEvent_view_rewarded(6);
            }
            else if (PlayerPrefs.GetInt("firebase_analytic_view_rewarded", 0) == 7)
            {
                FirebaseAnalyticsController.SendEvent_view_rewarded(7);
            }
            else if (PlayerPrefs.GetInt("firebase_analytic_view_rewarded", 0) == 8)
            {
                FirebaseAnalyticsController.SendEvent_view_rewarded(8);
            }
            else if (PlayerPrefs.GetInt("firebase_analytic_view_rewarded", 0) == 9)
            {
                FirebaseAnalyticsController.SendEvent_view_rewarded(9);
            }
            else if (PlayerPrefs.GetInt("firebase_analytic_view_rewarded", 0) == 10)
            {
                FirebaseAnalyticsController.SendEvent_view_rewarded(10);
            }

            else if (PlayerPrefs.GetInt("firebase_analytic_view_rewarded", 0) == 15)
            {
                FirebaseAnalyticsController.SendEvent_view_rewarded(15);
            }


            else if (PlayerPrefs.GetInt("firebase_analytic_view_rewarded", 0) == 20)
            {
                FirebaseAnalyticsController.SendEvent_view_rewarded(20);
            }

            else if (PlayerPrefs.GetInt("firebase_analytic_view_rewarded", 0) == 25)
            {
                FirebaseAnalyticsController.SendEvent_view_rewarded(25);
            }

            else if (PlayerPrefs.GetInt("firebase_analytic_view_rewarded", 0) == 30)
            {
                FirebaseAnalyticsController.SendEvent_view_rewarded(30);
            }

            else if (PlayerPrefs.GetInt("firebase_analytic_view_rewarded", 0) == 40)
            {
                FirebaseAnalyticsController.SendEvent_view_rewarded(40);
            }

            else if (PlayerPrefs.GetInt("firebase_analytic_view_rewarded", 0) == 50)
            {
                FirebaseAnalyticsController.SendEvent_view_rewarded(50);
            }

            else if (PlayerPrefs.GetInt("firebase_analytic_view_rewarded", 0) == 60)
            {
                FirebaseAnalyticsController.SendEvent_view_rewarded(60);
            }

            else if (PlayerPrefs.GetInt("firebase_analytic_view_rewarded", 0) == 70)
            {
                FirebaseAnalyticsController.SendEvent_view_rewarded(70);
            }

            else if (PlayerPrefs.GetInt("firebase_analytic_view_rewarded", 0) == 80)
            {
                FirebaseAnalyticsController.SendEvent_view_rewarded(80);
            }

            else if (PlayerPrefs.GetInt("firebase_analytic_view_rewarded", 0) == 90)
            {
                FirebaseAnalyticsController.SendEvent_view_rewarded(90);
            }

            else if (PlayerPrefs.GetInt("firebase_analytic_view_rewarded", 0) == 100)
            {
                FirebaseAnalyticsController.SendEvent_view_rewarded(100);
            }


            else if (PlayerPrefs.GetInt("firebase_analytic_view_rewarded", 0) == 150)
            {
                FirebaseAnalyticsController.SendEvent_view_rewarded(150);
            }

            else if (PlayerPrefs.GetInt("firebase_analytic_view_rewarded", 0) == 200)
            {
                FirebaseAnalyticsController.SendEvent_view_rewarded(200);
            }

            else if (PlayerPrefs.GetInt("firebase_analytic_view_rewarded", 0) == 300)
            {
                FirebaseAnalyticsController.SendEvent_view_rewarded(300);
            }

            else if (PlayerPrefs.GetInt("firebase_analytic_view_rewarded", 0) == 400)
            {
                FirebaseAnalyticsController.SendEvent_view_rewarded(400);
            }

            else if (PlayerPrefs.GetInt("firebase_analytic_view_rewarded", 0) == 500)
            {
                FirebaseAnalyticsController.SendEvent_view_rewarded(500);
            }

        }
        catch (Exception e)
        {
            GameAnalytics.NewErrorEvent(GAErrorSeverity.Error, "FA104:" + e.Message);
        }
    }

    #endregion

    #region PLAYTIME

    /// <summary>
    /// Quit and pause both send the session totals and push the user property with sendData false.
    /// Because the totals are never reset, a session paused twice sends its running totals twice.
    /// </summary>
    private void OnApplicationQuit()
    {
        FirebaseAnalyticsController.SendEvent_PlayTime(totalPlayTime, zenModePlayTime, fastModePlayTime);
        PlayTimeUserPropertySetter(false);
    }

    /// <summary>
    /// Resuming does nothing here; regaining focus is handled in OnApplicationFocus.
    /// </summary>
    void OnApplicationPause(bool isPaused)
    {
        if (isPaused)
        {
            FirebaseAnalyticsController.SendEvent_PlayTime(totalPlayTime, zenModePlayTime, fastModePlayTime);
            PlayTimeUserPropertySetter(false);
        }
    }


    /// <summary>
    /// Passes the play time since the last call to the user property, but only for players with at
    /// least RM_sg_convertedUser_LevelsPlayed levels. The D counters are zeroed either way, so time
    /// gathered below the threshold is discarded, not saved. Example: with a threshold of 20 and a
    /// player at 15 levels, a pause clears both counters and sets nothing.
    /// </summary>
    public void PlayTimeUserPropertySetter(bool sendData)
    {
        if (DataStoredOnDevice.GameData.TotalLevelPlayed>= DataStoredOnDevice.GameData.RM_sg_convertedUser_LevelsPlayed)
        {     
            FirebaseAnalyticsController.SetPlayModeUserProperty(zenModePlayTimeD,fastModePlayTimeD,sendData);          
        }
        zenModePlayTimeD = 0;
        fastModePlayTimeD = 0;
    }

    #endregion

    public AppodealManager()
    {
    }

    /// <summary>
    /// Tells the SDK the app is active again each time focus returns; losing focus does nothing
    /// here.
    /// </summary>
    private void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
        {
            Appodeal.onResume();
        }
    }
}
