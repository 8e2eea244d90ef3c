/*
 * Runs a one-time gift reveal inside a popup. OnEnable caches the game window, the parent popup,
 * the Animator and the gift's image and child text, and builds a multicast action. A click plays
 * the "Open" state and, after that state's length, the action runs four steps in order: show the
 * icon, fly a fading clone, play "Close" after 1 s, and close the popup after 0.8 s. The static
 * wasUsed flag lets only one click count across all instances until the window closes or the
 * clicked instance is disabled.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;

public class UIAdvertisementGift : MonoBehaviour
{
	private Animator animController;

	private const float DURATION_PART_1 = 0.4f;
	private const float DURATION_PART_2 = 0.4f;
	private const float DURATION_DELAY = 0.1f;

	public GameObject gift;

	private Image giftIcon;
	private TMP_Text giftText;
	private System.Action onSend;
	private UIGameWindow gameUI;
	private UIPopupWindow popup;

	/// <summary>
	/// Shared by every instance; usedHere records that this instance set it, so OnDisable resets
	/// the shared flag only when this gift was the one opened.
	/// </summary>
	private static bool wasUsed;
	private bool usedHere;

	private void OnEnable()
	{
		gameUI = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
		popup = GetComponentInParent<UIPopupWindow>();

		animController = GetComponent<Animator>();
		giftIcon = gift.GetComponent<Image>();
		giftText = gift.transform.GetChild(0).GetComponent<TMP_Text>();
		// Delegates run in the order they are added, so the icon is shown before the fly animation
		// clones it.
		onSend = () => SetGiftIcon();
		onSend += () => PlayAnimation();
		onSend += () => OnCloseGift();
		onSend += () => OnCloseWindow();
	}

	private void OnDisable()
	{
		// Dropping the handlers means a SendReward coroutine finishing later would hit a null
		// delegate; OnEnable rebuilds them.
		onSend = null;
		if (usedHere)
		{
			wasUsed = false;
			usedHere = false;
		}
	}

	public void OnCloseWindow()
	{
		StartCoroutine(CloseWindow());
	}

	public void OnCloseGift()
	{
		StartCoroutine(CloseGift());
	}

	public void OnGiftClick()
	{
		if (!wasUsed)
		{
			animController.Play("Open");
			// Forcing an Animator update at zero time makes the "Open" state current now, so
			// SendReward reads its length rather than the previous state's.
			animController.Update(0);
			wasUsed = true;
			usedHere = true;
			StartCoroutine(SendReward());
		}
	}

	IEnumerator SendReward()
	{
		// The wait length is read when the coroutine first runs, inside StartCoroutine, right
		// after the forced update.
		yield return new WaitForSeconds(animController.GetCurrentAnimatorStateInfo(0).length);

		onSend();
	}

	void SetGiftIcon()
	{
		giftIcon.gameObject.SetActive(true);
		giftIcon.preserveAspect = true;
	}

	private void PlayAnimation()
	{
		gift.SetActive(false);

		Vector3[] waypoints = new Vector3[3];

		waypoints[0] = giftIcon.transform.position;
		waypoints[1] = new Vector3((waypoints[0].x + waypoints[2].x) * Mathf.Sin(45) / 2,
				(waypoints[0].y + waypoints[2].y) * ((waypoints[0].y > waypoints[2].y ? 1 : 0) + Mathf.Sin(45)) / 2,
				waypoints[0].z
		);

		// The clone starts at this component's position and is what moves; the original gift
		// object was just hidden.
		Image cloneGift = this.InstantiateClone<Image>(giftIcon);

		cloneGift.transform.position = transform.position;

		Sequence sequnce = DOTween.Sequence();

		Tweener tween1 = cloneGift.transform.DOMove(gift.transform.position, DURATION_PART_1);
		Tweener tween2 = cloneGift.transform.DOPath(waypoints, DURATION_PART_2, PathType.CatmullRom).SetDelay(DURATION_DELAY);
		Tweener tween3 = cloneGift.rectTransform.DOScale(Vector2.one / 2, DURATION_PART_2);
		Tweener tween4 = cloneGift.transform.GetChild(0).GetComponent<TMP_Text>().DOFade(0, 0);
		Tweener tween5 = cloneGift.DOFade(0, DURATION_PART_2).SetDelay(0f);

		// Joined tweens all start together: the move, the delayed path, the shrink to half size,
		// an instant text fade and a 0.4 s image fade.
		sequnce.Join(tween1);
		sequnce.Join(tween2);
		sequnce.Join(tween3);
		sequnce.Join(tween4);
		sequnce.Join(tween5);

		// The clone is destroyed only after the longest joined tween finishes.
		sequnce.OnComplete(() =>
		{
			DestroyImmediate(cloneGift.gameObject);
		});

		sequnce.Play();
	}

	private Vector3 GetEndPoint(RewardType rewardType)
	{
		Vector3 endPoint = Vector3.zero;

		switch (rewardType)
		{
			case RewardType.Coins:
				UICurrencyItem coinsIcon = gameUI.currencyController.GetCurrencyItem(SoftCurrencyType.Coins);
				endPoint = coinsIcon.transform.position;
				break;
			default:
				endPoint = gameUI.notificationsPanel.heartsNotificationElement.transform.position;
				break;
		}
		return endPoint;
	}

	IEnumerator CloseGift()
	{
		// Both close coroutines start at the same moment, so the popup closes at 0.8 s, before the
		// "Close" state would start at 1 s.
		yield return new WaitForSeconds(1f);

		animController.Play("Close");
	}

	IEnumerator CloseWindow()
	{
		yield return new WaitForSeconds(0.8f);

		// Clearing the shared flag lets a gift be opened again the next time a popup shows it.
		wasUsed = false;

		popup.CloseWindow();
	}
}
