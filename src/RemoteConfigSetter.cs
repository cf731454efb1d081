/*
 * Copies remotely fetched settings from the static Common.RemoteConfigs into the game's own stores
 * as soon as this component wakes. Each setting is copied only when its value is above -999;
 * otherwise the target keeps whatever value it already had. Most settings go into static fields of
 * GameData, and a few go into PlayerPrefs under keys that match their field names. The copy
 * happens once, in Awake, so Common.RemoteConfigs must already be filled by the time this object
 * loads, and code reading GameData in Start sees the copied values. The method then writes a
 * summary of the copied values to the Unity console.
 */
using UnityEngine;
using DataStoredOnDevice;
using Firebase.RemoteConfig;
using Firebase;

public class RemoteConfigSetter : MonoBehaviour
{
    /// <summary>
    /// Unity calls Awake on the objects that are active when a scene loads before it calls Start on
    /// any of them. That makes the copied values visible to other components' Start methods.
    /// </summary>
    private void Awake()
    {
        SetRemoteConfigDatas();
    }

    /// <summary>
    /// This is a flat run of guarded copies with no early return, so one unset value never stops
    /// the rest from being copied. Calling it again would simply copy the current
    /// Common.RemoteConfigs values again.
    /// </summary>
    void SetRemoteConfigDatas()
    {
        // Every guard uses the same strict test. For example, a source of -999 or -1000 is skipped
        // and GameData.RM_AB_test_Value stays unchanged, while -998 or 0 is copied. The same
        // threshold applies whether the value is an int or a float.
        if (Common.RemoteConfigs.RM_AB_test_Value > -999)
            DataStoredOnDevice.GameData.RM_AB_test_Value = Common.RemoteConfigs.RM_AB_test_Value;

        if(Common.RemoteConfigs.RM_sg_timePlayed_Alpha_Fast > -999)
            GameData.RM_sg_timePlayed_Alpha_Fast = Common.RemoteConfigs.RM_sg_timePlayed_Alpha_Fast;

        if (Common.RemoteConfigs.RM_sg_timePlayed_Delta_Fast > -999)
            GameData.RM_sg_timePlayed_Delta_Fast = Common.RemoteConfigs.RM_sg_timePlayed_Delta_Fast;

        if (Common.RemoteConfigs.RM_sg_timePlayed_Alpha_Zen > -999)
            GameData.RM_sg_timePlayed_Alpha_Zen = Common.RemoteConfigs.RM_sg_timePlayed_Alpha_Zen;

        if (Common.RemoteConfigs.RM_sg_timePlayed_Delta_Zen > -999)
            GameData.RM_sg_timePlayed_Delta_Zen = Common.RemoteConfigs.RM_sg_timePlayed_Delta_Zen;

        if (Common.RemoteConfigs.RM_sg_convertedUser_LevelsPlayed > -999)
            GameData.RM_sg_convertedUser_LevelsPlayed = Common.RemoteConfigs.RM_sg_convertedUser_LevelsPlayed;


        // The fm group is copied field by field, with the same names on both sides. To add a
        // setting, add a field to both classes and another guarded copy here.
        if (Common.RemoteConfigs.RM_fm_GameTimerValue > -999)
            GameData.RM_fm_GameTimerValue = Common.RemoteConfigs.RM_fm_GameTimerValue;

        if (Common.RemoteConfigs.RM_fm_EachBlockScore > -999)
            GameData.RM_fm_EachBlockScore = Common.RemoteConfigs.RM_fm_EachBlockScore;

        if (Common.RemoteConfigs.RM_fm_LevelUpExtraTime > -999)
            GameData.RM_fm_LevelUpExtraTime = Common.RemoteConfigs.RM_fm_LevelUpExtraTime;

        if (Common.RemoteConfigs.RM_fm_Combo1Time > -999)
            GameData.RM_fm_Combo1Time = Common.RemoteConfigs.RM_fm_Combo1Time;

        if (Common.RemoteConfigs.RM_fm_Combo1Alpha > -999)
            GameData.RM_fm_Combo1Alpha = Common.RemoteConfigs.RM_fm_Combo1Alpha;

        if (Common.RemoteConfigs.RM_fm_Combo1BlockCount > -999)
            GameData.RM_fm_Combo1BlockCount = Common.RemoteConfigs.RM_fm_Combo1BlockCount;

        if (Common.RemoteConfigs.RM_fm_Combo1Advantega > -999)
            GameData.RM_fm_Combo1Advantega = Common.RemoteConfigs.RM_fm_Combo1Advantega;


        if (Common.RemoteConfigs.RM_fm_Combo2Time > -999)
            GameData.RM_fm_Combo2Time = Common.RemoteConfigs.RM_fm_Combo2Time;

        if (Common.RemoteConfigs.RM_fm_Combo2Alpha > -999)
        GameData.RM_fm_Combo2Alpha = Common.RemoteConfigs.RM_fm_Combo2Alpha;

        if (Common.RemoteConfigs.RM_fm_Combo2BlockCount > -999)
            GameData.RM_fm_Combo2BlockCount = Common.RemoteConfigs.RM_fm_Combo2BlockCount;

        if (Common.RemoteConfigs.RM_fm_Combo2Advantega > -999)
            GameData.RM_fm_Combo2Advantega = Common.RemoteConfigs.RM_fm_Combo2Advantega;



        if (Common.RemoteConfigs.RM_fm_LevelUpAlpha > -999)
            GameData.RM_fm_LevelUpAlpha = Common.RemoteConfigs.RM_fm_LevelUpAlpha;

        if (Common.RemoteConfigs.RM_fm_LevelUpPow > -999)
            GameData.RM_fm_LevelUpPow = Common.RemoteConfigs.RM_fm_LevelUpPow;



        if (Common.RemoteConfigs.RM_fm_PowerUpItemExtraTimeValue > -999)
            GameData.RM_fm_PowerUpItemExtraTimeValue = Common.RemoteConfigs.RM_fm_PowerUpItemExtraTimeValue;

        if (Common.RemoteConfigs.RM_fm_PowerUpItemTimeProbability > -999)
            GameData.RM_fm_PowerUpItemTimeProbability = Common.RemoteConfigs.RM_fm_PowerUpItemTimeProbability;

        if (Common.RemoteConfigs.RM_fm_NoPowerUpItemExtraTimeValue > -999)
            GameData.RM_fm_NoPowerUpItemExtraTimeValue = Common.RemoteConfigs.RM_fm_NoPowerUpItemExtraTimeValue;

        if (Common.RemoteConfigs.RM_fm_NoPowerUpItemTimeProbability > -999)
            GameData.RM_fm_NoPowerUpItemTimeProbability = Common.RemoteConfigs.RM_fm_NoPowerUpItemTimeProbability;

        if (Common.RemoteConfigs.RM_fm_ReviveTime > -999)
            GameData.RM_fm_ReviveTime = Common.RemoteConfigs.RM_fm_ReviveTime;


        // RemoteConfig settings for ads, rating and cross-promo also go into GameData and keep the
        // same names on both sides.
        if (Common.RemoteConfigs.RemoteConfig_Ads_Ratio > -999)
            GameData.RemoteConfig_Ads_Ratio = Common.RemoteConfigs.RemoteConfig_Ads_Ratio;

        if (Common.RemoteConfigs.RemoteConfig_Rate_MaybeLater > -999)
            GameData.RemoteConfig_Rate_MaybeLater = Common.RemoteConfigs.RemoteConfig_Rate_MaybeLater;

        if (Common.RemoteConfigs.RemoteConfig_Rate_NoThanks > -999)
            GameData.RemoteConfig_Rate_NoThanks = Common.RemoteConfigs.RemoteConfig_Rate_NoThanks;

        if (Common.RemoteConfigs.RemoteConfig_CrossPromo_Freq > -999)
            GameData.RemoteConfig_CrossPromo_Freq = Common.RemoteConfigs.RemoteConfig_CrossPromo_Freq;

        if (Common.RemoteConfigs.RemoteConfig_Ads_Ratio_FastMode > -999)
            GameData.RemoteConfig_Ads_Ratio_FastMode = Common.RemoteConfigs.RemoteConfig_Ads_Ratio_FastMode;


        // The settings from here on are stored in PlayerPrefs rather than in GameData, so they
        // persist between sessions on the device. The key strings must match the strings the
        // readers use, and so must the type: these three are floats, and the following ones are
        // ints.
        if (Common.RemoteConfigs.RM_BigRewardType3LaterPossibility > -999)
            PlayerPrefs.SetFloat("RM_BigRewardType3LaterPossibility", Common.RemoteConfigs.RM_BigRewardType3LaterPossibility);

        if (Common.RemoteConfigs.RM_BigRewardType2LaterPossibility > -999)
            PlayerPrefs.SetFloat("RM_BigRewardType2LaterPossibility", Common.RemoteConfigs.RM_BigRewardType2LaterPossibility);

        if (Common.RemoteConfigs.RM_BigRewardType1LaterPossibility > -999)
            PlayerPrefs.SetFloat("RM_BigRewardType1LaterPossibility", Common.RemoteConfigs.RM_BigRewardType1LaterPossibility);

        // An int key written with SetInt has to be read back with PlayerPrefs.GetInt. A read of
        // the wrong type returns the default value instead of the stored one.
        if (Common.RemoteConfigs.RM_NotifBigRewardCount > -999)
            PlayerPrefs.SetInt("RM_NotifBigRewardCount", Common.RemoteConfigs.RM_NotifBigRewardCount);

        if (Common.RemoteConfigs.RM_type1NotifHour > -999)
            PlayerPrefs.SetInt("RM_type1NotifHour", Common.RemoteConfigs.RM_type1NotifHour);

        if (Common.RemoteConfigs.RM_type2NotifHour > -999)
            PlayerPrefs.SetInt("RM_type2NotifHour", Common.RemoteConfigs.RM_type2NotifHour);

        if (Common.RemoteConfigs.RM_type3NotifHour > -999)
            PlayerPrefs.SetInt("RM_type3NotifHour", Common.RemoteConfigs.RM_type3NotifHour);

        if (Common.RemoteConfigs.ShowAdOnPLevels > -999)
            PlayerPrefs.SetInt("ShowAdOnPLevels", Common.RemoteConfigs.ShowAdOnPLevels);



        // These settings go back to being copied into GameData fields.
        if (Common.RemoteConfigs.InitialHints > -999)
            GameData.InitialHints = Common.RemoteConfigs.InitialHints;

        if (Common.RemoteConfigs.RemoteConfig_TimeToShowAds > -999)
            GameData.RemoteConfig_TimeToShowAds = Common.RemoteConfigs.RemoteConfig_TimeToShowAds;

        if (Common.RemoteConfigs.RemoteConfig_TimeToShowRate > -999)
            GameData.RemoteConfig_TimeToShowRate = Common.RemoteConfigs.RemoteConfig_TimeToShowRate;

        // The target field has a different name from the source, RemoteConfig_Rate_VIPVersion
        // rather than RemoteConfig_TimeToShowRate_VIPVersion. Anyone tracing where this value is
        // used should search for the target name.
        if (Common.RemoteConfigs.RemoteConfig_TimeToShowRate_VIPVersion > -999)
            GameData.RemoteConfig_Rate_VIPVersion = Common.RemoteConfigs.RemoteConfig_TimeToShowRate_VIPVersion;

        if (Common.RemoteConfigs.RemoteConfig_NoAds_ReShown > -999)
            GameData.RemoteConfig_NoAds_ReShown = Common.RemoteConfigs.RemoteConfig_NoAds_ReShown;

        if (Common.RemoteConfigs.RemoteConfig_TimetoShowNoAdsShop_VIPVersion > -999)
            GameData.RemoteConfig_TimetoShowNoAdsShop_VIPVersion = Common.RemoteConfigs.RemoteConfig_TimetoShowNoAdsShop_VIPVersion;

        if (Common.RemoteConfigs.RemoteConfig_FirstTimetoShowVIP > -999)
            GameData.RemoteConfig_FirstTimetoShowVIP = Common.RemoteConfigs.RemoteConfig_FirstTimetoShowVIP;

        if (Common.RemoteConfigs.RemoteConfig_TimeToShowAds_SecondPhase > -999)
            GameData.RemoteConfig_TimeToShowAds_SecondPhase = Common.RemoteConfigs.RemoteConfig_TimeToShowAds_SecondPhase;

        if (Common.RemoteConfigs.RemoteConfig_Ads_Ratio_SecondPhase > -999)
            GameData.RemoteConfig_Ads_Ratio_SecondPhase = Common.RemoteConfigs.RemoteConfig_Ads_Ratio_SecondPhase;

        // This value is stored as an int in PlayerPrefs under the same name as its field.
        if (Common.RemoteConfigs.is_active_disable_ironsource_test_for_crash > -999)
            PlayerPrefs.SetInt("is_active_disable_ironsource_test_for_crash", Common.RemoteConfigs.is_active_disable_ironsource_test_for_crash);



        // The header line makes the block that follows easy to find in the console output.
        Debug.Log("######## REMOTE CONFIGS DATA:");

        // The log prints the GameData values, so a skipped setting shows its previous value and
        // not the remote one. It covers the A/B test value, the sg settings and most of the fm
        // settings, one per line. The fm game timer, the ad and rating settings and the
        // PlayerPrefs settings are not printed.
        Debug.Log(
            " -" + GameData.RM_sg_timePlayed_Alpha_Fast + " - " + GameData.RM_sg_timePlayed_Delta_Fast + " " +
            "\n-" + GameData.RM_AB_test_Value + " " +
            "\n-" + GameData.RM_sg_timePlayed_Alpha_Zen + " - " + GameData.RM_sg_timePlayed_Delta_Zen + " " +
            "\n-" + GameData.RM_sg_convertedUser_LevelsPlayed + "\n" +
            "-- \n" +
            "-" + GameData.RM_fm_EachBlockScore + " " +
            "\n-" + GameData.RM_fm_LevelUpExtraTime + " " + 
            "\n-" + GameData.RM_fm_Combo1Time + " " +
            "\n-" + GameData.RM_fm_Combo1Alpha + " " +
            "\n-" + GameData.RM_fm_Combo1BlockCount + " "+
            "\n-" + GameData.RM_fm_Combo1Advantega + " "+
            "\n-" + GameData.RM_fm_Combo2Time + " "+
            "\n-" + GameData.RM_fm_Combo2Alpha + " "+
            "\n-" + GameData.RM_fm_Combo2BlockCount + " "+
            "\n-" + GameData.RM_fm_Combo2Advantega + " "+
            "\n-" + GameData.RM_fm_LevelUpAlpha + " "+
            "\n-" + GameData.RM_fm_LevelUpPow + " "+
            "\n-" + GameData.RM_fm_PowerUpItemExtraTimeValue + " "+
            "\n-" + GameData.RM_fm_PowerUpItemTimeProbability + " "+
            "\n-" + GameData.RM_fm_NoPowerUpItemExtraTimeValue + " "+
            "\n-" + GameData.RM_fm_NoPowerUpItemTimeProbability + " "+
            "\n-" + GameData.RM_fm_ReviveTime
        );
    }

}
