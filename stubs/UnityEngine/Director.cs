// Stand-in for UnityEngine.Experimental.Director (Unity 5.6): Playable and AnimationClipPlayable keep their clip,
// speed and time; nothing is animated. A clip playable's duration is its clip's length.
using System;

namespace UnityEngine.Experimental.Director
{
    public enum PlayState { Paused = 0, Playing = 1 }

    internal sealed class PlayableData
    {
        public AnimationClip clip;
        public double speed = 1.0;
        public double time;
        public double duration;
        public PlayState state = PlayState.Playing;
        public bool destroyed;
    }

    public struct Playable
    {
        internal PlayableData m_Data;

        public bool IsValid() { return m_Data != null && !m_Data.destroyed; }
        public PlayState state
        {
            get { return IsValid() ? m_Data.state : PlayState.Paused; }
            set { if (IsValid()) m_Data.state = value; }
        }
        public double time
        {
            get { return IsValid() ? m_Data.time : 0.0; }
            set { if (IsValid()) m_Data.time = value; }
        }
        public double duration
        {
            get { return IsValid() ? m_Data.duration : 0.0; }
            set { if (IsValid()) m_Data.duration = value; }
        }
        public double speed
        {
            get { return IsValid() ? m_Data.speed : 0.0; }
            set { if (IsValid()) m_Data.speed = value; }
        }
        public void Destroy() { if (m_Data != null) m_Data.destroyed = true; }
    }

    public struct AnimationClipPlayable
    {
        internal PlayableData m_Data;

        public static AnimationClipPlayable Create(AnimationClip clip)
        {
            AnimationClipPlayable p = new AnimationClipPlayable();
            p.m_Data = new PlayableData();
            p.m_Data.clip = clip;
            p.m_Data.duration = ReferenceEquals(clip, null) ? 0.0 : clip.length;
            return p;
        }

        public bool IsValid() { return m_Data != null && !m_Data.destroyed; }
        public AnimationClip clip { get { return IsValid() ? m_Data.clip : null; } }
        public PlayState state
        {
            get { return IsValid() ? m_Data.state : PlayState.Paused; }
            set { if (IsValid()) m_Data.state = value; }
        }
        public double time
        {
            get { return IsValid() ? m_Data.time : 0.0; }
            set { if (IsValid()) m_Data.time = value; }
        }
        public double duration
        {
            get { return IsValid() ? m_Data.duration : 0.0; }
            set { if (IsValid()) m_Data.duration = value; }
        }
        public double speed
        {
            get { return IsValid() ? m_Data.speed : 0.0; }
            set { if (IsValid()) m_Data.speed = value; }
        }
        public bool applyFootIK { get; set; }
        public void Destroy() { if (m_Data != null) m_Data.destroyed = true; }

        public static implicit operator Playable(AnimationClipPlayable p)
        {
            Playable playable = new Playable();
            playable.m_Data = p.m_Data;
            return playable;
        }
    }
}
