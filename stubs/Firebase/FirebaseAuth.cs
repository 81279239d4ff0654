// Stand-in replacement of Firebase Authentication (Firebase.Auth): signing in with any credential succeeds
// at once as the one local user named by env GAME_USER_ID, GAME_USER_NAME, GAME_USER_EMAIL.
using System;
using System.Threading.Tasks;

namespace Firebase.Auth
{
    public class Credential
    {
        internal Credential(string provider, string idToken, string accessToken) { Provider = provider; IdToken = idToken; AccessToken = accessToken; }
        public string Provider { get; }
        internal string IdToken { get; }
        internal string AccessToken { get; }
    }

    public static class GoogleAuthProvider
    {
        public static Credential GetCredential(string idToken, string accessToken) => new Credential("google.com", idToken, accessToken);
    }

    public class FirebaseUser
    {
        internal FirebaseUser(string userId, string displayName, string email) { UserId = userId; DisplayName = displayName; Email = email; }
        public string UserId { get; }
        public string DisplayName { get; }
        public string Email { get; }
    }

    public class FirebaseAuth
    {
        static FirebaseAuth defaultInstance;
        public static FirebaseAuth DefaultInstance => defaultInstance ??= new FirebaseAuth();

        public FirebaseUser CurrentUser { get; private set; }

        public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential)
        {
            if (credential == null) return Task.FromException<FirebaseUser>(new ArgumentNullException(nameof(credential)));
            CurrentUser = new FirebaseUser(Env("GAME_USER_ID", "local-user"), Env("GAME_USER_NAME", "Player"), Env("GAME_USER_EMAIL", "player@localhost"));
            return Task.FromResult(CurrentUser);
        }

        static string Env(string name, string fallback)
        {
            var v = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(v) ? fallback : v;
        }
    }
}
