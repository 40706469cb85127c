// Stand-in for the Unity engine's 2D physics components. Nothing is simulated: bodies keep what is set on them,
// queries (Physics2D, OverlapCollider, IsTouching) test the colliders' world bounds, and the host delivers
// contacts and triggers through EngineHost.Collide / EngineHost.Trigger.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1;
        public bool simulated = true;
        public RigidbodyType2D bodyType;
        public float inertia = 1;
        public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        public void AddForce(Vector2 force, ForceMode2D mode) { if (bodyType == RigidbodyType2D.Dynamic) velocity += force / mass * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1); }
        public void AddTorque(float torque) => AddTorque(torque, ForceMode2D.Force);
        public void AddTorque(float torque, ForceMode2D mode) { if (bodyType == RigidbodyType2D.Dynamic) angularVelocity += torque / inertia * Mathf.Rad2Deg * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1); }
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
    }

    public class Collision2D
    {
        internal Collision2D(Collider2D other, Collider2D self)
        {
            collider = other; otherCollider = self;
            Vector2 p = other.bounds.ClosestPoint(self.bounds.center);
            // Gives a single contact: the point of the other collider's bounds nearest this
            // collider's bounds centre, with the normal along the line between the two bounds
            // centres; Unity reports contact points of the actual shapes, and can report several.
            contacts = new[] { new ContactPoint2D { point = p, normal = ((Vector2)(self.bounds.center - other.bounds.center)).normalized, collider = other, otherCollider = self } };
            Vector2 v1 = self.attachedRigidbody != null ? self.attachedRigidbody.velocity : Vector2.zero, v2 = other.attachedRigidbody != null ? other.attachedRigidbody.velocity : Vector2.zero;
            relativeVelocity = v2 - v1;
        }
        public Collider2D collider { get; }
        public Collider2D otherCollider { get; }
        public ContactPoint2D[] contacts { get; }
        public Vector2 relativeVelocity { get; }
    }

    public struct ContactFilter2D
    {
        public bool useTriggers, useLayerMask;
        public LayerMask layerMask;
        internal bool Accepts(Collider2D c) => (useTriggers || !c.isTrigger) && (!useLayerMask || (layerMask.value & (1 << c.gameObject.layer)) != 0);
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody => gameObject.GetComponentInParent<Rigidbody2D>();
        internal abstract IEnumerable<Vector2> LocalPoints();
        public Bounds bounds
        {
            get
            {
                Vector3[] pts = LocalPoints().Select(p => transform.TransformPoint(p)).ToArray();
                var b = new Bounds(pts.Length > 0 ? pts[0] : transform.position, Vector3.zero);
                foreach (Vector3 p in pts) b.Encapsulate(p);
                return b;
            }
        }
        internal bool Queryable => enabled && gameObject.activeInHierarchy;
        public bool OverlapPoint(Vector2 point) { Bounds b = bounds; return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y; }
        public bool IsTouching(Collider2D other) => Physics2D.Overlaps(bounds, other.bounds);
        public int OverlapCollider(ContactFilter2D filter, Collider2D[] results)
        {
            int n = 0;
            foreach (Collider2D c in Physics2D.All()) if (c != this && n < results.Length && filter.Accepts(c) && IsTouching(c)) results[n++] = c;
            return n;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public float edgeRadius;
        internal override IEnumerable<Vector2> LocalPoints()
        {
            Vector2 h = size / 2 + Vector2.one * edgeRadius;
            yield return offset + new Vector2(-h.x, -h.y); yield return offset + new Vector2(-h.x, h.y);
            yield return offset + new Vector2(h.x, h.y); yield return offset + new Vector2(h.x, -h.y);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override IEnumerable<Vector2> LocalPoints()
        {
            // The circle's outline is 16 points, so its bounds come from a 16-sided polygon: exact
            // while unrotated, but up to about 2% narrower than Unity's bounds of the true circle
            // at other rotations (cos(π/16) ≈ 0.981).
            for (int i = 0; i < 16; i++) yield return offset + new Vector2(Mathf.Cos(i * Mathf.PI / 8), Mathf.Sin(i * Mathf.PI / 8)) * radius;
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        [SerializeField] List<Vector2[]> paths = new List<Vector2[]> { new[] { new Vector2(-0.5f, -0.5f), new Vector2(-0.5f, 0.5f), new Vector2(0.5f, 0.5f), new Vector2(0.5f, -0.5f) } };
        public Vector2[] points { get => paths[0]; set => paths[0] = value; }
        internal override IEnumerable<Vector2> LocalPoints() => paths.SelectMany(p => p).Select(p => p + offset);
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
        internal override IEnumerable<Vector2> LocalPoints() => points.Select(p => p + offset);
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
    }
    public class AnchoredJoint2D : Joint2D
    {
        public Vector2 connectedAnchor;
    }
    /// <summary>
    /// Empty in this stub: none of Unity's hinge settings (motor, limits, useMotor, useLimits)
    /// exist, only connectedBody and connectedAnchor from the base classes.
    /// </summary>
    public class HingeJoint2D : AnchoredJoint2D
    {
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
        public float fraction { get; internal set; }
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    /// <summary>Queries against the colliders' world bounds (axis-aligned boxes).</summary>
    public static class Physics2D
    {
        public static bool queriesHitTriggers = true;
        public const int DefaultRaycastLayers = -5;

        internal static IEnumerable<Collider2D> All() => Object.FindObjectsOfType<Collider2D>().Where(c => c.Queryable);
        static IEnumerable<Collider2D> Candidates(int layerMask) => All().Where(c => (queriesHitTriggers || !c.isTrigger) && (layerMask & (1 << c.gameObject.layer)) != 0);
        internal static bool Overlaps(Bounds a, Bounds b) => a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y;

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) => Raycast(origin, direction, distance, DefaultRaycastLayers);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) => RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance) => RaycastAll(origin, direction, distance, DefaultRaycastLayers);
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            direction = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Candidates(layerMask))
            {
                Bounds b = c.bounds; float tmin = 0, tmax = distance; Vector2 normal = -direction;
                bool miss = false;
                for (int axis = 0; axis < 2 && !miss; axis++)
                {
                    float o = origin[axis], d = direction[axis], lo = b.min[axis], hi = b.max[axis];
                    if (Math.Abs(d) < 1e-8f) { if (o < lo || o > hi) miss = true; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                    if (t1 > tmin) { tmin = t1; normal = axis == 0 ? new Vector2(-Math.Sign(d), 0) : new Vector2(0, -Math.Sign(d)); }
                    tmax = Math.Min(tmax, t2);
                    if (tmin > tmax) miss = true;
                }
                if (!miss) hits.Add(new RaycastHit2D { collider = c, distance = tmin, point = origin + direction * tmin, normal = normal, fraction = float.IsInfinity(distance) ? 0 : tmin / distance });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers) => Candidates(layerMask).Where(c => c.OverlapPoint(point)).ToArray();
    }
}
