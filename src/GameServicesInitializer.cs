using System;
using System.Collections;
using Facebook.Unity;
using AppodealAds.Unity.Api;
using GameAnalyticsSDK;

using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;


/// <summary>
/// Lives across scene loads. It starts Facebook, Play Games and Appodeal, and syncs the
/// "HarmonySaves" cloud save, which holds colon-separated integers.
/// </summary>
public class GameServicesInitializer : MonoBehaviour {

	private bool Authenticated{
		get{
			return Social.Active.localUser.authenticated;
		}
	}

	private void Awake() {
		DontDestroyOnLoad(this.gameObject);

		// ActivateApp is only called once the SDK is initialized, either right away or from the
		// Init callback.
		if (FB.IsInitialized) {
			FB.ActivateApp();
		} else {
			//Handle FB.Init
			FB.Init(() => {
				FB.ActivateApp();
			});
		}
	}

	void OnApplicationPause(bool isPaused) 
	{
		// Check the pauseStatus to see if we are in the foreground
		// or background
		if (!isPaused) {
			//app resume
			if (FB.IsInitialized) {
				FB.ActivateApp();
			} else {
				//Handle FB.Init
				FB.Init(() => {
					FB.ActivateApp();
				});
			}
		}
	}

	void Start () {
		// Play Games is only set up while this flag is on. A failed sign-in turns it off, so later
		// starts skip it.
		if (DataStoredOnDevice.GameData.GooglePlayOn) {
			PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder ()
				.EnableSavedGames ()
				.Build ();
			
			PlayGamesPlatform.InitializeInstance (config);
			PlayGamesPlatform.DebugLogEnabled = true;
			PlayGamesPlatform.Activate();
			SignIn ();
		}
		GP_loadedTime = DateTime.Now;
        Appodeal.disableLocationPermissionCheck();
        Appodeal.disableWriteExternalStoragePermissionCheck();        
    }

	void SignIn() {	

		try{
			// The cloud load starts only after sign-in succeeds.
			Social.localUser.Authenticate((bool success) => {
				if (success) {
					LoadDataFromCloud ();
				} else {
					DataStoredOnDevice.GameData.GooglePlayOn = false;
				}
			});
		}catch(Exception e){
			GameAnalytics.NewErrorEvent(GAErrorSeverity.Error,"GameServiceInitializer SignIN: " + e.Message);
			DataStoredOnDevice.GameData.GooglePlayOn = false;
		}
	}

	void onInitializedCompletedIOS(){
	}

	void LoadDataFromCloud(){
		StartCoroutine (LoadDataFromCloudDelay ());
	}

    readonly string GP_saveName = "HarmonySaves";
    bool GP_isSaving = false;
    string GP_saveString;
    DateTime GP_loadedTime;

    IEnumerator LoadDataFromCloudDelay () {
		// Waits for the end of the frame before opening the save.
		yield return new WaitForEndOfFrame ();

		try{
			if (
					Authenticated
				) {
				// The same open call serves both loading and saving. This flag tells
				// OnSavedGameOpened which branch to take; the open's own callback sets it again, so a
				// save opened meanwhile does not change it.
				GP_isSaving = false;
				((PlayGamesPlatform)Social.Active).SavedGame.OpenWithManualConflictResolution (GP_saveName, DataSource.ReadCacheOrNetwork, true, ResolveConfilict, (status, game) => { GP_isSaving = false; OnSavedGameOpened (status, game); });
			}
		}catch(Exception e){
			GameAnalytics.NewErrorEvent(GAErrorSeverity.Error,"GSI103:" + e.Message);
		}
	}

    /// <summary>
    /// If the status is successful, writes the local data to the cloud when saving, otherwise reads the cloud data. 
    /// </summary>
    /// <param name="status">Status.</param>
    /// <param name="game">Game.</param>
    void OnSavedGameOpened(SavedGameRequestStatus status, ISavedGameMetadata game) {
		try{
			if (status == SavedGameRequestStatus.Success) {
				if (GP_isSaving) {

					byte[] savedData = 
					DataStoredOnDevice.GameData.ToBytes;

					SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder ()
					.WithUpdatedDescription ("Saved Game in World-" + (DataStoredOnDevice.GameData.WorldProgress) 
						+ ", at " + DateTime.Now);

					DateTime otherTime = DateTime.Now;
					// The reported played time is the time since GP_loadedTime.
					TimeSpan span = otherTime.Subtract (GP_loadedTime);
					builder = builder.WithUpdatedPlayedTime (span);
					SavedGameMetadataUpdate updatedMetadata = builder.Build ();

					((PlayGamesPlatform)Social.Active).SavedGame.CommitUpdate (game, updatedMetadata, savedData
						                                         , OnSavedGameWritten);
				} else {
					((PlayGamesPlatform)Social.Active).SavedGame.ReadBinaryData (game, OnSavedGameLoaded);
				}
			}
		}catch(Exception e){
			GameAnalytics.NewErrorEvent(GAErrorSeverity.Error,"GSI105:" + e.Message);
		}
	}

    /// <summary>
    /// Checks to see if it's successful, then processes the data
    /// </summary>
    /// <param name="status">Status.</param>
    /// <param name="cloudData">Cloud data.</param>
    void OnSavedGameLoaded (SavedGameRequestStatus status, byte[] cloudData) {
		if (status == SavedGameRequestStatus.Success) {
            ProcessCloudData (cloudData);
		}
	}

	void OnSavedGameWritten (SavedGameRequestStatus status, ISavedGameMetadata game) {
	}

	void ResolveConfilict( IConflictResolver resolver, ISavedGameMetadata original, 
		byte[] originalData, ISavedGameMetadata unmerged, byte[] unmergedData){
		// Filled with the original text first, so the error log below includes the data being
		// merged.
		string resolved = (originalData != null) ? System.Text.Encoding.Default.GetString (originalData) : "";
		try{
			// If one side has no data, the other side's metadata is kept whole.
			if (originalData == null) {
				resolver.ChooseMetadata (unmerged);

			} else if (unmergedData == null) {
				resolver.ChooseMetadata (original);
			}else{
				// Merges field by field and keeps the higher value, after the range check. For
				// example, "3:12:5" and "2:20:5" give "3:20:5". The result has as many fields as
				// the original data; a field the unmerged data lacks counts as 1.
				string[] originalFields = (resolved).Split (':');
				resolved = System.Text.Encoding.Default.GetString (unmergedData);
				string[] unmergedFields = resolved.Split(':');

				int[] originalValues = new int[originalFields.Length];
				int[] unmergedValues = new int[unmergedFields.Length];
				int[] mergedValues = new int[originalFields.Length];

				resolved = "";

				for (int i = 0; i < originalValues.Length; i++) {

					if (Int32.TryParse (originalFields [i], out originalValues [i])) {
						originalValues [i] = CheckForCorruption (originalValues [i], i);
					} else {
						// A field that can't be parsed counts as 1, the lowest valid progress.
						originalValues [i] = 1;
					}

					if (i < unmergedFields.Length && Int32.TryParse(unmergedFields[i], out unmergedValues[i])){
						unmergedValues [i] = CheckForCorruption (unmergedValues [i], i);
					} else {
						unmergedValues [i] = 1;
					}

					mergedValues [i] = (originalValues [i] > unmergedValues [i]) ? originalValues [i] : unmergedValues [i];

					if (i == 0) {
						resolved += mergedValues [i];
					} else {
						resolved += ":" + mergedValues [i];
					}
				}
					
				byte[] dataToSave = System.Text.Encoding.Default.GetBytes (resolved);

				// An empty update, so only the data changes, not the description or played time.
				SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder ();

				SavedGameMetadataUpdate updatedMetadata = builder.Build ();
				resolver.ResolveConflict (original, updatedMetadata, dataToSave);
			}
		}catch(Exception e){
			GameAnalytics.NewErrorEvent(GAErrorSeverity.Error,"GSI104:" + e.Message + "Resolved data= " + resolved);
		}
	}

	/// <summary>
	/// Merges the data from the cloud into the local data on the app,
	/// keeping the higher values.
	/// </summary>
	/// <param name="cloudData">Cloud data.</param>
	void ProcessCloudData (byte[] cloudData) {
		if (cloudData == null)	//Just return if there's no data.
			return;
		string [] data = (System.Text.Encoding.Default.GetString (cloudData)).Split (':');

		// A valid save has exactly 26 fields: unlocked worlds, progress for worlds 1 to 24, and
		// notes played.
		if (data.Length != 26) {	//If the array is not of the right size, return.
			return;
		}

		int[] savedData = new int[26];		//Create an array the size of the array to be copied to.
		int progress = 1;					//Create an int variable storage for parse later on

		for (int i = 0; i < savedData.Length; ++i) {		//Copy the data, check for corruption then save the result to the designated variable
			if (i < data.Length) {
				progress = 1;
				progress = Int32.TryParse (data[i], out progress) ? progress : 1;
				savedData [i] = progress;
			} else {
				savedData [i] = 1;
			}
			savedData [i] = CheckForCorruption (savedData [i], i);
		}

        //Assigns the level progress and higher values to the game data
		DataStoredOnDevice.GameData.UnlockedWorlds = Math.Max(savedData [0], DataStoredOnDevice.GameData.UnlockedWorlds);
		DataStoredOnDevice.GameData.ProgressWorld1 = Math.Max(savedData [1], DataStoredOnDevice.GameData.ProgressWorld1);
		DataStoredOnDevice.GameData.ProgressWorld2 = Math.Max(savedData [2], DataStoredOnDevice.GameData.ProgressWorld2);
		DataStoredOnDevice.GameData.ProgressWorld3 = Math.Max(savedData [3], DataStoredOnDevice.GameData.ProgressWorld3);
		DataStoredOnDevice.GameData.ProgressWorld4 = Math.Max(savedData [4], DataStoredOnDevice.GameData.ProgressWorld4);
		DataStoredOnDevice.GameData.ProgressWorld5 = Math.Max(savedData [5], DataStoredOnDevice.GameData.ProgressWorld5);
		DataStoredOnDevice.GameData.ProgressWorld6 = Math.Max(savedData [6], DataStoredOnDevice.GameData.ProgressWorld6);
		DataStoredOnDevice.GameData.ProgressWorld7 = Math.Max(savedData [7], DataStoredOnDevice.GameData.ProgressWorld7);
		DataStoredOnDevice.GameData.ProgressWorld8 = Math.Max(savedData [8], DataStoredOnDevice.GameData.ProgressWorld8);
		DataStoredOnDevice.GameData.ProgressWorld9 = Math.Max(savedData [9], DataStoredOnDevice.GameData.ProgressWorld9);
		DataStoredOnDevice.GameData.ProgressWorld10 = Math.Max(savedData [10], DataStoredOnDevice.GameData.ProgressWorld10);
		DataStoredOnDevice.GameData.ProgressWorld11 = Math.Max(savedData [11], DataStoredOnDevice.GameData.ProgressWorld11);
		DataStoredOnDevice.GameData.ProgressWorld12 = Math.Max(savedData [12], DataStoredOnDevice.GameData.ProgressWorld12);
		DataStoredOnDevice.GameData.ProgressWorld13 = Math.Max(savedData [13], DataStoredOnDevice.GameData.ProgressWorld13);
		DataStoredOnDevice.GameData.ProgressWorld14 = Math.Max(savedData [14], DataStoredOnDevice.GameData.ProgressWorld14);
		DataStoredOnDevice.GameData.ProgressWorld15 = Math.Max(savedData [15], DataStoredOnDevice.GameData.ProgressWorld15);
		DataStoredOnDevice.GameData.ProgressWorld16 = Math.Max(savedData [16], DataStoredOnDevice.GameData.ProgressWorld16);
		DataStoredOnDevice.GameData.ProgressWorld17 = Math.Max(savedData [17], DataStoredOnDevice.GameData.ProgressWorld17);
		DataStoredOnDevice.GameData.ProgressWorld18 = Math.Max(savedData [18], DataStoredOnDevice.GameData.ProgressWorld18);
		DataStoredOnDevice.GameData.ProgressWorld19 = Math.Max(savedData [19], DataStoredOnDevice.GameData.ProgressWorld19);
		DataStoredOnDevice.GameData.ProgressWorld20 = Math.Max(savedData [20], DataStoredOnDevice.GameData.ProgressWorld20);
		DataStoredOnDevice.GameData.ProgressWorld21 = Math.Max(savedData [21], DataStoredOnDevice.GameData.ProgressWorld21);
		DataStoredOnDevice.GameData.ProgressWorld22 = Math.Max(savedData [22], DataStoredOnDevice.GameData.ProgressWorld22);
		DataStoredOnDevice.GameData.ProgressWorld23 = Math.Max(savedData [23], DataStoredOnDevice.GameData.ProgressWorld23);
		DataStoredOnDevice.GameData.ProgressWorld24 = Math.Max(savedData [24], DataStoredOnDevice.GameData.ProgressWorld24);
		DataStoredOnDevice.GameData.NotesPlayed = Math.Max(savedData [25], DataStoredOnDevice.GameData.NotesPlayed);
	}

	/// <summary>
	/// Clamps a field by its index. Index 0 must be in 1..24 and index 25 must be 0 or more; every
	/// other index must be in 1..51. An out-of-range value becomes 1, except index 25, where a
	/// negative value becomes 0. For example, 60 at index 3 becomes 1, and -5 at index 25 becomes
	/// 0.
	/// </summary>
	int CheckForCorruption(int v, int i){
		if (i == 0) {
			if (v < 1 || v > Common.Setting.WORLDS_COUNT) {
				v = 1;
			}
		} else if (i == 25) {
			if (v < 0) {
				return 0;
			} else {
				return v;
			}
		} else if (v < 1 || v > 51) {
			v = 1;
		}	
		return v;
	}

    /// <summary>
    /// Saves the data to cloud.
    /// </summary>
	void SaveDataToCloud(){
		StartCoroutine (SaveDataToCloudDelay ());
	}

    /// <summary>
    /// Saves the data to cloud - with a delay.
    /// </summary>
    /// <returns>The data to cloud delay.</returns>
    IEnumerator SaveDataToCloudDelay() {
		yield return new WaitForEndOfFrame ();
		if (Authenticated) {
			// Set before opening, and again by the open's own callback, so OnSavedGameOpened writes
			// instead of reads.
			GP_isSaving = true;
			((PlayGamesPlatform)Social.Active).SavedGame.OpenWithManualConflictResolution (GP_saveName, DataSource.ReadCacheOrNetwork, true, ResolveConfilict, (status, game) => { GP_isSaving = true; OnSavedGameOpened (status, game); });
		}
	}

	void loadGameCenterData(){
	}

}
