// Stand-in replacement of Firebase.Unity.Editor.FirebaseEditorExtensions: SetEditorDatabaseUrl only records
// the address on app.Options.DatabaseUrl; the in-memory database (FirebaseDatabase) never uses a network.
using System;

namespace Firebase.Unity.Editor
{
    public static class FirebaseEditorExtensions
    {
        public static void SetEditorDatabaseUrl(this FirebaseApp app, string url) =>
            app.Options.DatabaseUrl = url == null ? null : new Uri(url);

        public static void SetEditorDatabaseUrl(this FirebaseApp app, Uri url) => app.Options.DatabaseUrl = url;
    }
}
