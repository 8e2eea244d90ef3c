/*
 * Swaps the Image's sprite, resizes the Image to the sprite's pixel size, and offsets its anchored
 * position by the sprite pivot.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class UIImageWithAnchor : MonoBehaviour
{
	public bool ignoreX;

	public bool ignoreY;

	public void SetSprite(Sprite sprite)
	{
		Image component = ((Component)this).GetComponent<Image>();
		component.sprite = sprite;
		((Graphic)component).SetNativeSize();
		RectTransform rectTransform = ((Component)this).transform as RectTransform;
		// Scales pivot pixels to a 100-pixels-per-unit reference: a pivot x of 32 at 50 pixels per
		// unit gives x = -64, or +64 when localScale.x is negative.
		float num = 100f / sprite.pixelsPerUnit;
		float x;
		if (!ignoreX)
		{
			Vector3 localScale = ((Transform)rectTransform).localScale;
			x = 0f - Mathf.Sign(localScale.x) * sprite.pivot.x * num;
		}
		else
		{
			x = rectTransform.anchoredPosition.x;
		}
		float y = ((!ignoreY) ? (0f - Mathf.Sign(((Transform)rectTransform).localScale.y) * sprite.pivot.y * num) : rectTransform.anchoredPosition.y);
		rectTransform.anchoredPosition = new Vector2(x, y);
	}
}
