// Stand-in for UnityEngine's physics queries: Physics / Physics2D Raycast, RaycastAll and the Overlap tests, answered
// over the colliders that exist, are enabled and whose object is active, in world space through their Transform
// (box, circle and polygon shapes, scaled, rotated and moved with it), with layer masks respected. There is no
// simulation: nothing moves or collides by itself.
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
        public float contactOffset { get; set; }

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

        public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }
    }

    public class BoxCollider : Collider
    {
        private Vector3 _size = Vector3.one;

        public Vector3 center { get; set; }
        public Vector3 size { get { return _size; } set { _size = value; } }

        internal override Bounds LocalBounds() { return new Bounds(center, _size); }

        internal override bool IntersectRay(Ray ray, out float distance, out Vector3 normal)
        {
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
            distance = tmin;
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        private float _radius = 0.5f;

        public Vector3 center { get; set; }
        public float radius { get { return _radius; } set { _radius = value; } }

        internal override Bounds LocalBounds() { return new Bounds(center, Vector3.one * _radius * 2f); }

        internal override bool IntersectRay(Ray ray, out float distance, out Vector3 normal)
        {
            Vector3 scale = transform.lossyScale;
            float r = _radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
            Vector3 c = transform.TransformPoint(center);
            Vector3 m = ray.origin - c;
            float b = Vector3.Dot(m, ray.direction);
            float cc = Vector3.Dot(m, m) - r * r;
            distance = 0f;
            normal = Vector3.zero;
            if (cc > 0f && b > 0f) return false;
            float disc = b * b - cc;
            if (disc < 0f) return false;
            distance = Math.Max(0f, -b - (float)Math.Sqrt(disc));
            normal = (ray.GetPoint(distance) - c).normalized;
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
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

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

        public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, AllLayers); }
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            List<Collider> result = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.IsQueryable || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.bounds.SqrDistance(position) <= radius * radius) result.Add(c);
            }
            return result.ToArray();
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        public bool isTrigger { get; set; }
        public bool usedByEffector { get; set; }
        public float density { get; set; }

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
            normal = -direction;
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

        public bool IsTouching(Collider2D collider) { return bounds.Intersects(collider.bounds); }

        public bool IsTouchingLayers() { return IsTouchingLayers(Physics2D.AllLayers); }
        public bool IsTouchingLayers(int layerMask)
        {
            foreach (Collider2D c in Physics2D.Queryable(layerMask))
            {
                if (!ReferenceEquals(c, this) && IsTouching(c)) return true;
            }
            return false;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        private Vector2 _size = Vector2.one;

        public Vector2 size { get { return _size; } set { _size = value; } }
        public float edgeRadius { get; set; }
        public bool autoTiling { get; set; }

        internal override Vector2[] LocalOutline()
        {
            Vector2 h = _size * 0.5f + new Vector2(edgeRadius, edgeRadius);
            Vector2 c = offset;
            return new[] { c + new Vector2(-h.x, -h.y), c + new Vector2(h.x, -h.y), c + new Vector2(h.x, h.y), c + new Vector2(-h.x, h.y) };
        }
    }

    public class CircleCollider2D : Collider2D
    {
        private float _radius = 0.5f;

        public float radius { get { return _radius; } set { _radius = value; } }

        private Vector2 WorldCenter
        {
            get { Vector3 c = transform.TransformPoint(offset); return new Vector2(c.x, c.y); }
        }

        private float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return _radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); }
        }

        internal override Vector2[] LocalOutline()
        {
            Vector2[] points = new Vector2[16];
            for (int i = 0; i < points.Length; i++)
            {
                float a = i * Mathf.PI * 2f / points.Length;
                points[i] = offset + new Vector2(Mathf.Cos(a), Mathf.Sin(a)) * _radius;
            }
            return points;
        }

        public override bool OverlapPoint(Vector2 point)
        {
            float r = WorldRadius;
            return (point - WorldCenter).sqrMagnitude <= r * r;
        }

        internal override bool IntersectRay(Vector2 origin, Vector2 direction, out float distance, out Vector2 normal)
        {
            Vector2 c = WorldCenter;
            float r = WorldRadius;
            Vector2 m = origin - c;
            normal = -direction;
            distance = 0f;
            if (m.sqrMagnitude <= r * r) return true;
            Vector2 d = direction.normalized;
            float b = Vector2.Dot(m, d);
            float cc = m.sqrMagnitude - r * r;
            if (b > 0f) return false;
            float disc = b * b - cc;
            if (disc < 0f) return false;
            distance = -b - (float)Math.Sqrt(disc);
            normal = (origin + d * distance - c).normalized;
            return true;
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        private List<Vector2[]> _paths = new List<Vector2[]> { new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) } };

        public Vector2[] points
        {
            get { return (Vector2[])_paths[0].Clone(); }
            set { _paths = new List<Vector2[]> { value != null ? (Vector2[])value.Clone() : new Vector2[0] }; }
        }

        public int pathCount
        {
            get { return _paths.Count; }
            set
            {
                while (_paths.Count < value) _paths.Add(new Vector2[0]);
                while (_paths.Count > Math.Max(0, value)) _paths.RemoveAt(_paths.Count - 1);
            }
        }

        public int GetTotalPointCount()
        {
            int n = 0;
            foreach (Vector2[] p in _paths) n += p.Length;
            return n;
        }

        public Vector2[] GetPath(int index) { return (Vector2[])_paths[index].Clone(); }
        public void SetPath(int index, Vector2[] points) { _paths[index] = (Vector2[])points.Clone(); }

        internal override Vector2[] LocalOutline()
        {
            List<Vector2> all = new List<Vector2>();
            foreach (Vector2 p in _paths[0]) all.Add(p + offset);
            return all.ToArray();
        }

        public override bool OverlapPoint(Vector2 point)
        {
            Vector3 local = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
            Vector2 p = new Vector2(local.x, local.y) - offset;
            bool inside = false;
            foreach (Vector2[] path in _paths)
            {
                if (Geometry2D.InsidePolygon(path, p)) inside = !inside;
            }
            return inside;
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

        public Collider2D collider { get { return m_Collider; } }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
        public Rigidbody2D rigidbody { get { return m_Collider != null ? m_Collider.GetComponentInParent<Rigidbody2D>() : null; } }
        public Vector2 point { get { return m_Point; } set { m_Point = value; } }
        public Vector2 normal { get { return m_Normal; } set { m_Normal = value; } }
        public Vector2 centroid { get { return m_Centroid; } set { m_Centroid = value; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }
        public float fraction { get { return m_Fraction; } set { m_Fraction = value; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.m_Collider != null; }
    }

    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    // Kept for its values: there is no simulation.
    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float gravityScale { get; set; }
        public float mass { get; set; }
        public bool isKinematic { get; set; }
        public bool simulated { get; set; }
        public RigidbodyType2D bodyType { get; set; }
        public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }
        public void MovePosition(Vector2 position) { this.position = position; }
        public void AddForce(Vector2 force) { }
        public bool IsSleeping() { return true; }
        public void Sleep() { }
        public void WakeUp() { }
    }

    public struct ContactFilter2D
    {
        public bool useTriggers;
        public bool useLayerMask;
        public LayerMask layerMask;

        public void SetLayerMask(LayerMask mask) { layerMask = mask; useLayerMask = true; }
        public ContactFilter2D NoFilter() { useLayerMask = false; useTriggers = true; return this; }
    }

    public class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static bool queriesHitTriggers = true;
        public static bool queriesStartInColliders = true;
        public static bool raycastsHitTriggers { get { return queriesHitTriggers; } set { queriesHitTriggers = value; } }
        public static Vector2 gravity = new Vector2(0f, -9.81f);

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

        public static RaycastHit2D GetRayIntersection(Ray ray) { return GetRayIntersection(ray, float.PositiveInfinity, DefaultRaycastLayers); }
        public static RaycastHit2D GetRayIntersection(Ray ray, float distance) { return GetRayIntersection(ray, distance, DefaultRaycastLayers); }
        public static RaycastHit2D GetRayIntersection(Ray ray, float distance, int layerMask)
        {
            RaycastHit2D[] all = GetRayIntersectionAll(ray, distance, layerMask);
            return all.Length > 0 ? all[0] : new RaycastHit2D();
        }
        public static RaycastHit2D[] GetRayIntersectionAll(Ray ray) { return GetRayIntersectionAll(ray, float.PositiveInfinity, DefaultRaycastLayers); }
        public static RaycastHit2D[] GetRayIntersectionAll(Ray ray, float distance) { return GetRayIntersectionAll(ray, distance, DefaultRaycastLayers); }
        // Where the 3D ray meets each collider's plane (z of its transform), sorted by the distance along the ray.
        public static RaycastHit2D[] GetRayIntersectionAll(Ray ray, float distance, int layerMask)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Queryable(layerMask))
            {
                float z = c.transform.position.z;
                if (Math.Abs(ray.direction.z) < 1e-9f) continue;
                float t = (z - ray.origin.z) / ray.direction.z;
                if (t < 0f || t > distance) continue;
                Vector3 p = ray.GetPoint(t);
                if (c.OverlapPoint(p)) hits.Add(RaycastHit2D.Make(c, p, -(Vector2)ray.direction, t, 0f));
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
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
                Bounds b = c.bounds;
                Vector3 p3 = new Vector3(point.x, point.y, b.center.z);
                if (b.SqrDistance(p3) <= radius * radius) result.Add(c);
            }
            return result.ToArray();
        }

        public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB) { return OverlapArea(pointA, pointB, DefaultRaycastLayers); }
        public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask)
        {
            Collider2D[] all = OverlapAreaAll(pointA, pointB, layerMask);
            return all.Length > 0 ? all[0] : null;
        }
        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB) { return OverlapAreaAll(pointA, pointB, DefaultRaycastLayers); }
        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask)
        {
            Vector2 min = Vector2.Min(pointA, pointB), max = Vector2.Max(pointA, pointB);
            List<Collider2D> result = new List<Collider2D>();
            foreach (Collider2D c in Queryable(layerMask))
            {
                Bounds b = c.bounds;
                if (b.max.x >= min.x && b.min.x <= max.x && b.max.y >= min.y && b.min.y <= max.y) result.Add(c);
            }
            return result.ToArray();
        }
    }
}
