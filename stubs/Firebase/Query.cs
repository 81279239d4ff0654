// Stand-in replacement of the Firebase Realtime Database Query: a view of one path of the in-memory tree,
// optionally ordered by a child's value (Firebase order) and limited to the last n children.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Firebase.Database
{
    public class Query
    {
        internal readonly FirebaseDatabase Db;
        internal readonly string[] Path;
        readonly string orderBy;
        readonly int? limitLast;

        internal Query(FirebaseDatabase db, string[] path, string orderBy = null, int? limitLast = null)
        {
            Db = db; Path = path; this.orderBy = orderBy; this.limitLast = limitLast;
        }

        internal string Spec => string.Join("/", Path) + "|" + orderBy + "|" + limitLast;

        public Query OrderByChild(string path) => new Query(Db, Path, path ?? throw new ArgumentNullException(nameof(path)), limitLast);
        public Query LimitToLast(int limit) => new Query(Db, Path, orderBy, limit);

        public Task<DataSnapshot> GetValueAsync() => Task.FromResult(Snapshot());

        /// Raised once on subscribing and after each write that changes what this query sees.
        public event EventHandler<ValueChangedEventArgs> ValueChanged
        {
            add => Db.Listen(this, FirebaseDatabase.Kind.Value, value);
            remove => Db.Unlisten(this, FirebaseDatabase.Kind.Value, value);
        }

        internal DataSnapshot Snapshot()
        {
            var node = Db.Get(Path);
            var key = Path.Length > 0 ? Path[^1] : null;
            if (node is not Dictionary<string, object> d || (orderBy == null && limitLast == null)) return new DataSnapshot(key, node, null);
            var order = JsonTree.KeyOrder(d);
            if (orderBy != null)
            {
                var segs = JsonTree.Split(orderBy);
                order = order.OrderBy(k => JsonTree.Get(d[k], segs), Comparer<object>.Create(JsonTree.CompareValues)).ToList(); // stable: ties keep key order
            }
            if (limitLast is int n && order.Count > n) order = order.Skip(Math.Max(0, order.Count - n)).ToList();
            return new DataSnapshot(key, order.Count > 0 ? order.ToDictionary(k => k, k => d[k]) : null, order);
        }
    }
}
