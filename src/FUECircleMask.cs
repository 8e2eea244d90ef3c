/*
 * Each frame, converts a UI rect's world position to screen pixels through the UI camera and
 * writes that centre and a scaled radius into the target image's material, so its shader can draw
 * a circle there.
 */
using UnityEngine;
using UnityEngine.UI;

public class FUECircleMask : MonoBehaviour
{
    public Image targetImage;
    public RectTransform circleRect;
    public float circleSize = 1.0f;

    private Canvas _cachedCanvas;

    private Camera cam;

    void Start()
    {
        _cachedCanvas = UIMainController.Instance.GetComponent<Canvas>();
    }

    private void OnEnable()
    {
        cam = MonoSingleton<SceneLoader>.Instance.uiCamera;
    }

    void Update()
    {
        Vector2 circleScreenPos = RectTransformUtility.WorldToScreenPoint(cam, circleRect.position);
        float screenX = circleScreenPos.x;
        float screenY = circleScreenPos.y;
        // The radius is the rect width in canvas units times the canvas scale factor times
        // circleSize; e.g. width 100, scale factor 2 and size 0.5 give 100 pixels.
        float screenRadius = circleRect.rect.width * _cachedCanvas.scaleFactor * circleSize;

        targetImage.material.SetFloat("_CircleCenterX", screenX);
        targetImage.material.SetFloat("_CircleCenterY", screenY);
        targetImage.material.SetFloat("_CircleRadius", screenRadius);
    }
}
