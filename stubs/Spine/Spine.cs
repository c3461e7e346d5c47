// Stand-in for the Spine runtime (spine-csharp AnimationState / TrackEntry and spine-unity's
// SkeletonAnimation; not at hand). The skeleton data is missing art, so only the animation names
// and timing are kept: every animation lasts a placeholder 1 second.
using System;
using System.Collections.Generic;

namespace Spine
{
    // Spine's fields are internal; here the game, in another assembly, reads animationEnd, so it
    // is public. animationName is stand-in only (Spine has Animation.Name).
    public class TrackEntry
    {
        public float animationEnd = 1f;
        internal string animationName;
        internal bool loop;
        internal float delay, trackTime;
        internal TrackEntry next;
    }

    public class AnimationState
    {
        readonly List<TrackEntry> m_Tracks = new List<TrackEntry>();

        internal TrackEntry GetCurrent(int trackIndex) { return trackIndex < m_Tracks.Count ? m_Tracks[trackIndex] : null; }

        // Replaces the track's animation and drops what was queued.
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            while (m_Tracks.Count <= trackIndex) m_Tracks.Add(null);
            return m_Tracks[trackIndex] = Entry(animationName, loop);
        }

        // Queues after the track's last entry: a delay > 0 counts from that entry's start, <= 0
        // from its end (its next loop end if it loops).
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
            {
                last = SetAnimation(trackIndex, animationName, loop);
                last.delay = Math.Max(delay, 0);
                return last;
            }
            TrackEntry e = Entry(animationName, loop);
            while (last.next != null) last = last.next;
            last.next = e;
            float d = last.animationEnd;
            if (delay <= 0) delay += last.loop && d > 0 ? d * (1 + (int)(last.trackTime / d)) : d;
            e.delay = delay;
            return e;
        }

        static TrackEntry Entry(string name, bool loop)
        {
            return new TrackEntry { animationName = name, loop = loop };
        }

        // A first entry's delay > 0 waits before it plays; a queued entry starts when the one before
        // has played its delay. A one-shot that has played its length stays current on its last pose,
        // as in Spine.
        internal void Update(float delta)
        {
            for (int i = 0; i < m_Tracks.Count; i++)
            {
                TrackEntry e = m_Tracks[i];
                if (e == null) continue;
                float d = delta;
                if (e.delay > 0)
                {
                    e.delay -= d;
                    if (e.delay > 0) continue;
                    d = -e.delay;
                    e.delay = 0;
                }
                e.trackTime += d;
                while (e.next != null && e.trackTime >= e.next.delay - 1e-4f)
                {
                    TrackEntry n = e.next;
                    n.trackTime = Math.Max(e.trackTime - n.delay, 0);
                    n.delay = 0;
                    e = m_Tracks[i] = n;
                }
            }
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : UnityEngine.MonoBehaviour
    {
        // The inspector's start animation and loop flag, played from Awake.
        [UnityEngine.SerializeField] protected string _animationName;
        public bool loop;
        [NonSerialized] public AnimationState state = new AnimationState();

        public string AnimationName
        {
            get { TrackEntry e = state.GetCurrent(0); return e == null ? null : e.animationName; }
            set { _animationName = value; state.SetAnimation(0, value, loop); }
        }

        void Awake()
        {
            if (!string.IsNullOrEmpty(_animationName)) state.SetAnimation(0, _animationName, loop);
        }

        void Update() { state.Update(UnityEngine.Time.deltaTime); }
    }
}
