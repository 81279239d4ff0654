// Stand-in replacement of the Firebase Realtime Database DataSnapshot: an immutable copy of the data at
// one location (children in query order), handing out values as Firebase does.
using System.Collections.Generic;
using System.Linq;

namespace Firebase.Database
{
    public class DataSnapshot
    {
        readonly object node;          // tree form: Dictionary<string, object> or a leaf, null for no data
        readonly IList<string> order;  // child order of a query result; null for Firebase key order

        internal DataSnapshot(string key, object node, IList<string> order) { Key = key; this.node = node; this.order = order; }

        public string Key { get; }
        public object Value => JsonTree.Plain(node, order);
        public bool Exists => node != null;
        public bool HasChildren => node is Dictionary<string, object> d && d.Count > 0;
        public long ChildrenCount => node is Dictionary<string, object> d ? d.Count : 0;

        public IEnumerable<DataSnapshot> Children =>
            node is Dictionary<string, object> d ? (order ?? JsonTree.KeyOrder(d)).Select(k => new DataSnapshot(k, d[k], null)).ToList() : new List<DataSnapshot>();

        public bool HasChild(string path) => JsonTree.Get(node, JsonTree.Split(path)) != null;

        public DataSnapshot Child(string path)
        {
            var segs = JsonTree.Split(path);
            return new DataSnapshot(segs.Length > 0 ? segs[^1] : Key, JsonTree.Get(node, segs), null);
        }

        public object GetValue(bool useExportFormat) => Value;  // no priorities are stored, so both formats agree

        public string GetRawJsonValue() => JsonTree.ToJson(node, order);

        public override string ToString() => "DataSnapshot { key = " + Key + ", value = " + (GetRawJsonValue() ?? "null") + " }";
    }
}
