/*
 * Plays a chip's animations through the inherited animation component, taking each clip from the
 * animations set. Every Play method returns whether a clip was assigned, and the Is checks report
 * whether a given component is running one.
 */
using UnityEngine;

namespace Match3Engine
{
    public class ChipAnimationController : AnimationController
    {
        /// <summary>
        /// Holds the assets for each chip state. Only their names are passed on, so the animation
        /// component must hold clips under those same names.
        /// </summary>
        public ChipAnimations animations;


        #region Animations
        /// <summary>
        /// When queued is false the clip plays at once, which in Unity's default mode stops other
        /// animations on the same layer. When it is true the clip waits until the others finish.
        /// Returns true once an appear asset is assigned, even if the component has no clip by that
        /// name.
        /// </summary>
        public virtual bool PlayAppearAnimation(bool queued = false)
        {
            // Unity's object test is false for a missing or destroyed asset, so an unset slot
            // plays nothing and returns false.
            if (animations.AppearAnimation)
            {


                if (queued)
                    animation.PlayQueued(animations.AppearAnimation.name);
                else
                    animation.Play(animations.AppearAnimation.name);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Same pattern as the appear method; each Play method below differs only in which slot of
        /// animations it reads.
        /// </summary>
        public virtual bool PlayDestroyAnimation(bool queued = false)
        {
            if (animations.DestroyAnimation)
            {
                if (queued)
                    animation.PlayQueued(animations.DestroyAnimation.name);
                else
                    animation.Play(animations.DestroyAnimation.name);

                return true;
            }

            return false;
        }

        public virtual bool PlayIdleAnimation(bool queued = false)
        {
            if (animations.IdleAnimation)
            {
                if (queued)
                    animation.PlayQueued(animations.IdleAnimation.name);
                else
                    animation.Play(animations.IdleAnimation.name);

                return true;
            }

            return false;
        }

        public virtual bool PlayFallAnimation(bool queued = false)
        {
            if (animations.FallAnimation)
            {
                if (queued)
                    animation.PlayQueued(animations.FallAnimation.name);
                else
                    animation.Play(animations.FallAnimation.name);

                return true;
            }

            return false;
        }

        public virtual bool PlayFadeInAnimation(bool queued = false)
        {
            if (animations.FadeInAnimation)
            {
                if (queued)
                    animation.PlayQueued(animations.FadeInAnimation.name);
                else
                    animation.Play(animations.FadeInAnimation.name);

                return true;
            }

            return false;
        }

        public virtual bool PlayFadeOutAnimation(bool queued = false)
        {
            if (animations.FadeOutAnimation)
            {
                if (queued)
                    animation.PlayQueued(animations.FadeOutAnimation.name);
                else
                    animation.Play(animations.FadeOutAnimation.name);

                return true;
            }

            return false;
        }

        public virtual bool PlayBumpDownAnimation(bool queued = false)
        {
            if (animations.BumpDownAnimation)
            {
                if (queued)
                    animation.PlayQueued(animations.BumpDownAnimation.name);
                else 
                    animation.Play(animations.BumpDownAnimation.name);

                return true;
            }

            return false;
        }

        public virtual bool PlayLandingAnimation(bool queued = false)
        {
            if (animations.LandingAnimation)
            {
                if (queued)
                    animation.PlayQueued(animations.LandingAnimation.name);
                else
                    animation.Play(animations.LandingAnimation.name);

                return true;
            }

            return false;
        }

        public virtual bool PlayHintAnimation(bool queued = false)
        {
            if (animations.HintAnimation)
            {
                if (queued)
                    animation.PlayQueued(animations.HintAnimation.name);
                else
                    animation.Play(animations.HintAnimation.name);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Follows the same rule as the hint method; the boolean only reports that the locked slot
        /// is assigned.
        /// </summary>
        public virtual bool PlayLockedAnimation(bool queued = false)
        {
            if (animations.LockedAnimation)
            {
                if (queued)
                    animation.PlayQueued(animations.LockedAnimation.name);
                else
                    animation.Play(animations.LockedAnimation.name);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Follows the same queued-or-immediate rule; a false result means the defeat slot is
        /// empty.
        /// </summary>
        public virtual bool PlayDefeatAnimation(bool queued = false)
        {
            if (animations.DefeatAnimation)
            {
                if (queued)
                    animation.PlayQueued(animations.DefeatAnimation.name);
                else
                    animation.Play(animations.DefeatAnimation.name);

                return true;
            }

            return false;
        }
        #endregion

        #region Check
        /// <summary>
        /// Checks the component passed in rather than the inherited one, so a caller can test
        /// another chip's animation. Returns false when no bump-down asset is set, and the name
        /// test is then skipped.
        /// </summary>
        public virtual bool IsPlayBumpDownAnimation(Animation anim)
        {
            return animations.BumpDownAnimation && anim.IsPlaying(animations.BumpDownAnimation.name);
        }

        public virtual bool IsPlayIdleAnimation(Animation anim)
        {
            return animations.IdleAnimation && anim.IsPlaying(animations.IdleAnimation.name);
        }

        /// <summary>
        /// The &amp;&amp; short-circuits, so an unset hint asset never has its name read.
        /// </summary>
        public virtual bool IsPlayHintAnimation(Animation anim)
        {
            return animations.HintAnimation && anim.IsPlaying(animations.HintAnimation.name);
        }
        #endregion
    }
}
