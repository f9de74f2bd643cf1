// Stand-in for the Unity engine's physics (UnityEngine): a plain 2D step with circles and
// axis-aligned boxes, enter messages and bounces; 3D raycasts find nothing (no 3D colliders here).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4,
        FreezePosition = 3
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1;
        public float mass = 1;
        public float inertia = 1;
        public float drag;
        public float angularDrag = 0.05f;
        public bool simulated = true;
        public RigidbodyConstraints2D constraints;
        internal Vector2 force;
        internal float torque;

        public bool freezeRotation
        {
            get { return (constraints & RigidbodyConstraints2D.FreezeRotation) != 0; }
            set { constraints = value ? constraints | RigidbodyConstraints2D.FreezeRotation : constraints & ~RigidbodyConstraints2D.FreezeRotation; }
        }
        public void AddForce(Vector2 f) { force += f; }
        public void AddRelativeForce(Vector2 f) { force += (Vector2)(transform.rotation * (Vector3)f); }
        public void AddTorque(float t) { torque += t; }

        internal void Integrate(float dt)
        {
            if (!simulated) { force = Vector2.zero; torque = 0; return; }
            velocity += (Physics2D.gravity * gravityScale + force / mass) * dt;
            velocity *= 1f / (1f + drag * dt);
            angularVelocity += torque / inertia * dt;
            angularVelocity *= 1f / (1f + angularDrag * dt);
            force = Vector2.zero; torque = 0;
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) velocity.x = 0;
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) velocity.y = 0;
            if (freezeRotation) angularVelocity = 0;
            if (velocity.sqrMagnitude < 1e-4f) velocity = Vector2.zero;
            if (Math.Abs(angularVelocity) < 1f) angularVelocity = 0;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody2D>(); } }
        internal Vector2 Center { get { return transform.TransformPoint(offset); } }
        internal abstract Vector2 Closest(Vector2 p);
        internal abstract float Radius { get; }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override float Radius
        {
            get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); }
        }
        internal override Vector2 Closest(Vector2 p)
        {
            Vector2 d = p - Center;
            return d.magnitude <= Radius ? p : Center + d.normalized * Radius;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal Vector2 Half { get { Vector3 s = transform.lossyScale; return new Vector2(size.x * Math.Abs(s.x), size.y * Math.Abs(s.y)) / 2; } }
        internal override float Radius { get { return 0; } }
        internal override Vector2 Closest(Vector2 p)
        {
            Vector2 c = Center, h = Half;
            return new Vector2(Mathf.Clamp(p.x, c.x - h.x, c.x + h.x), Mathf.Clamp(p.y, c.y - h.y, c.y + h.y));
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
        public Vector2 normal;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public Rigidbody2D rigidbody;
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public ContactPoint2D[] contacts;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        const float MaxMove = 0.25f;

        static bool Moving(Rigidbody2D r) { return r != null && r.simulated; }

        internal static void Step(float dt)
        {
            var bodies = Runtime.ActiveComponents().OfType<Rigidbody2D>().ToList();
            foreach (Rigidbody2D r in bodies) r.Integrate(dt);
            float fastest = bodies.Where(r => r.simulated).Select(r => r.velocity.magnitude * dt).DefaultIfEmpty(0).Max();
            float spin = bodies.Where(r => r.simulated).Select(r => Math.Abs(r.angularVelocity) * dt / 2f).DefaultIfEmpty(0).Max();
            int steps = Math.Max(1, Math.Min(64, (int)Math.Ceiling(Math.Max(fastest / MaxMove, spin))));
            for (int s = 0; s < steps; s++)
            {
                foreach (Rigidbody2D r in bodies)
                {
                    if (!r.simulated || r.destroyed) continue;
                    Vector2 v = r.velocity;
                    if ((r.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0;
                    if ((r.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0;
                    r.transform.position += (Vector3)(v * (dt / steps));
                    if (r.angularVelocity != 0 && !r.freezeRotation) r.transform.Rotate(new Vector3(0, 0, r.angularVelocity * dt / steps));
                }
                Contacts();
            }
        }

        static bool Overlap(Collider2D a, Collider2D b, out Vector2 point, out Vector2 normal)
        {
            Vector2 ca = a.Center;
            point = b.Closest(a is CircleCollider2D ? ca : a.Closest(b.Center));
            if (a is BoxCollider2D && b is BoxCollider2D)
            {
                Vector2 ha = ((BoxCollider2D)a).Half, hb = ((BoxCollider2D)b).Half, d = ca - b.Center;
                normal = Math.Abs(d.x) * hb.y > Math.Abs(d.y) * hb.x ? new Vector2(Math.Sign(d.x), 0) : new Vector2(0, Math.Sign(d.y));
                return Math.Abs(d.x) <= ha.x + hb.x && Math.Abs(d.y) <= ha.y + hb.y;
            }
            if (a is BoxCollider2D) { bool o = Overlap(b, a, out point, out normal); normal = -normal; return o; }
            Vector2 away = ca - point;
            normal = away.sqrMagnitude > 1e-8f ? away.normalized : (ca - b.Center).normalized;
            return away.magnitude <= a.Radius;
        }

        /// <summary>
        /// Pairs that begin to overlap get one enter message and layers are never checked. Unity
        /// also sends stay and exit messages, and it skips layer pairs that are switched off in its
        /// collision matrix.
        /// </summary>
        static void Contacts()
        {
            var colliders = Runtime.ActiveComponents().OfType<Collider2D>().ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (!Moving(ra) && !Moving(rb)) continue;
                    if (ra != null && ra == rb) continue;
                    if (!Overlap(a, b, out Vector2 point, out Vector2 normal)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        Send(a, "OnTriggerEnter2D", b);
                        Send(b, "OnTriggerEnter2D", a);
                        continue;
                    }
                    Bounce(ra, normal);
                    Bounce(rb, -normal);
                    var contact = new[] { new ContactPoint2D { point = point, normal = normal } };
                    Send(a, "OnCollisionEnter2D", new Collision2D { collider = b, rigidbody = rb, contacts = contact });
                    Send(b, "OnCollisionEnter2D", new Collision2D { collider = a, rigidbody = ra, contacts = contact });
                }
            touching.Clear();
            touching.UnionWith(now);
        }

        /// <summary>
        /// The whole velocity along the normal is reversed, so a hit keeps its speed like a
        /// bounciness of 1, and overlapping bodies are not pushed apart. In Unity the default
        /// material has no bounciness, and the solver separates overlapping bodies.
        /// </summary>
        static void Bounce(Rigidbody2D r, Vector2 normal)
        {
            if (!Moving(r)) return;
            float into = Vector2.Dot(r.velocity, normal);
            if (into < 0) r.velocity -= 2 * into * normal;
        }

        static void Send(Collider2D to, string message, object arg)
        {
            Runtime.Send(to.gameObject, message, arg);
            Rigidbody2D r = to.attachedRigidbody;
            if (r != null && r.gameObject != to.gameObject) Runtime.Send(r.gameObject, message, arg);
        }
    }

    public struct LayerMask { public int value; }
    public class Collider : Component { }
    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Vector3 normal;
    }
    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
        {
            hit = default(RaycastHit);
            return false;
        }
    }
}
