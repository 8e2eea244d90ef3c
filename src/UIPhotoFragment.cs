/*
 * Places one photo fragment at its stored point and shows its sprite at the sprite's native pixel
 * size.
 */
using UnityEngine;
using UnityEngine.UI;
 
public class UIPhotoFragment : UIObject<PhotoFragment>
{
    public Image fragmentImage;

    public void UpdateFragment()
    {
        RectTransform rectTransform = transform as RectTransform;
        rectTransform.anchoredPosition = new Vector2(Origin.PointX, Origin.PointY);
        fragmentImage.sprite = Origin.Sprite;
        fragmentImage.SetNativeSize();
    }
}
