/*
 * Stand-in for the engine's 2D physics, kept plain: no rotation, axis-aligned boxes. Gravity
 * moves each Rigidbody2D of an active object unless its position is frozen; a body that comes to
 * overlap a solid collider is set on top of it (or pushed out along the shortest axis) and that
 * velocity component becomes zero. The first frame of a contact calls OnCollisionEnter2D on both
 * objects; entering a trigger calls OnTriggerEnter2D on both.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezePosition = 3, FreezeAll = 7 }

    public sealed class Rigidbody2D : Component
    {
        Vector2 velocity_;
        public float gravityScale = 1f;
        public float angularVelocity;
        public RigidbodyConstraints2D constraints;
        public Vector2 velocity { get { Check(); return velocity_; } set { Check(); velocity_ = value; } }
        public bool freezeRotation
        {
            get { return (constraints & RigidbodyConstraints2D.FreezeRotation) != 0; }
            set { constraints = value ? constraints | RigidbodyConstraints2D.FreezeRotation : constraints & ~RigidbodyConstraints2D.FreezeRotation; }
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        internal virtual Vector2 Size { get { return Vector2.zero; } }

        internal void Box(out float minX, out float minY, out float maxX, out float maxY)
        {
            var s = transform.lossyScale;
            var p = transform.position;
            float cx = p.x + offset.x * s.x, cy = p.y + offset.y * s.y;
            float hx = Math.Abs(Size.x * s.x) / 2, hy = Math.Abs(Size.y * s.y) / 2;
            minX = cx - hx; maxX = cx + hx; minY = cy - hy; maxY = cy + hy;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 Size { get { return size; } }
    }

    public class Collision2D
    {
        internal Collision2D(Collider2D other) { collider = other; }
        public Collider2D collider { get; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public float distance { get; internal set; }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        const float Epsilon = 1e-5f;
        static HashSet<long> contacts = new HashSet<long>(), triggers = new HashSet<long>();

        static List<Collider2D> Colliders()
        {
            return Engine.LiveObjects().SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled).ToList();
        }

        static long Pair(Object a, Object b) { return ((long)a.GetInstanceID() << 32) ^ (uint)b.GetInstanceID(); }

        static bool Overlap(Collider2D a, Collider2D b, out float dx, out float dy)
        {
            a.Box(out var aminX, out var aminY, out var amaxX, out var amaxY);
            b.Box(out var bminX, out var bminY, out var bmaxX, out var bmaxY);
            dx = Math.Min(amaxX, bmaxX) - Math.Max(aminX, bminX);
            dy = Math.Min(amaxY, bmaxY) - Math.Max(aminY, bminY);
            return dx > Epsilon && dy > Epsilon;
        }

        internal static void Step(float dt)
        {
            var colliders = Colliders();
            var newContacts = new HashSet<long>();
            var newTriggers = new HashSet<long>();
            var bodies = Engine.LiveObjects().Select(g => g.GetComponent<Rigidbody2D>()).Where(b => b != null).ToList();
            foreach (var body in bodies)
            {
                if (!body || !body.gameObject.Live) continue;
                var own = body.GetComponent<Collider2D>();
                // Only when both position flags are set does the body stop moving. FreezePositionX
                // or FreezePositionY alone still lets gravity and velocity move it on both axes,
                // unlike Unity, which holds just the frozen axis still.
                bool frozen = (body.constraints & RigidbodyConstraints2D.FreezePosition) == RigidbodyConstraints2D.FreezePosition;
                var t = body.transform;
                var v = body.velocity;
                float prevBottom = 0;
                if (own != null) own.Box(out _, out prevBottom, out _, out _);
                if (!frozen)
                {
                    v = v + gravity * (body.gravityScale * dt);
                    t.position = t.position + (Vector3)(v * dt);
                }
                if (own == null || !own.enabled) { body.velocity = v; continue; }
                foreach (var other in colliders)
                {
                    if (other.gameObject == body.gameObject || !other || !other.gameObject.Live) continue;
                    if (!Overlap(own, other, out var dx, out var dy)) continue;
                    long key = Pair(own, other);
                    if (other.isTrigger || own.isTrigger)
                    {
                        newTriggers.Add(key);
                        if (!triggers.Contains(key))
                        {
                            Engine.SendToObject(other.gameObject, "OnTriggerEnter2D", own);
                            Engine.SendToObject(body.gameObject, "OnTriggerEnter2D", other);
                        }
                        continue;
                    }
                    if (!frozen)
                    {
                        own.Box(out var minX, out var minY, out _, out _);
                        other.Box(out var oMinX, out var oMinY, out var oMaxX, out var oMaxY);
                        var p = t.position;
                        if (prevBottom >= oMaxY - 0.05f || (dy <= dx && minY > oMinY))
                        {
                            p.y += oMaxY - minY;
                            if (v.y < 0) v.y = 0;
                        }
                        else if (dy <= dx) { p.y -= dy; if (v.y > 0) v.y = 0; }
                        else
                        {
                            p.x += minX < oMinX ? -dx : dx;
                            v.x = 0;
                        }
                        t.position = p;
                    }
                    newContacts.Add(key);
                    // Only the entering frame sends a message. OnCollisionStay2D and
                    // OnCollisionExit2D are never sent, unlike Unity, which sends them while the
                    // contact lasts and when it ends.
                    if (!contacts.Contains(key))
                    {
                        Engine.SendToObject(body.gameObject, "OnCollisionEnter2D", new Collision2D(other));
                        Engine.SendToObject(other.gameObject, "OnCollisionEnter2D", new Collision2D(own));
                    }
                }
                if (body) body.velocity = v;
            }
            contacts = newContacts;
            triggers = newTriggers;
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction)
        {
            var hits = new List<RaycastHit2D>();
            float len = direction.magnitude;
            foreach (var c in Colliders())
            {
                c.Box(out var minX, out var minY, out var maxX, out var maxY);
                float tmin = 0, tmax = float.PositiveInfinity;
                if (!Slab(origin.x, len > 0 ? direction.x / len : 0, minX, maxX, ref tmin, ref tmax)) continue;
                if (!Slab(origin.y, len > 0 ? direction.y / len : 0, minY, maxY, ref tmin, ref tmax)) continue;
                hits.Add(new RaycastHit2D { collider = c, distance = tmin });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        static bool Slab(float o, float d, float min, float max, ref float tmin, ref float tmax)
        {
            if (Math.Abs(d) < 1e-9f) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            tmin = Math.Max(tmin, Math.Min(t1, t2));
            tmax = Math.Min(tmax, Math.Max(t1, t2));
            return tmin <= tmax;
        }
    }
}
