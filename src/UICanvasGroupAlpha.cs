/*
 * Shows or hides a UI element through its CanvasGroup by setting alpha to fully opaque or fully
 * transparent; only SetActive and SetInteractable change interactability.
 */
using UnityEngine;

public class UICanvasGroupAlpha : MonoBehaviour
{
	public CanvasGroup canvasGroup;

	public void Show(bool visible = true)
	{
		canvasGroup.alpha = (!visible) ? 0 : 1;
	}

	public void Hide(bool visible = false)
	{
		int alpha;
		if (visible)
		{
			alpha = 1;
		}
		else
		{
			alpha = 0;
		}
		canvasGroup.alpha = alpha;
	}

	public void SetActive(bool value)
	{
		canvasGroup.alpha = (!value) ? 0 : 1;
		canvasGroup.interactable = value;
	}

	public void SetInteractable(bool value)
	{
		canvasGroup.interactable = value;
	}

	private void Reset()
	{
		// Unity calls Reset when the component is added or reset in the editor, so this fills in
		// the group from the same object if it has one.
		CanvasGroup component = GetComponent<CanvasGroup>();
		if (component != null)
		{
			canvasGroup = component;
		}
	}
}
