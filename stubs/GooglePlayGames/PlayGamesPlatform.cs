// Stand-in for Google Play Games (GooglePlayGames.PlayGamesPlatform): one local player signs in;
// achievements, leaderboard scores and saved games are kept in files under
// Application.persistentDataPath/playgames, and the UI calls print "[games] ...".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser, ISavedGameClient
    {
        /// <summary>The id the local player's scores are kept under.</summary>
        const string LocalPlayerId = "local-player";

        static PlayGamesPlatform instance;
        PlayGamesClientConfiguration configuration = new PlayGamesClientConfiguration.Builder().Build();
        bool signedIn;

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlayGamesPlatform();
                }
                return instance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            Instance.configuration = configuration;
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        static string Folder
        {
            get
            {
                string folder = Path.Combine(Application.persistentDataPath, "playgames");
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        static string AchievementsFile
        {
            get { return Path.Combine(Folder, "achievements.txt"); }
        }

        static string ScoresFile
        {
            get { return Path.Combine(Folder, "scores.txt"); }
        }

        // ---- sign-in

        public ILocalUser localUser
        {
            get { return this; }
        }

        public bool authenticated
        {
            get { return signedIn; }
        }

        /// <summary>
        /// Succeeds at once with no sign-in screen, whereas the real platform can fail or be
        /// cancelled and reports that through the callback.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            signedIn = true;
            Console.WriteLine("[games] signed in as the local player");
            callback(true);
        }

        public void SignOut()
        {
            signedIn = false;
            Console.WriteLine("[games] signed out");
        }

        // ---- achievements: one line "id<TAB>progress" each

        static Dictionary<string, double> ReadAchievements()
        {
            Dictionary<string, double> progress = new Dictionary<string, double>();
            if (File.Exists(AchievementsFile))
            {
                foreach (string line in File.ReadAllLines(AchievementsFile))
                {
                    string[] parts = line.Split('\t');
                    progress[parts[0]] = double.Parse(parts[1], CultureInfo.InvariantCulture);
                }
            }
            return progress;
        }

        /// <summary>Null while signed out; an id never reported starts locked.</summary>
        public Achievement GetAchievement(string achievementId)
        {
            if (!signedIn)
            {
                return null;
            }
            double progress;
            ReadAchievements().TryGetValue(achievementId, out progress);
            return new Achievement { IsUnlocked = progress >= 100.0 };
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (!signedIn)
            {
                callback(false);
                return;
            }
            Dictionary<string, double> all = ReadAchievements();
            double old;
            all.TryGetValue(achievementID, out old);
            if (progress > old)
            {
                all[achievementID] = progress;
                File.WriteAllLines(AchievementsFile,
                    all.Select(a => a.Key + "\t" + a.Value.ToString(CultureInfo.InvariantCulture)));
                if (progress >= 100.0 && old < 100.0)
                {
                    Console.WriteLine("[games] achievement unlocked " + achievementID);
                }
            }
            callback(true);
        }

        public void ShowAchievementsUI()
        {
            if (signedIn)
            {
                // Only prints a line; no achievements screen is shown as on the real platform.
                Console.WriteLine("[games] show achievements");
            }
        }

        // ---- leaderboards: one line "board<TAB>player<TAB>score<TAB>utc ticks" each

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!signedIn)
            {
                callback(false);
                return;
            }
            File.AppendAllLines(ScoresFile, new[] { board + "\t" + LocalPlayerId + "\t" + score + "\t" + DateTime.UtcNow.Ticks });
            Console.WriteLine("[games] score " + score + " on " + board);
            callback(true);
        }

        /// <summary>
        /// Ranks the local player's best score in the time span among the best of every player
        /// kept for that leaderboard (higher is better). Daily counts from midnight UTC, Weekly
        /// from Sunday midnight UTC.
        /// </summary>
        public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection,
            LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
        {
            // start, rowCount and collection are ignored and only PlayerScore is filled in,
            // whereas the real query also returns rows of scores.
            LeaderboardScoreData data = new LeaderboardScoreData { Valid = signedIn };
            if (signedIn)
            {
                DateTime since = DateTime.MinValue;
                if (timeSpan == LeaderboardTimeSpan.Daily)
                {
                    since = DateTime.UtcNow.Date;
                }
                else if (timeSpan == LeaderboardTimeSpan.Weekly)
                {
                    since = DateTime.UtcNow.Date.AddDays(-(int)DateTime.UtcNow.DayOfWeek);
                }
                Dictionary<string, long> best = new Dictionary<string, long>();
                string[] lines = File.Exists(ScoresFile) ? File.ReadAllLines(ScoresFile) : new string[0];
                foreach (string line in lines)
                {
                    string[] parts = line.Split('\t');
                    long score = long.Parse(parts[2], CultureInfo.InvariantCulture);
                    if (parts[0] != leaderboardId || new DateTime(long.Parse(parts[3], CultureInfo.InvariantCulture)) < since)
                    {
                        continue;
                    }
                    long old;
                    if (!best.TryGetValue(parts[1], out old) || score > old)
                    {
                        best[parts[1]] = score;
                    }
                }
                long mine;
                if (best.TryGetValue(LocalPlayerId, out mine))
                {
                    data.PlayerScore = new PlayerRank(1 + best.Values.Count(s => s > mine));
                }
            }
            callback(data);
        }

        public void ShowLeaderboardUI()
        {
            if (signedIn)
            {
                Console.WriteLine("[games] show leaderboards");
            }
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            if (signedIn)
            {
                Console.WriteLine("[games] show leaderboard " + leaderboardId);
            }
        }

        class PlayerRank : IScore
        {
            public int rank { get; }

            public PlayerRank(int rank)
            {
                this.rank = rank;
            }
        }

        // ---- saved games: the bytes of each in playgames/<name>.sav

        public ISavedGameClient SavedGame
        {
            get { return configuration.savedGamesEnabled ? this : null; }
        }

        class SavedGameFile : ISavedGameMetadata
        {
            public string Filename { get; set; }
        }

        static string SavePath(ISavedGameMetadata metadata)
        {
            return Path.Combine(Folder, metadata.Filename + ".sav");
        }

        /// <summary>One device keeps one copy, so no conflict arises and the resolver is not called.</summary>
        public void OpenWithManualConflictResolution(string filename, DataSource source, bool prefetchDataOnConflict,
            ConflictCallback conflictCallback, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
        {
            if (!signedIn)
            {
                completedCallback(SavedGameRequestStatus.AuthenticationError, null);
                return;
            }
            // No save is opened or created here, and the data source is ignored; the name is only
            // passed on to ReadBinaryData and CommitUpdate, while the service opens the save on
            // its servers.
            completedCallback(SavedGameRequestStatus.Success, new SavedGameFile { Filename = filename });
        }

        /// <summary>A save never committed reads as no bytes.</summary>
        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            if (!signedIn)
            {
                completedCallback(SavedGameRequestStatus.AuthenticationError, null);
                return;
            }
            string path = SavePath(metadata);
            completedCallback(SavedGameRequestStatus.Success, File.Exists(path) ? File.ReadAllBytes(path) : new byte[0]);
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            if (!signedIn)
            {
                callback(SavedGameRequestStatus.AuthenticationError, null);
                return;
            }
            // Only the bytes are kept: the metadata update is printed, not stored, whereas the
            // service keeps its description with the save.
            File.WriteAllBytes(SavePath(metadata), updatedBinaryData);
            Console.WriteLine("[games] saved game " + metadata.Filename + " committed: " + updateForMetadata.UpdatedDescription);
            callback(SavedGameRequestStatus.Success, metadata);
        }
    }
}
