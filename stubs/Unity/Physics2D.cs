// Stand-in for Unity's 2D physics (Rigidbody2D, Collider2D, BoxCollider2D, CircleCollider2D, Collision2D,
// ContactPoint2D, Physics2D), written for this project. Plain: bodies fall under gravity and move by
// their velocity, colliders are axis-aligned boxes and circles tested for overlap at each fixed step,
// and the trigger and collision messages are sent. There is no collision response.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;
        public float gravityScale = 1f;
        public float mass = 1f;
        [NonSerialized] Vector2 force;

        public void AddForce(Vector2 f) => force += f;

        internal void Step(float dt)
        {
            if (!isKinematic)
                velocity += (Physics2D.gravity * gravityScale + force / mass) * dt;
            force = Vector2.zero;
            transform.position += (Vector3)(velocity * dt);
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;
        public bool isTrigger;
        [NonSerialized] internal int id;

        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        // World centre: offset scaled by the object's scale; rotation is ignored (shapes stay axis-aligned).
        internal Vector2 Center
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return (Vector2)transform.position + new Vector2(offset.x * s.x, offset.y * s.y);
            }
        }

        // The point of this collider nearest to p (p itself when inside).
        public abstract Vector2 ClosestPoint(Vector2 p);
        internal abstract bool Overlaps(Collider2D other);
        internal bool Live => this != null && enabled && gameObject.activeInHierarchy;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); }
        }

        public override Vector2 ClosestPoint(Vector2 p)
        {
            Vector2 c = Center, d = p - c;
            float r = WorldRadius;
            return d.sqrMagnitude <= r * r ? p : c + d.normalized * r;
        }

        internal override bool Overlaps(Collider2D other)
        {
            Vector2 c = Center;
            float r = WorldRadius;
            if (other is CircleCollider2D o)
            {
                float rr = r + o.WorldRadius;
                return (o.Center - c).sqrMagnitude <= rr * rr;
            }
            return (other.ClosestPoint(c) - c).sqrMagnitude <= r * r;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal Vector2 HalfSize
        {
            get { Vector3 s = transform.lossyScale; return new Vector2(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y)) / 2; }
        }

        public override Vector2 ClosestPoint(Vector2 p)
        {
            Vector2 c = Center, h = HalfSize;
            return new Vector2(Mathf.Clamp(p.x, c.x - h.x, c.x + h.x), Mathf.Clamp(p.y, c.y - h.y, c.y + h.y));
        }

        internal override bool Overlaps(Collider2D other)
        {
            if (other is BoxCollider2D o)
            {
                Vector2 d = o.Center - Center, h = HalfSize + o.HalfSize;
                return Mathf.Abs(d.x) <= h.x && Mathf.Abs(d.y) <= h.y;
            }
            return other.Overlaps(this);
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public ContactPoint2D[] contacts;
        public GameObject gameObject => collider.gameObject;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector2 gravity = new Vector2(0f, -9.81f);

        static readonly uint[] ignored = new uint[32];
        static Dictionary<(Collider2D, Collider2D), bool> tracked = new Dictionary<(Collider2D, Collider2D), bool>(new PairComparer());
        static int nextId;

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) { ignored[layer1] |= 1u << layer2; ignored[layer2] |= 1u << layer1; }
            else { ignored[layer1] &= ~(1u << layer2); ignored[layer2] &= ~(1u << layer1); }
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => (ignored[layer1] & (1u << layer2)) != 0;

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            foreach (var c in Object.FindObjectsOfType<Collider2D>())
            {
                if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c is CircleCollider2D cc)
                {
                    float rr = radius + cc.WorldRadius;
                    if ((cc.Center - point).sqrMagnitude <= rr * rr) return c;
                }
                else if ((c.ClosestPoint(point) - point).sqrMagnitude <= radius * radius) return c;
            }
            return null;
        }

        internal static void ResetState()
        {
            gravity = new Vector2(0f, -9.81f);
            Array.Clear(ignored, 0, ignored.Length);
            tracked.Clear();
        }

        // One physics step: move the bodies, then find the overlapping pairs and send the messages.
        internal static void FixedStep(float dt)
        {
            foreach (var body in Object.FindObjectsOfType<Rigidbody2D>())
                body.Step(dt);

            var colliders = new List<Collider2D>();
            var bodies = new List<Rigidbody2D>();
            foreach (var c in Object.FindObjectsOfType<Collider2D>())
            {
                if (!c.enabled) continue;
                if (c.id == 0) c.id = ++nextId;
                colliders.Add(c);
                bodies.Add(c.attachedRigidbody);
            }

            var now = new Dictionary<(Collider2D, Collider2D), bool>(new PairComparer());
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D ra = bodies[i], rb = bodies[j];
                    if ((ra == null && rb == null) || (ra != null && ReferenceEquals(ra, rb))) continue;
                    if (GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer) || !a.Overlaps(b)) continue;
                    // Any pair with a body, kinematic ones included, counts here, so two kinematic
                    // bodies, or a kinematic body and a static collider, still get
                    // OnCollisionEnter2D, unlike Unity's default, which gives such pairs only
                    // trigger messages.
                    now[a.id < b.id ? (a, b) : (b, a)] = a.isTrigger || b.isTrigger;
                }

            // Pairs that ended, or whose collider went away: exit to the sides still alive.
            foreach (var pair in tracked)
            {
                if (now.ContainsKey(pair.Key)) continue;
                var (a, b) = pair.Key;
                // Only triggers get exit messages: an ending collision sends no OnCollisionExit2D,
                // and a continuing one sends no OnCollisionStay2D, unlike Unity, which sends both.
                if (pair.Value)
                {
                    if (Alive(a)) a.gameObject.SendMessage("OnTriggerExit2D", b);
                    if (Alive(b)) b.gameObject.SendMessage("OnTriggerExit2D", a);
                }
            }

            var before = tracked;
            tracked = now;
            foreach (var pair in now)
            {
                var (a, b) = pair.Key;
                bool stay = before.ContainsKey(pair.Key);
                if (pair.Value)
                {
                    string message = stay ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                    if (a.Live) a.gameObject.SendMessage(message, b);
                    if (b.Live) b.gameObject.SendMessage(message, a);
                }
                else if (!stay)
                {
                    if (a.Live) a.gameObject.SendMessage("OnCollisionEnter2D", Collision(a, b));
                    if (b.Live) b.gameObject.SendMessage("OnCollisionEnter2D", Collision(b, a));
                }
            }
        }

        static bool Alive(Collider2D c) => c != null && c.gameObject.activeInHierarchy;

        // What `self` is told about `other`: the contact is the point of `other` nearest to `self`.
        static Collision2D Collision(Collider2D self, Collider2D other)
        {
            Vector2 p = other.ClosestPoint(self.ClosestPoint(other.Center));
            return new Collision2D
            {
                collider = other,
                contacts = new[] { new ContactPoint2D { point = p } }
            };
        }

        sealed class PairComparer : IEqualityComparer<(Collider2D, Collider2D)>
        {
            public bool Equals((Collider2D, Collider2D) p, (Collider2D, Collider2D) q) =>
                ReferenceEquals(p.Item1, q.Item1) && ReferenceEquals(p.Item2, q.Item2);
            public int GetHashCode((Collider2D, Collider2D) p) =>
                RuntimeHelpers.GetHashCode(p.Item1) * 31 + RuntimeHelpers.GetHashCode(p.Item2);
        }
    }
}
