/*
 * An image that takes raycasts everywhere except inside a set rectangle, so clicks in that hole
 * pass through to whatever lies underneath.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.UI
{
    public class CutOutImage : CustomShapeImage
    {
        Rect borderRect;

        public void SetTargetRect(Rect border)
        {
            borderRect = border;
        }

        public override bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
        {
            Vector2 localPos;
            // The rectangle is tested in this element's local space, so SetTargetRect expects
            // local coordinates.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, screenPoint, eventCamera, out localPos);
            isRaycasting = !borderRect.Contains(localPos);
            return isRaycasting;
        }
    }
}
