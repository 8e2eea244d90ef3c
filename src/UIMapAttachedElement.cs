/*
 * Keeps a UI element over a point on the world map each frame. The target's position plus an
 * offset is projected through the main camera to screen space and rescaled into the parent rect.
 * The result can optionally be kept inside a border rect and scaled with the camera zoom.
 */
using Match3Engine;
using UnityEngine;

public class UIMapAttachedElement : MonoBehaviour
{
    public bool isFixedScale;
    public RectTransform parentRectTransform;
    public RectTransform bordersRectTransform;
    public RectTransform elementRectTransform;
    
    protected bool _useBordersRect;
    public CameraController _cachedCameraController;
    private Transform _targetTransform;
    private Vector3 _offset;
    
    private Vector3 _tempPosition;

    private void Start()
    {
        _cachedCameraController = CameraController.Instance;
        // Unity's object-to-bool check is true when a border rect is assigned. It is read only
        // here, so assigning a border later does not turn on clamping.
        _useBordersRect = bordersRectTransform;
    }

    public void SetTarget(Transform targetTransform, Vector3 offset = default)
    {
        _targetTransform = targetTransform;
        _offset = offset;
    }

    public void SetOffset( Vector3 offset = default)
    {
        _offset = offset;
    }

    protected Vector3 GetMapPosition()
    {
        // With no target set, the offset itself is used as the world position.
        return _targetTransform != null ? _targetTransform.position + _offset : _offset;
    }

    protected virtual void UpdateState()
    {
        UpdatePosition();
    }

    private void UpdatePosition()
    {
        CameraController cameraController = CameraController.Instance;
        if (cameraController == null)
            return;
        
        if (!_cachedCameraController) _cachedCameraController = CameraController.Instance;
        
        var rectTransform = transform as RectTransform;
        Vector3 targetPosition = _cachedCameraController.MainCamera.WorldToScreenPoint(GetMapPosition());

        var parentRect = parentRectTransform.rect;
        // Screen pixels become parent units. With a 1080-wide parent on a 2160-pixel screen, a
        // point at screen x 1080 gets anchored x 540.
        rectTransform.anchoredPosition = new Vector2(parentRect.width * targetPosition.x / Screen.width,
            parentRect.height * targetPosition.y / Screen.height);
        
        
        if (_useBordersRect)
        {
            var bordersRect = bordersRectTransform.rect;
            var rect = elementRectTransform.rect;
            
            // The element is kept between the border's left inset and the border width minus the
            // right inset and the element width. For example, a 1000-wide border with insets 20
            // and 30 and a 100-wide element gives x in [20, 870].
            float x = Mathf.Clamp(rectTransform.anchoredPosition.x, bordersRectTransform.offsetMin.x, bordersRect.width - bordersRectTransform.offsetMax.x - rect.width);
            float y = Mathf.Clamp(rectTransform.anchoredPosition.y, bordersRectTransform.offsetMin.y, bordersRect.height - bordersRectTransform.offsetMax.y - rect.height);
            
            rectTransform.anchoredPosition = new Vector2(x, y);
        }

        if (isFixedScale)
        {
            // Scale is minOrthographicSize divided by the current size. It is 1 at the closest
            // zoom and halves when the camera size doubles, so the element shrinks along with the
            // map.
            rectTransform.localScale = Vector3.one / (_cachedCameraController.MainCamera.orthographicSize / _cachedCameraController.minOrthographicSize);
        }
        
        // Local z is forced to 0 on every update so the element stays on its canvas plane.
        _tempPosition = transform.localPosition;
        _tempPosition.z = 0;
        transform.localPosition = _tempPosition;
    }

    /// <summary>
    /// LateUpdate runs after every Update in the frame, so camera moves made in Update are already
    /// applied when the point is projected.
    /// </summary>
    public virtual void LateUpdate()
    {
        UpdateState();
    }
}
