// Stand-in replacement of UnityEngine.Social and UnityEngine.SocialPlatforms.ILocalUser, only as far as
// the game signs in: Social.localUser is the Google Play Games user (set again by PlayGamesPlatform.Activate).
using System;

namespace UnityEngine
{
    public static class Social
    {
        public static SocialPlatforms.ILocalUser localUser { get; set; } = new GooglePlayGames.PlayGamesLocalUser();
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        string userName { get; }
        string id { get; }
    }
}
