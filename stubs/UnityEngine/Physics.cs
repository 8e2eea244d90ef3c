// Stand-in for UnityEngine's physics queries: Physics.Raycast(All) over BoxColliders and Physics2D Raycast(All),
// OverlapPoint(All) and OverlapCircle(All) over BoxCollider2Ds, answered over the colliders that
// exist, are enabled and whose object is active, in world space through their Transform (scaled, rotated and moved with
// it), with layer masks respected. There is no simulation: nothing moves or collides by itself.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        private bool _enabled = true;

        public bool enabled { get { return _enabled; } set { _enabled = value; } }
        internal override bool IsEnabledFlag { get { return _enabled; } }
        public bool isTrigger { get; set; }

        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBounds();
                Vector3 min = local.min, max = local.max;
                Bounds world = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z);
                    world.Encapsulate(transform.TransformPoint(corner));
                }
                return world;
            }
        }

        internal bool IsQueryable
        {
            get { return _enabled && gameObject.activeInHierarchy; }
        }

        internal virtual Bounds LocalBounds() { return new Bounds(Vector3.zero, Vector3.zero); }

        // Where the ray (world space) enters this collider; the ray's parameter is kept through the affine map to local space.
        internal virtual bool IntersectRay(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            return false;
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float d;
            Vector3 n;
            if (!IsQueryable || !IntersectRay(ray, out d, out n) || d > maxDistance) return false;
            hitInfo = RaycastHit.Make(this, ray.GetPoint(d), n, d);
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        private Vector3 _size = Vector3.one;

        public Vector3 center { get; set; }
        public Vector3 size { get { return _size; } set { _size = value; } }

        internal override Bounds LocalBounds() { return new Bounds(center, _size); }

        internal override bool IntersectRay(Ray ray, out float distance, out Vector3 normal)
        {
            // The hit normal is always the reverse of the ray direction here, not the normal of
            // the box face that was struck, which is what Unity reports.
            normal = -ray.direction;
            Vector3 o = transform.InverseTransformPoint(ray.origin);
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
            Bounds b = LocalBounds();
            float tmin = 0f, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < b.min[i] || o[i] > b.max[i]) { distance = 0f; return false; }
                    continue;
                }
                float t1 = (b.min[i] - o[i]) / d[i], t2 = (b.max[i] - o[i]) / d[i];
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                tmin = Math.Max(tmin, t1);
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) { distance = 0f; return false; }
            }
            // tmin starts at 0, so a ray whose origin lies inside the box hits it at distance 0;
            // Unity's 3D raycasts do not report a collider the ray starts inside.
            distance = tmin;
            return true;
        }
    }

    public struct RaycastHit
    {
        private Collider m_Collider;
        private Vector3 m_Point;
        private Vector3 m_Normal;
        private float m_Distance;

        internal static RaycastHit Make(Collider collider, Vector3 point, Vector3 normal, float distance)
        {
            RaycastHit h = new RaycastHit();
            h.m_Collider = collider;
            h.m_Point = point;
            h.m_Normal = normal;
            h.m_Distance = distance;
            return h;
        }

        public Collider collider { get { return m_Collider; } }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
        public Vector3 point { get { return m_Point; } set { m_Point = value; } }
        public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }
    }

    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static bool queriesHitTriggers = true;

        private static List<RaycastHit> Cast(Ray ray, float maxDistance, int layerMask, QueryTriggerInteraction triggers)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            bool hitTriggers = triggers == QueryTriggerInteraction.Collide || (triggers == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.IsQueryable || (c.isTrigger && !hitTriggers)) continue;
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float d;
                Vector3 n;
                if (c.IntersectRay(ray, out d, out n) && d <= maxDistance) hits.Add(RaycastHit.Make(c, ray.GetPoint(d), n, d));
            }
            // Hits are sorted nearest first, so RaycastAll returns them in distance order; Unity
            // does not promise any order for RaycastAll.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        public static bool Raycast(Ray ray) { RaycastHit h; return Raycast(ray, out h, float.PositiveInfinity, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal); }
        public static bool Raycast(Ray ray, float maxDistance) { RaycastHit h; return Raycast(ray, out h, maxDistance, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal); }
        public static bool Raycast(Ray ray, float maxDistance, int layerMask) { RaycastHit h; return Raycast(ray, out h, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(ray, out hitInfo, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            List<RaycastHit> hits = Cast(ray, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction) { RaycastHit h; return Raycast(new Ray(origin, direction), out h); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) { RaycastHit h; return Raycast(new Ray(origin, direction), out h, maxDistance); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { RaycastHit h; return Raycast(new Ray(origin, direction), out h, maxDistance, layerMask); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(new Ray(origin, direction), out hitInfo); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask); }

        public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, float.PositiveInfinity, DefaultRaycastLayers); }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) { return RaycastAll(ray, maxDistance, DefaultRaycastLayers); }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            return Cast(ray, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal).ToArray();
        }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            return RaycastAll(new Ray(origin, direction), maxDistance, layerMask);
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        public bool isTrigger { get; set; }

        public Bounds bounds
        {
            get
            {
                Vector2[] outline = LocalOutline();
                if (outline.Length == 0) return new Bounds(transform.position, Vector3.zero);
                Vector3 first = transform.TransformPoint(outline[0]);
                Bounds b = new Bounds(new Vector3(first.x, first.y, transform.position.z), Vector3.zero);
                foreach (Vector2 p in outline)
                {
                    Vector3 w = transform.TransformPoint(p);
                    b.Encapsulate(new Vector3(w.x, w.y, transform.position.z));
                }
                return b;
            }
        }

        internal bool IsQueryable
        {
            get { return enabled && gameObject.activeInHierarchy; }
        }

        // The shape's outline in local space (a closed polygon); a circle gives its own tests.
        internal virtual Vector2[] LocalOutline() { return new Vector2[0]; }

        public virtual bool OverlapPoint(Vector2 point)
        {
            Vector3 local = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
            return Geometry2D.InsidePolygon(LocalOutline(), new Vector2(local.x, local.y));
        }

        // Where the 2D ray enters the shape (0 when it starts inside).
        internal virtual bool IntersectRay(Vector2 origin, Vector2 direction, out float distance, out Vector2 normal)
        {
            // The normal is the reverse of the direction rather than the normal of the edge that
            // was crossed, unlike Unity, which reports the surface normal.
            normal = -direction;
            // A shape that contains the origin is hit at distance 0 whatever
            // Physics2D.queriesStartInColliders says; Unity skips such a collider when that flag
            // is false.
            if (OverlapPoint(origin))
            {
                distance = 0f;
                return true;
            }
            Vector3 o3 = transform.InverseTransformPoint(new Vector3(origin.x, origin.y, transform.position.z));
            Vector3 e3 = transform.InverseTransformPoint(new Vector3(origin.x + direction.x, origin.y + direction.y, transform.position.z));
            Vector2 o = new Vector2(o3.x, o3.y), d = new Vector2(e3.x - o3.x, e3.y - o3.y);
            return Geometry2D.RayPolygon(LocalOutline(), o, d, out distance);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        private Vector2 _size = Vector2.one;

        public Vector2 size { get { return _size; } set { _size = value; } }
        public float edgeRadius { get; set; }

        internal override Vector2[] LocalOutline()
        {
            // edgeRadius widens the box by the full radius and keeps square corners; Unity rounds
            // the corners with that radius.
            Vector2 h = _size * 0.5f + new Vector2(edgeRadius, edgeRadius);
            Vector2 c = offset;
            return new[] { c + new Vector2(-h.x, -h.y), c + new Vector2(h.x, -h.y), c + new Vector2(h.x, h.y), c + new Vector2(-h.x, h.y) };
        }
    }

    internal static class Geometry2D
    {
        public static bool InsidePolygon(Vector2[] poly, Vector2 p)
        {
            if (poly == null || poly.Length < 3) return false;
            bool inside = false;
            for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
            {
                Vector2 a = poly[i], b = poly[j];
                if ((a.y > p.y) != (b.y > p.y) && p.x <= (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x) inside = !inside;
            }
            return inside;
        }

        // The first edge the ray o + t d (t >= 0) crosses; t is returned in the ray's parameter.
        public static bool RayPolygon(Vector2[] poly, Vector2 o, Vector2 d, out float t)
        {
            t = float.PositiveInfinity;
            if (poly == null || poly.Length < 2 || d.sqrMagnitude < 1e-12f) return false;
            for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
            {
                Vector2 a = poly[j], e = poly[i] - poly[j];
                float denom = d.x * e.y - d.y * e.x;
                if (Math.Abs(denom) < 1e-12f) continue;
                Vector2 ao = a - o;
                float s = (ao.x * e.y - ao.y * e.x) / denom;
                float u = (ao.x * d.y - ao.y * d.x) / denom;
                if (s >= 0f && u >= 0f && u <= 1f && s < t) t = s;
            }
            return !float.IsPositiveInfinity(t);
        }
    }

    public struct RaycastHit2D
    {
        private Collider2D m_Collider;
        private Vector2 m_Point;
        private Vector2 m_Normal;
        private Vector2 m_Centroid;
        private float m_Distance;
        private float m_Fraction;

        internal static RaycastHit2D Make(Collider2D collider, Vector2 point, Vector2 normal, float distance, float fraction)
        {
            RaycastHit2D h = new RaycastHit2D();
            h.m_Collider = collider;
            h.m_Point = point;
            h.m_Centroid = point;
            h.m_Normal = normal;
            h.m_Distance = distance;
            h.m_Fraction = fraction;
            return h;
        }

        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
        public Vector2 point { get { return m_Point; } set { m_Point = value; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.m_Collider != null; }
    }

    public class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static bool queriesHitTriggers = true;
        public static bool queriesStartInColliders = true;

        internal static List<Collider2D> Queryable(int layerMask)
        {
            return Queryable(layerMask, float.NegativeInfinity, float.PositiveInfinity);
        }

        private static List<Collider2D> Queryable(int layerMask, float minDepth, float maxDepth)
        {
            List<Collider2D> result = new List<Collider2D>();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (!c.IsQueryable) continue;
                if (c.isTrigger && !queriesHitTriggers) continue;
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float z = c.transform.position.z;
                if (z < minDepth || z > maxDepth) continue;
                result.Add(c);
            }
            return result;
        }

        private static List<RaycastHit2D> Cast(Vector2 origin, Vector2 direction, float distance, int layerMask, float minDepth, float maxDepth)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            bool pointQuery = direction.sqrMagnitude < 1e-12f;
            Vector2 dir = pointQuery ? Vector2.zero : direction.normalized;
            foreach (Collider2D c in Queryable(layerMask, minDepth, maxDepth))
            {
                if (pointQuery || (queriesStartInColliders && c.OverlapPoint(origin)))
                {
                    if (c.OverlapPoint(origin)) hits.Add(RaycastHit2D.Make(c, origin, -dir, 0f, 0f));
                    continue;
                }
                float d;
                Vector2 n;
                if (c.IntersectRay(origin, dir, out d, out n) && d <= distance)
                {
                    hits.Add(RaycastHit2D.Make(c, origin + dir * d, n, d, float.IsPositiveInfinity(distance) ? 0f : d / distance));
                }
            }
            // Nearest first; at the same distance, the one nearest the camera (lowest z) first.
            hits.Sort((a, b) =>
            {
                int byDistance = a.distance.CompareTo(b.distance);
                return byDistance != 0 ? byDistance : a.transform.position.z.CompareTo(b.transform.position.z);
            });
            return hits;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers, float.NegativeInfinity, float.PositiveInfinity); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return Raycast(origin, direction, distance, DefaultRaycastLayers, float.NegativeInfinity, float.PositiveInfinity); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) { return Raycast(origin, direction, distance, layerMask, float.NegativeInfinity, float.PositiveInfinity); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask, float minDepth) { return Raycast(origin, direction, distance, layerMask, minDepth, float.PositiveInfinity); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask, float minDepth, float maxDepth)
        {
            List<RaycastHit2D> hits = Cast(origin, direction, distance, layerMask, minDepth, maxDepth);
            return hits.Count > 0 ? hits[0] : new RaycastHit2D();
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) { return RaycastAll(origin, direction, float.PositiveInfinity, DefaultRaycastLayers, float.NegativeInfinity, float.PositiveInfinity); }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance) { return RaycastAll(origin, direction, distance, DefaultRaycastLayers, float.NegativeInfinity, float.PositiveInfinity); }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask) { return RaycastAll(origin, direction, distance, layerMask, float.NegativeInfinity, float.PositiveInfinity); }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask, float minDepth, float maxDepth)
        {
            return Cast(origin, direction, distance, layerMask, minDepth, maxDepth).ToArray();
        }

        public static Collider2D OverlapPoint(Vector2 point) { return OverlapPoint(point, DefaultRaycastLayers, float.NegativeInfinity, float.PositiveInfinity); }
        public static Collider2D OverlapPoint(Vector2 point, int layerMask) { return OverlapPoint(point, layerMask, float.NegativeInfinity, float.PositiveInfinity); }
        public static Collider2D OverlapPoint(Vector2 point, int layerMask, float minDepth, float maxDepth)
        {
            Collider2D[] all = OverlapPointAll(point, layerMask, minDepth, maxDepth);
            return all.Length > 0 ? all[0] : null;
        }
        public static Collider2D[] OverlapPointAll(Vector2 point) { return OverlapPointAll(point, DefaultRaycastLayers, float.NegativeInfinity, float.PositiveInfinity); }
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask) { return OverlapPointAll(point, layerMask, float.NegativeInfinity, float.PositiveInfinity); }
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask, float minDepth, float maxDepth)
        {
            List<Collider2D> result = new List<Collider2D>();
            foreach (Collider2D c in Queryable(layerMask, minDepth, maxDepth))
            {
                if (c.OverlapPoint(point)) result.Add(c);
            }
            result.Sort((a, b) => a.transform.position.z.CompareTo(b.transform.position.z));
            return result.ToArray();
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius) { return OverlapCircle(point, radius, DefaultRaycastLayers); }
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            Collider2D[] all = OverlapCircleAll(point, radius, layerMask);
            return all.Length > 0 ? all[0] : null;
        }
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) { return OverlapCircleAll(point, radius, DefaultRaycastLayers); }
        // A collider overlaps the circle when its nearest point (on its bounds) is within the radius.
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            List<Collider2D> result = new List<Collider2D>();
            foreach (Collider2D c in Queryable(layerMask))
            {
                if (c.OverlapPoint(point)) { result.Add(c); continue; }
                // The test uses the axis-aligned world bounds, so for a rotated box a circle near
                // a corner of those bounds counts as overlapping though it misses the shape
                // itself; Unity tests the real shape.
                Bounds b = c.bounds;
                Vector3 p3 = new Vector3(point.x, point.y, b.center.z);
                if (b.SqrDistance(p3) <= radius * radius) result.Add(c);
            }
            return result.ToArray();
        }
    }
}
