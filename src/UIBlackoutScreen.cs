/*
 * Blackout with two blinds. Show slides the top blind down to 0.45 and the bottom blind up to
 * 0.55, so they overlap and cover the screen, then reveals the localized text. Hide slides them
 * back to the edges and deactivates the object when done.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

public class UIBlackoutScreen : MonoBehaviour 
{

	public TMP_Text textElement;
    public RectTransform bottomBlind;
    public RectTransform topBlind;

	public float animDuration = 0.3f;

	/// <summary>
	/// Holds the bottom-blind tween, whose completion callback ends both Show and Hide.
	/// </summary>
	private Tweener _topTweener;

	public void Show(string textKey)
	{
		gameObject.SetActive(true);

		if (!string.IsNullOrEmpty(textKey))
		{
			// The text stays hidden until the blinds finish closing.
			textElement.gameObject.SetActive(false);
			textElement.text = Language.Get(textKey,"Dialogues");
		}
		else
		{
			// Empty text leaves ShowTextElement with nothing to reveal.
			textElement.text = string.Empty;
		}
        
		// Killing tweens targeted at this stops a running Show or Hide so the two never drive the
		// blinds at once.
		DOTween.Kill(this);
		topBlind.anchorMin = new Vector2(0f, 1f);
		DOTween.To(() => topBlind.anchorMin, (v2) => topBlind.anchorMin = v2, new Vector2(0f, 0.45f), animDuration).SetTarget(this);

        bottomBlind.anchorMax = new Vector2(1f, 0f);
		_topTweener = DOTween.To(() => bottomBlind.anchorMax, (v2) => bottomBlind.anchorMax = v2, new Vector2(1f, 0.55f), animDuration).SetTarget(this);
		_topTweener.OnComplete(ShowTextElement);
	}

	public void Hide()
    {
       textElement.gameObject.SetActive(false);
       DOTween.Kill(this);

       DOTween.To(() => topBlind.anchorMin, (v2) => topBlind.anchorMin = v2, new Vector2(0f, 1f), animDuration).SetTarget(this);
	
       _topTweener = DOTween.To(() => bottomBlind.anchorMax, (v2) => bottomBlind.anchorMax = v2, new Vector2(1f, 0f), animDuration).SetTarget(this);
	   _topTweener.OnComplete(SetGameObjectNotActive);
    }

	private void ShowTextElement()
	{
		if (!string.IsNullOrEmpty(textElement.text))
		{
			textElement.gameObject.SetActive(true);
		}
	}

	private void SetGameObjectNotActive()
	{
		gameObject.SetActive(false);
	}
}
