/*
 * Slides a quest notification card in from the top-right or top-left corner, holds it for a given
 * time, slides it back out and deactivates it. Each phase chains into the next: the slide-in
 * tween's completion starts a wait coroutine, the end of that wait starts the slide-out tween, and
 * the slide-out's completion hides the object.
 */
using Assets.Scripts.Quests;
using DG.Tweening;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIQuestNotification : MonoBehaviour
{
    public Image questIconImage;
    public TMP_Text textElement;
    public Vector2 rightActivePosition;
    public Vector2 rightHiddenPosition;
    public Vector2 leftActivePosition;
    public Vector2 leftHiddenPosition;
    public RectTransform elementRectTransform;
    public float animDuration;

    private Tweener _tweener;
    /// <summary>
    /// The number of seconds the card stays in place between sliding in and sliding out, set on
    /// each call.
    /// </summary>
    private float _duration;

    public void ShowNotification(Quest quest, float duration, bool right)
    {
        // The object is activated first because the hold coroutine can only start on an active
        // GameObject.
        gameObject.SetActive(true);

        questIconImage.sprite =
            MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<Sprite>(
                "commonresources", "UI/QuestIcons", quest.GetQuestIconName(),
                "png", true);

        textElement.text = Language.Get($"{quest.Id}.Title", "Quests");
        _duration = duration;
        if (right)
        {
            ShowNotificationRight();
        }
        else
        {
            ShowNotificationLeft();
        }
    }

    /// <summary>
    /// This returns false during the hold between slides, since the slide-in tween has completed by
    /// then and the slide-out has not started.
    /// </summary>
    public bool IsTweenerPlaying()
    {
        return _tweener != null && _tweener.IsPlaying();
    }

    private void ShowNotificationRight()
    {
        // Anchoring both corners at (1,1) pins the card to the parent's top-right, so the stored
        // positions are offsets from that corner.
        elementRectTransform.anchorMin = Vector2.one;
        elementRectTransform.anchorMax = Vector2.one;
        elementRectTransform.anchoredPosition = rightHiddenPosition;
        _tweener = DOTween.To(() => elementRectTransform.anchoredPosition, v2 => elementRectTransform.anchoredPosition = v2, rightActivePosition, animDuration);
        _tweener.OnComplete(() =>
        {
            StartCoroutine(HideNotificationRightCoroutine());
        });
    }

    private void ShowNotificationLeft()
    {
        // (0,1) anchors the card to the parent's top-left corner instead.
        elementRectTransform.anchorMin = Vector2.up;
        elementRectTransform.anchorMax = Vector2.up;
        elementRectTransform.anchoredPosition = leftHiddenPosition;
        _tweener = DOTween.To(() => elementRectTransform.anchoredPosition, v2 => elementRectTransform.anchoredPosition = v2, leftActivePosition, animDuration);
        _tweener.OnComplete(() =>
        {
            StartCoroutine(HideNotificationLeftCoroutine());
        });
    }

    private IEnumerator HideNotificationRightCoroutine()
    {
        yield return new WaitForSeconds(_duration);
        HideNotificationRight();
    }

    private IEnumerator HideNotificationLeftCoroutine()
    {
        yield return new WaitForSeconds(_duration);
        HideNotificationLeft();
    }

    private void HideNotificationRight()
    {
        // The card slides back to the hidden position over the same animDuration used to show it.
        _tweener = DOTween.To(() => elementRectTransform.anchoredPosition, v2 => elementRectTransform.anchoredPosition = v2, rightHiddenPosition, animDuration);
        _tweener.OnComplete(SetGameObjectNotActive);
    }

    private void HideNotificationLeft()
    {
        _tweener = DOTween.To(() => elementRectTransform.anchoredPosition, v2 => elementRectTransform.anchoredPosition = v2, leftHiddenPosition, animDuration);
        _tweener.OnComplete(SetGameObjectNotActive);
    }

    private void SetGameObjectNotActive()
    {
        gameObject.SetActive(false);
    }
}
