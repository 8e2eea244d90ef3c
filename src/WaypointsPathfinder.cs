/*
 * Path search over the waypoints of one zone (see PathfinderManager): shortest route by distance
 * between linked waypoints (A*), with locks on the points where paths end. A zone without
 * waypoints has no obstacles, so its paths go straight to the target.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WaypointsPathfinder
{
    public class PathRequest
    {
        public WaypointsPathfinder Owner;
        public Vector3 Start;
        public Vector3 End;
        public List<Vector3> Path;
        public Action<bool> Callback;
        public bool IgnoreLocked;
    }

    /// <summary>
    /// How close to a waypoint a walker must stand to count as standing on it.
    /// </summary>
    private const float LEAVE_DISTANCE = 0.5f;

    private readonly PathfinderManager _manager;
    private readonly Transform _root;
    private readonly List<Transform> _points = new List<Transform>();
    private readonly List<List<int>> _links = new List<List<int>>();
    private readonly HashSet<int> _locked = new HashSet<int>();

    public WaypointsPathfinder(PathfinderManager manager, Transform root, float linkDistance)
    {
        _manager = manager;
        _root = root;
        if (root == null)
        {
            return;
        }

        foreach (Transform point in root.GetComponentsInChildren<Transform>(true))
        {
            if (point != root)
            {
                _points.Add(point);
            }
        }
        for (int i = 0; i < _points.Count; i++)
        {
            List<int> links = new List<int>();
            for (int j = 0; j < _points.Count; j++)
            {
                if (i != j && Vector3.Distance(_points[i].position, _points[j].position) <= linkDistance)
                {
                    links.Add(j);
                }
            }
            _links.Add(links);
        }
    }

    public bool HasRoot
    {
        get { return _root != null; }
    }

    /// <summary>
    /// Position of the waypoint of that name; with a placement, of its child of that name when it
    /// has one. Vector3.zero when the zone has no such waypoint.
    /// </summary>
    public Vector3 GetNamedPoint(string name, string placement = null)
    {
        Transform point = _points.Find(x => x.name == name);
        if (point == null)
        {
            Debug.LogWarning("Waypoint not found: " + name);
            return Vector3.zero;
        }
        if (!string.IsNullOrEmpty(placement))
        {
            Transform placed = point.Find(placement);
            if (placed != null)
            {
                return placed.position;
            }
        }
        return point.position;
    }

    /// <summary>
    /// Frees the waypoint at (or nearest to) position.
    /// </summary>
    public void UnlockPoint(Vector3 position)
    {
        int index = GetNearest(position, false);
        if (index >= 0)
        {
            _locked.Remove(index);
        }
    }

    /// <summary>
    /// Queues a search from start to end. When it has run, path holds the points to walk (the
    /// target last) and the callback is told whether a path was found.
    /// </summary>
    public void InsertInQueue(Vector3 start, Vector3 end, List<Vector3> path, ref Action<bool> callback, bool ignoreLockedWaypoints)
    {
        _manager.Enqueue(new PathRequest
        {
            Owner = this,
            Start = start,
            End = end,
            Path = path,
            Callback = callback,
            IgnoreLocked = ignoreLockedWaypoints
        });
    }

    internal void Process(PathRequest request)
    {
        request.Path.Clear();
        bool found = FindPath(request);
        if (request.Callback != null)
        {
            request.Callback(found);
        }
    }

    private bool FindPath(PathRequest request)
    {
        if (_points.Count == 0)
        {
            request.Path.Add(request.End);
            return true;
        }

        int from = GetNearest(request.Start, false);
        // A walker leaving the point it stood on frees that point.
        if (Vector3.Distance(request.Start, _points[from].position) <= LEAVE_DISTANCE)
        {
            _locked.Remove(from);
        }
        int to = GetNearest(request.End, !request.IgnoreLocked);
        if (to < 0)
        {
            return false;
        }

        List<int> route = FindRoute(from, to, request.IgnoreLocked);
        if (route == null)
        {
            return false;
        }

        foreach (int index in route)
        {
            request.Path.Add(_points[index].position);
        }
        // When the waypoint at the target is taken by another walker, the path stops on the
        // nearest free one instead of the target itself.
        if (to == GetNearest(request.End, false))
        {
            request.Path.Add(request.End);
        }
        _locked.Add(to);
        return true;
    }

    private int GetNearest(Vector3 position, bool skipLocked)
    {
        int nearest = -1;
        float best = float.MaxValue;
        for (int i = 0; i < _points.Count; i++)
        {
            if (skipLocked && _locked.Contains(i))
            {
                continue;
            }
            float distance = Vector3.Distance(position, _points[i].position);
            if (distance < best)
            {
                best = distance;
                nearest = i;
            }
        }
        return nearest;
    }

    /// <summary>
    /// A* between two waypoints; locked waypoints other than the ends are passed through only when
    /// locks are ignored. Null when the two are not connected.
    /// </summary>
    private List<int> FindRoute(int from, int to, bool ignoreLocked)
    {
        Dictionary<int, float> cost = new Dictionary<int, float>();
        Dictionary<int, int> cameFrom = new Dictionary<int, int>();
        List<int> open = new List<int>();
        HashSet<int> closed = new HashSet<int>();

        cost[from] = 0f;
        open.Add(from);

        while (open.Count > 0)
        {
            int current = open[0];
            float currentScore = cost[current] + Distance(current, to);
            for (int i = 1; i < open.Count; i++)
            {
                float score = cost[open[i]] + Distance(open[i], to);
                if (score < currentScore)
                {
                    current = open[i];
                    currentScore = score;
                }
            }

            if (current == to)
            {
                List<int> route = new List<int>();
                route.Add(current);
                while (cameFrom.ContainsKey(current))
                {
                    current = cameFrom[current];
                    route.Insert(0, current);
                }
                return route;
            }

            open.Remove(current);
            closed.Add(current);

            foreach (int next in _links[current])
            {
                if (closed.Contains(next) || (!ignoreLocked && next != to && _locked.Contains(next)))
                {
                    continue;
                }
                float nextCost = cost[current] + Distance(current, next);
                float known;
                if (!cost.TryGetValue(next, out known) || nextCost < known)
                {
                    cost[next] = nextCost;
                    cameFrom[next] = current;
                    if (!open.Contains(next))
                    {
                        open.Add(next);
                    }
                }
            }
        }
        return null;
    }

    private float Distance(int a, int b)
    {
        return Vector3.Distance(_points[a].position, _points[b].position);
    }
}
