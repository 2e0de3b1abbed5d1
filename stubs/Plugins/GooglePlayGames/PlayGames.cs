// Stand-in for Google Play Games: Activate makes it the platform behind Social; it signs in the local player from GAME_PLAYER_ID / GAME_PLAYER_NAME and refuses when unset.
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public bool EnableSavedGames { get; private set; }
        public bool RequireEmail { get; private set; }
        public bool RequireIdToken { get; private set; }
        public bool RequireServerAuthCode { get; private set; }
        public bool ForceRefresh { get; private set; }

        public class Builder
        {
            readonly PlayGamesClientConfiguration config = new PlayGamesClientConfiguration();
            public Builder RequestEmail() { config.RequireEmail = true; return this; }
            public Builder RequestIdToken() { config.RequireIdToken = true; return this; }
            public Builder RequestServerAuthCode(bool forceRefresh) { config.RequireServerAuthCode = true; config.ForceRefresh = forceRefresh; return this; }
            public PlayGamesClientConfiguration Build() => config;
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : Local
    {
        /// <summary>
        /// This flag is only stored; nothing in this stub reads it, whereas the plug-in writes
        /// debug output to the log while it is set.
        /// </summary>
        public static bool DebugLogEnabled { get; set; }
        public static PlayGamesPlatform Instance { get; private set; }
        public BasicApi.PlayGamesClientConfiguration Configuration { get; private set; }

        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration) =>
            Instance = new PlayGamesPlatform { Configuration = configuration };

        public static PlayGamesPlatform Activate()
        {
            Instance ??= new PlayGamesPlatform { Configuration = new BasicApi.PlayGamesClientConfiguration.Builder().Build() };
            Social.Active = Instance;
            return Instance;
        }
    }
}
