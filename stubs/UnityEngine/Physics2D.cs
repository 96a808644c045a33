// A plain stand-in for the Unity engine (not Unity): boxes-only 2D physics, its queries, contact
// messages and layers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center, size;

        public Vector3 min { get { return center - size / 2; } }
        public Vector3 max { get { return center + size / 2; } }

        internal bool Contains(Vector3 p) { return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        public virtual Bounds bounds { get { return new Bounds { center = transform.position }; } }

        /// <summary>
        /// The body on this object or its nearest ancestor, if any.
        /// </summary>
        internal Rigidbody2D Body()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                var body = t.GetComponent<Rigidbody2D>();
                if (body != null) return body;
            }
            return null;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);

        public override Bounds bounds
        {
            get
            {
                // The box is never turned by rotation here, unlike Unity, where bounds enclose the
                // rotated box.
                Vector3 s = transform.lossyScale;
                return new Bounds
                {
                    center = transform.position + new Vector3(offset.x * s.x, offset.y * s.y),
                    size = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y))
                };
            }
        }
    }

    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float gravityScale { get; set; } = 1;
        public float mass { get; set; } = 1;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity += force * (1 / mass) * (mode == ForceMode2D.Impulse ? 1 : Time.deltaTime);
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Ground", "Player" };

        public int value { get; set; }

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }

    public static class Physics2D
    {
        const float Gravity = 9.81f, Touch = 0.01f;
        static HashSet<long> ignored = new HashSet<long>();
        static Dictionary<long, Collider2D[]> contacts = new Dictionary<long, Collider2D[]>();

        static long Key(Collider2D a, Collider2D b)
        {
            return a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
        {
            if (ignore) ignored.Add(Key(collider1, collider2));
            else ignored.Remove(Key(collider1, collider2));
        }

        internal static List<T> Live<T>() where T : Component
        {
            var list = new List<T>();
            foreach (GameObject go in Host.objects)
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (c is T t && !(c is Behaviour b && !b.enabled)) list.Add(t);
                }
            }
            return list;
        }

        static bool Overlap(Bounds a, Bounds b, float margin)
        {
            return a.min.x < b.max.x + margin && b.min.x < a.max.x + margin && a.min.y < b.max.y + margin && b.min.y < a.max.y + margin;
        }

        /// <summary>
        /// Gravity and velocity move each body; its solid colliders are then pushed out of the solid
        /// colliders of no body, along the axis of least overlap. Contact messages follow.
        /// </summary>
        internal static void Step()
        {
            List<Collider2D> colliders = Live<Collider2D>();
            List<Rigidbody2D> bodies = colliders.ConvertAll(c => c.Body());
            var solids = new List<Collider2D>();
            for (int i = 0; i < colliders.Count; i++)
            {
                if (!colliders[i].isTrigger && bodies[i] == null) solids.Add(colliders[i]);
            }
            foreach (Rigidbody2D body in Live<Rigidbody2D>())
            {
                body.velocity += new Vector2(0, -Gravity * body.gravityScale * Time.deltaTime);
                body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
                for (int i = 0; i < colliders.Count; i++)
                {
                    Collider2D c = colliders[i];
                    if (c.isTrigger || bodies[i] != body) continue;
                    // Bodies are only pushed out of colliders that have no body, so two bodies
                    // pass through each other, unlike Unity, where dynamic bodies collide.
                    foreach (Collider2D s in solids)
                    {
                        if (!ignored.Contains(Key(c, s))) PushOut(body, c.bounds, s.bounds);
                    }
                }
            }
            SendContacts(colliders, bodies);
        }

        static void PushOut(Rigidbody2D body, Bounds a, Bounds b)
        {
            if (!Overlap(a, b, 0)) return;
            float dx = Math.Min(a.max.x - b.min.x, b.max.x - a.min.x);
            float dy = Math.Min(a.max.y - b.min.y, b.max.y - a.min.y);
            Vector2 v = body.velocity;
            if (dx < dy)
            {
                float sign = a.center.x < b.center.x ? -1 : 1;
                body.transform.position += new Vector3(sign * dx, 0);
                if (v.x * sign < 0) v.x = 0;
            }
            else
            {
                float sign = a.center.y < b.center.y ? -1 : 1;
                body.transform.position += new Vector3(0, sign * dy);
                if (v.y * sign < 0) v.y = 0;
            }
            body.velocity = v;
        }

        static void SendContacts(List<Collider2D> colliders, List<Rigidbody2D> bodies)
        {
            var current = new Dictionary<long, Collider2D[]>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || bodies[i] == bodies[j] || ignored.Contains(Key(a, b))) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!Overlap(a.bounds, b.bounds, trigger ? 0 : Touch)) continue;
                    long key = Key(a, b);
                    current[key] = new[] { a, b };
                    Send(a, b, contacts.ContainsKey(key) ? "Stay2D" : "Enter2D");
                }
            }
            foreach (var pair in contacts)
            {
                if (!current.ContainsKey(pair.Key)) Send(pair.Value[0], pair.Value[1], "Exit2D");
            }
            contacts = current;
        }

        static void Send(Collider2D a, Collider2D b, string phase)
        {
            bool trigger = a.isTrigger || b.isTrigger;
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
            if (!a.gameObject.destroyed) a.gameObject.SendMessage(message, trigger ? (object)b : new Collision2D { collider = b });
            if (!b.gameObject.destroyed) b.gameObject.SendMessage(message, trigger ? (object)a : new Collision2D { collider = a });
        }

        static List<Collider2D> Query(int layerMask, Func<Bounds, bool> hit)
        {
            // Triggers are always left out here, unlike Unity, whose queries hit triggers by
            // default; and the default mask of -1 takes every layer, where Unity's default leaves
            // out Ignore Raycast.
            return Live<Collider2D>().FindAll(c => !c.isTrigger && (layerMask & (1 << c.gameObject.layer)) != 0 && hit(c.bounds));
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = -1)
        {
            return Query(layerMask, b =>
            {
                float dx = Math.Max(Math.Max(b.min.x - point.x, point.x - b.max.x), 0);
                float dy = Math.Max(Math.Max(b.min.y - point.y, point.y - b.max.y), 0);
                return dx * dx + dy * dy <= radius * radius;
            }).ToArray();
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = -1)
        {
            Collider2D[] all = OverlapCircleAll(point, radius, layerMask);
            return all.Length > 0 ? all[0] : null;
        }

        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask = -1)
        {
            var area = new Bounds { center = (pointA + pointB) * 0.5f, size = new Vector3(Math.Abs(pointA.x - pointB.x), Math.Abs(pointA.y - pointB.y)) };
            return Query(layerMask, b => Overlap(area, b, 0)).ToArray();
        }

        /// <summary>
        /// The nearest box that the ray enters, skipping the boxes that hold its origin.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1)
        {
            Collider2D nearest = null;
            float nearestDistance = distance;
            Vector2 dir = ((Vector3)direction).normalized;
            foreach (Collider2D c in Query(layerMask, b => true))
            {
                Bounds b = c.bounds;
                // Boxes that hold the origin are skipped here, unlike Unity, whose Raycast by
                // default also hits a collider that the ray starts in.
                if (b.Contains(origin)) continue;
                float enter = 0, exit = float.PositiveInfinity;
                if (!Slab(origin.x, dir.x, b.min.x, b.max.x, ref enter, ref exit) || !Slab(origin.y, dir.y, b.min.y, b.max.y, ref enter, ref exit)) continue;
                if (enter <= nearestDistance)
                {
                    nearest = c;
                    nearestDistance = enter;
                }
            }
            return new RaycastHit2D { collider = nearest };
        }

        static bool Slab(float origin, float dir, float min, float max, ref float enter, ref float exit)
        {
            if (dir == 0) return origin >= min && origin <= max;
            float t1 = (min - origin) / dir, t2 = (max - origin) / dir;
            enter = Math.Max(enter, Math.Min(t1, t2));
            exit = Math.Min(exit, Math.Max(t1, t2));
            return enter <= exit;
        }
    }
}
