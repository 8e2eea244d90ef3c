    /*
     * Drives a booster button's look from SetState: no boosters shows the plus icon, and a
     * positive count shows the counter with that number. When active, a looping fade runs on the
     * highlight image; otherwise the loop is stopped and the image hidden. Awake caches the
     * counter text and the Button, and SetState looks them up again if it runs first. The running
     * tween is kept in a field so each call can kill the previous one before starting another.
     */
    using DG.Tweening;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    namespace Assets.Scripts.UI.Match3
    {
        public class UIBoosterButton : MonoBehaviour
        {
            public Image highlight;
            public GameObject plusIcon;
            public GameObject counterIcon;

            public Button buttonRef;

            /// <summary>
            /// Kept so a later SetState can kill this loop before creating a new one; otherwise
            /// each active call would stack another endless tween on the same image.
            /// </summary>
            private Sequence _highlightSq;

            private TMP_Text counterText;

            private void Awake()
            {
                counterText = counterIcon.GetComponentInChildren<TMP_Text>();
                buttonRef = GetComponent<Button>();
            }

            /// <summary>
            /// A count of zero or below shows the plus icon and hides the counter; count 3 hides
            /// the plus and shows the counter reading "3".
            /// </summary>
            public void SetState(int count, bool active)
            {
                // SetState may run before Awake, so the Button and counter text are fetched lazily
                // here as well.
                if (buttonRef == null)
                {
                    buttonRef = GetComponent<Button>();
                }

                if (plusIcon)
                {
                    plusIcon.SetActive(count <= 0);
                }

                if (count > 0)
                {
                    if (counterText == null)
                    {
                        counterText = counterIcon.GetComponentInChildren<TMP_Text>();
                    }

                    if (counterText)
                    {
                        counterText.text = count.ToString();
                    }

                    counterIcon.SetActive(true);
                }
                else
                if (counterIcon != null)
                {
                    counterIcon.SetActive(false);
                }

                if (active)
                {
                    if (highlight != null)
                    {
                        highlight.gameObject.SetActive(true);
                        highlight.color = Color.white;
                        if (_highlightSq != null)
                        {
                            _highlightSq.Kill();
                        }
                        // Each loop waits 0.1 s, fades alpha from 1 to 0 over 0.8 s, then back to
                        // 1 over 0.8 s: 1.7 s per cycle, repeated endlessly by the -1 loop count.
                        _highlightSq = DOTween.Sequence();
                        _highlightSq.Append(highlight.DOColor(new Color(1f, 1f, 1f, 0f), 0.8f).SetEase(Ease.Linear));
                        _highlightSq.Append(highlight.DOColor(Color.white, 0.8f).SetEase(Ease.Linear));
                        _highlightSq.PrependInterval(0.1f);
                        _highlightSq.SetLoops(-1);
                    }
                }
                else
                {
                    // Killing the tween stops the alpha loop where it is, and the image is then
                    // hidden so the partial fade is not seen.
                    if (_highlightSq != null)
                    {
                        _highlightSq.Kill();
                    }

                    if (highlight != null)
                    {
                        highlight.gameObject.SetActive(false);
                    }
                }
            }
        }
    }
