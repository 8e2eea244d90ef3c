/*
 * Moves a character along waypoints filled in by a zone pathfinder, and turns it smoothly either
 * toward its travel direction or toward a fixed compass direction. FindPath or MoveToTarget queues
 * a search that fills Path. SetList, subscribed to OnFindPath while the component is enabled, then
 * offsets and smooths the points and marks the agent as moving. Each Update eases rotation toward
 * _newRotation and, while Path has points, lets MoveMethod step toward Path[0]. When Path empties,
 * AgentStop either turns the agent to the requested final direction or removes the character.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MovementController : MonoBehaviour
{
    /// <summary>
    /// Speeds the agent up while it is off screen: active stays true only if every listed renderer
    /// is visible.
    /// </summary>
    [Serializable]
    public class ExtraSpeedMovement
    {
        public bool useExtraSpeedMovement;
        public bool active;
        public float speedMultiply = 5;
        public Renderer[] renderers = new Renderer[] {  };

        public void Update()
        {
            if (!useExtraSpeedMovement)
                return;

            // Starts true and ANDs in each renderer's visibility, so an empty array always counts
            // as visible.
            active = true;
            for (var rendererIndex = 0; rendererIndex < renderers.Length; rendererIndex++)
            {
                active &= renderers[rendererIndex].isVisible;
            }
        }

        public float GetSpeed(float speed)
        {
            // With speed 3 and speedMultiply 5, an agent with any renderer hidden moves at 15, and
            // a fully visible one at 3.
            return active || !useExtraSpeedMovement ? speed : speed * speedMultiply;
        }
    }

    private Action _onCantFindPath;
    private Action<bool> _onFindPath;

    public ExtraSpeedMovement extraSpeedMovement;

    public bool IsMoving;

    public PathfinderManager.WaypointsZone Zone;
    public bool ignoreLockedWaypoints;

    public List<Vector3> Path = new List<Vector3>(64);

    public float moveSpeed = 5f;
    public float rotateSpeed = 5f;
    /// <summary>
    /// Sideways distance by which CalculateOffset shifts intermediate waypoints, to the right of
    /// travel.
    /// </summary>
    public float offset = 0.2f;
    /// <summary>
    /// MakePathSmooth runs this many passes plus one, so the default of 1 gives two passes.
    /// </summary>
    public int smoothPathIterations = 1;

    protected const float DefaultSpeed = 3f;
    protected Vector3 relativeOffset = new Vector3();
    protected Transform _transform;
    protected Vector3 lastPosition;

    protected int _agentDirection;
    protected float _currentSpeed;
    protected float _lastCurrentSpeed;

    protected bool _isRotate;
    protected Quaternion _newRotation;

    /// <summary>
    /// Multiplier on rotateSpeed: MoveMethod sets it to 2 beyond one unit from the waypoint, and to
    /// 1 otherwise.
    /// </summary>
    protected float _deltarotationSpeed = 1f;

    protected bool _deleteAfter;

    /// <summary>
    /// Angle in degrees at or below which Update counts the turn as finished.
    /// </summary>
    private float delta = 0.005f;

    public event Action OnCantFindPath
    {
        add
        {
            // Lock-free subscribe: it retries the combine until no other thread has swapped the
            // delegate between the read and the CompareExchange. The other accessors below work
            // the same way.
            Action action = _onCantFindPath;
            Action action2;
            do
            {
                action2 = action;
                action = System.Threading.Interlocked.CompareExchange<Action>(ref _onCantFindPath, (Action)Delegate.Combine(action2, value), action);
            }
            while (action != action2);
        }
        remove
        {
            Action action = _onCantFindPath;
            Action action2;
            do
            {
                action2 = action;
                action = System.Threading.Interlocked.CompareExchange<Action>(ref _onCantFindPath, (Action)Delegate.Remove(action2, value), action);
            }
            while (action != action2);
        }
    }

    public event Action<bool> OnFindPath
    {
        add
        {
            Action<bool> action = _onFindPath;
            Action<bool> action2;
            do
            {
                action2 = action;
                action = System.Threading.Interlocked.CompareExchange<Action<bool>>(ref _onFindPath, (Action<bool>)Delegate.Combine(action2, value), action);
            }
            while (action != action2);
        }
        remove
        {
            Action<bool> action = _onFindPath;
            Action<bool> action2;
            do
            {
                action2 = action;
                action = System.Threading.Interlocked.CompareExchange<Action<bool>>(ref _onFindPath, (Action<bool>)Delegate.Remove(action2, value), action);
            }
            while (action != action2);
        }
    }

    private void Awake()
    {
        _transform = transform;
    }

    private void OnEnable()
    {
        OnFindPath += SetList;
    }

    private void OnDisable()
    {
        OnFindPath -= SetList;
    }

    private int layerMask = 1024;

    private void Update()
    {
        extraSpeedMovement.Update();
        
        if (_isRotate)
        {
            // The lerp fraction is a share of the remaining turn. For example, rotateSpeed 5 at 60
            // fps closes about 8% per frame, or 17% at double speed, so the turn eases out.
            _transform.rotation = Quaternion.Lerp(
                _transform.rotation,
                _newRotation,
                rotateSpeed * _deltarotationSpeed * Time.deltaTime);

            float angle = Quaternion.Angle(transform.rotation, _newRotation);

            if (angle <= delta)
                _isRotate = false;
        }

        if (Path.Count > 0)
        {
            MoveMethod();
        }
        else
        {
            // An empty path on a moving agent means the last waypoint was just consumed or
            // ResetMovement cleared the path, so the move is finished here.
            if (IsMoving)
            {
                AgentStop();
            }
        }
    }

    public void SetIgnoreWaypoints(bool value)
    {
        ignoreLockedWaypoints = value;
    }

    /// <summary>
    /// Stops only a moving agent, then releases the point at lastPosition, the end of the last
    /// successful path. ForceStop does the same without the IsMoving check.
    /// </summary>
    public void Stop()
    {
        if (IsMoving)
        {
            AgentStop();
            PathfinderManager.Instance.ZonePathfinder(Zone).UnlockPoint(lastPosition);
        }
    }

    public void ForceStop()
    {
        AgentStop();
        PathfinderManager.Instance.ZonePathfinder(Zone).UnlockPoint(lastPosition);
    }

    public void ResetMovement()
    {
        // Leaves IsMoving set, so the next Update sees the empty path and runs AgentStop.
        Path.Clear();
    }

    private void AgentStop()
    {
        IsMoving = false;
        _lastCurrentSpeed = _currentSpeed;
        _currentSpeed = 0;

        if (_deleteAfter)
        {
            // The flag is cleared first so that a later stop cannot queue a second removal. The
            // removal runs at end of frame, and the final turn is skipped.
            _deleteAfter = false;
            var characterName = GetComponent<CharacterSystem.BaseCharacter>().characterName;
            InvokeHelper.Invoke(MonoSingleton<GameController>.Instance.RemoveCharacterFromScene, characterName, new WaitForEndOfFrame());
        }
        else
        {
            SetDirection(_agentDirection);
        }
    }

    public void AgentGo()
    {
        // Resumes at the saved speed if it is at least 1, otherwise at DefaultSpeed; a stop at
        // 0.5, for example, resumes at 3.
        _currentSpeed = (_lastCurrentSpeed >= 1) ? _lastCurrentSpeed : DefaultSpeed;
        IsMoving = true;
    }

    /// <summary>
    /// Set char direction. Use AgentDirections for predefined directions
    /// </summary>
    public void SetDirection(int direction)
    {
        // -1 keeps the current facing, matching the directionAfter default of MoveToTarget.
        if (direction == -1)
        {
            return;
        }

        _newRotation = Quaternion.Euler(0f, GetAngleFromDirection(direction), 0f);
        _isRotate = true;
    }

    public void SetDirectionImmediate(int direction)
    {
        if (direction == -1)
        {
            return;
        }
        // Snaps the rotation and ends any unfinished lerp in Update, so the agent does not turn
        // back toward the older _newRotation.
        _transform.rotation = Quaternion.Euler(0f, GetAngleFromDirection(direction), 0f);
        _newRotation = _transform.rotation;
        _isRotate = false;
    }

    public float GetCurrentSpeed()
    {
        return IsMoving ? _currentSpeed : 0;
    }

    public void FindPath(Vector3 startPosition, Vector3 endPosition)
    {
        // Passes Path as the list to fill and the OnFindPath backing field by reference. While the
        // component is enabled, SetList is the handler on that field.
        PathfinderManager.Instance.ZonePathfinder(Zone).InsertInQueue(startPosition, endPosition, Path, ref _onFindPath, ignoreLockedWaypoints);
    }

    protected virtual void SetList(bool successful)
    {
        // On failure only OnCantFindPath subscribers are notified; IsMoving and Path are not
        // changed here.
        if (!successful)
        {
            EventHelper.SafeCall(_onCantFindPath);
            return;
        }

        if (Path.Count > 0)
        {
            IsMoving = true;
            // The offset is computed from the raw first segment. Smoothing keeps the last point
            // unchanged, so lastPosition is the exact path end.
            CalculateOffset();
            MakePathSmooth();
            lastPosition = Path[Path.Count - 1];
        }
        else
        {
            // A successful but empty path ends the move at once, applying the final direction or
            // the scheduled removal.
            AgentStop();
        }
    }

    public virtual void MakePathSmooth()
    {
        // Each pass replaces every segment by its 25% and 75% points. Tracing [A,B,C]: index 0
        // inserts two points after A and removes A, then index 2 handles B–C. The result is [A¼B,
        // A¾B, B¼C, B¾C, C], so n points become 2n−1, the first point is dropped and the last is
        // kept.
        var localSmoothPathIterations = smoothPathIterations;
        while (localSmoothPathIterations-- >= 0)
        {
            for (int pathIndex = 0; pathIndex < Path.Count - 1; pathIndex += 2)
            {
                Vector3 first = Path[pathIndex];
                Vector3 second = Path[pathIndex + 1];
                Vector3 third = Vector3.Lerp(first, second, 0.25f);
                Vector3 fourth = Vector3.Lerp(first, second, 0.75f);

                Path.Insert(pathIndex + 1, third);
                Path.Insert(pathIndex + 2, fourth);

                Path.RemoveAt(pathIndex);
            }
        }
    }

    public void OnDrawGizmosSelected()
    {
        if (Path == null)
            return;

        Gizmos.color = Color.green;
        for (int a = 0; a < Path.Count - 1; a++)
        {
            Gizmos.DrawSphere(Path[a], 0.25f);
            Gizmos.DrawLine(Path[a], Path[a + 1]);
        }
    }

    public void MoveToTarget(Vector3 target, float speed, int directionAfter = -1, bool deleteObj = false)
    {
        // Speed and final direction are stored before the search so they are in place when the
        // path arrives.
        _deleteAfter = deleteObj;
        _currentSpeed = speed;
        _agentDirection = directionAfter;

        FindPath(_transform.position, target);
    }

    /// <summary>
    /// moveTo named position
    /// </summary>
    public void MoveToTarget(string target, float speed, int directionAfter = -1, bool deleteObj = false, string placement = null)
    {
        // Only this overload records the target name; the position overload keeps the previous
        // one.
        _lastTargetPointName = target;
        var targetPosition = PathfinderManager.Instance.ZonePathfinder(Zone).GetNamedPoint(target, placement);
        MoveToTarget(targetPosition, speed, directionAfter, deleteObj);
    }

    protected virtual void MoveMethod()
    {
        if (Path.Count > 0)
        {
            IsMoving = true;

            var targetPoint = Path[0];
            // With one point left, no side offset is applied, so the agent ends exactly on the
            // final waypoint.
            var nextPoint = Path.Count != 1 ? Path[1] : targetPoint;
            var leastMode = Path.Count == 1;

            if (!leastMode)
            {
                targetPoint += relativeOffset;
                nextPoint += relativeOffset;
            }

            var direction = targetPoint - _transform.position;
            // Height is ignored for the zero check, so a waypoint straight above or below triggers
            // no turn.
            direction.y = 0;

            if (direction != Vector3.zero)
            {
                var magnitude = direction.magnitude * 2f;

                // поворачивает на целевую цель от текущей
                // производит плавну кривизну перехода между точками
                if (!oldRotation)
                {
                    // Lerp clamps t to 0..1, so beyond 0.5 units the agent faces the target.
                    // Closer in it blends toward the next point: at 0.25 units t is 0.5 and it
                    // faces their midpoint, rounding the corner.
                    direction = Vector3.Lerp(nextPoint, targetPoint, magnitude) - _transform.position;
                }
                
                var lookRotation = Quaternion.LookRotation(direction);

                _newRotation = lookRotation;
                _isRotate = true;
            }

            // MoveTowards never overshoots targetPoint. The speed passes through
            // ExtraSpeedMovement.
            _transform.position = Vector3.MoveTowards(_transform.position, targetPoint, extraSpeedMovement.GetSpeed(_currentSpeed) * Time.deltaTime);

            // Within 0.15 units the waypoint counts as reached. The offset is recomputed before
            // removal so that it uses the segment now being walked.
            if (Vector3.Distance(_transform.position, targetPoint) < 0.15f)
            {
                CalculateOffset();
                Path.RemoveAt(0);
            }

            if ((_transform.position - targetPoint).sqrMagnitude > 1f)
            {
                _deltarotationSpeed = 2f;
            }
            else
            {
                _deltarotationSpeed = 1f;
            }
        }
    }

    public bool oldRotation;

    protected void CalculateOffset()
    {
        if (Path.Count <= 1)
        {
            relativeOffset = Vector3.zero;
            return;
        }

        var direction = Path[0] - Path[1];
        // Crossing with up gives the horizontal perpendicular. Travelling along +z, direction is
        // (0,0,-1) and the result is (1,0,0), so with offset 0.2 the points shift 0.2 toward +x. A
        // zero or vertical segment gives no offset.
        relativeOffset = Vector3.Cross(direction, Vector3.up).normalized * offset;
    }

    /// <summary>
    /// Get angle by using direction from AgentDirections
    /// </summary>
    public static float GetAngleFromDirection(int direction)
    {
        float angle;

        // Compass yaw measured clockwise from north. N gives 360, which faces the same way as 0,
        // and unknown values fall back to 0.
        switch (direction)
        {
            case (int)AgentDirections.DIRECTION_S: angle = 180f; break;
            case (int)AgentDirections.DIRECTION_SW: angle = 225f; break;
            case (int)AgentDirections.DIRECTION_W: angle = 270f; break;
            case (int)AgentDirections.DIRECTION_NW: angle = 315f; break;
            case (int)AgentDirections.DIRECTION_N: angle = 360f; break;
            case (int)AgentDirections.DIRECTION_NE: angle = 45f; break;
            case (int)AgentDirections.DIRECTION_E: angle = 90f; break;
            case (int)AgentDirections.DIRECTION_SE: angle = 135f; break;

            default: angle = 0f; break;
        }

        return angle;
    }

    private string _lastTargetPointName;

    public string GetLastTargetPointName()
    {
        return _lastTargetPointName;
    }
}
