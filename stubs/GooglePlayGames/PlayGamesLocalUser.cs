// Stand-in replacement of the Google Play Games plug-in's signed-in user (GooglePlayGames.PlayGamesLocalUser):
// the one local user named by env GAME_USER_ID, GAME_USER_NAME, GAME_USER_EMAIL; Authenticate always
// succeeds, calling back on the frame loop as the plug-in does.
using System;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesLocalUser : ILocalUser
    {
        public string id => Env("GAME_USER_ID", "local-user");
        public string userName => Env("GAME_USER_NAME", "Player");
        public string Email => Env("GAME_USER_EMAIL", "player@localhost");
        public string GetIdToken() => "local-id-token." + id;

        public void Authenticate(Action<bool> callback)
        {
            if (PlayGamesPlatform.DebugLogEnabled) UnityEngine.Debug.Log("PlayGames sign-in as " + id + " (" + userName + ")");
            if (callback != null) global::UnityMainThreadDispatcher.Instance().Enqueue(() => callback(true));
        }

        static string Env(string name, string fallback)
        {
            var v = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(v) ? fallback : v;
        }
    }
}
