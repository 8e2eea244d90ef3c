/*
 * Moves a 2D orthographic camera toward a target position and a target orthographic size, easing
 * both in LateUpdate. Input sets those targets: one touch or the held left mouse button drags
 * through DragCamera, two touches pinch-zoom through ProcessDoubleTouch, and the input
 * controller's zoom flags step the size, while MoveCameraToPosition, SetTargetTransform and the
 * zoom methods set them from code. The target position is held inside a quad that
 * RecalculateCameraRectLimits derives from cameraVisiblePoly and the current view size, so it must
 * rerun when either changes. ClampTargetPosition applies that quad after each move request and on
 * every FixedUpdate.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CameraController : MonoBehaviour
{
    public BaseInputController inputController;

    /// <summary>
    /// Easing rate for moves requested from code and the value ResetSpeed restores; each frame the
    /// camera covers this times Time.deltaTime of the remaining gap.
    /// </summary>
    public float defaultLerpValue;
    /// <summary>
    /// Easing rate LateUpdate uses instead of the stored rate while a drag is in progress.
    /// </summary>
    public float dragLerpValue;

    public float speed = 5f;
    public float swipeLerp = 10f;
    public float zoomSpeed;
    public float zoomLerpValue = 3f;
    public float initialOrthographicSize;
    public float minOrthographicSize;
    public float maxOrthographicSize;
    public float defaultOrthographicSize;
    public float minOrthographicSizeTouch;
    public float maxOrthographicSizeTouch;
    /// <summary>
    /// Scales both maximum sizes when the SD asset bundle variant is active: a maximum of 20 with
    /// 0.8 becomes 16.
    /// </summary>
    public float reduceMaxOrthographicSizeOnSD = .8f;

    /// <summary>
    /// Base limit quad for the camera centre; RecalculateCameraRectLimits uses it only when it has
    /// exactly four points.
    /// </summary>
    public Vector2[] cameraVisiblePoly;

    /// <summary>
    /// How far past the limit quad a drag may carry the target; see GetMinPointToPolygon.
    /// </summary>
    public float maxToleranceForCameraMovement;

    public float epsilon;

    /// <summary>
    /// Grown quad that ClampTargetPosition actually tests; all four points stay at the origin until
    /// RecalculateCameraRectLimits fills them.
    /// </summary>
    private Vector2[] _curentCameraVisiblePoly = new Vector2[4];
    /// <summary>
    /// Reused by CheckUIRaycast so each UI hit test clears and refills one list.
    /// </summary>
    private List<RaycastResult> _cachedList = new List<RaycastResult>(32);

    private bool _drag;

    private float _lerpValue;

    private Vector2 _targetPosition;

    private Vector2 _initialTouchPosition;

    private Vector2 _initialCameraPosition;

    private bool _zoomingByTouch;

    private float _targetOrthograpicSize;

    private float _initialOrthograpicSize;

    private float _initialTouchDistance;

    private Vector2 _initialMidPointScreen;

    private Vector2 _initialWorldPointBeforeZoom;

    /// <summary>
    /// Read once in Awake, so later screen size changes do not alter the view size used for the
    /// limits.
    /// </summary>
    private float _ascpectRatio;

    private Rect _currentCameraRectLimits;

    public Vector3 _targetForward;

    private Plane _cameraPlane;

    public bool _followTransform;

    public Transform _targetTransform;

    private PhysicsRaycaster _physicsRaycaster;

    private GraphicRaycaster _graphicRaycaster;

    private bool isSD;

    //! Mobile Touch Control Variables
    private int _lastFingerId = -1;

    /// <summary>
    /// Counts consecutive one-finger frames; a pinch can only begin once it is back at zero.
    /// </summary>
    private int touchTime;

    private Vector3 _initialTouchWorldPosition;

    private PointerEventData _cashedPointerEventData = new PointerEventData(null);

    public Camera MainCamera { get; private set; }

    public bool IsFreezed { get; set; }
    public bool IsMovingToTarget { get; private set; }
    public bool IsZooming { get; private set; }

    public static CameraController Instance { get; private set; }

    private struct PolyVertex
    {
        public Vector2 pos;
        public float distanceToCamera;
    }

    public void MoveCameraToPosition(Vector2 worldPosition)
    {
        MoveCameraToPosition(worldPosition, defaultLerpValue);
    }

    /// <summary>
    /// Stores the target and easing rate and clamps the target at once; the camera reaches it over
    /// later LateUpdate frames.
    /// </summary>
    public void MoveCameraToPosition(Vector2 worldPosition, float lerpValue)
    {
        _targetPosition = worldPosition;
        _lerpValue = lerpValue;

        ClampTargetPosition();
    }

    public void MoveCameraByTargetPosition(Vector3 targetPosition, float lerpValue)
    {
        Vector2 cameraPosition;
        if (GetPointOnCameraPlane(targetPosition, out cameraPosition))
        {
            // Following is stopped first, otherwise LateUpdate would overwrite the new target with
            // the followed transform's position.
            ResetTargetTransform();
            MoveCameraToPosition(cameraPosition, lerpValue);
        }
        else
        {
            Debug.LogError("Wrong targetPosition");
        }
    }

    /// <summary>
    /// While following, LateUpdate replaces the target each frame with the transform's projection
    /// on the camera plane, until ResetTargetTransform or MoveCameraByTargetPosition stops it.
    /// </summary>
    public void SetTargetTransform(Transform targetTransform, float lerpValue)
    {
        _lerpValue = lerpValue;
        _followTransform = true;
        _targetTransform = targetTransform;
    }

    public void ZoomCamera(float value)
    {
        _zoomingByTouch = false;
        // The value divides the default size, so a default of 10 and value 2 give a target of 5
        // before clamping.
        _targetOrthograpicSize = ClampCameraOrtographicZoom(defaultOrthographicSize / value);
    }

    public void ZoomCameraImmediately(float value)
    {
        _zoomingByTouch = false;
        _targetOrthograpicSize = ClampCameraOrtographicZoom(defaultOrthographicSize / value);
        MainCamera.orthographicSize = _targetOrthograpicSize;
        // Limits are recomputed at once because the view size changed without going through the
        // easing in LateUpdate.
        RecalculateCameraRectLimits();
    }

    public void ResetTargetTransform()
    {
        _followTransform = false;
        _targetTransform = null;
    }

    public void ResetSpeed()
    {
        _lerpValue = defaultLerpValue;
    }

    public float GetDistanceToTargetPosition()
    {
        return Vector2.Distance(transform.position, _targetPosition);
    }

    public void Enable()
    {
        MainCamera.enabled = true;
        _physicsRaycaster.enabled = true;
    }

    public void Disable()
    {
        MainCamera.enabled = false;
        _physicsRaycaster.enabled = false;
    }

    private void Awake()
    {
        Instance = this;

        MainCamera = GetComponent<Camera>();
        _ascpectRatio = (float)Screen.width / Screen.height;

        Vector3 cameraPos = this.transform.localPosition;
        // The camera is placed at local z 0, and the camera plane below is taken through the
        // resulting position.
        cameraPos.z = 0;

        this.transform.localPosition = cameraPos;

        _targetPosition = transform.position;
        _targetOrthograpicSize = ClampCameraOrtographicZoom(initialOrthographicSize);

        MainCamera.orthographicSize = _targetOrthograpicSize;

        _lerpValue = defaultLerpValue;

        _targetForward = transform.rotation * Vector3.forward;
        _cameraPlane = new Plane(Vector3.forward, transform.position);

        RecalculateCameraRectLimits();

        _graphicRaycaster = UIMainController.Instance.GetComponent<GraphicRaycaster>();
        _physicsRaycaster = GetComponent<PhysicsRaycaster>();

        if (AssetBundlesLoader.HasInstance)
        {
            // isSD stays false when no asset bundle loader exists.
            isSD = AssetBundlesLoader.Instance.GetAssetBundleVariant() == AssetBundlesLoader.AssetBundlesVariant.GraphicsSD;
        }
    }

    private void FixedUpdate()
    {
        if (IsFreezed)
        {
            return;
        }

        // Clamping every physics step pulls back targets set without it, such as the followed
        // transform's projection.
        ClampTargetPosition();
    }

    private void LateUpdate()
    {
        if (!IsFreezed)
        {
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                int n = Input.touchCount;

                // Going from one to two fingers first lands in the last branch for one frame,
                // which clears touchTime, so the pinch starts on the next frame.
                if (n == 1)
                {
                    touchTime++;

                    ProcessSingleTouch(Input.GetTouch(0));
                }
                else if (n == 2 && touchTime == 0)
                {
                    ProcessDoubleTouch(Input.GetTouch(0), Input.GetTouch(1));
                }
                else
                {
                    // No touches, three or more, or a second finger joining a drag end both drag
                    // and pinch.
                    touchTime = 0;
                    _zoomingByTouch = false;
                    _drag = false;
                }

                // Remembered so the next single touch can tell whether the same finger is still
                // down.
                _lastFingerId = Input.touchCount == 1 ? Input.GetTouch(0).fingerId : -1;
            }
            else
            {
                if (Input.GetMouseButton(0))
                {
                    DragCamera(Input.mousePosition);
                }
                else
                {
                    _drag = false;
                }

                // inputInUI is true when the pointer is not over a UI graphic, and zoom steps
                // apply only then.
                bool inputInUI = !CheckUIRaycast(Input.mousePosition);
                // ZoomOut lowers and ZoomIn raises the target size by zoomSpeed on each frame the
                // flag is set; clamping happens in the easing block below.
                if (inputController.ZoomOut)
                {
                    if(inputInUI)
                        _targetOrthograpicSize -= zoomSpeed;
                }
                if (inputController.ZoomIn)
                {
                    if(inputInUI)
                        _targetOrthograpicSize += zoomSpeed;
                }
            }
        }
        else
        {
            _zoomingByTouch = false;
            _drag = false;
        }

        // A pinch sets the size itself, so this easing is skipped and the limits are not
        // recomputed until the pinch ends.
        if (!_zoomingByTouch)
        {
            float zoomDistance = Mathf.Abs(_targetOrthograpicSize - MainCamera.orthographicSize);
            IsZooming = zoomDistance > epsilon;
            if (IsZooming)
            {
                _targetOrthograpicSize = ClampCameraOrtographicZoom(_targetOrthograpicSize);
                // With zoomLerpValue 3 and a 0.02 second frame, each frame closes 6 percent of the
                // remaining size gap.
                MainCamera.orthographicSize = Mathf.Lerp(MainCamera.orthographicSize, _targetOrthograpicSize, zoomLerpValue * Time.deltaTime);

                RecalculateCameraRectLimits();
            }
        }

        Vector2 targetCameraPosition;
        if (_followTransform)
        {
            if (_targetTransform != null)
            {
                if (GetPointOnCameraPlane(_targetTransform.position, out targetCameraPosition))
                {
                    _targetPosition = targetCameraPosition;
                }
            }
        }

        float distanceToTarget = GetDistanceToTargetPosition();
        IsMovingToTarget = distanceToTarget > epsilon;
        if (IsMovingToTarget)
        {
            // A finished drag leaves the stored rate at swipeLerp, set through DragCamera, until
            // another move or ResetSpeed changes it.
            float lerp = !_drag ? _lerpValue : dragLerpValue;
            Vector3 newPosition = Vector2.Lerp(transform.position, _targetPosition, lerp * Time.deltaTime);
            transform.position = new Vector3(newPosition.x, newPosition.y, transform.position.z);
        }
    }

    public void SetCameraVisiblePoly(Vector2[] polygon)
    {
        cameraVisiblePoly = polygon;
        RecalculateCameraRectLimits();
    }

     private float ClampCameraOrtographicZoom(float value)
    {
        var resultMax = isSD ? maxOrthographicSize * reduceMaxOrthographicSizeOnSD : maxOrthographicSize;
        return Mathf.Clamp(value, minOrthographicSize, resultMax);
    }

    /// <summary>
    /// Pinch zoom is clamped to its own touch range instead of the general one, then takes one
    /// easing step toward the result.
    /// </summary>
    private void ChangeOrthographicSizeByMultiTouch(float orthographicSize)

    {
        var result = isSD ? maxOrthographicSizeTouch * reduceMaxOrthographicSizeOnSD : maxOrthographicSizeTouch;
        _targetOrthograpicSize = orthographicSize;
        _targetOrthograpicSize = Mathf.Clamp(_targetOrthograpicSize, minOrthographicSizeTouch, result);
        MainCamera.orthographicSize = Mathf.Lerp(MainCamera.orthographicSize, _targetOrthograpicSize, zoomLerpValue * Time.deltaTime);
    }

    private void ProcessSingleTouch(Touch touch0)
    {
        _zoomingByTouch = false;

        // A different finger or a new touch drops the drag, so DragCamera records a fresh anchor.
        if (_lastFingerId != touch0.fingerId || IsTouchBegan(touch0))
        {
            _drag = false;
        }

        if (IsTouching(touch0))
        {
            DragCamera(touch0.position);
        }
    }

    private void DragCamera(Vector2 point)
    {
        // The first call records the screen point, its world point and the camera position as an
        // anchor, unless the point is over UI.
        if (!_drag)
        {
            if (!CheckUIRaycast(point))
            {
                _initialTouchPosition = point;
                _initialTouchWorldPosition = MainCamera.ScreenToWorldPoint(_initialTouchPosition);
                _initialCameraPosition = MainCamera.transform.position;
                _drag = true;
            }
        }
        else
        {
            Vector3 currentWorldTouchPosition = MainCamera.ScreenToWorldPoint(point);
            // The target moves opposite to the finger's world movement, scaled by speed: a finger
            // 2 units right with speed 1 puts the target 2 units left of the anchor camera
            // position.
            Vector2 delta = currentWorldTouchPosition - _initialTouchWorldPosition;

            Vector3 result = _initialCameraPosition;
            result.x -= delta.x * speed;
            result.y -= delta.y * speed;

            MoveCameraToPosition(result, swipeLerp);
        }
    }

    private void ProcessDoubleTouch(Touch touch0, Touch touch1)
    {
        _drag = false;
        if (!_zoomingByTouch)
        {
            // A pinch starts when at least one of the two touches is off UI.
            if (!CheckUIRaycast(touch0.position) || !CheckUIRaycast(touch1.position))
            {
                Vector2 p0 = touch0.position;
                Vector2 p1 = touch1.position;

                Vector3 cameraPosition = transform.position;

                _initialOrthograpicSize = MainCamera.orthographicSize;

                _initialTouchDistance = Vector2.Distance(p0, p1);

                _initialMidPointScreen = (touch0.position + touch1.position) * .5f;
                _initialWorldPointBeforeZoom = MainCamera.ScreenToWorldPoint(_initialMidPointScreen);

                _zoomingByTouch = true;
            }
        }
        else
        {
            float currentDistance = Vector2.Distance(touch0.position, touch1.position);
            float scaleFactor = GetScaleFactor(currentDistance);
            Vector2 midPoint = (touch0.position + touch1.position) * 0.5f;

            // Size is scaled from the size at pinch start: fingers spreading from 100 to 200
            // pixels give a factor of 0.5 and half the starting size.
            ChangeOrthographicSizeByMultiTouch(_initialOrthograpicSize * scaleFactor);

            Vector2 newWorldPointToScreenPoint = MainCamera.ScreenToWorldPoint(_initialMidPointScreen);

            Vector2 delta = _initialWorldPointBeforeZoom - newWorldPointToScreenPoint;
            Vector3 cameraDelta = MainCamera.ScreenToWorldPoint(midPoint) - MainCamera.ScreenToWorldPoint(_initialMidPointScreen);
        }
    }

    /// <summary>
    /// Even-odd test counting crossings of a horizontal ray from the point with each edge, the last
    /// vertex joining back to the first; the polygon needs at least one point.
    /// </summary>
    public bool IsPointInPolygon(Vector2 point, Vector2[] polygon)
    {
        int polygonLength = polygon.Length;
        int i = 0;
        //Value will be set to true if testPoint is inside polygon
        bool inside = false;

        float pointX = point.x;
        float pointY = point.y;

        float endX;
        float endY;
        Vector2 endPoint = polygon[polygonLength - 1];
        endX = endPoint.x;
        endY = endPoint.y;

        while (i < polygonLength)
        {
            float startX = endX;
            float startY = endY;
            endPoint = polygon[i++];
            endX = endPoint.x;
            endY = endPoint.y;
            // Horizontal edges fail the first test, and the short-circuit skips their division by
            // zero.
            inside ^= (endY > pointY ^ startY > pointY)
                         && ((pointX - endX) < (pointY - endY) * (startX - endX) / (startY - endY));
        }

        return inside;
    }

    public static Vector2 GetClosestPointOnLineSegment(Vector2 A, Vector2 B, Vector2 P)
    {
        Vector2 AP = P - A; //Vector from A to P
        Vector2 AB = B - A; //Vector from A to B

        float magnitudeAB = AB.sqrMagnitude; //Magnitude of AB vector (it's length squared)
        float ABAPproduct = Vector2.Dot(AP, AB); //The DOT product of a_to_p and a_to_b
        // This is the projection of P on AB as a fraction of AB: with A (0,0), B (10,0) and P
        // (4,3) it is 0.4 and the result (4,0); below 0 or above 1 it snaps to an end.
        float distance = ABAPproduct / magnitudeAB; //The normalized "distance" from a to your closest point

        if (distance < 0) //Check if P projection is over vectorAB
        {
            return A;
        }
        else if (distance > 1)
        {
            return B;
        }
        else
        {
            return A + AB * distance;
        }
    }

    /// <summary>
    /// Finds the nearest point on any edge of the outline, the last vertex pairing with the first;
    /// ties keep the earlier edge.
    /// </summary>
    private Vector2 GetMinPointToPolygon(Vector2[] vertexes, Vector2 cameraPos)
    {
        PolyVertex[] poly = new PolyVertex[vertexes.Length];

        Vector2 result = Vector2.zero;

        for (int i = 0; i < vertexes.Length; i++)
        {
            int startPoint = i;
            int endPoint = i >= (vertexes.Length - 1) ? 0 : i + 1;

            poly[startPoint].pos = GetClosestPointOnLineSegment(vertexes[startPoint], vertexes[endPoint], cameraPos); //! Get closest point to line
            poly[startPoint].distanceToCamera = Vector2.Distance(cameraPos, poly[i].pos);
        }

        float minDistance = float.MaxValue;

        for (int i = 0; i < poly.Length; i++)
        {
            if (poly[i].distanceToCamera < minDistance)
            {
                minDistance = poly[i].distanceToCamera;
                result = poly[i].pos;
            }
        }

        if (_drag)
        {
            // While dragging, the result moves back toward the requested point by up to
            // maxToleranceForCameraMovement: with tolerance 1 and the nearest edge 4 away it lands
            // 1 unit outside, and a target within the tolerance is kept as is.
            return Vector2.Lerp(result, cameraPos, Mathf.Clamp01(maxToleranceForCameraMovement / minDistance));
        }
        else
        {
            return result;
        }
    }

    private void ClampTargetPosition()
    {
        // Targets inside the grown quad are kept; outside ones go to the nearest edge point.
        if (!IsPointInPolygon(_targetPosition, _curentCameraVisiblePoly))
        {
            _targetPosition = GetMinPointToPolygon(_curentCameraVisiblePoly, _targetPosition);
        }
    }

    private void RecalculateCameraRectLimits()
    {
        // Full view size: orthographic size 5 and aspect 1.5 give 15 by 10, so point 0 moves up
        // 10, point 1 right 15, point 2 down 10 and point 3 left 15.
        Vector2 cameraSize = new Vector2(MainCamera.orthographicSize * _ascpectRatio, MainCamera.orthographicSize) * 2.0f;

        if (cameraVisiblePoly.Length == 4)
        {
            if (_curentCameraVisiblePoly.Length == 4)
            {
                _curentCameraVisiblePoly[0] = cameraVisiblePoly[0] + Vector2.up * cameraSize.y;
                _curentCameraVisiblePoly[1] = cameraVisiblePoly[1] + Vector2.right * cameraSize.x;
                _curentCameraVisiblePoly[2] = cameraVisiblePoly[2] + Vector2.down * cameraSize.y;
                _curentCameraVisiblePoly[3] = cameraVisiblePoly[3] + Vector2.left * cameraSize.x;
            }
        }
    }

    private float GetScaleFactor(float currentDistance)
    {
        // A zero distance yields factor 1, leaving the size unchanged instead of dividing by zero.
        if (_initialTouchDistance == 0 || currentDistance == 0)
        {
            return 1;
        }

        return (_initialTouchDistance / currentDistance);
    }

    private bool IsTouchBegan(Touch touch)
    {
        return touch.phase == TouchPhase.Began;
    }

    private bool IsTouching(Touch touch)
    {
        return touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary;
    }

    public Vector2 GetPosition()
    {
        // Returns the target, not where the camera currently is.
        return _targetPosition;
    }

    private bool GetPointOnCameraPlane(Vector3 targetPosition, out Vector2 cameraPosition)
    {
        float distance;
        // Casts from the point back along the camera's forward; false when the ray does not reach
        // the plane in front of it.
        Ray ray = new Ray(targetPosition, -_targetForward);
        if (_cameraPlane.Raycast(ray, out distance))
        {
            Vector3 point = ray.GetPoint(distance);
            cameraPosition = point;

            return true;
        }
        else
        {
            cameraPosition = Vector2.zero;

            return false;
        }
    }

    /// <summary>
    /// True when any UI graphic lies under the screen point; false without a GraphicRaycaster.
    /// </summary>
    private bool CheckUIRaycast(Vector2 screenPoint)
    {
        if (_graphicRaycaster == null)
        {
            return false;
        }

        _cashedPointerEventData.position = screenPoint;
        _cachedList.Clear();
        _graphicRaycaster.Raycast(_cashedPointerEventData, _cachedList);
        return _cachedList.Count > 0;
    }

    /// <summary>
    /// Builds a flat mesh at z 0 from the outline, with triangle indices from Triangulator, for
    /// gizmo drawing.
    /// </summary>
    private Mesh CreateMesh(Vector2[] vertices2D)
    {
        Triangulator tr = new Triangulator(vertices2D);
        int[] triangles = tr.Triangulate();
        Vector3[] vertices = new Vector3[vertices2D.Length];

        for (int i = 0; i < vertices.Length; i++)
        {
            vertices[i] = new Vector3(vertices2D[i].x, vertices2D[i].y, 0);
        }

        Mesh msh = new Mesh();
        msh.vertices = vertices;
        msh.triangles = triangles;
        msh.RecalculateNormals();
        msh.RecalculateBounds();

        return msh;
    }

    /// <summary>
    /// Draws the base limit quad and the grown quad when the camera is selected in the editor.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        //! FOW camera visible area
        Gizmos.color = new Color(0, 0, 1, 0.25f);
        Gizmos.DrawMesh(CreateMesh(cameraVisiblePoly));

        //! Current camera visible area
        Gizmos.DrawMesh(CreateMesh(_curentCameraVisiblePoly));
    }

}
