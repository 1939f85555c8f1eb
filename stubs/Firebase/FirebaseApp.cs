// Stand-in for the Firebase Unity SDK's app core (Firebase is not available here): the dependency
// check always finds Google Play services available, and the default app carries the editor
// database URL that Firebase.Unity.Editor sets.
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
        UnavailableDisabled,
        UnavailableInvalid,
        UnavilableMissing,
        UnavailablePermission,
        UnavailableUpdaterequired,
        UnavailableUpdating,
        UnavailableOther
    }

    public sealed class FirebaseApp
    {
        private static readonly FirebaseApp s_default = new FirebaseApp();

        private FirebaseApp()
        {
        }

        public static FirebaseApp DefaultInstance
        {
            get { return s_default; }
        }

        public static DependencyStatus CheckDependencies()
        {
            return DependencyStatus.Available;
        }

        public static Task FixDependenciesAsync()
        {
            return Task.CompletedTask;
        }

        // Not part of Firebase: puts the SDK's process-wide state back as at a fresh app launch
        // (empty database without listeners, no config defaults). Tests that build a new scene
        // per test call it first.
        public static void ResetSdkState()
        {
            Firebase.Database.FirebaseDatabase.ResetDefaultInstance();
            Firebase.RemoteConfig.FirebaseRemoteConfig.Reset();
            Firebase.Analytics.FirebaseAnalytics.ClearLoggedEvents();
        }
    }
}

namespace Firebase.Unity.Editor
{
    public static class FirebaseEditorExtensions
    {
        // The database here lives in memory, so the URL is only reported.
        public static void SetEditorDatabaseUrl(this FirebaseApp app, string url)
        {
            UnityEngine.Debug.Log("Firebase: database URL " + url + " (served from memory)");
        }
    }
}
