// Stand-in for UnityEngine.Experimental.Director (Unity 5.6): AnimationClipPlayable keeps its clip and speed; its
// duration is its clip's length (a blank clip: 0, so what waits on it goes on at once). Nothing is animated.
namespace UnityEngine.Experimental.Director
{
    internal sealed class PlayableData
    {
        public AnimationClip clip;
        public double speed = 1.0;
        public double duration;
    }

    public struct Playable
    {
        internal PlayableData m_Data;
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

        public double duration
        {
            get { return m_Data != null ? m_Data.duration : 0.0; }
            set { if (m_Data != null) m_Data.duration = value; }
        }

        public double speed
        {
            get { return m_Data != null ? m_Data.speed : 0.0; }
            set { if (m_Data != null) m_Data.speed = value; }
        }

        public static implicit operator Playable(AnimationClipPlayable p)
        {
            Playable playable = new Playable();
            playable.m_Data = p.m_Data;
            return playable;
        }
    }
}
