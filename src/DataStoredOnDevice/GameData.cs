using System.Runtime.CompilerServices;
using System.Text;

namespace DataStoredOnDevice
{
    /// <summary>
    /// The player's saved state. Each persisted value lives in its own file through
    /// DataSerializeUtility, named after the property, and is read from and written to that file on
    /// every access, so a value survives a restart. A value never written reads as the default a new
    /// player starts with. The RM_* and RemoteConfig_* tuning values are kept in memory only: they
    /// start at working defaults and RemoteConfigSetter overwrites them from the remote values on
    /// each start.
    /// </summary>
    public static class GameData
    {
        #region Remote tuning (not persisted)

        /// <summary>
        /// Hints a new player starts with; also the count the hint tutorial waits for.
        /// </summary>
        public static int InitialHints { get; set; } = 3;

        /// <summary>
        /// 999 means no A/B group: both modes show the plain ad placements.
        /// </summary>
        public static int RM_AB_test_Value { get; set; } = 999;

        public static int RM_sg_timePlayed_Alpha_Fast { get; set; } = 2;
        public static int RM_sg_timePlayed_Delta_Fast { get; set; } = 60;
        public static int RM_sg_timePlayed_Alpha_Zen { get; set; } = 2;
        public static int RM_sg_timePlayed_Delta_Zen { get; set; } = 60;
        public static int RM_sg_convertedUser_LevelsPlayed { get; set; } = 10;

        /// <summary>
        /// Fast mode: a 60 second round, 10 points a block, 5 seconds more on each level up. These
        /// defaults and the ones below match stubs/remote-config.json.
        /// </summary>
        public static int RM_fm_GameTimerValue { get; set; } = 60;
        public static float RM_fm_EachBlockScore { get; set; } = 10f;
        public static float RM_fm_LevelUpExtraTime { get; set; } = 5f;
        public static float RM_fm_Combo1Time { get; set; } = 2f;
        public static float RM_fm_Combo1Alpha { get; set; } = 2f;
        public static int RM_fm_Combo1BlockCount { get; set; } = 3;
        public static int RM_fm_Combo1Advantega { get; set; } = 1;
        public static float RM_fm_Combo2Time { get; set; } = 3f;
        public static float RM_fm_Combo2Alpha { get; set; } = 3f;
        public static int RM_fm_Combo2BlockCount { get; set; } = 6;
        public static int RM_fm_Combo2Advantega { get; set; } = 2;
        public static float RM_fm_LevelUpAlpha { get; set; } = 1f;
        public static float RM_fm_LevelUpPow { get; set; } = 2f;
        public static float RM_fm_PowerUpItemExtraTimeValue { get; set; } = 5f;
        public static int RM_fm_PowerUpItemTimeProbability { get; set; } = 20;
        public static float RM_fm_NoPowerUpItemExtraTimeValue { get; set; } = 3f;
        public static int RM_fm_NoPowerUpItemTimeProbability { get; set; } = 10;
        public static float RM_fm_ReviveTime { get; set; } = 15f;

        /// <summary>
        /// Seconds of play between interstitials, and the thresholds in units of 5 levels.
        /// </summary>
        public static int RemoteConfig_Ads_Ratio { get; set; } = 60;
        public static int RemoteConfig_Ads_Ratio_FastMode { get; set; } = 60;
        public static int RemoteConfig_Ads_Ratio_SecondPhase { get; set; } = 45;
        public static int RemoteConfig_TimeToShowAds { get; set; } = 4;
        public static int RemoteConfig_TimeToShowAds_SecondPhase { get; set; } = 10;
        /// <summary>
        /// Hours between two showings of the cross-promotion banner.
        /// </summary>
        public static int RemoteConfig_CrossPromo_Freq { get; set; } = 24;
        public static int RemoteConfig_Rate_MaybeLater { get; set; } = 10;
        public static int RemoteConfig_Rate_NoThanks { get; set; } = 30;
        public static int RemoteConfig_Rate_VIPVersion { get; set; } = 15;
        public static int RemoteConfig_TimeToShowRate { get; set; } = 15;
        public static int RemoteConfig_NoAds_ReShown { get; set; } = 10;
        public static int RemoteConfig_TimetoShowNoAdsShop_VIPVersion { get; set; } = 20;
        public static int RemoteConfig_FirstTimetoShowVIP { get; set; } = 30;

        #endregion

        #region Progress

        public static int UnlockedWorlds { get { return GetInt(1); } set { SetInt(value); } }
        /// <summary>
        /// The world the player is in, from 1 to 24.
        /// </summary>
        public static int WorldProgress { get { return GetInt(1); } set { SetInt(value); } }
        public static int TotalLevelPlayed { get { return GetInt(0); } set { SetInt(value); } }
        public static int NotesPlayed { get { return GetInt(0); } set { SetInt(value); } }

        /// <summary>
        /// The next level to play in each world, so 1 means none finished yet.
        /// </summary>
        public static int ProgressWorld1 { get { return GetInt(1); } set { SetInt(value); } }
        public static int ProgressWorld2 { get { return GetInt(1); } set { SetInt(value); } }
        public static int ProgressWorld3 { get { return GetInt(1); } set { SetInt(value); } }
        public static int ProgressWorld4 { get { return GetInt(1); } set { SetInt(value); } }
        public static int ProgressWorld5 { get { return GetInt(1); } set { SetInt(value); } }
        public static int ProgressWorld6 { get { return GetInt(1); } set { SetInt(value); } }
        public static int ProgressWorld7 { get { return GetInt(1); } set { SetInt(value); } }
        public static int ProgressWorld8 { get { return GetInt(1); } set { SetInt(value); } }
        public static int ProgressWorld9 { get { return GetInt(1); } set { SetInt(value); } }
        public static int ProgressWorld10 { get { return GetInt(1); } set { SetInt(value); } }
        public static int ProgressWorld11 { get { return GetInt(1); } set { SetInt(value); } }
        public static int ProgressWorld12 { get { return GetInt(1); } set { SetInt(value); } }
        public static int ProgressWorld13 { get { return GetInt(1); } set { SetInt(value); } }
        public static int ProgressWorld14 { get { return GetInt(1); } set { SetInt(value); } }
        public static int ProgressWorld15 { get { return GetInt(1); } set { SetInt(value); } }
        public static int ProgressWorld16 { get { return GetInt(1); } set { SetInt(value); } }
        public static int ProgressWorld17 { get { return GetInt(1); } set { SetInt(value); } }
        public static int ProgressWorld18 { get { return GetInt(1); } set { SetInt(value); } }
        public static int ProgressWorld19 { get { return GetInt(1); } set { SetInt(value); } }
        public static int ProgressWorld20 { get { return GetInt(1); } set { SetInt(value); } }
        public static int ProgressWorld21 { get { return GetInt(1); } set { SetInt(value); } }
        public static int ProgressWorld22 { get { return GetInt(1); } set { SetInt(value); } }
        public static int ProgressWorld23 { get { return GetInt(1); } set { SetInt(value); } }
        public static int ProgressWorld24 { get { return GetInt(1); } set { SetInt(value); } }

        /// <summary>
        /// The next level of the second run through each world.
        /// </summary>
        public static int sProgressWorld1 { get { return GetInt(1); } set { SetInt(value); } }
        public static int sProgressWorld2 { get { return GetInt(1); } set { SetInt(value); } }
        public static int sProgressWorld3 { get { return GetInt(1); } set { SetInt(value); } }
        public static int sProgressWorld4 { get { return GetInt(1); } set { SetInt(value); } }
        public static int sProgressWorld5 { get { return GetInt(1); } set { SetInt(value); } }
        public static int sProgressWorld6 { get { return GetInt(1); } set { SetInt(value); } }
        public static int sProgressWorld7 { get { return GetInt(1); } set { SetInt(value); } }
        public static int sProgressWorld8 { get { return GetInt(1); } set { SetInt(value); } }
        public static int sProgressWorld9 { get { return GetInt(1); } set { SetInt(value); } }
        public static int sProgressWorld10 { get { return GetInt(1); } set { SetInt(value); } }
        public static int sProgressWorld11 { get { return GetInt(1); } set { SetInt(value); } }
        public static int sProgressWorld12 { get { return GetInt(1); } set { SetInt(value); } }
        public static int sProgressWorld13 { get { return GetInt(1); } set { SetInt(value); } }
        public static int sProgressWorld14 { get { return GetInt(1); } set { SetInt(value); } }
        public static int sProgressWorld15 { get { return GetInt(1); } set { SetInt(value); } }
        public static int sProgressWorld16 { get { return GetInt(1); } set { SetInt(value); } }
        public static int sProgressWorld17 { get { return GetInt(1); } set { SetInt(value); } }
        public static int sProgressWorld18 { get { return GetInt(1); } set { SetInt(value); } }
        public static int sProgressWorld19 { get { return GetInt(1); } set { SetInt(value); } }
        public static int sProgressWorld20 { get { return GetInt(1); } set { SetInt(value); } }
        public static int sProgressWorld21 { get { return GetInt(1); } set { SetInt(value); } }
        public static int sProgressWorld22 { get { return GetInt(1); } set { SetInt(value); } }
        public static int sProgressWorld23 { get { return GetInt(1); } set { SetInt(value); } }
        public static int sProgressWorld24 { get { return GetInt(1); } set { SetInt(value); } }

        #endregion

        #region Hints, purchases and instruments

        /// <summary>
        /// Until the first write this follows InitialHints.
        /// </summary>
        public static int Hints { get { return GetInt(InitialHints); } set { SetInt(value); } }

        public static bool IsNoAds { get { return GetBool(false); } set { SetBool(value); } }
        public static bool IsVIP { get { return GetBool(false); } set { SetBool(value); } }
        public static bool IsNBO { get { return GetBool(false); } set { SetBool(value); } }
        /// <summary>
        /// 1 weekly, 2 monthly, 3 annually; 0 before any VIP purchase.
        /// </summary>
        public static int WhichTimeLineBoughtVIP { get { return GetInt(0); } set { SetInt(value); } }

        public static bool BoughtSantur { get { return GetBool(false); } set { SetBool(value); } }
        public static bool BoughtBells { get { return GetBool(false); } set { SetBool(value); } }
        public static bool BoughtHangDrum { get { return GetBool(false); } set { SetBool(value); } }
        public static bool BoughtWhistle { get { return GetBool(false); } set { SetBool(value); } }
        public static bool BoughtGuitar { get { return GetBool(false); } set { SetBool(value); } }
        /// <summary>
        /// The selected instrument as its Controller.Instrument number, 0 being the piano.
        /// </summary>
        public static int Instrument { get { return GetInt(0); } set { SetInt(value); } }

        #endregion

        #region Settings

        public static bool SoundOn { get { return GetBool(true); } set { SetBool(value); } }
        public static bool MusicOn { get { return GetBool(true); } set { SetBool(value); } }
        /// <summary>
        /// Sign-in to Play Games is tried on start while this is on; a failed sign-in turns it off.
        /// </summary>
        public static bool GooglePlayOn { get { return GetBool(true); } set { SetBool(value); } }
        public static bool IsRTL { get { return GetBool(false); } set { SetBool(value); } }
        public static bool IsRussian { get { return GetBool(false); } set { SetBool(value); } }

        #endregion

        #region Achievements, prompts and statistics

        public static int DailyLogin { get { return GetInt(0); } set { SetInt(value); } }
        public static int TotalDaysLoged { get { return GetInt(0); } set { SetInt(value); } }
        public static string LastLogin { get { return GetString(""); } set { SetString(value); } }
        public static int HintsUsed { get { return GetInt(0); } set { SetInt(value); } }
        public static int EarnedHints { get { return GetInt(0); } set { SetInt(value); } }
        public static int RewardedVideosUsed { get { return GetInt(0); } set { SetInt(value); } }
        public static int NoHintsPlevelCount { get { return GetInt(0); } set { SetInt(value); } }
        public static int NoMistakeLevelsCount { get { return GetInt(0); } set { SetInt(value); } }

        public static int FastModeHighScore { get { return GetInt(0); } set { SetInt(value); } }
        /// <summary>
        /// 0 means no rank known.
        /// </summary>
        public static int DailyRankFastMode { get { return GetInt(0); } set { SetInt(value); } }
        /// <summary>
        /// 0 Moderator, 1 Peaceful, 2 Shredder.
        /// </summary>
        public static int UserProperty_PlayMode { get { return GetInt(0); } set { SetInt(value); } }
        public static float zenModePlayedTime { get { return GetFloat(0f); } set { SetFloat(value); } }
        public static float fastModePlayedTime { get { return GetFloat(0f); } set { SetFloat(value); } }

        /// <summary>
        /// Countdown to the rate prompt; until the first write it follows the remote value.
        /// </summary>
        public static int Rate_VIPVersion { get { return GetInt(RemoteConfig_Rate_VIPVersion); } set { SetInt(value); } }
        public static int NoAds_ReShown { get { return GetInt(RemoteConfig_NoAds_ReShown); } set { SetInt(value); } }

        /// <summary>
        /// The cross-promotion records CrossPromoManager writes; empty when nothing is cached.
        /// </summary>
        public static string CrossPromo_CachedData { get { return GetString(""); } set { SetString(value); } }

        #endregion

        /// <summary>
        /// The cloud-save form: 26 integers joined by ':', being UnlockedWorlds, ProgressWorld1 to
        /// ProgressWorld24 and NotesPlayed, as PlayStore and GameServicesInitializer parse it back.
        /// </summary>
        public static byte[] ToBytes
        {
            get
            {
                int[] values =
                {
                    UnlockedWorlds,
                    ProgressWorld1, ProgressWorld2, ProgressWorld3, ProgressWorld4, ProgressWorld5, ProgressWorld6,
                    ProgressWorld7, ProgressWorld8, ProgressWorld9, ProgressWorld10, ProgressWorld11, ProgressWorld12,
                    ProgressWorld13, ProgressWorld14, ProgressWorld15, ProgressWorld16, ProgressWorld17, ProgressWorld18,
                    ProgressWorld19, ProgressWorld20, ProgressWorld21, ProgressWorld22, ProgressWorld23, ProgressWorld24,
                    NotesPlayed
                };
                return Encoding.Default.GetBytes(string.Join(":", values));
            }
        }

        private static int GetInt(int defaultValue, [CallerMemberName] string name = null)
        {
            return DataSerializeUtility.GetDataInt(name, defaultValue);
        }

        private static void SetInt(int value, [CallerMemberName] string name = null)
        {
            DataSerializeUtility.SetDataInt(name, value);
        }

        private static bool GetBool(bool defaultValue, [CallerMemberName] string name = null)
        {
            return DataSerializeUtility.GetDataBool(name, defaultValue);
        }

        private static void SetBool(bool value, [CallerMemberName] string name = null)
        {
            DataSerializeUtility.SetDataBool(name, value);
        }

        private static float GetFloat(float defaultValue, [CallerMemberName] string name = null)
        {
            return DataSerializeUtility.GetDataFloat(name, defaultValue);
        }

        private static void SetFloat(float value, [CallerMemberName] string name = null)
        {
            DataSerializeUtility.SetDataFloat(name, value);
        }

        private static string GetString(string defaultValue, [CallerMemberName] string name = null)
        {
            return DataSerializeUtility.GetDataString(name, defaultValue);
        }

        private static void SetString(string value, [CallerMemberName] string name = null)
        {
            DataSerializeUtility.SetDataString(name, value);
        }
    }
}
