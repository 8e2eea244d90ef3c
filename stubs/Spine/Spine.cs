// Stand-in for the Spine runtime's animation state (namespace Spine, spine-csharp 3.6): AnimationState with its
// tracks and queued entries, and TrackEntry with its Start / End / Complete events. There is no skeleton data, so every
// animation name stands for an animation with no keys and no duration: an entry completes on the first update after
// it starts, and a queued entry takes over then.
using System.Collections.Generic;

namespace Spine
{
    public class TrackEntry
    {
        internal TrackEntry next;
        internal bool completed;
        internal readonly string animationName;

        internal TrackEntry(int trackIndex, string animationName, bool loop)
        {
            TrackIndex = trackIndex;
            this.animationName = animationName;
            Loop = loop;
            TimeScale = 1f;
        }

        public int TrackIndex { get; private set; }

        public bool Loop { get; set; }

        public float Delay { get; set; }

        public float TrackTime { get; set; }

        public float TimeScale { get; set; }

        public event AnimationState.TrackEntryDelegate Start;

        public event AnimationState.TrackEntryDelegate End;

        public event AnimationState.TrackEntryDelegate Complete;

        internal void OnStart()
        {
            if (Start != null)
            {
                Start(this);
            }
        }

        internal void OnEnd()
        {
            if (End != null)
            {
                End(this);
            }
        }

        internal void OnComplete()
        {
            if (Complete != null)
            {
                Complete(this);
            }
        }

        public override string ToString()
        {
            return animationName ?? "<none>";
        }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        private readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public event TrackEntryDelegate Start;

        public event TrackEntryDelegate End;

        public event TrackEntryDelegate Complete;

        public AnimationState()
        {
            TimeScale = 1f;
        }

        public float TimeScale { get; set; }

        // Plays the animation now on the track; the entry playing there ends and the queue behind it is dropped.
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry current = ExpandToIndex(trackIndex);
            if (current != null)
            {
                current.next = null;
                tracks[trackIndex] = null;
                FireEnd(current);
            }
            TrackEntry entry = new TrackEntry(trackIndex, animationName, loop);
            tracks[trackIndex] = entry;
            FireStart(entry);
            return entry;
        }

        // Queues the animation after the last entry on the track (at once if the track is empty). With no durations, a
        // delay of zero or less means "when the previous one completes", i.e. the next update.
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry last = ExpandToIndex(trackIndex);
            if (last != null)
            {
                while (last.next != null)
                {
                    last = last.next;
                }
            }
            TrackEntry entry = new TrackEntry(trackIndex, animationName, loop);
            if (last == null)
            {
                tracks[trackIndex] = entry;
                entry.Delay = 0f;
                FireStart(entry);
                return entry;
            }
            last.next = entry;
            entry.Delay = delay <= 0f ? 0f : delay;
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        public void ClearTracks()
        {
            for (int i = 0, n = tracks.Count; i < n; i++)
            {
                ClearTrack(i);
            }
            tracks.Clear();
        }

        public void ClearTrack(int trackIndex)
        {
            if (trackIndex >= tracks.Count)
            {
                return;
            }
            TrackEntry current = tracks[trackIndex];
            if (current == null)
            {
                return;
            }
            current.next = null;
            tracks[trackIndex] = null;
            FireEnd(current);
        }

        // Advances every track: an entry completes (once, or on every update when it loops, as a looping animation with
        // no duration does in Spine); a queued entry whose delay has passed then replaces it.
        public void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry current = tracks[i];
                if (current == null)
                {
                    continue;
                }
                current.TrackTime += delta * current.TimeScale;
                if (current.Loop || !current.completed)
                {
                    current.completed = true;
                    FireComplete(current);
                }
                if (tracks[i] != current)
                {
                    continue;
                }
                TrackEntry next = current.next;
                if (next != null && current.TrackTime >= next.Delay)
                {
                    next.TrackTime = current.TrackTime - next.Delay;
                    current.next = null;
                    tracks[i] = next;
                    FireEnd(current);
                    FireStart(next);
                }
            }
        }

        private TrackEntry ExpandToIndex(int index)
        {
            while (tracks.Count <= index)
            {
                tracks.Add(null);
            }
            return tracks[index];
        }

        private void FireStart(TrackEntry entry)
        {
            entry.OnStart();
            if (Start != null)
            {
                Start(entry);
            }
        }

        private void FireEnd(TrackEntry entry)
        {
            entry.OnEnd();
            if (End != null)
            {
                End(entry);
            }
        }

        private void FireComplete(TrackEntry entry)
        {
            entry.OnComplete();
            if (Complete != null)
            {
                Complete(entry);
            }
        }
    }
}
