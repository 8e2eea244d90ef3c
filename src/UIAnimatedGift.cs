/*
 * Plays the reveal of a gift. The Open animation runs for its clip length, then a copy of the gift
 * node's prefab is spawned and moved to showPosition, and finally the copy flies toward a game UI
 * target and is destroyed. PlayAnimation runs these steps in order. SendGiftStart stores the
 * spawned copy in gift, and SendGiftEnd then moves and destroys it.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIAnimatedGift : MonoBehaviour
{
    public const float START_TWEEN_DURATION = 1f;
    public const float FLY_TO_POINT_DURATION = 0.666f;
    public const float FLY_TO_POINT_DELAY = 0.1f;

    public const string OPEN_GIFT_ANIMATION = "Open";
    public const string CLOSE_GIFT_ANIMATION = "Close";

    public Animator animController;

    public GameObject showPosition;
    public GameObject spawnPosition;

    public Button giftButton;

    public UnityAction<UIAnimatedGift> callback;

    public Gifts.GiftNode Origin;

    public UIBaseGift gift;

    public void OnGiftClick()
    {
        StartCoroutine(PlayAnimation());
    }

    public IEnumerator PlayAnimation()
    {
        yield return StartCoroutine(OpenGift());

        yield return StartCoroutine(SendGiftStart());

        // This step is not awaited, so the fly-off runs on its own and callback fires at once,
        // before the gift copy is destroyed.
        StartCoroutine(SendGiftEnd());

        callback(this);
    }

    public virtual IEnumerator SendGiftStart()
    {
        // The copy goes under spawnPosition as its last sibling, so it draws above its siblings.
        // It gets the same gift node so its own view can show it.
        gift = gameObject.InstantiateClone(Origin.GetPrefab(), spawnPosition.transform, Sibling.SetAsLastSibling);
        gift.Origin = Origin;

        var startPath = new[]
        {
            gift.transform.position,
            showPosition.transform.position,
        };
        
        var startTween = gift.transform.DOPath(startPath, START_TWEEN_DURATION);
        var sequence = DOTween.Sequence();
        sequence.Join(startTween);
        
        sequence.Play();

        yield return new WaitUntil(() => !sequence.IsPlaying());
    }

    public virtual IEnumerator SendGiftEnd()
    {
        var sequence = DOTween.Sequence();
        sequence.OnComplete(() =>
        {
            Destroy(gift.gameObject);
        });

        
        // Currency gifts fly toward the UI item for their value type, and any other gift flies
        // toward what the parameterless GetItemOnGameUI returns. Both start after a 0.1 s delay
        // and take 0.666 s.
        switch (Origin)
        {
            case ICurrencyGift currencyGift:
            {
                var currencyAmountTween = gift.gameObject.FlyToPoint(showPosition,
                    currencyGift.ValueType.GetItemOnGameUI(),
                    FLY_TO_POINT_DURATION).SetDelay(FLY_TO_POINT_DELAY);

                sequence.Join(currencyAmountTween);
            } break;
            
            default:
            {
                var tween = gift.gameObject.FlyToPoint(showPosition,
                    GameObjectExtensions.GetItemOnGameUI(),
                    FLY_TO_POINT_DURATION).SetDelay(FLY_TO_POINT_DELAY);

                sequence.Join(tween);
            } break;
        }
        
        // Moving the copy under the main UI root keeps it alive and visible while it flies, even
        // if this gift's own hierarchy is hidden or destroyed.
        gift.transform.SetParent(UIMainController.Instance.transform);
        sequence.Play();

        yield return new WaitUntil(() => !sequence.IsPlaying());
    }

    public virtual IEnumerator OpenGift()
    {
        animController.Play(OPEN_GIFT_ANIMATION);
        // A zero-time update makes the Animator enter the Open state now, so the state info read
        // next gives that clip's length rather than the previous state's.
        animController.Update(0);
        yield return new WaitForSeconds(animController.GetCurrentAnimatorStateInfo(0).length);
    }

    public virtual void CloseGift()
    {
        animController.Play(CLOSE_GIFT_ANIMATION);
        animController.Update(0);
    }
}
