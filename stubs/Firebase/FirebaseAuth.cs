// Stand-in replacement of Firebase Authentication (Firebase.Auth): signing in with any credential succeeds
// at once as the one local user the Play Games stand-in names (env GAME_USER_ID, GAME_USER_NAME, GAME_USER_EMAIL).
using System.Threading.Tasks;

namespace Firebase.Auth
{
    public class Credential
    {
        internal Credential(string provider) { Provider = provider; }
        public string Provider { get; }
    }

    public static class GoogleAuthProvider
    {
        public static Credential GetCredential(string idToken, string accessToken) => new Credential("google.com");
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
            var user = new GooglePlayGames.PlayGamesLocalUser();
            CurrentUser = new FirebaseUser(user.id, user.userName, user.Email);
            return Task.FromResult(CurrentUser);
        }
    }
}
