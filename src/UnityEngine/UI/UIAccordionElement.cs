/*
 * One fold of a UIAccordion: a toggle whose LayoutElement height is minHeight while off and the
 * height of its active children while on. Switching the toggle calls UpdateHeight; callers also
 * call it after the content changed. The height tweens when the accordion above uses the Tween
 * transition and jumps otherwise.
 */
using DG.Tweening;

namespace UnityEngine.UI
{
    public class UIAccordionElement : Toggle
    {
        public float minHeight = 18f;

        private UIAccordion _accordion;
        private LayoutElement _layoutElement;
        private Tween _heightTween;
        private bool _isListening;

        private void Start()
        {
            Listen();
            UpdateHeight(isOn);
        }

        public void UpdateHeight(bool state)
        {
            Listen();
            if (_layoutElement == null)
            {
                _layoutElement = GetComponent<LayoutElement>();
                if (_layoutElement == null)
                {
                    _layoutElement = gameObject.AddComponent<LayoutElement>();
                }
            }

            if (_accordion == null)
            {
                _accordion = GetComponentInParent<UIAccordion>();
            }

            float targetHeight = state ? GetExpandedHeight() : minHeight;
            if (_heightTween != null)
            {
                // A tween cut short never completes, so its finish is reported here.
                Tween running = _heightTween;
                _heightTween = null;
                running.Kill();
                _accordion.TweenFinished();
            }

            if (_accordion == null || _accordion.transition == UIAccordion.Transition.Instant || !gameObject.activeInHierarchy)
            {
                _layoutElement.preferredHeight = targetHeight;
                return;
            }

            UIAccordion accordion = _accordion;
            accordion.TweenStarted();
            _heightTween = DOTween.To(() => _layoutElement.preferredHeight, x => _layoutElement.preferredHeight = x, targetHeight, accordion.transitionDuration)
                .OnComplete(() =>
                {
                    _heightTween = null;
                    accordion.TweenFinished();
                });
        }

        private void Listen()
        {
            if (_isListening)
            {
                return;
            }

            _isListening = true;
            onValueChanged.AddListener(UpdateHeight);
        }

        private float GetExpandedHeight()
        {
            float height = 0f;
            foreach (Transform child in transform)
            {
                RectTransform childRect = child as RectTransform;
                if (childRect != null && child.gameObject.activeSelf)
                {
                    height += childRect.rect.height;
                }
            }

            return Mathf.Max(minHeight, height);
        }
    }
}
