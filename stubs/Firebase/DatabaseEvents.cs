// Stand-in replacement of the Firebase Realtime Database event types: the arguments of ValueChanged and
// ChildAdded/ChildChanged, and DatabaseError (never set by this in-memory database).
using System;

namespace Firebase.Database
{
    public class DatabaseError
    {
        public DatabaseError(string message) { Message = message; }
        public string Message { get; }
    }

    public class ValueChangedEventArgs : EventArgs
    {
        public ValueChangedEventArgs(DataSnapshot snapshot, DatabaseError error) { Snapshot = snapshot; DatabaseError = error; }
        public DataSnapshot Snapshot { get; }
        public DatabaseError DatabaseError { get; }
    }

    public class ChildChangedEventArgs : EventArgs
    {
        public ChildChangedEventArgs(DataSnapshot snapshot, string previousChildName, DatabaseError error)
        { Snapshot = snapshot; PreviousChildName = previousChildName; DatabaseError = error; }
        public DataSnapshot Snapshot { get; }
        public string PreviousChildName { get; }
        public DatabaseError DatabaseError { get; }
    }
}
