// Stand-in for Unity's 2D physics (UnityEngine): bodies move by velocity, boxes push out and bounce, triggers, raycasts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        /// <summary>
        /// Bodies get no gravity in this stub, so velocity changes only by bounces, while Unity
        /// pulls a dynamic body down by its gravityScale, which defaults to 1.
        /// </summary>
        public Vector2 velocity;
        /// <summary>
        /// Step skips a kinematic body and so never moves it, unlike Unity, where a kinematic body
        /// still moves by its velocity.
        /// </summary>
        public bool isKinematic;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        [NonSerialized] internal Vector2 center, half;

        internal virtual Vector2 HalfSize() => Vector2.zero;

        public Bounds bounds
        {
            get
            {
                Vector2 h = HalfSize();
                return new Bounds(transform.position, new Vector3(h.x * 2, h.y * 2, 0));
            }
        }

        // Caches the world box for a physics step or raycast.
        internal void Refresh()
        {
            center = transform.position;
            half = HalfSize();
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2 HalfSize()
        {
            Vector3 s = transform.lossyScale;
            return new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2);
        }
    }

    // Collides as its bounding box.
    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Vector2 HalfSize()
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            return new Vector2(r, r);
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
        public GameObject gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
    }

    public static class Physics2D
    {
        static readonly HashSet<int> ignoredLayers = new HashSet<int>();
        static readonly Dictionary<long, (Collider2D a, Collider2D b)> triggerPairs = new Dictionary<long, (Collider2D, Collider2D)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore)
            {
                ignoredLayers.Add(layer1 * 32 + layer2);
                ignoredLayers.Add(layer2 * 32 + layer1);
            }
            else
            {
                ignoredLayers.Remove(layer1 * 32 + layer2);
                ignoredLayers.Remove(layer2 * 32 + layer1);
            }
        }

        // The nearest box on the mask's layers (triggers too) within distance; an origin inside a box hits at the origin.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 d = direction.normalized;
            RaycastHit2D best = default;
            float bestT = float.PositiveInfinity;
            foreach (Collider2D col in Colliders())
            {
                if ((layerMask & (1 << col.gameObject.layer)) == 0) continue;
                col.Refresh();
                float tMin = 0, tMax = distance;
                if (!Slab(origin.x, d.x, col.center.x, col.half.x, ref tMin, ref tMax)
                    || !Slab(origin.y, d.y, col.center.y, col.half.y, ref tMin, ref tMax)
                    || tMin >= bestT) continue;
                bestT = tMin;
                best = new RaycastHit2D { collider = col, point = origin + d * tMin, distance = tMin };
            }
            return best;
        }

        static bool Slab(float o, float d, float c, float h, ref float tMin, ref float tMax)
        {
            if (d == 0) return o >= c - h && o <= c + h;
            float t1 = (c - h - o) / d, t2 = (c + h - o) / d;
            if (t1 > t2) (t1, t2) = (t2, t1);
            tMin = Math.Max(tMin, t1);
            tMax = Math.Min(tMax, t2);
            return tMin <= tMax;
        }

        // Enabled colliders on active objects, in creation order.
        static List<Collider2D> Colliders()
        {
            var found = new List<Collider2D>();
            foreach (GameObject go in Engine.objects)
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is Collider2D col && col.enabled) found.Add(col);
            return found;
        }

        static bool Usable(Collider2D c) => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy;

        // Strict overlap of the cached boxes (touching is not overlap), with the depth on each axis.
        static bool Overlap(Collider2D a, Collider2D b, out float px, out float py)
        {
            px = a.half.x + b.half.x - Math.Abs(a.center.x - b.center.x);
            py = a.half.y + b.half.y - Math.Abs(a.center.y - b.center.y);
            return px > 0 && py > 0;
        }

        static void Send(GameObject go, string message, object arg)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb) Engine.Message(mb, message, arg);
        }

        /// <summary>
        /// Only OnTriggerEnter2D and OnCollisionEnter2D are sent here; Unity also sends the Stay
        /// and Exit messages for triggers and collisions.
        /// </summary>
        internal static void Step(float dt)
        {
            List<Collider2D> all = Colliders();
            foreach (Collider2D col in all) col.Refresh();
            foreach (KeyValuePair<long, (Collider2D a, Collider2D b)> pair in new List<KeyValuePair<long, (Collider2D, Collider2D)>>(triggerPairs))
                if (!Usable(pair.Value.a) || !Usable(pair.Value.b) || !Overlap(pair.Value.a, pair.Value.b, out _, out _))
                    triggerPairs.Remove(pair.Key);

            var bodies = new List<Rigidbody2D>();
            foreach (GameObject go in Engine.objects)
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is Rigidbody2D rb) bodies.Add(rb);

            foreach (Rigidbody2D rb in bodies)
            {
                GameObject go = rb.gameObject;
                if (rb.destroyed || rb.isKinematic || !go.activeInHierarchy) continue;
                go.transform.position += (Vector3)(rb.velocity * dt);
                Collider2D[] own = go.GetComponents<Collider2D>();
                foreach (Collider2D a in own) a.Refresh();
                foreach (Collider2D a in own)
                    foreach (Collider2D b in all)
                    {
                        if (ReferenceEquals(b.gameObject, go) || ignoredLayers.Contains(go.layer * 32 + b.gameObject.layer)) continue;
                        if (!Overlap(a, b, out float px, out float py) || !Usable(a) || !Usable(b)) continue;
                        if (a.isTrigger || b.isTrigger)
                        {
                            long x = a.id, y = b.id, key = x < y ? (x << 32) | y : (y << 32) | x;
                            if (triggerPairs.ContainsKey(key)) continue;
                            triggerPairs[key] = (a, b);
                            Send(go, "OnTriggerEnter2D", b);
                            Send(b.gameObject, "OnTriggerEnter2D", a);
                            continue;
                        }
                        // Push out along the shallower axis; the contact is on the other's edge.
                        Vector2 v = rb.velocity, push, point;
                        if (px < py)
                        {
                            float s = a.center.x > b.center.x ? 1 : a.center.x < b.center.x ? -1 : v.x > 0 ? -1 : 1;
                            push = new Vector2(s * px, 0);
                            // The velocity into the other box is reversed at full speed, a perfect
                            // bounce, whereas with Unity's default physics material, bounciness 0,
                            // that component would be removed rather than reversed.
                            if (v.x * s < 0) v.x = -v.x;
                            point = new Vector2(b.center.x + s * b.half.x, Mathf.Clamp(a.center.y, b.center.y - b.half.y, b.center.y + b.half.y));
                        }
                        else
                        {
                            float s = a.center.y > b.center.y ? 1 : a.center.y < b.center.y ? -1 : v.y > 0 ? -1 : 1;
                            push = new Vector2(0, s * py);
                            if (v.y * s < 0) v.y = -v.y;
                            point = new Vector2(Mathf.Clamp(a.center.x, b.center.x - b.half.x, b.center.x + b.half.x), b.center.y + s * b.half.y);
                        }
                        rb.velocity = v;
                        go.transform.position += (Vector3)push;
                        foreach (Collider2D o in own) o.Refresh();
                        Send(go, "OnCollisionEnter2D", new Collision2D { collider = b, contacts = new[] { new ContactPoint2D { point = point } }, gameObject = b.gameObject });
                        Send(b.gameObject, "OnCollisionEnter2D", new Collision2D { collider = a, contacts = new[] { new ContactPoint2D { point = point } }, gameObject = go });
                        foreach (Collider2D o in own) o.Refresh();
                    }
            }
        }

        internal static void Reset()
        {
            ignoredLayers.Clear();
            triggerPairs.Clear();
        }
    }
}
