// Stand-in replacement of the Firebase Realtime Database transaction types: MutableData (the data a
// transaction handler reads and changes) and TransactionResult (Success with the new data, or Abort).
namespace Firebase.Database
{
    public class MutableData
    {
        internal object Node;

        internal MutableData(string key, object node) { Key = key; Node = node; }

        public string Key { get; }
        public object Value { get => JsonTree.Plain(Node); set => Node = JsonTree.Normalize(value); }
        public long ChildrenCount => Node is System.Collections.Generic.Dictionary<string, object> d ? d.Count : 0;
    }

    public class TransactionResult
    {
        internal bool IsSuccess;
        internal MutableData Data;

        public static TransactionResult Success(MutableData data) => new TransactionResult { IsSuccess = true, Data = data };
        public static TransactionResult Abort() => new TransactionResult();
    }
}
