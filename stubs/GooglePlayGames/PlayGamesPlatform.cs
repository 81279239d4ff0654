// Stand-in replacement of the Google Play Games plug-in's platform (GooglePlayGames.PlayGamesPlatform):
// Activate makes UnityEngine.Social.localUser the one local PlayGamesLocalUser.
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static bool DebugLogEnabled { get; set; }
        public static PlayGamesPlatform Instance { get; private set; }

        public PlayGamesClientConfiguration Configuration { get; private set; }
        public PlayGamesLocalUser localUser { get; } = new PlayGamesLocalUser();

        /// <summary>
        /// Each call in this stub replaces Instance with a new platform, unlike the plug-in, which
        /// ignores the call once an instance exists.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration) =>
            Instance = new PlayGamesPlatform { Configuration = configuration };

        public static PlayGamesPlatform Activate()
        {
            if (Instance == null) InitializeInstance(new PlayGamesClientConfiguration.Builder().Build());
            UnityEngine.Social.localUser = Instance.localUser;
            if (DebugLogEnabled) UnityEngine.Debug.Log("PlayGamesPlatform activated for " + Instance.localUser.id);
            return Instance;
        }
    }
}
