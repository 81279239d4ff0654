// Stand-in replacement of the Google Play Games plug-in's client configuration
// (GooglePlayGames.BasicApi.PlayGamesClientConfiguration and its Builder); it only records the requests.
namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public bool IsRequestingEmail { get; private set; }
        public bool IsRequestingIdToken { get; private set; }

        public class Builder
        {
            readonly PlayGamesClientConfiguration config = new PlayGamesClientConfiguration();
            public Builder RequestEmail() { config.IsRequestingEmail = true; return this; }
            public Builder RequestIdToken() { config.IsRequestingIdToken = true; return this; }
            public PlayGamesClientConfiguration Build() => config;
        }
    }
}
