/*
 * An Image whose raycast area subclasses shape: isRaycasting says whether the last tested point
 * hit the image, and IsRaycastLocationValid answers it (by default the image takes every point
 * inside its rectangle, like a plain Image).
 */
using UnityEngine;

namespace UnityEngine.UI
{
    public class CustomShapeImage : Image
    {
        public bool isRaycasting = true;

        public override bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
        {
            return isRaycasting;
        }
    }
}
