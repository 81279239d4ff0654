// Stand-in for the Spine runtime's animation state (Spine.AnimationState, TrackEntry, Event, EventData):
// nothing is posed or drawn. An animation set on a track lasts one simulated second divided by its
// TimeScale; then it raises Complete and End and leaves the track (the scripts set none to loop).
// Replacing or clearing an entry raises End for it.
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        const float Length = 1f;

        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public event TrackEntryDelegate Complete;
        public event TrackEntryDelegate End;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            ClearTrack(trackIndex);
            while (tracks.Count <= trackIndex) tracks.Add(null);
            TrackEntry entry = new TrackEntry(trackIndex, animationName);
            tracks[trackIndex] = entry;
            return entry;
        }

        internal TrackEntry GetCurrent(int trackIndex) { return trackIndex < tracks.Count ? tracks[trackIndex] : null; }

        internal void ClearTrack(int trackIndex)
        {
            TrackEntry entry = GetCurrent(trackIndex);
            if (entry == null) return;
            tracks[trackIndex] = null;
            if (End != null) End(entry);
        }

        internal void ClearTracks() { for (int i = 0; i < tracks.Count; i++) ClearTrack(i); }

        // Advances every track; handlers may set or clear animations while it runs.
        internal void Update(float delta)
        {
            foreach (TrackEntry entry in tracks.ToArray())
            {
                if (entry == null || GetCurrent(entry.trackIndex) != entry) continue;
                entry.trackTime += delta * entry.TimeScale;
                if (entry.trackTime < Length) continue;
                try { if (Complete != null) Complete(entry); }
                finally { if (GetCurrent(entry.trackIndex) == entry) ClearTrack(entry.trackIndex); }
            }
        }
    }

    public class TrackEntry
    {
        internal readonly int trackIndex;
        internal readonly string animationName;
        internal float trackTime;

        internal TrackEntry(int trackIndex, string animationName)
        {
            this.trackIndex = trackIndex;
            this.animationName = animationName;
        }

        public float TimeScale { get; set; } = 1f;

        public override string ToString() { return animationName; }
    }

    public class Event
    {
        public Event(EventData data) { Data = data; }
        public EventData Data { get; private set; }
    }

    public class EventData
    {
        public EventData(string name) { Name = name; }
        public string Name { get; private set; }
    }
}
