// Stand-in for the Unity engine (not the engine itself): plain 2D physics. Colliders are boxes
// that move with their object. Each fixed step dynamic bodies fall by gravity and move by their
// velocity without entering a solid box (a non-trigger box of an object with no dynamic body, on a
// layer that collides with theirs), ride the kinematic body they stand on and lose their
// horizontal velocity while standing; kinematic bodies move freely. A trigger box that starts to
// overlap another box calls OnTriggerEnter2D on both objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Step rebuilds its lists of active colliders, bodies and solid boxes on every call. It first
    /// notes which kinematic body each dynamic body stands on, then moves kinematic bodies, then
    /// moves each dynamic body with Move along x and then y. Last it runs Triggers, whose static
    /// set of pairs from the previous step makes each overlap fire only once.
    /// </summary>
    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        public bool isTrigger;

        internal virtual Vector2 Size { get { return Vector2.zero; } }

        internal Vector2 Min { get { return Center - Half; } }
        internal Vector2 Max { get { return Center + Half; } }

        private Vector2 Half
        {
            get { Vector3 s = transform.localScale; return new Vector2(Size.x * Math.Abs(s.x) / 2, Size.y * Math.Abs(s.y) / 2); }
        }

        private Vector2 Center
        {
            get { Vector3 s = transform.localScale; Vector3 p = transform.position; return new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y); }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override Vector2 Size { get { return size; } }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1;
        public float gravityScale = 1;
        public bool isKinematic;

        public void AddForce(Vector2 force)
        {
            velocity += force * (Time.fixedDeltaTime / mass);
        }
    }

    public static class Physics2D
    {
        /// <summary>
        /// Gravity is a fixed constant here, while Unity reads it from a settable
        /// Physics2D.gravity.
        /// </summary>
        const float Gravity = -9.81f;
        const float Epsilon = 1e-4f;
        internal static readonly HashSet<Tuple<int, int>> ignoredPairs = new HashSet<Tuple<int, int>>();
        private static readonly HashSet<Tuple<Collider2D, Collider2D>> touching = new HashSet<Tuple<Collider2D, Collider2D>>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            var pair = Tuple.Create(Math.Min(layer1, layer2), Math.Max(layer1, layer2));
            if (ignore)
            {
                ignoredPairs.Add(pair);
            }
            else
            {
                ignoredPairs.Remove(pair);
            }
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            return Colliders().FirstOrDefault(c => (layerMask & 1 << c.gameObject.layer) != 0 && Distance(c, point) <= radius);
        }

        public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask)
        {
            Vector2 min = new Vector2(Math.Min(pointA.x, pointB.x), Math.Min(pointA.y, pointB.y));
            Vector2 max = new Vector2(Math.Max(pointA.x, pointB.x), Math.Max(pointA.y, pointB.y));
            return Colliders().FirstOrDefault(c => (layerMask & 1 << c.gameObject.layer) != 0
                && c.Min.x <= max.x && c.Max.x >= min.x && c.Min.y <= max.y && c.Max.y >= min.y);
        }

        private static float Distance(Collider2D c, Vector2 point)
        {
            float dx = Math.Max(Math.Max(c.Min.x - point.x, point.x - c.Max.x), 0);
            float dy = Math.Max(Math.Max(c.Min.y - point.y, point.y - c.Max.y), 0);
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }

        private static List<Collider2D> Colliders()
        {
            return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();
        }

        private static bool Collide(GameObject a, GameObject b)
        {
            return !ignoredPairs.Contains(Tuple.Create(Math.Min(a.layer, b.layer), Math.Max(a.layer, b.layer)));
        }

        private static bool Overlap(Collider2D a, Collider2D b)
        {
            return a.Min.x < b.Max.x - Epsilon && a.Max.x > b.Min.x + Epsilon && a.Min.y < b.Max.y - Epsilon && a.Max.y > b.Min.y + Epsilon;
        }

        internal static void Step(float dt)
        {
            var colliders = Colliders();
            var bodies = Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Rigidbody2D>()).Where(b => b != null).ToList();
            var solids = colliders.Where(c => !c.isTrigger && (c.GetComponent<Rigidbody2D>() == null || c.GetComponent<Rigidbody2D>().isKinematic)).ToList();

            var riding = new Dictionary<Rigidbody2D, Rigidbody2D>();
            foreach (var body in bodies.Where(b => !b.isKinematic))
            {
                Collider2D box = Box(body);
                Collider2D under = box == null ? null : solids.FirstOrDefault(s => s.GetComponent<Rigidbody2D>() != null
                    && Math.Abs(s.Max.y - box.Min.y) < 0.01f && s.Min.x < box.Max.x && s.Max.x > box.Min.x && Collide(body.gameObject, s.gameObject));
                if (under != null)
                {
                    riding[body] = under.GetComponent<Rigidbody2D>();
                }
            }
            foreach (var body in bodies.Where(b => b.isKinematic))
            {
                body.transform.position = body.transform.position + (Vector3)(body.velocity * dt);
            }
            foreach (var body in bodies.Where(b => !b.isKinematic))
            {
                Rigidbody2D carrier;
                if (riding.TryGetValue(body, out carrier))
                {
                    body.transform.position = body.transform.position + (Vector3)(carrier.velocity * dt);
                }
                body.velocity = new Vector2(body.velocity.x, body.velocity.y + Gravity * body.gravityScale * dt);
                Collider2D box = Box(body);
                var blocking = box == null ? new List<Collider2D>() : solids.Where(s => s.gameObject != body.gameObject && Collide(body.gameObject, s.gameObject) && !Overlap(box, s)).ToList();
                if (Move(body, box, blocking, 0, body.velocity.x * dt))
                {
                    body.velocity = new Vector2(0, body.velocity.y);
                }
                bool falling = body.velocity.y < 0;
                if (Move(body, box, blocking, 1, body.velocity.y * dt))
                {
                    body.velocity = new Vector2(falling ? 0 : body.velocity.x, 0);
                }
            }
            Triggers(colliders);
        }

        private static Collider2D Box(Rigidbody2D body)
        {
            return body.gameObject.components.OfType<Collider2D>().FirstOrDefault(c => !c.isTrigger && c.enabled);
        }

        /// <summary>Moves along one axis up to the nearest blocking box; true when one stopped it.</summary>
        private static bool Move(Rigidbody2D body, Collider2D box, List<Collider2D> blocking, int axis, float distance)
        {
            float allowed = distance;
            if (box != null)
            {
                foreach (var s in blocking)
                {
                    bool across = axis == 0
                        ? box.Min.y < s.Max.y - Epsilon && box.Max.y > s.Min.y + Epsilon
                        : box.Min.x < s.Max.x - Epsilon && box.Max.x > s.Min.x + Epsilon;
                    float gapAhead = axis == 0 ? s.Min.x - box.Max.x : s.Min.y - box.Max.y;
                    float gapBehind = axis == 0 ? box.Min.x - s.Max.x : box.Min.y - s.Max.y;
                    if (across && distance > 0 && gapAhead >= -Epsilon && gapAhead < allowed)
                    {
                        allowed = Math.Max(gapAhead, 0);
                    }
                    else if (across && distance < 0 && gapBehind >= -Epsilon && -gapBehind > allowed)
                    {
                        allowed = -Math.Max(gapBehind, 0);
                    }
                }
            }
            Vector3 p = body.transform.position;
            body.transform.position = axis == 0 ? new Vector3(p.x + allowed, p.y, p.z) : new Vector3(p.x, p.y + allowed, p.z);
            return allowed != distance;
        }

        /// <summary>
        /// Only OnTriggerEnter2D is sent here; Unity also sends OnTriggerStay2D and
        /// OnTriggerExit2D, which this stub never calls.
        /// </summary>
        private static void Triggers(List<Collider2D> colliders)
        {
            var now = new HashSet<Tuple<Collider2D, Collider2D>>();
            foreach (var trigger in colliders.Where(c => c.isTrigger && !c.destroyed))
            {
                foreach (var other in colliders.Where(c => c.gameObject != trigger.gameObject && !c.destroyed))
                {
                    if ((trigger.GetComponent<Rigidbody2D>() != null || other.GetComponent<Rigidbody2D>() != null)
                        && Collide(trigger.gameObject, other.gameObject) && Overlap(trigger, other))
                    {
                        var pair = trigger.GetHashCode() < other.GetHashCode() ? Tuple.Create(trigger, other) : Tuple.Create(other, trigger);
                        if (now.Add(pair) && !touching.Contains(pair))
                        {
                            Send(pair.Item1, pair.Item2);
                            Send(pair.Item2, pair.Item1);
                        }
                    }
                }
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        private static void Send(Collider2D to, Collider2D other)
        {
            foreach (var behaviour in to.gameObject.components.OfType<Behaviour>().ToList())
            {
                Engine.Call(behaviour, "OnTriggerEnter2D", other);
            }
        }
    }
}
