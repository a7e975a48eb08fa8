// Plain stand-in for Unity's 2D physics: bodies under gravity, axis-aligned box colliders, solid
// contacts pushed apart, trigger and collision messages, circle queries and ignored pairs.
// No rotation, friction or joints.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        internal Vector2 force;
        public Vector2 velocity;
        public float angularVelocity;
        public bool isKinematic;
        public float gravityScale = 1f;
        public float mass = 1f;

        // Acts as a force over the next fixed step.
        public void AddForce(Vector2 f)
        {
            force += f;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal virtual Vector2 halfSize => Vector2.zero;

        // The body on this object or on its nearest parent.
        internal Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t is object; t = t.parent)
                {
                    Rigidbody2D body = t.GetComponent<Rigidbody2D>();
                    if (body is object)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        internal void Bounds(out Vector2 min, out Vector2 max)
        {
            Vector3 scale = transform.lossyScale;
            Vector2 centre = (Vector2)transform.position + new Vector2(offset.x * scale.x, offset.y * scale.y);
            Vector2 half = new Vector2(halfSize.x * Math.Abs(scale.x), halfSize.y * Math.Abs(scale.y));
            min = centre - half;
            max = centre + half;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal override Vector2 halfSize => size * 0.5f;
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
    }

    public static class Physics2D
    {
        private static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
        private static readonly HashSet<(Collider2D, Collider2D)> ignoredPairs = new HashSet<(Collider2D, Collider2D)>();
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        public static Vector2 gravity = new Vector2(0f, -9.81f);

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            var pair = (Math.Min(layer1, layer2), Math.Max(layer1, layer2));
            if (ignore)
            {
                ignoredLayers.Add(pair);
            }
            else
            {
                ignoredLayers.Remove(pair);
            }
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
        {
            if (ignore)
            {
                ignoredPairs.Add((collider1, collider2));
                ignoredPairs.Add((collider2, collider1));
            }
            else
            {
                ignoredPairs.Remove((collider1, collider2));
                ignoredPairs.Remove((collider2, collider1));
            }
        }

        /// <summary>An enabled collider on a layer in the mask that the circle touches, else null.</summary>
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = -1)
        {
            // With the default mask of -1 every layer counts here, including Ignore Raycast, which
            // Unity's default query mask leaves out.
            foreach (Collider2D c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                c.Bounds(out Vector2 min, out Vector2 max);
                float dx = point.x - Math.Clamp(point.x, min.x, max.x), dy = point.y - Math.Clamp(point.y, min.y, max.y);
                if (dx * dx + dy * dy <= radius * radius)
                {
                    return c;
                }
            }
            return null;
        }

        internal static void Reset()
        {
            ignoredLayers.Clear();
            ignoredPairs.Clear();
            touching.Clear();
        }

        private static List<Collider2D> Colliders()
        {
            return Engine.Live().SelectMany(g => g.components).OfType<Collider2D>().Where(c => c.enabled).ToList();
        }

        private static bool Ignored(Collider2D a, Collider2D b)
        {
            int la = a.gameObject.layer, lb = b.gameObject.layer;
            return ignoredLayers.Contains((Math.Min(la, lb), Math.Max(la, lb))) || ignoredPairs.Contains((a, b));
        }

        // One fixed step: move the bodies, push solid overlaps apart, then send the messages of contacts
        // and trigger overlaps that began in this step.
        internal static void Step(float dt)
        {
            foreach (Rigidbody2D body in Engine.Live().Select(g => g.GetComponent<Rigidbody2D>()).Where(b => b is object))
            {
                if (!body.isKinematic)
                {
                    body.velocity += gravity * (body.gravityScale * dt) + body.force * (dt / body.mass);
                }
                body.force = Vector2.zero;
                body.transform.position += (Vector3)(body.velocity * dt);
            }

            List<Collider2D> colliders = Colliders();
            List<Rigidbody2D> bodies = colliders.Select(c => c.attachedRigidbody).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            var began = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D ra = bodies[i], rb = bodies[j];
                    if (ra is null && rb is null || ReferenceEquals(ra, rb) || Ignored(a, b) || !Overlap(a, b, out float ox, out float oy))
                    {
                        continue;
                    }
                    if (!a.isTrigger && !b.isTrigger)
                    {
                        // When both bodies are dynamic, only a's body is moved and slowed, whereas
                        // Unity's solver separates both bodies.
                        if (ra is object && !ra.isKinematic)
                        {
                            PushOut(ra, a, b, ox, oy);
                        }
                        else if (rb is object && !rb.isKinematic)
                        {
                            PushOut(rb, b, a, ox, oy);
                        }
                        else
                        {
                            continue;
                        }
                    }
                    now.Add((a, b));
                    if (!touching.Contains((a, b)))
                    {
                        began.Add((a, b));
                    }
                }
            }
            touching = now;

            // Only enter messages are sent in this stub, whereas Unity also sends Stay and Exit
            // messages for collisions and triggers.
            foreach ((Collider2D a, Collider2D b) in began)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Send(a, "OnTriggerEnter2D", b);
                    Send(b, "OnTriggerEnter2D", a);
                }
                else
                {
                    Send(a, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject });
                    Send(b, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject });
                }
            }
        }

        private static bool Overlap(Collider2D a, Collider2D b, out float ox, out float oy)
        {
            a.Bounds(out Vector2 amin, out Vector2 amax);
            b.Bounds(out Vector2 bmin, out Vector2 bmax);
            ox = Math.Min(amax.x, bmax.x) - Math.Max(amin.x, bmin.x);
            oy = Math.Min(amax.y, bmax.y) - Math.Max(amin.y, bmin.y);
            return ox > 0f && oy > 0f;
        }

        // Pushes the body back out along the shallower axis; it loses its velocity along that axis.
        private static void PushOut(Rigidbody2D body, Collider2D mine, Collider2D other, float ox, float oy)
        {
            mine.Bounds(out Vector2 amin, out Vector2 amax);
            other.Bounds(out Vector2 bmin, out Vector2 bmax);
            Vector3 p = body.transform.position;
            if (ox < oy)
            {
                float dir = amin.x + amax.x < bmin.x + bmax.x ? -1f : 1f;
                body.transform.position = new Vector3(p.x + dir * ox, p.y, p.z);
                body.velocity.x = body.velocity.x * dir < 0f ? 0f : body.velocity.x;
            }
            else
            {
                float dir = amin.y + amax.y < bmin.y + bmax.y ? -1f : 1f;
                body.transform.position = new Vector3(p.x, p.y + dir * oy, p.z);
                body.velocity.y = body.velocity.y * dir < 0f ? 0f : body.velocity.y;
            }
        }

        // A message goes to the collider's object and, where it differs, to the object of its body.
        private static void Send(Collider2D collider, string message, object argument)
        {
            GameObject own = collider.gameObject, bodyObject = collider.attachedRigidbody?.gameObject;
            foreach (GameObject target in new[] { own, bodyObject }.Where(g => g is object && !g.destroyed).Distinct())
            {
                foreach (MonoBehaviour b in target.components.OfType<MonoBehaviour>().ToList())
                {
                    Engine.Send(b, message, argument);
                }
            }
        }
    }
}
