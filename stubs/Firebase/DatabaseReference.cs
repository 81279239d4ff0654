// Stand-in replacement of the Firebase Realtime Database DatabaseReference: a path in the in-memory tree
// (FirebaseDatabase) with writes, transactions, push keys and child events. Tasks come back completed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Firebase.Database
{
    public class DatabaseReference : Query
    {
        const string PushChars = "-0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ_abcdefghijklmnopqrstuvwxyz";
        static long lastPushTime, pushCount;

        internal DatabaseReference(FirebaseDatabase db, string[] path) : base(db, path) { }

        public string Key => Path.Length > 0 ? Path[^1] : null;

        public DatabaseReference Child(string path) => new DatabaseReference(Db, Path.Concat(JsonTree.Split(path)).ToArray());

        /// A child with a new unique, time-ordered key (8 characters of time, 12 of a running count); writes nothing.
        public DatabaseReference Push()
        {
            long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            if (now <= lastPushTime) now = lastPushTime; // clock going back keeps the order
            lastPushTime = now;
            long count = ++pushCount;
            var key = new char[20];
            for (int i = 7; i >= 0; i--) { key[i] = PushChars[(int)(now % 64)]; now /= 64; }
            for (int i = 19; i >= 8; i--) { key[i] = PushChars[(int)(count % 64)]; count /= 64; }
            return Child(new string(key));
        }

        public Task SetValueAsync(object value) => Write(() => new[] { Pair(Path, JsonTree.Normalize(value)) });

        public Task SetRawJsonValueAsync(string json) => Write(() => new[] { Pair(Path, JsonTree.Parse(json)) });

        public Task UpdateChildrenAsync(IDictionary<string, object> update) =>
            Write(() => update.Select(kv => Pair(Path.Concat(JsonTree.Split(kv.Key)).ToArray(), JsonTree.Normalize(kv.Value))).ToList());

        Task Write(Func<IEnumerable<KeyValuePair<string[], object>>> writes)
        {
            try { Db.Write(Path, writes()); return Task.CompletedTask; }
            catch (Exception e) { return Task.FromException(e); }
        }

        static KeyValuePair<string[], object> Pair(string[] p, object v) => new KeyValuePair<string[], object>(p, v);

        /// Runs the handler once on the current data; Success writes its data, Abort leaves the tree as it is.
        public Task<DataSnapshot> RunTransaction(Func<MutableData, TransactionResult> transaction)
        {
            try
            {
                var result = transaction(new MutableData(Key, Db.Get(Path)));
                if (result != null && result.IsSuccess) Db.Write(Path, new[] { Pair(Path, JsonTree.Copy(result.Data?.Node)) });
                return Task.FromResult(Snapshot());
            }
            catch (Exception e) { return Task.FromException<DataSnapshot>(e); }
        }

        public event EventHandler<ChildChangedEventArgs> ChildAdded
        {
            add => Db.Listen(this, FirebaseDatabase.Kind.ChildAdded, value);
            remove => Db.Unlisten(this, FirebaseDatabase.Kind.ChildAdded, value);
        }

        public event EventHandler<ChildChangedEventArgs> ChildChanged
        {
            add => Db.Listen(this, FirebaseDatabase.Kind.ChildChanged, value);
            remove => Db.Unlisten(this, FirebaseDatabase.Kind.ChildChanged, value);
        }
    }
}
