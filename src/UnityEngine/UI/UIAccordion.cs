/*
 * A vertical list of UIAccordionElement toggles that fold open and closed. Elements resize at
 * once with the Instant transition or tween their height over transitionDuration with Tween;
 * OnStartTweens fires when the first height tween starts and OnFinishTweens when the last running
 * one ends (the journal locks its scroll in between).
 */
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class UIAccordion : MonoBehaviour
    {
        public enum Transition
        {
            Instant,
            Tween
        }

        public Transition transition = Transition.Tween;

        public float transitionDuration = 0.3f;

        public UnityEvent OnStartTweens = new UnityEvent();

        public UnityEvent OnFinishTweens = new UnityEvent();

        private int _runningTweens;

        public void TweenStarted()
        {
            _runningTweens++;
            if (_runningTweens == 1)
            {
                OnStartTweens.Invoke();
            }
        }

        public void TweenFinished()
        {
            if (_runningTweens == 0)
            {
                return;
            }

            _runningTweens--;
            if (_runningTweens == 0)
            {
                OnFinishTweens.Invoke();
            }
        }
    }
}
