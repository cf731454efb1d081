/*
 * Connects the game to Google Play Games: it signs the player in, keeps progress in one cloud
 * saved-game slot, and reports achievements and leaderboard scores. Cloud progress is read back as
 * a colon-separated string of 26 integers: unlocked worlds, the progress of worlds 1 to 24, then
 * notes played. Loading and conflict resolution merge it field by field, keeping the larger value.
 * Load and save are coroutines that wait for the end of the frame and then open the same slot. The
 * GP_isSaving flag, set by each open's own callback, decides whether OnSavedGameOpened writes or
 * reads. Achievement methods update counters in GameData and report each tier reached through
 * SetAchievementProgress, which skips achievements that are already unlocked.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using DataStoredOnDevice;
using Common;

/// <summary>
/// A MonoBehaviour, so Start, OnApplicationQuit and OnApplicationPause are called by Unity, and
/// each delayed step runs as a coroutine on this object.
/// </summary>
public class PlayStore : MonoBehaviour
{
    /// <summary>
    /// Shows and hides the sign-in animation. It also gives access to the home controller whose
    /// world views are refreshed after a cloud load.
    /// </summary>
    public AnimationController animationController;
    public Controller.SFXController SFXController;
    /// <summary>
    /// Receives the coded error messages (PS1xx and similar) raised by sign-in, sign-out and the
    /// achievement calls. Cloud save errors go to GameAnalytics instead.
    /// </summary>
    public Controller.ErrorController errorController;
    public MenuUIGlobalController menuUIGlobalController;

    /// <summary>
    /// Slot name passed to both the load open and the save open, so every read, write and conflict
    /// concerns this one saved game.
    /// </summary>
    private readonly string GP_saveName = "HarmonySaves";
    
    /// <summary>
    /// Counted only in memory and never written to GameData. It starts at zero for each new
    /// instance and feeds the one-session achievement.
    /// </summary>
    int levelsPlayedInOneSession = 0;
    /// <summary>
    /// Load and save both open the same slot with the same callback. Each open's own callback sets
    /// this flag just before OnSavedGameOpened runs, so it tells whether to write or read even when
    /// a load and a save are open at once.
    /// </summary>
    bool GP_isSaving;
    string GP_saveString;
    /// <summary>
    /// Reads Social.Active. After PlayGamesPlatform.Activate in the sign-in coroutine, that is the
    /// Play Games platform.
    /// </summary>
    public bool Authenticated
    {
        get
        {
            return Social.Active.localUser.authenticated;
        }
    }
    /// <summary>
    /// Taken in Start. Each cloud write reports the time elapsed since then as the played time in
    /// the slot's metadata.
    /// </summary>
    DateTime GP_loadedTime;

    /// <summary>
    /// An already signed-in player gets a cloud load and an achievement catch-up at once. Otherwise
    /// sign-in starts automatically only when GameData.GooglePlayOn remembers a past successful
    /// sign-in.
    /// </summary>
    void Start()
    {
        if (Authenticated)
        {
            LoadDataFromCloud();
            checkAchievements();
        }
        else
        {
            if (GameData.GooglePlayOn == true)
                SignIn();
        }
        GP_loadedTime = DateTime.Now;
    }
    void onInitializedCompletedIOS()
    {

    }
    /// <summary>
    /// Cloud saving on quit and on resume is limited to iPhone and Android players, so editor and
    /// desktop runs never open the slot from these hooks.
    /// </summary>
    void OnApplicationQuit()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
            SaveDataToCloud();
    }
    void OnApplicationPause(bool isPaused)
    {
        // The save runs when the app comes back (isPaused is false), not when it goes to the
        // background.
        if (!isPaused)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
                SaveDataToCloud();
        }
    }

    public void SignIn()
    {
        StartCoroutine(SingInDelay());
    }
    /// <summary>
    /// Waits one frame end before building the Play Games configuration. EnableSavedGames is
    /// required for the later saved-game calls on PlayGamesPlatform.
    /// </summary>
    IEnumerator SingInDelay()
    {
        yield return new WaitForEndOfFrame();
        try
        {
            animationController.ShowGoogleSignInAnim();
            // InitializeInstance must come before Activate, so the activated platform uses this
            // configuration with saved games enabled.
            PlayGamesClientConfiguration cfg = new PlayGamesClientConfiguration.Builder()
                .EnableSavedGames()
                .Build();

            PlayGamesPlatform.InitializeInstance(cfg);
            PlayGamesPlatform.DebugLogEnabled = true;

            PlayGamesPlatform.Activate();
            // Authentication answers through this callback. The animation is hidden whatever the
            // result, and GooglePlayOn records the outcome so Start can decide on automatic
            // sign-in next time.
            Social.localUser.Authenticate((bool success) =>
            {
                animationController.HideGoogleSignInAnim();
                if (success)
                {
                    GameData.GooglePlayOn = true;
                    // A cloud load follows only a successful sign-in. A failed one leaves local
                    // GameData as it is.
                    LoadDataFromCloud();               
                }
                else
                {
                    GameData.GooglePlayOn = false;
                }

            });
        }
        catch (Exception e)
        {
            errorController.SubmitError("PS101:" + e.Message, false);
        }
        // Runs once the authentication request has been made or has failed, not from inside its
        // callback.
        checkAchievements();
    }

    /// <summary>
    /// Catch-up pass over stored progress. It updates the daily-login counters, raises
    /// GameData.TotalLevelPlayed to at least Progress.TotalLevelPlayed(), and re-reports
    /// achievements whose conditions the saved progress already meets.
    /// </summary>
    void checkAchievements()
    {
        checkDailyLoginAchiev();

        int calculatedTotalLevelPlayed = Progress.TotalLevelPlayed();
        int calculatedUnluckedWorlds = GameData.UnlockedWorlds;
        bool noAdsPurchased = GameData.IsNoAds;

        // The stored count is only raised, never lowered. For example, stored 40 and computed 55
        // become 55, while stored 60 and computed 55 stay 60.
        if (GameData.TotalLevelPlayed < calculatedTotalLevelPlayed)
            GameData.TotalLevelPlayed = calculatedTotalLevelPlayed;

        LevelsPlayedAchiev(GameData.TotalLevelPlayed);


        // The world checks match FindShapesInPlevelsAchiev (world 6 level 5, world 8 level 40,
        // world 12 level 5, world 19 level 25, world 24 level 20). Here they are tested against
        // saved progress instead of a just-finished level, and only once at least 6 worlds are
        // unlocked.
        if (calculatedUnluckedWorlds >= 6)
        {
            if (Progress.GetProgressInWorld(6) >= 5)
                SetAchievementProgress("CgkIvvDB3akIEAIQTg", 100f);

            if (Progress.GetProgressInWorld(8) >= 40)
                SetAchievementProgress("CgkIvvDB3akIEAIQTw", 100f);

            if (Progress.GetProgressInWorld(12) >= 5)
                SetAchievementProgress("CgkIvvDB3akIEAIQUA", 100f);

            if (Progress.GetProgressInWorld(19) >= 25)
                SetAchievementProgress("CgkIvvDB3akIEAIQUQ", 100f);

            if (Progress.GetProgressInWorld(24) >= 20)
                SetAchievementProgress("CgkIvvDB3akIEAIQUg", 100f);

            // Reported only when the unlocked count equals Setting.WORLDS_COUNT exactly.
            if (calculatedUnluckedWorlds == Setting.WORLDS_COUNT)
                SetAchievementProgress("CgkIvvDB3akIEAIQLw", 100f);
        }

        if (noAdsPurchased == true)
        {
            SetAchievementProgress("CgkIvvDB3akIEAIQLQ", 100f);
        }
    }

    /// <summary>
    /// Does nothing when no one is signed in. GameData.GooglePlayOn is left unchanged here.
    /// </summary>
    public void SignOut()
    {
        try {
            if (Authenticated == true)
                PlayGamesPlatform.Instance.SignOut();
        }
        catch (Exception e)
        {
            errorController.SubmitError("PS102:"+ e.Message, false);
        }
    }


    #region Saving and Loading from Cloud
    void LoadDataFromCloud()
    {
        StartCoroutine(LoadDataFromCloudDelay());
    }
    /// <summary>
    /// Does nothing if the player is not authenticated. Exceptions are reported to GameAnalytics
    /// with code PS103, not to errorController.
    /// </summary>
    IEnumerator LoadDataFromCloudDelay()
    {
        yield return new WaitForEndOfFrame();
        try
        {
            if (Authenticated == true)
            {
                // Opens with ReadCacheOrNetwork and prefetched conflict data, so ResolveConfilict
                // gets both byte arrays. The open callback sets GP_isSaving to false right before
                // OnSavedGameOpened, which then reads instead of writing.
                GP_isSaving = false;
                ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithManualConflictResolution(GP_saveName, DataSource.ReadCacheOrNetwork, true, ResolveConfilict, (status, game) => { GP_isSaving = false; OnSavedGameOpened(status, game); });

            }
        }
        catch (Exception e)
        {
            GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity.Error, "PS103: " + e.Message);
        }
    }
    /// <summary>
    /// Shared completion of both opens. When the open fails, nothing further happens: no write, no
    /// read, and no UI refresh.
    /// </summary>
    void OnSavedGameOpened(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        try
        {
            if (status == SavedGameRequestStatus.Success)
            {
                if (GP_isSaving == true)
                {
                    // The write sends the whole local GameData serialisation, not a merge with the
                    // cloud copy. Merging happens only in ResolveConfilict or when the data is
                    // read back.
                    byte[] cloudData = DataStoredOnDevice.GameData.ToBytes;

                    SavedGameMetadataUpdate.Builder builder;
                    // The description is built from GameData.WorldProgress and the current local
                    // time.
                    builder = new SavedGameMetadataUpdate.Builder().
                        WithUpdatedDescription("Saved Game in World-" + GameData.WorldProgress + ", at " + DateTime.Now);

                    // Played time is measured from GP_loadedTime, the moment Start ran, to now.
                    builder = builder.WithUpdatedPlayedTime(DateTime.Now.Subtract(GP_loadedTime));
                    
                    SavedGameMetadataUpdate updatedMetadata = builder.Build();
                    ((PlayGamesPlatform)Social.Active).SavedGame.CommitUpdate(game, updatedMetadata, cloudData, OnSavedGameWritten);
                }
                else
                {
                    ((PlayGamesPlatform)Social.Active).SavedGame.ReadBinaryData(game, OnSavedGameLoaded);
                }
            }

        }
        catch (Exception e)
        {
            GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity.Error, "PS105:"+e.Message);
        }

    }


    /// <summary>
    /// Merges the cloud data only on success. The world views are refreshed whether or not the read
    /// succeeded.
    /// </summary>
    public void OnSavedGameLoaded(SavedGameRequestStatus status, byte[] cloudData)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            ProcessCloudData(cloudData);
        }

        animationController.newHomeController.RefreshWorldUIsView();
    }
    public void OnSavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata game)
    {

    }
    /// <summary>
    /// Called by the saved-game client when the cloud and device copies differ. Exactly one
    /// resolver call is made: choose the copy that has data when the other is null, or otherwise
    /// commit a field-wise merge based on the original metadata.
    /// </summary>
    private void ResolveConfilict(IConflictResolver resolver, ISavedGameMetadata original, byte[] originalData, ISavedGameMetadata unmerged, byte[] unmergedData)
    {
        // data first holds the original copy's text. The same variable is reused for the unmerged
        // text and then for the merged result.
        string data = originalData != null ? Encoding.Default.GetString(originalData) : "";
        try
        {
            if (originalData == null)
            {// case when Device has no SaveFile, Use Cloud Save
                resolver.ChooseMetadata(unmerged);
            }
            else if (unmergedData == null)
            {
                // Only the original copy has data, so its metadata is chosen without any parsing.
                resolver.ChooseMetadata(original);
            }
            else // combine both saves
            {
                // A save with fewer than 26 colon-separated fields reads its missing fields as
                // unreadable ones. Fields past the 26th are dropped from the result.
                string[] saveDataArray0 = data.Split(':');
                // The original copy was already split, so data can now be overwritten with the
                // unmerged copy's text.
                data = Encoding.Default.GetString(unmergedData);
                string[] saveDataArray1 = data.Split(':');
                int[] GameDataArray0 = new int[26];
                int[] GameDataArray1 = new int[GameDataArray0.Length];
                int[] maxVals = new int[26];
                // Cleared so the merged string can be built up one field at a time in the loop
                // below.
                data = "";
                for (int i = 0; i < GameDataArray0.Length; i++)
                {
                    // A field that fails to parse has its slot set to 0 by TryParse and then
                    // replaced by 1 in the else branch. A parsed field is clamped by
                    // CheckForCorruption.
                    if (i < saveDataArray0.Length && int.TryParse(saveDataArray0[i], out GameDataArray0[i]))
                    {
                        GameDataArray0[i] = CheckForCorruption(GameDataArray0[i], i);
                    }
                    else
                    {
                        GameDataArray0[i] = 1;
                    }

                    if (i < saveDataArray1.Length && int.TryParse(saveDataArray1[i], out GameDataArray1[i]))
                    {
                        GameDataArray1[i] = CheckForCorruption(GameDataArray1[i], i);
                    }
                    else
                    {
                        GameDataArray1[i] = 1;
                    }
                    // Worked example for index 1: the original reads "12" and the unmerged copy
                    // reads "20", so the merged field is 20. If the unmerged copy held an
                    // unparsable value, it would count as 1 and the original's 12 would be kept.
                    maxVals[i] = (GameDataArray0[i] > GameDataArray1[i]) ? GameDataArray0[i] : GameDataArray1[i];//max Value Logic
                    if (i == 0)
                        data += maxVals[i];
                    else
                        data += ":" + maxVals[i];
                }

                // The merged text is encoded with Encoding.Default, the same encoding used to
                // decode the two copies.
                byte[] resolvedData = System.Text.Encoding.Default.GetBytes(data);
                SavedGameMetadataUpdate.Builder _builder;
                _builder = new SavedGameMetadataUpdate.Builder();
                // A builder with no changes set, so this update carries no new description or
                // played time.
                SavedGameMetadataUpdate updatedMetadata = _builder.Build();
                // The merged bytes are committed against the original copy's metadata.
                resolver.ResolveConflict(original, updatedMetadata, resolvedData);
            }
        }
        catch (Exception e)
        {
            // On failure, the local GameData is built in the same 26-field order as the cloud
            // string. It is sent with the partial merge and the original text in a PS104
            // GameAnalytics error event.
            string gameData = "";
            gameData += (GameData.UnlockedWorlds) + ":" +(GameData.ProgressWorld1) + ":" +(GameData.ProgressWorld2) + ":" +(GameData.ProgressWorld3) + ":" +(GameData.ProgressWorld4) + ":" +(GameData.ProgressWorld5) + ":" +(GameData.ProgressWorld6) + ":" +(GameData.ProgressWorld7) + ":" +(GameData.ProgressWorld8) + ":" +(GameData.ProgressWorld9) + ":" +(GameData.ProgressWorld10) + ":" +(GameData.ProgressWorld11) + ":" +(GameData.ProgressWorld12) + ":" +(GameData.ProgressWorld13) + ":" +(GameData.ProgressWorld14) + ":" +(GameData.ProgressWorld15) + ":" +(GameData.ProgressWorld16) + ":" +(GameData.ProgressWorld17) + ":" +(GameData.ProgressWorld18) + ":" +(GameData.ProgressWorld19) + ":" +(GameData.ProgressWorld20) + ":" +(GameData.ProgressWorld21) + ":" +(GameData.ProgressWorld22) + ":" +(GameData.ProgressWorld23) + ":" +(GameData.ProgressWorld24) + ":" +GameData.NotesPlayed;
            GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity.Error, "PS104:" + e.Message+"Resolved data= "+data+"orginal data= "+Encoding.Default.GetString(originalData)+ "GameData= " + gameData);
        }

    }
    /// <summary>
    /// Applies a cloud copy to local GameData. Null data and any copy whose field count is not
    /// exactly 26 are ignored completely, so no field is taken from a malformed save.
    /// </summary>
    void ProcessCloudData(byte[] cloudData)
    {

        if (cloudData == null)
        {                                                                                                                                                                                                                                                  
            return;
        }

        string data = Encoding.Default.GetString(cloudData);   

        string[] saveDataArray = data.Split(':');

        if (saveDataArray.Length != 26)
            return;

        int[] GameDataArray = new int[26];
        int testVal = 1;
        for (int i = 0; i < GameDataArray.Length; i++)
        {
            if (i < saveDataArray.Length)
            {

                testVal = 1;
                // An unparsable field becomes 1. It is then clamped like every other field.
                testVal = int.TryParse(saveDataArray[i], out testVal) ? testVal : 1;
                GameDataArray[i] = testVal;
            }
            else
            {
                GameDataArray[i] = 1;
            }
            // Clamping before the merge means an out-of-range cloud value becomes 1 (or 0 for
            // notes). Because of the Math.Max merge below, it then cannot lower local progress.
            GameDataArray[i] = CheckForCorruption(GameDataArray[i], i);
        }
        // Each field takes the larger of the cloud and local values, so loading only ever raises
        // progress. For example, cloud world 3 at 7 and local at 9 keeps 9.
        DataStoredOnDevice.GameData.UnlockedWorlds = Math.Max(GameDataArray[0], DataStoredOnDevice.GameData.UnlockedWorlds);
        DataStoredOnDevice.GameData.ProgressWorld1 = Math.Max(GameDataArray[1], DataStoredOnDevice.GameData.ProgressWorld1);
        DataStoredOnDevice.GameData.ProgressWorld2 = Math.Max(GameDataArray[2], DataStoredOnDevice.GameData.ProgressWorld2);
        DataStoredOnDevice.GameData.ProgressWorld3 = Math.Max(GameDataArray[3], DataStoredOnDevice.GameData.ProgressWorld3);
        DataStoredOnDevice.GameData.ProgressWorld4 = Math.Max(GameDataArray[4], DataStoredOnDevice.GameData.ProgressWorld4);
        DataStoredOnDevice.GameData.ProgressWorld5 = Math.Max(GameDataArray[5], DataStoredOnDevice.GameData.ProgressWorld5);
        DataStoredOnDevice.GameData.ProgressWorld6 = Math.Max(GameDataArray[6], DataStoredOnDevice.GameData.ProgressWorld6);
        DataStoredOnDevice.GameData.ProgressWorld7 = Math.Max(GameDataArray[7], DataStoredOnDevice.GameData.ProgressWorld7);
        DataStoredOnDevice.GameData.ProgressWorld8 = Math.Max(GameDataArray[8], DataStoredOnDevice.GameData.ProgressWorld8);
        DataStoredOnDevice.GameData.ProgressWorld9 = Math.Max(GameDataArray[9], DataStoredOnDevice.GameData.ProgressWorld9);
        DataStoredOnDevice.GameData.ProgressWorld10 = Math.Max(GameDataArray[10], DataStoredOnDevice.GameData.ProgressWorld10);
        DataStoredOnDevice.GameData.ProgressWorld11 = Math.Max(GameDataArray[11], DataStoredOnDevice.GameData.ProgressWorld11);
        DataStoredOnDevice.GameData.ProgressWorld12 = Math.Max(GameDataArray[12], DataStoredOnDevice.GameData.ProgressWorld12);
        DataStoredOnDevice.GameData.ProgressWorld13 = Math.Max(GameDataArray[13], DataStoredOnDevice.GameData.ProgressWorld13);
        DataStoredOnDevice.GameData.ProgressWorld14 = Math.Max(GameDataArray[14], DataStoredOnDevice.GameData.ProgressWorld14);
        DataStoredOnDevice.GameData.ProgressWorld15 = Math.Max(GameDataArray[15], DataStoredOnDevice.GameData.ProgressWorld15);
        DataStoredOnDevice.GameData.ProgressWorld16 = Math.Max(GameDataArray[16], DataStoredOnDevice.GameData.ProgressWorld16);
        DataStoredOnDevice.GameData.ProgressWorld17 = Math.Max(GameDataArray[17], DataStoredOnDevice.GameData.ProgressWorld17);
        DataStoredOnDevice.GameData.ProgressWorld18 = Math.Max(GameDataArray[18], DataStoredOnDevice.GameData.ProgressWorld18);
        DataStoredOnDevice.GameData.ProgressWorld19 = Math.Max(GameDataArray[19], DataStoredOnDevice.GameData.ProgressWorld19);
        DataStoredOnDevice.GameData.ProgressWorld20 = Math.Max(GameDataArray[20], DataStoredOnDevice.GameData.ProgressWorld20);
        DataStoredOnDevice.GameData.ProgressWorld21 = Math.Max(GameDataArray[21], DataStoredOnDevice.GameData.ProgressWorld21);
        DataStoredOnDevice.GameData.ProgressWorld22 = Math.Max(GameDataArray[22], DataStoredOnDevice.GameData.ProgressWorld22);
        DataStoredOnDevice.GameData.ProgressWorld23 = Math.Max(GameDataArray[23], DataStoredOnDevice.GameData.ProgressWorld23);
        DataStoredOnDevice.GameData.ProgressWorld24 = Math.Max(GameDataArray[24], DataStoredOnDevice.GameData.ProgressWorld24);
        DataStoredOnDevice.GameData.NotesPlayed = Math.Max(GameDataArray[25], DataStoredOnDevice.GameData.NotesPlayed);

    }

    /// <summary>
    /// Clamps one parsed save field by its index. Index 0 (unlocked worlds) must lie in 1 to
    /// Setting.WORLDS_COUNT, index 25 (notes played) must not be negative, and every other index
    /// (world progress) must lie in 1 to 51.
    /// </summary>
    int CheckForCorruption(int v, int i)
    {
        // An unlocked-world count of 0, or one above Setting.WORLDS_COUNT, is replaced by 1.
        if (i == 0)
        {
            if (v < 1 || v > Setting.WORLDS_COUNT)
            {
                v = 1;
            }
        }
        else if (i == 25)
        {
            // Notes played has no upper bound here. Only negative values are changed, and they
            // become 0 rather than 1.
            if (v < 0)
            {
                return 0;
            }
        }
        else
        {
            // World progress outside 1 to 51 becomes 1. For example, 52 becomes 1 while 51 is
            // kept.
            if (v < 1 || v > 51)
            {
                v = 1;
            }
        }
        return v;
    }
    public void SaveDataToCloud()
    {
        StartCoroutine(SaveDataToCloudDelay());
    }
    /// <summary>
    /// Same open as the load, with GP_isSaving set to true in the open callback, so
    /// OnSavedGameOpened commits local data. If a conflict appears first, it goes through
    /// ResolveConfilict.
    /// </summary>
    IEnumerator SaveDataToCloudDelay()
    {
        yield return new WaitForEndOfFrame();
        if (Authenticated == true)
        {
            GP_isSaving = true;
            ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithManualConflictResolution(GP_saveName, DataSource.ReadCacheOrNetwork, true, ResolveConfilict, (status, game) => { GP_isSaving = true; OnSavedGameOpened(status, game); });
        }
    }
    #endregion

    #region Saving and retriving GameData from Game center
    void loadGameCenterData()
    {
    }
    #endregion

    #region showGameCenter Leaderborad and Achivements
    /// <summary>
    /// The click sound plays at once. The achievements screen, or the sign-in fallback, follows
    /// after the coroutine's 0.2 second pause.
    /// </summary>
    public void ShowAchievementsUI()
    {
        SFXController.PlaySFX(Controller.SFX.ButtonSoft, 1);
        StartCoroutine(ShowAchievementsUIDelay());
    }
    IEnumerator ShowAchievementsUIDelay()
    {
        yield return new WaitForSeconds(0.2f);
        if (Authenticated == true)
        {
            Social.ShowAchievementsUI();
        }
        else
        {
            SignIn();
        }
        
        
    }
    /// <summary>
    /// Reports only when the platform knows the achievement and it is still locked, which keeps
    /// repeated tier checks from re-reporting unlocked ones. Every caller passes 100, and the
    /// report result is ignored.
    /// </summary>
    public void SetAchievementProgress(string id, float progress)
    {
        try { 
            if (GooglePlayGames.PlayGamesPlatform.Instance.GetAchievement(id) != null && GooglePlayGames.PlayGamesPlatform.Instance.GetAchievement(id).IsUnlocked == false)// checking if achievment is not already unloccked
            {
                Social.ReportProgress(id, progress, (bool succsess) => { });
            }
        }
        catch (Exception e) { errorController.SubmitError("PS122:" + e.Message, false); }
    }
    /// <summary>
    /// Called after a level ends. Session, notes and no-mistake counting and the leaderboard score
    /// run in the first try block. First-time counters run in the second, so an exception in the
    /// first does not skip them.
    /// </summary>
    public void SetLeaderboardAndAchievements(bool firstTimePlayingThisLevel, bool lastLevelInWorld, int currentWorldId, int currentLevelId, int notesPlayedCount, bool mistakeAccured, bool isPLevel)
    {

        try
        {
                // The P-level shapes check runs first, followed by an immediate cloud save.
                if (isPLevel)
                {
                    FindShapesInPlevelsAchiev(currentWorldId, currentLevelId);
                    SaveDataToCloud();
                }
                // Counts every finished level, replays included, toward the per-session total.
                CompleteLevelsInOneSessionAchiev();
                // Completing the last level of world id 23 reports the all-worlds achievement.
                if (lastLevelInWorld == true && currentWorldId == 23)
                    UnlockAllWorldsAchiev();

                // Notes are added to GameData.NotesPlayed before the leaderboard report, so the
                // score sent is the new running total.
                notesPlayedAchiev(notesPlayedCount);
                AddScoreToLeaderboard(GameData.NotesPlayed);

                if (mistakeAccured == false)
                {
                    // Levels 1 to 10 of world 1 never count toward the no-mistake total. Every
                    // other mistake-free level adds one.
                    if (currentWorldId != 1 || currentLevelId > 10)
                    {
                        noMistakeAchiev();
                    }
                }
        }
        catch (Exception e) { errorController.SubmitError("PS222:" + e.Message, false); }

        try {
            if (firstTimePlayingThisLevel == true)
            {
                // Only a level's first completion raises the stored level count that the
                // levels-played tiers read.
                GameData.TotalLevelPlayed++;

                // The no-hints P-level counter rises only on a first completion without mistakes,
                // on a P-level whose id is above 1.
                if (mistakeAccured == false && isPLevel == true)
                {
                    if(currentLevelId > 1)
                        NoHintsPlevelAchiev();
                }

                LevelsPlayedAchiev(GameData.TotalLevelPlayed);
                RankingAchievements(currentLevelId);
            }
        }
        catch (Exception e) { errorController.SubmitError("PS222-1:" + e.Message, false); }
    }

    /// <summary>
    /// Rank achievements are looked up on the main notes leaderboard. They are checked only on
    /// level ids that are multiples of 7 (7, 14, 21 and so on), for an authenticated player whose
    /// world 1 progress is above 30.
    /// </summary>
    void RankingAchievements(int currentLevelId)
    {
        try { 
            int progressWorld1 = GameData.ProgressWorld1;
            if ((currentLevelId % 7 == 0) && Authenticated == true && progressWorld1 > 30 && (GooglePlayGames.PlayGamesPlatform.Instance != null))
            {
                // Above 50, all-time public rank tiers apply: below 1000, 250, 100 and 25. A rank
                // of 80, for example, reports the first three. Each lookup requests one
                // player-centred score, and results arrive in callbacks.
                if (progressWorld1 > 50)
                {
                    // Add Achievments
                    GooglePlayGames.PlayGamesPlatform.Instance.LoadScores("CgkIvvDB3akIEAIQTQ", LeaderboardStart.PlayerCentered, 1, LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime, (data) =>
                    {
                        if (data != null)
                        {
                            if (data.PlayerScore != null)
                            {
                                if (data.PlayerScore.rank < 1000)
                                {
                                    SetAchievementProgress("CgkIvvDB3akIEAIQDA", 100f);
                                    if (data.PlayerScore.rank < 250)
                                    {
                                        SetAchievementProgress("CgkIvvDB3akIEAIQDQ", 100f);
                                        if (data.PlayerScore.rank < 100)
                                        {
                                            SetAchievementProgress("CgkIvvDB3akIEAIQDg", 100f);
                                            if (data.PlayerScore.rank < 25)
                                            {
                                                SetAchievementProgress("CgkIvvDB3akIEAIQDw", 100f);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    });
                }
                // Runs as well as the block above when progress is above 50. Progress of 45 on
                // level 14, for example, gets the daily and weekly rank checks but not the
                // all-time ones.
                if (progressWorld1 > 40)
                {
                    //Add Achievments
                    GooglePlayGames.PlayGamesPlatform.Instance.LoadScores("CgkIvvDB3akIEAIQTQ", LeaderboardStart.PlayerCentered, 1, LeaderboardCollection.Public, LeaderboardTimeSpan.Daily, (data) =>
                    {
                        if (data != null)
                        {
                            if (data.PlayerScore != null)
                            {
                                if (data.PlayerScore.rank < 100)
                                {
                                    SetAchievementProgress("CgkIvvDB3akIEAIQCg", 100f);
                                }
                            }
                        }
                    });
                    GooglePlayGames.PlayGamesPlatform.Instance.LoadScores("CgkIvvDB3akIEAIQTQ", LeaderboardStart.PlayerCentered, 1, LeaderboardCollection.Public, LeaderboardTimeSpan.Weekly, (data) =>
                    {
                        if (data != null)
                        {
                            if (data.PlayerScore != null)
                            {
                                if (data.PlayerScore.rank < 100)
                                {
                                    SetAchievementProgress("CgkIvvDB3akIEAIQCw", 100f);
                                }
                            }
                        }
                    });
                }

                // The social (friends) lookup is requested only while this achievement is still
                // locked. A rank below 2, meaning first place, reports it.
                if (GooglePlayGames.PlayGamesPlatform.Instance.GetAchievement("CgkIvvDB3akIEAIQEA") != null && GooglePlayGames.PlayGamesPlatform.Instance.GetAchievement("CgkIvvDB3akIEAIQEA").IsUnlocked == false)
                {
                    GooglePlayGames.PlayGamesPlatform.Instance.LoadScores("CgkIvvDB3akIEAIQTQ", LeaderboardStart.PlayerCentered, 1, LeaderboardCollection.Social, LeaderboardTimeSpan.AllTime, (data) =>
                    {
                        if (data != null)
                        {
                            if (data.PlayerScore != null)
                            {
                                if (data.PlayerScore.rank < 2)
                                {
                                    SetAchievementProgress("CgkIvvDB3akIEAIQEA", 100f);
                                }
                            }
                        }
                    });
                }
            }

        }
        catch(Exception e)
        { errorController.SubmitError("PS803:"+e.Message, false); }
    }
    /// <summary>
    /// Reports a shape achievement only when the finished P-level is the one listed for its world.
    /// Any other world or level reports nothing.
    /// </summary>
    void FindShapesInPlevelsAchiev(int world, int level)
    {
        switch (world)
        {
            case 6:
                if (level == 5)
                    SetAchievementProgress("CgkIvvDB3akIEAIQTg", 100f);
                break;
            case 8:
                if (level == 40)
                    SetAchievementProgress("CgkIvvDB3akIEAIQTw", 100f);
                break;
            case 12:
                if (level == 5)
                    SetAchievementProgress("CgkIvvDB3akIEAIQUA", 100f);
                break;
            case 19:
                if (level == 25)
                    SetAchievementProgress("CgkIvvDB3akIEAIQUQ", 100f);
                break;
            case 24:
                if (level == 20)
                    SetAchievementProgress("CgkIvvDB3akIEAIQUg", 100f);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Tiers are nested, so a count reports every threshold up to the highest one it reaches. For
    /// example, 120 reports the 10, 50 and 100 tiers, and SetAchievementProgress skips any already
    /// unlocked.
    /// </summary>
    void LevelsPlayedAchiev(int playedLevelsCount)
    {
        if (playedLevelsCount >= 10)
        {
            SetAchievementProgress("CgkIvvDB3akIEAIQAg", 100f);
            if (playedLevelsCount >= 50)
            {
                SetAchievementProgress("CgkIvvDB3akIEAIQAw", 100f);
                if (playedLevelsCount >= 100)
                {
                    SetAchievementProgress("CgkIvvDB3akIEAIQBA", 100f);
                    if (playedLevelsCount >= 250)
                    {
                        SetAchievementProgress("CgkIvvDB3akIEAIQBQ", 100f);
                        if (playedLevelsCount >= 500)
                        {
                            SetAchievementProgress("CgkIvvDB3akIEAIQBg", 100f);
                            if (playedLevelsCount >= 750)
                            {
                                SetAchievementProgress("CgkIvvDB3akIEAIQBw", 100f);
                                if (playedLevelsCount >= 1000)
                                {
                                    SetAchievementProgress("CgkIvvDB3akIEAIQCA", 100f);
                                    if (playedLevelsCount >= 1200)
                                    {
                                        SetAchievementProgress("CgkIvvDB3akIEAIQCQ", 100f);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// The stored counter rises on each call. At 5 or more, the achievement is reported.
    /// </summary>
    void NoHintsPlevelAchiev()
    {
        try { 
            GameData.NoHintsPlevelCount++;
            if (GameData.NoHintsPlevelCount >= 5)
            {
                SetAchievementProgress("CgkIvvDB3akIEAIQNQ", 100f);
            }
        }
        catch (Exception e) { errorController.SubmitError("PS1050:" + e.Message, false); }
    }
    /// <summary>
    /// The achievement is reported only once more than 150 levels have been finished in this
    /// instance's lifetime.
    /// </summary>
    void CompleteLevelsInOneSessionAchiev()
    {
        levelsPlayedInOneSession++;
        if (levelsPlayedInOneSession > 150)
        {
            SetAchievementProgress("CgkIvvDB3akIEAIQMw", 100f);
        }
    }
    /// <summary>
    /// Persists the no-mistake total in GameData, then reports the tiers for 10, 50, 100, 150 and
    /// 250 in nested order.
    /// </summary>
    void noMistakeAchiev()
    {
        GameData.NoMistakeLevelsCount++;
        int n = GameData.NoMistakeLevelsCount;
        if (n >= 10)
        {
            SetAchievementProgress("CgkIvvDB3akIEAIQIA", 100f);
            if (n >= 50)
            {
                SetAchievementProgress("CgkIvvDB3akIEAIQIQ", 100f);
                if (n >= 100)
                {
                    SetAchievementProgress("CgkIvvDB3akIEAIQIg", 100f);
                    if (n >= 150)
                    {
                        SetAchievementProgress("CgkIvvDB3akIEAIQIw", 100f);
                        if (n >= 250)
                        {
                            SetAchievementProgress("CgkIvvDB3akIEAIQJA", 100f);
                        }
                    }
                }
            }
        }

    }
    /// <summary>
    /// Tracks the consecutive-day streak and the total days with a login, using UTC dates stored as
    /// short-date strings. Calling it several times on one day changes neither count.
    /// </summary>
    void checkDailyLoginAchiev()
    {
        int dailyLogin = GameData.DailyLogin;
        int totalDaysLogged = GameData.TotalDaysLoged;
        string LastLogin = GameData.LastLogin;
        DateTime yesterday = DateTime.UtcNow.AddDays(-1);

        // A last login on yesterday's date extends the streak by one. For example, a streak of 4
        // becomes 5 and reaches the 2 and 5 tiers.
        if (yesterday.ToShortDateString() == LastLogin)
        {
            dailyLogin++;
        }
        else if (LastLogin != DateTime.UtcNow.ToShortDateString())
        {
            dailyLogin = 0;
        }

        // The total grows once per new UTC day, whether or not the streak continued.
        if (LastLogin != DateTime.UtcNow.ToShortDateString())
        {
            totalDaysLogged++;
        }
        // Today's date is stored last, so both checks above compare against the previous login.
        GameData.LastLogin = DateTime.UtcNow.ToShortDateString();
        GameData.DailyLogin = dailyLogin;
        GameData.TotalDaysLoged = totalDaysLogged;

        if (totalDaysLogged >= 10)
        {
            SetAchievementProgress("CgkIvvDB3akIEAIQKg", 100f);
            if (totalDaysLogged >= 30)
            {
                SetAchievementProgress("CgkIvvDB3akIEAIQKw", 100f);
                if (totalDaysLogged >= 100)
                {
                    SetAchievementProgress("CgkIvvDB3akIEAIQLA", 100f);
                }
            }
        }

        if (dailyLogin >= 2)
        {
            SetAchievementProgress("CgkIvvDB3akIEAIQJQ", 100f);
            if (dailyLogin >= 5)
            {
                SetAchievementProgress("CgkIvvDB3akIEAIQJg", 100f);
                if (dailyLogin >= 10)
                {
                    SetAchievementProgress("CgkIvvDB3akIEAIQJw", 100f);
                    if (dailyLogin >= 15)
                    {
                        SetAchievementProgress("CgkIvvDB3akIEAIQKA", 100f);
                        if (dailyLogin >= 20)
                        {
                            SetAchievementProgress("CgkIvvDB3akIEAIQKQ", 100f);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Each use adds one to the stored count. The first use already reaches the lowest tier, and
    /// the tiers for 10, 25, 100 and 200 follow in nested order.
    /// </summary>
    public void HintsUsedAchievement()
    {
        GameData.HintsUsed ++;
        int n = GameData.HintsUsed;
        if (n >= 1)
        {
            SetAchievementProgress("CgkIvvDB3akIEAIQEQ", 100f);
            if (n >= 10)
            {
                SetAchievementProgress("CgkIvvDB3akIEAIQEg", 100f);
                if (n >= 25)
                {
                    SetAchievementProgress("CgkIvvDB3akIEAIQEw", 100f);
                    if (n >= 100)
                    {
                        SetAchievementProgress("CgkIvvDB3akIEAIQFA", 100f);
                        if (n >= 200)
                        {
                            SetAchievementProgress("CgkIvvDB3akIEAIQFQ", 100f);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Same pattern as the hint counter, with tiers for 1, 5, 10, 25 and 50 rewarded videos.
    /// </summary>
    public void RewardedVideosUsed()
    {
        GameData.RewardedVideosUsed ++;
        int n = GameData.RewardedVideosUsed;
        if (n >= 1)
        {
            SetAchievementProgress("CgkIvvDB3akIEAIQFg", 100f);
            if (n >= 5)
            {
                SetAchievementProgress("CgkIvvDB3akIEAIQFw", 100f);
                if (n >= 10)
                {
                    SetAchievementProgress("CgkIvvDB3akIEAIQGA", 100f);
                    if (n >= 25)
                    {
                        SetAchievementProgress("CgkIvvDB3akIEAIQGQ", 100f);
                        if (n >= 50)
                        {
                            SetAchievementProgress("CgkIvvDB3akIEAIQGg", 100f);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Adds this level's notes to the stored total before checking the 100, 500, 1000, 2500 and
    /// 10000 tiers.
    /// </summary>
    public void notesPlayedAchiev(int n)
    {
        GameData.NotesPlayed += n;
        int noteCount = GameData.NotesPlayed;

        if (noteCount >= 100)
        {
            SetAchievementProgress("CgkIvvDB3akIEAIQGw", 100f);
            if (noteCount >= 500)
            {
                SetAchievementProgress("CgkIvvDB3akIEAIQHA", 100f);
                if (noteCount >= 1000)
                {
                    SetAchievementProgress("CgkIvvDB3akIEAIQHQ", 100f);
                    if (noteCount >= 2500)
                    {
                        SetAchievementProgress("CgkIvvDB3akIEAIQHg", 100f);
                        if (noteCount >= 10000)
                        {
                            SetAchievementProgress("CgkIvvDB3akIEAIQHw", 100f);
                        }
                    }
                }
            }
        }
    }
    public void NoAdsAchiev()
    {
        SetAchievementProgress("CgkIvvDB3akIEAIQLQ", 100f);
    }
    /// <summary>
    /// Adds the earned hints to a running total. At 100 or more, the achievement is reported.
    /// </summary>
    public void EarnedHintsAchiev(int earnedHints) {
        GameData.EarnedHints += earnedHints;
        if (GameData.EarnedHints >= 100)
        {
            SetAchievementProgress("CgkIvvDB3akIEAIQLg", 100f);
        }
    }
    public void UnlockAllWorldsAchiev()
    {
        SetAchievementProgress("CgkIvvDB3akIEAIQLw", 100f);
    }
    public void RateTheGameAchiev()
    {
        if (Authenticated == true)
            SetAchievementProgress("CgkIvvDB3akIEAIQNA", 100f);
    }
    /// <summary>
    /// Only skill levels 1, 2 and 3 report an achievement. Any other value does nothing.
    /// </summary>
    public void SetSpeedSkillAchiev(int skillLevel)
    {
        switch (skillLevel)
        {
            case 1:
                SetAchievementProgress("CgkIvvDB3akIEAIQMA", 100f);
                break;
            case 2:
                SetAchievementProgress("CgkIvvDB3akIEAIQMQ", 100f);
                break;
            case 3:
                SetAchievementProgress("CgkIvvDB3akIEAIQMg", 100f);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// The score goes to the fast-mode leaderboard that GetDailyRank_FastModeLeaderboard reads. It
    /// is sent only when signed in, and the result is ignored.
    /// </summary>
    public void ReportScoreToFastModeLeaderboard(long score)
    {
        if (Authenticated == true)
        {
            Social.ReportScore(score, "CgkIvvDB3akIEAIQUw", (bool succsess) => { });
        }
    }
    /// <summary>
    /// Main leaderboard. Here the value is the player's total notes played, and RankingAchievements
    /// reads ranks from this same board.
    /// </summary>
    public void AddScoreToLeaderboard(long score)
    {
        if (Authenticated == true)
            Social.ReportScore(score, "CgkIvvDB3akIEAIQTQ", (bool succsess) => { });
    }
    public void ShowLeaderBoardUI()
    {
        SFXController.PlaySFX(Controller.SFX.ButtonSoft, 1);
        StartCoroutine(ShowLeaderBoardUIDelay());
    }
    IEnumerator ShowLeaderBoardUIDelay()
    {
        // The 0.2 second wait follows the click sound played in ShowLeaderBoardUI.
        yield return new WaitForSeconds(0.2f);
        if (Authenticated == true)
        {
            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI();
        }
        else
        {
            // Waits for the sign-in's answer, so the leaderboard opens once signed in.
            yield return StartCoroutine(SingInDelay());
            // WaitUntil checks the animation controller's googleSignInAnim flag every frame and
            // resumes once it is false.
            yield return new WaitUntil(() => !animationController.googleSignInAnim);
            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI();
        }
        
        // Runs after either branch, once the leaderboard UI has been requested.
        menuUIGlobalController.SetGoogleButtonsWhenMenuOpen();
    }
    /// <summary>
    /// Shows one leaderboard by id. When not signed in, it starts the sign-in coroutine and
    /// requests the UI within the same call.
    /// </summary>
    public void ShowLeaderBoardUI(string leaderboardID)
    {
        if (Authenticated == true)
        {
            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardID);
        }
        else
        {
            SignIn();
            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardID);
        }
        menuUIGlobalController.SetGoogleButtonsWhenMenuOpen();
    }
    #endregion

    /// <summary>
    /// The toggle's state decides the action: true signs in and false signs out. Exceptions are
    /// reported with code PS100.
    /// </summary>
    public void OnGooglePlayBtnClicked(bool enabled)
    {
        try
        {
            if (enabled == true)
            {
                SignIn();
            }
            else
            {
                SignOut();
            }
        }
        catch (Exception e)
        {
            errorController.SubmitError("PS100:" + e.Message, false);
        }
    }
    /// <summary>
    /// Stores the player's daily rank on the fast-mode leaderboard, but only when the response is
    /// valid and holds a score of the player's.
    /// </summary>
    public void GetDailyRank_FastModeLeaderboard()
    {
        try { 
        GooglePlayGames.PlayGamesPlatform.Instance.LoadScores("CgkIvvDB3akIEAIQUw", LeaderboardStart.PlayerCentered, 1, LeaderboardCollection.Public, LeaderboardTimeSpan.Daily, (data) =>
        {
            if (data.Valid == true && data.PlayerScore != null)
            {
                GameData.DailyRankFastMode = data.PlayerScore.rank;
            }
        });

        }
        catch (Exception e)
        {
            errorController.SubmitError("PS1736:" + e.Message, false);
        }
    }
    
    public void DebugLog(string s)
    {
    }
    
}
