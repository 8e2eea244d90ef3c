/*
 * Turns the ScrollRect off while the accordion's tweens run and back on when they finish, so the
 * list cannot be scrolled mid-animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIQuestJournalContentScroll : MonoBehaviour
{
    public ScrollRect scroll;
    public UIAccordion uiAccordion;

    private float _prevHeight = 0;
    private RectTransform rectTransform;

    private void Start()
    {
        rectTransform = (RectTransform) transform;    
        // Subscriptions are made in Start, so tweens that start before Start are not seen.
        uiAccordion.OnFinishTweens.AddListener(OnFinishTween);
        uiAccordion.OnStartTweens.AddListener(OnStartTween);
    }

    private void OnFinishTween()
    {
        scroll.enabled = true;
    }

    private void OnStartTween()
    {
        scroll.enabled = false;
    }

    private void Update()
    {
    }
}
