/*
 * Plays animation clips by name on the required Animation component, either at once or queued
 * after the current clip. Play does nothing and returns false when the clip is null.
 */
using UnityEngine;
using Match3Engine.Extension;

namespace Match3Engine
{
    [RequireComponent(typeof(Animation))]
    public class AnimationController : MonoBehaviour
    {
        /// <summary>
        /// The new keyword hides the animation property inherited from Component.
        /// </summary>
        protected new Animation animation;

        void Awake()
        {
            animation = GetComponent<Animation>();
        }

        public virtual bool Play(AnimationClip clip, bool queued = false)
        {
            if (clip != null)
            {
                if (queued)
                {
                    animation.PlayQueued(clip.name);
                }
                else
                {
                    animation.Play(clip.name);
                }
                return true;
            }
            return false;
        }
    }
}
