/*
 * Each frame, writes the screen-pixel centre and size of a UI rect into the target image's
 * material, so its shader can draw a rectangle there.
 */
using UnityEngine;
using UnityEngine.UI;

public class FUERectangleMask : MonoBehaviour
{
    public Image targetImage;
    public RectTransform rectangleRect;

    private Canvas _cachedCanvas;

    void Start()
    {
        _cachedCanvas = UIMainController.Instance.GetComponent<Canvas>();
    }

    void Update()
    {
        // A null camera makes the world position count directly as screen coordinates, unlike
        // FUECircleMask, which goes through the UI camera.
        Vector2 rectangleScreenPos = RectTransformUtility.WorldToScreenPoint(null, rectangleRect.position);
        float screenX = rectangleScreenPos.x;
        float screenY = rectangleScreenPos.y;
        float screenWidth = rectangleRect.rect.width * _cachedCanvas.scaleFactor;
        float screenHeight = rectangleRect.rect.height * _cachedCanvas.scaleFactor;

        targetImage.material.SetFloat("_RectangleCenterX", screenX);
        targetImage.material.SetFloat("_RectangleCenterY", screenY);
        targetImage.material.SetFloat("_RectangleWidth", screenWidth);
        targetImage.material.SetFloat("_RectangleHeight", screenHeight);
    }
}
