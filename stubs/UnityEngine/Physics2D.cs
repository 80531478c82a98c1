// Stand-in for the Unity engine's 2D physics, plain: bodies fall under gravity with drag at the fixed
// step and stop where they hit a collider; boxes, circles and polygons (as their bounds) overlap as
// axis-aligned shapes; triggers and collisions send their messages to both objects; ray and box casts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1f;
        public float drag;
        public float gravityScale = 1f;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        internal Vector2 force;
        public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force)
        {
            if (bodyType != RigidbodyType2D.Dynamic) return;
            if (mode == ForceMode2D.Impulse) velocity += f / mass; else force += f;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody => gameObject.GetComponentInParent<Rigidbody2D>();
        public Bounds bounds => Box(transform.position);
        internal abstract Bounds Box(Vector3 at);
        internal virtual bool IsCircle => false;
        internal virtual float WorldRadius => 0;
        internal Vector3 Center(Vector3 at) => at + transform.rotation * Vector3.Scale(transform.lossyScale, offset);
        internal bool Live => !destroyed && enabled && gameObject.activeInHierarchy && gameObject.InScene;
        public bool OverlapPoint(Vector2 p)
        {
            if (IsCircle) return ((Vector2)Center(transform.position) - p).sqrMagnitude <= WorldRadius * WorldRadius;
            var b = bounds;
            return p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y;
        }
        internal Bounds BoxOf(Vector2 localSize, Vector3 at)
        {
            var c = Center(at);
            var h = Vector3.Scale(transform.lossyScale, localSize) * 0.5f;
            var r = transform.rotation;
            Vector3 a = r * new Vector3(h.x, h.y), b = r * new Vector3(h.x, -h.y);
            var ext = new Vector3(Math.Max(Math.Abs(a.x), Math.Abs(b.x)), Math.Max(Math.Abs(a.y), Math.Abs(b.y)), 0);
            return new Bounds(c, ext * 2);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Bounds Box(Vector3 at) => BoxOf(size, at);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override bool IsCircle => true;
        internal override float WorldRadius => radius * Math.Max(Math.Abs(transform.lossyScale.x), Math.Abs(transform.lossyScale.y));
        internal override Bounds Box(Vector3 at) => new Bounds(Center(at), Vector3.one * WorldRadius * 2);
    }

    /// <summary>Plain: the polygon is the box of its points, by default its sprite's bounds.</summary>
    public class PolygonCollider2D : Collider2D
    {
        Vector2[] m_points;
        public Vector2[] points { get => m_points; set => m_points = value; }
        /// <summary>As the engine does when the collider is added: the outline of the sprite shown then.</summary>
        internal override void OnAdded()
        {
            var s = GetComponent<SpriteRenderer>()?.sprite;
            var e = s != null ? s.bounds.extents : new Vector3(0.5f, 0.5f);
            var c = s != null ? s.bounds.center : Vector3.zero;
            m_points = new[] { new Vector2(c.x - e.x, c.y - e.y), new Vector2(c.x - e.x, c.y + e.y), new Vector2(c.x + e.x, c.y + e.y), new Vector2(c.x + e.x, c.y - e.y) };
        }
        internal override Bounds Box(Vector3 at)
        {
            var p = points;
            float x0 = p.Min(q => q.x), x1 = p.Max(q => q.x), y0 = p.Min(q => q.y), y1 = p.Max(q => q.y);
            var b = BoxOf(new Vector2(x1 - x0, y1 - y0), at);
            b.center += transform.rotation * Vector3.Scale(transform.lossyScale, new Vector3((x0 + x1) / 2, (y0 + y1) / 2));
            return b;
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public GameObject gameObject => collider?.gameObject;
        public Vector2 relativeVelocity { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Transform transform => collider?.transform;
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        public const int DefaultRaycastLayers = ~(1 << 2);
        static HashSet<(Collider2D, Collider2D)> triggerPairs = new HashSet<(Collider2D, Collider2D)>();
        static HashSet<(Collider2D, Collider2D)> contactPairs = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> Colliders() => Engine.SceneObjects().Where(g => g.activeInHierarchy)
            .SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.Live).ToList();

        internal static void Forget(Component c)
        {
            if (!(c is Collider2D col)) return;
            triggerPairs.RemoveWhere(p => p.Item1 == (object)col || p.Item2 == (object)col);
            contactPairs.RemoveWhere(p => p.Item1 == (object)col || p.Item2 == (object)col);
        }

        internal static bool Overlap(Collider2D a, Vector3 atA, Collider2D b, Vector3 atB, float margin = 0f)
        {
            if (a.IsCircle && b.IsCircle)
            {
                float r = a.WorldRadius + b.WorldRadius + margin;
                return ((Vector2)(a.Center(atA) - b.Center(atB))).sqrMagnitude < r * r;
            }
            if (a.IsCircle || b.IsCircle)
            {
                var circle = a.IsCircle ? a : b;
                var box = a.IsCircle ? b.Box(atB) : a.Box(atA);
                var c = circle.Center(a.IsCircle ? atA : atB);
                float cx = Mathf.Clamp(c.x, box.min.x, box.max.x), cy = Mathf.Clamp(c.y, box.min.y, box.max.y);
                float r = circle.WorldRadius + margin;
                return (new Vector2(cx - c.x, cy - c.y)).sqrMagnitude < r * r;
            }
            Bounds ba = a.Box(atA), bb = b.Box(atB);
            return ba.min.x < bb.max.x + margin && ba.max.x > bb.min.x - margin && ba.min.y < bb.max.y + margin && ba.max.y > bb.min.y - margin;
        }

        static bool SameBody(Collider2D a, Collider2D b) => a.gameObject == b.gameObject || (a.attachedRigidbody != null && a.attachedRigidbody == b.attachedRigidbody);

        /// <summary>One fixed step: forces, gravity and drag, moves that stop at colliders, then trigger and
        /// collision messages.</summary>
        internal static void Simulate(float dt)
        {
            var all = Colliders();
            var bodies = Engine.SceneObjects().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Rigidbody2D>())
                .Where(b => b != null && b.bodyType != RigidbodyType2D.Static).ToList();
            var collisions = new List<(Collider2D self, Collider2D other, Vector2 rel)>();
            foreach (var body in bodies)
            {
                if (body.destroyed) continue;
                if (body.bodyType == RigidbodyType2D.Dynamic)
                {
                    body.velocity += (gravity * body.gravityScale + body.force / body.mass) * dt;
                    body.velocity *= 1f / (1f + body.drag * dt);
                    body.force = Vector2.zero;
                }
                var from = body.transform.position;
                var to = from + (Vector3)(body.velocity * dt);
                if (body.bodyType == RigidbodyType2D.Dynamic)
                {
                    var own = body.GetComponentsInChildren<Collider2D>().Where(c => c.Live && !c.isTrigger).ToList();
                    float hitAt = 1f; Collider2D hitOwn = null, hitOther = null;
                    foreach (var c in own)
                        foreach (var o in all)
                        {
                            if (o.isTrigger || SameBody(c, o) || !o.Live) continue;
                            var offset = c.transform.position - from;
                            if (Overlap(c, from + offset, o, o.transform.position)) continue;
                            if (!Overlap(c, to + offset, o, o.transform.position)) continue;
                            float lo = 0, hi = 1;
                            for (int i = 0; i < 12; i++)
                            {
                                float mid = (lo + hi) / 2;
                                if (Overlap(c, Vector3.Lerp(from, to, mid) + offset, o, o.transform.position)) hi = mid; else lo = mid;
                            }
                            if (lo < hitAt) { hitAt = lo; hitOwn = c; hitOther = o; }
                        }
                    if (hitOther != null)
                    {
                        to = Vector3.Lerp(from, to, hitAt);
                        var otherBody = hitOther.attachedRigidbody;
                        var rel = body.velocity - (otherBody != null ? otherBody.velocity : Vector2.zero);
                        body.velocity = Vector2.zero;
                        if (!contactPairs.Contains((hitOwn, hitOther))) collisions.Add((hitOwn, hitOther, rel));
                    }
                }
                body.transform.position = to;
            }

            // Contacts that came apart; new collisions to both objects.
            foreach (var p in contactPairs.ToList())
                if (!p.Item1.Live || !p.Item2.Live || !Overlap(p.Item1, p.Item1.transform.position, p.Item2, p.Item2.transform.position, 0.02f))
                {
                    contactPairs.Remove(p);
                    Send(p.Item1.gameObject, "OnCollisionExit2D", new Collision2D { collider = p.Item2, otherCollider = p.Item1 });
                    Send(p.Item2.gameObject, "OnCollisionExit2D", new Collision2D { collider = p.Item1, otherCollider = p.Item2 });
                }
            foreach (var (self, other, rel) in collisions)
            {
                contactPairs.Add((self, other));
                Send(self.gameObject, "OnCollisionEnter2D", new Collision2D { collider = other, otherCollider = self, relativeVelocity = rel });
                Send(other.gameObject, "OnCollisionEnter2D", new Collision2D { collider = self, otherCollider = other, relativeVelocity = -rel });
            }

            // Triggers: a pair where one is a trigger and one side has a body.
            all = Colliders();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    if (!(a.isTrigger || b.isTrigger) || SameBody(a, b)) continue;
                    if (a.attachedRigidbody == null && b.attachedRigidbody == null) continue;
                    if (Overlap(a, a.transform.position, b, b.transform.position)) now.Add((a, b));
                }
            foreach (var p in triggerPairs.ToList())
                if (!now.Contains(p))
                {
                    triggerPairs.Remove(p);
                    Send(p.Item1.gameObject, "OnTriggerExit2D", p.Item2);
                    Send(p.Item2.gameObject, "OnTriggerExit2D", p.Item1);
                }
            foreach (var p in now)
                if (triggerPairs.Add(p))
                {
                    Send(p.Item1.gameObject, "OnTriggerEnter2D", p.Item2);
                    Send(p.Item2.gameObject, "OnTriggerEnter2D", p.Item1);
                }
        }

        static void Send(GameObject go, string message, object arg)
        {
            if (go == null) return;
            go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            var body = go.GetComponentInParent<Rigidbody2D>();
            if (body != null && body.gameObject != go) body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        static bool InMask(Collider2D c, int mask) => (mask & (1 << c.gameObject.layer)) != 0;

        /// <summary>Where the segment from o along d (unit) first enters the box, or -1.</summary>
        static float RayBox(Vector2 o, Vector2 d, Bounds b)
        {
            float tmin = 0, tmax = float.MaxValue;
            for (int i = 0; i < 2; i++)
            {
                float oi = i == 0 ? o.x : o.y, di = i == 0 ? d.x : d.y, mn = i == 0 ? b.min.x : b.min.y, mx = i == 0 ? b.max.x : b.max.y;
                if (Math.Abs(di) < 1e-9f) { if (oi < mn || oi > mx) return -1; continue; }
                float t1 = (mn - oi) / di, t2 = (mx - oi) / di;
                if (t1 > t2) { var t = t1; t1 = t2; t2 = t; }
                tmin = Math.Max(tmin, t1);
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return -1;
            }
            return tmin;
        }

        static float RayCircle(Vector2 o, Vector2 d, Vector2 c, float r)
        {
            var m = o - c;
            float b = Vector2.Dot(m, d), cc = Vector2.Dot(m, m) - r * r;
            if (cc < -1e-4f) return 0;
            float disc = b * b - cc;
            if (b > 0 || disc < 0) return -1;
            return -b - (float)Math.Sqrt(disc);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var d = direction.normalized;
            RaycastHit2D best = default;
            float bestT = float.MaxValue;
            foreach (var c in Colliders())
            {
                if (!InMask(c, layerMask)) continue;
                float t = c.IsCircle ? RayCircle(origin, d, c.Center(c.transform.position), c.WorldRadius) : RayBox(origin, d, c.bounds);
                if (t < 0 || t > distance || t >= bestT) continue;
                bestT = t;
                best = new RaycastHit2D { collider = c, point = origin + d * t };
            }
            return best;
        }

        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var d = direction.normalized;
            RaycastHit2D best = default;
            float bestT = float.MaxValue;
            foreach (var c in Colliders())
            {
                if (!InMask(c, layerMask)) continue;
                var b = c.bounds;
                b.extents += new Vector3(size.x / 2, size.y / 2, 0);
                float t = RayBox(origin, d, b);
                if (t < 0 || t > distance || t >= bestT) continue;
                bestT = t;
                var centroid = origin + d * t;
                var cb = c.bounds;
                var p = new Vector2(Mathf.Clamp(centroid.x, cb.min.x, cb.max.x), Mathf.Clamp(centroid.y, cb.min.y, cb.max.y));
                best = new RaycastHit2D { collider = c, point = p };
            }
            return best;
        }

        /// <summary>The collider nearest along a 3D ray, each met in the plane of its own z.</summary>
        public static RaycastHit2D GetRayIntersection(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit2D best = default;
            float bestT = float.MaxValue;
            foreach (var c in Colliders())
            {
                if (!InMask(c, layerMask)) continue;
                float z = c.transform.position.z;
                float t = Math.Abs(ray.direction.z) < 1e-9f ? 0 : (z - ray.origin.z) / ray.direction.z;
                if (t < 0 || t > distance || t >= bestT) continue;
                var p = ray.GetPoint(t);
                if (!c.OverlapPoint(p)) continue;
                bestT = t;
                best = new RaycastHit2D { collider = c, point = p };
            }
            return best;
        }

    }
}
