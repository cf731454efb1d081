// Stand-in for Google Play Games (GooglePlayGames.BasicApi): client configuration, leaderboard
// queries and their answers, achievements.
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        internal bool savedGamesEnabled { get; private set; }

        public class Builder
        {
            bool savedGames;

            public Builder EnableSavedGames()
            {
                savedGames = true;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration { savedGamesEnabled = savedGames };
            }
        }
    }

    public enum DataSource
    {
        ReadCacheOrNetwork
    }

    public enum LeaderboardStart
    {
        PlayerCentered
    }

    /// <summary>With one local player and no friends list, Social ranks the same players as Public.</summary>
    public enum LeaderboardCollection
    {
        Public,
        Social
    }

    public enum LeaderboardTimeSpan
    {
        Daily,
        Weekly,
        AllTime
    }

    public class LeaderboardScoreData
    {
        /// <summary>True when the query was answered (the player is signed in).</summary>
        public bool Valid { get; internal set; }

        /// <summary>The player's best in the time span, or null when the player has none there.</summary>
        public IScore PlayerScore { get; internal set; }
    }

    public class Achievement
    {
        public bool IsUnlocked { get; internal set; }
    }
}
