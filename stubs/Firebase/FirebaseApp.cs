// Stand-in replacement of the Firebase app core (Firebase.FirebaseApp, AppOptions, DependencyStatus):
// one default app whose dependency check always answers Available at once.
using System;
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available, UnavailableDisabled, UnavailableInvalid, UnavailableMissing,
        UnavailablePermission, UnavailableUpdating, UnavailableUpdaterequired, UnavailableOther,
    }

    public class AppOptions
    {
        public Uri DatabaseUrl { get; set; }
    }

    public class FirebaseApp
    {
        static FirebaseApp defaultInstance;
        public static FirebaseApp DefaultInstance => defaultInstance ??= new FirebaseApp();

        public AppOptions Options { get; } = new AppOptions();

        public static Task<DependencyStatus> CheckAndFixDependenciesAsync() => Task.FromResult(DependencyStatus.Available);
    }
}
