// Stand-in replacement of the Firebase Realtime Database server and client: an in-memory JSON tree shared
// by all references, optionally loaded from and written back to the JSON file named by env GAME_DB.
// Writes complete at once and raise the listeners' events synchronously on the caller's thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Firebase.Database
{
    public class FirebaseDatabase
    {
        static FirebaseDatabase defaultInstance;
        public static FirebaseDatabase DefaultInstance => defaultInstance ??= new FirebaseDatabase(Environment.GetEnvironmentVariable("GAME_DB"));

        /// <summary>
        /// This stub has only Value, ChildAdded and ChildChanged listeners. Firebase also raises
        /// ChildRemoved and ChildMoved.
        /// </summary>
        internal enum Kind { Value, ChildAdded, ChildChanged }
        class Listener { public Query Query; public Kind Kind; public Delegate Handler; public string Last; public Dictionary<string, string> LastChildren; }

        readonly string file;
        Dictionary<string, object> root = new Dictionary<string, object>();
        readonly List<Listener> listeners = new List<Listener>();

        FirebaseDatabase(string file)
        {
            this.file = string.IsNullOrEmpty(file) ? null : file;
            if (this.file != null && File.Exists(this.file) && File.ReadAllText(this.file).Trim().Length > 0)
            {
                // A file whose top level is not a JSON object loads as an empty database.
                try { root = JsonTree.Parse(File.ReadAllText(this.file)) as Dictionary<string, object> ?? root; }
                catch (Exception e) { throw new InvalidDataException("GAME_DB file " + this.file + " is not valid JSON: " + e.Message, e); }
            }
        }

        public DatabaseReference RootReference => new DatabaseReference(this, new string[0]);
        public DatabaseReference GetReference(string path) => new DatabaseReference(this, JsonTree.Split(path));

        /// A copy of the data at a path (tree form), null for no data.
        internal object Get(string[] segs)
        {
            var n = JsonTree.Get(root, segs);
            return n is Dictionary<string, object> d && d.Count == 0 ? null : JsonTree.Copy(n);
        }

        /// Writes node (tree form, null removes) at each path, then saves and raises events once.
        internal void Write(string[] basePath, IEnumerable<KeyValuePair<string[], object>> writes)
        {
            foreach (var w in writes) Put(w.Key, w.Value);
            if (file != null)
            {
                var dir = Path.GetDirectoryName(Path.GetFullPath(file));
                if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
                File.WriteAllText(file, JsonTree.ToJson(root, null, true) ?? "{}");
            }
            foreach (var l in listeners.ToList())
                if (listeners.Contains(l) && Related(basePath, l.Query.Path)) Raise(l, false);
        }

        void Put(string[] segs, object node)
        {
            // Here a leaf written at the root empties the tree, while Firebase stores that leaf as
            // the root's value.
            if (segs.Length == 0) { root = node as Dictionary<string, object> ?? new Dictionary<string, object>(); return; }
            if (node == null)
            {
                var chain = new List<Dictionary<string, object>> { root };
                for (int i = 0; i < segs.Length - 1; i++)
                {
                    if (!(chain[i].TryGetValue(segs[i], out var c) && c is Dictionary<string, object> d)) return;
                    chain.Add(d);
                }
                chain[segs.Length - 1].Remove(segs[^1]);
                for (int i = segs.Length - 1; i > 0 && chain[i].Count == 0; i--) chain[i - 1].Remove(segs[i - 1]);
                return;
            }
            var cur = root;
            for (int i = 0; i < segs.Length - 1; i++)
            {
                if (!(cur.TryGetValue(segs[i], out var c) && c is Dictionary<string, object> d)) cur[segs[i]] = d = new Dictionary<string, object>();
                cur = d;
            }
            cur[segs[^1]] = node;
        }

        static bool Related(string[] a, string[] b)
        {
            for (int i = 0; i < Math.Min(a.Length, b.Length); i++) if (a[i] != b[i]) return false;
            return true;
        }

        internal void Listen(Query q, Kind kind, Delegate handler)
        {
            if (handler == null) return;
            var l = new Listener { Query = q, Kind = kind, Handler = handler };
            listeners.Add(l);
            Raise(l, true);
        }

        internal void Unlisten(Query q, Kind kind, Delegate handler)
        {
            int i = listeners.FindLastIndex(l => l.Kind == kind && Equals(l.Handler, handler) && l.Query.Spec == q.Spec);
            if (i >= 0) listeners.RemoveAt(i);
        }

        void Raise(Listener l, bool first)
        {
            var snap = l.Query.Snapshot();
            if (l.Kind == Kind.Value)
            {
                var json = snap.GetRawJsonValue();
                if (!first && json == l.Last) return;
                l.Last = json;
                Call(l, new ValueChangedEventArgs(snap, null));
                return;
            }
            var now = new Dictionary<string, string>();
            var events = new List<EventArgs>();
            string prev = null;
            foreach (var c in snap.Children)
            {
                var json = c.GetRawJsonValue();
                now[c.Key] = json;
                string old = null;
                bool added = l.LastChildren == null || !l.LastChildren.TryGetValue(c.Key, out old);
                if (l.Kind == Kind.ChildAdded ? added : !added && old != json) events.Add(new ChildChangedEventArgs(c, prev, null));
                prev = c.Key;
            }
            l.LastChildren = now;
            foreach (var e in events) Call(l, e);
        }

        static void Call(Listener l, EventArgs args)
        {
            try { l.Handler.DynamicInvoke(l.Query, args); }
            catch (Exception e) { UnityEngine.Debug.LogError("Exception in a Firebase Database listener: " + (e.InnerException ?? e)); }
        }
    }
}
