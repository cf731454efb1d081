/*
 * Keeps one process-wide copy of each remote config value in public static fields, grouped by name
 * prefix and typed as int or float as each value needs, so whatever writes a field last decides
 * what every reader sees.
 */
namespace Common
{
	/// <summary>
	/// The remote config values as InitializeFirebase reads them. Every field starts at -999, which
	/// RemoteConfigSetter takes for not set, so a value that was never fetched leaves the local one
	/// in force.
	/// </summary>
	public static class RemoteConfigs
	{
		/// <summary>
		/// Because -999 is the not-set mark, a remote value of exactly -999 reads the same as one
		/// that never arrived.
		/// </summary>
		public static int RM_AB_test_Value = -999;
		public static int RM_sg_timePlayed_Alpha_Fast = -999;
		public static int RM_sg_timePlayed_Delta_Fast = -999;
		public static int RM_sg_timePlayed_Alpha_Zen = -999;
		public static int RM_sg_timePlayed_Delta_Zen = -999;
		public static int RM_sg_convertedUser_LevelsPlayed = -999;

		public static int RM_fm_GameTimerValue = -999;
		/// <summary>
		/// The int literal -999 converts exactly to -999f, so the float fields hold the same
		/// not-set mark as the int fields and compare equal to it.
		/// </summary>
		public static float RM_fm_EachBlockScore = -999;
		public static float RM_fm_LevelUpExtraTime = -999;
		public static float RM_fm_Combo1Time = -999;
		public static float RM_fm_Combo1Alpha = -999;
		public static int RM_fm_Combo1BlockCount = -999;
		public static int RM_fm_Combo1Advantega = -999;
		public static float RM_fm_Combo2Time = -999;
		public static float RM_fm_Combo2Alpha = -999;
		public static int RM_fm_Combo2BlockCount = -999;
		public static int RM_fm_Combo2Advantega = -999;
		public static float RM_fm_LevelUpAlpha = -999;
		public static float RM_fm_LevelUpPow = -999;
		public static float RM_fm_PowerUpItemExtraTimeValue = -999;
		public static int RM_fm_PowerUpItemTimeProbability = -999;
		public static float RM_fm_NoPowerUpItemExtraTimeValue = -999;
		public static int RM_fm_NoPowerUpItemTimeProbability = -999;
		public static float RM_fm_ReviveTime = -999;

		/// <summary>
		/// This group uses the RemoteConfig_ prefix rather than RM_ but keeps the same -999 mark
		/// and the same int type throughout.
		/// </summary>
		public static int RemoteConfig_Ads_Ratio = -999;
		public static int RemoteConfig_Rate_MaybeLater = -999;
		public static int RemoteConfig_Rate_NoThanks = -999;
		public static int RemoteConfig_CrossPromo_Freq = -999;
		public static int RemoteConfig_Ads_Ratio_FastMode = -999;

		/// <summary>
		/// These three are floats, so the not-set test for them compares against -999f.
		/// </summary>
		public static float RM_BigRewardType3LaterPossibility = -999;
		public static float RM_BigRewardType2LaterPossibility = -999;
		public static float RM_BigRewardType1LaterPossibility = -999;
		public static int RM_NotifBigRewardCount = -999;
		public static int RM_type1NotifHour = -999;
		public static int RM_type2NotifHour = -999;
		public static int RM_type3NotifHour = -999;
		public static int ShowAdOnPLevels = -999;

		public static int InitialHints = -999;
		public static int RemoteConfig_TimeToShowAds = -999;
		public static int RemoteConfig_TimeToShowRate = -999;
		public static int RemoteConfig_TimeToShowRate_VIPVersion = -999;
		public static int RemoteConfig_NoAds_ReShown = -999;
		public static int RemoteConfig_TimetoShowNoAdsShop_VIPVersion = -999;
		public static int RemoteConfig_FirstTimetoShowVIP = -999;
		public static int RemoteConfig_TimeToShowAds_SecondPhase = -999;
		public static int RemoteConfig_Ads_Ratio_SecondPhase = -999;
		public static int is_active_disable_ironsource_test_for_crash = -999;
	}
}
