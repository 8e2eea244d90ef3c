/*
 * Paths for the characters of the garden, over the waypoints of the navigation prefab that
 * GameController puts in the scene. The prefab holds one object per zone, named after the zone;
 * the zone's waypoints are the objects under it and are found by their names. Two waypoints are
 * linked when they are at most linkDistance apart. A path search is queued (InsertInQueue) and all
 * queued searches run in the next frame, so a walker is moving before the move action that sent it
 * checks IsMoving: a search goes from the waypoint nearest the start to the waypoint nearest the
 * target and ends on the target itself. The waypoint a path ends on is locked until the walker
 * unlocks it, so two walkers do not stop on the same point (see WaypointsPathfinder); a search
 * may ignore the locks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PathfinderManager : MonoSingleton<PathfinderManager>
{
    public enum WaypointsZone
    {
        Main,
        Birds
    }

    public float linkDistance = 3f;

    private readonly Dictionary<WaypointsZone, WaypointsPathfinder> _zones = new Dictionary<WaypointsZone, WaypointsPathfinder>();

    private readonly Queue<WaypointsPathfinder.PathRequest> _requests = new Queue<WaypointsPathfinder.PathRequest>();

    /// <summary>
    /// The pathfinder of a zone; its waypoints are read from the scene the first time it is asked
    /// for after the navigation points are in place.
    /// </summary>
    public WaypointsPathfinder ZonePathfinder(WaypointsZone zone)
    {
        WaypointsPathfinder pathfinder;
        if (!_zones.TryGetValue(zone, out pathfinder) || !pathfinder.HasRoot)
        {
            GameObject root = GameObject.Find(zone.ToString());
            pathfinder = new WaypointsPathfinder(this, root == null ? null : root.transform, linkDistance);
            _zones[zone] = pathfinder;
        }
        return pathfinder;
    }

    internal void Enqueue(WaypointsPathfinder.PathRequest request)
    {
        _requests.Enqueue(request);
    }

    private void Update()
    {
        while (_requests.Count > 0)
        {
            WaypointsPathfinder.PathRequest request = _requests.Dequeue();
            request.Owner.Process(request);
        }
    }
}
