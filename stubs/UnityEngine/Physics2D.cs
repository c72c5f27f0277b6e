// Stand-in of the Unity engine: the plain 2D physics the mini-games need. Each frame, bodies fall with gravity and move
// by their velocity; box and circle colliders are tested for overlap as boxes, and trigger/collision messages are sent
// when an overlap starts, stays and ends. No real physics engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        public bool isKinematic;
        public bool simulated = true;
        public Vector2 position { get { return transform.position; } }
        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            velocity += mode == ForceMode2D.Impulse ? force / mass : force / mass * Time.fixedDeltaTime;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
        internal virtual Vector2 HalfSize { get { return Vector2.zero; } }
        internal Rect Box
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector2 half = new Vector2(HalfSize.x * Mathf.Abs(s.x), HalfSize.y * Mathf.Abs(s.y));
                Vector3 c = transform.position;
                return new Rect(c.x + offset.x * s.x - half.x, c.y + offset.y * s.y - half.y, half.x * 2f, half.y * 2f);
            }
        }
        public bool OverlapPoint(Vector2 point) { return enabled && Box.Contains(point); }
        public Bounds bounds { get { Rect r = Box; return new Bounds(new Vector3(r.x + r.width / 2f, r.y + r.height / 2f), new Vector3(r.width, r.height)); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 HalfSize { get { return size * 0.5f; } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        /// <summary>
        /// A circle is tested as the square around it, so two circles count as touching at their
        /// corners here, where Unity's round shapes would not meet.
        /// </summary>
        internal override Vector2 HalfSize { get { return new Vector2(radius, radius); } }
    }

    public class Collision2D
    {
        public Collider2D collider;
        public Collider2D otherCollider;
        public Rigidbody2D rigidbody { get { return collider.attachedRigidbody; } }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static IEnumerable<Collider2D> Colliders()
        {
            return Scenes.All().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Collider2D>().Where(c => c.enabled);
        }

        /// <summary>The nearest collider on the ray, tested in small steps along it.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            // Colliders that hold the origin are skipped, unlike Unity, whose default settings let
            // a ray that starts inside a collider hit it at distance zero.
            var all = Colliders().Where(c => !c.Box.Contains(origin)).ToList();
            Vector2 dir = direction.normalized;
            for (float d = 0f; d <= distance; d += 0.02f)
            {
                Vector2 p = origin + dir * d;
                var hit = all.FirstOrDefault(c => c.Box.Contains(p));
                if (hit != null) return new RaycastHit2D { collider = hit, point = p, distance = d };
            }
            return new RaycastHit2D();
        }
        /// <summary>
        /// Given no distance, Unity casts without limit, but this stub stops at 100 units.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, 100f); }

        /// <summary>
        /// Overlapping bodies only get messages in this stub: nothing pushes them apart or changes
        /// their velocity, as Unity's solver would.
        /// </summary>
        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            foreach (var body in Scenes.All().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Rigidbody2D>().ToList())
            {
                if (!body.simulated || body.isKinematic) { if (body.simulated) body.transform.position += (Vector3)(body.velocity * dt); continue; }
                body.velocity += gravity * body.gravityScale * dt;
                body.transform.position += (Vector3)(body.velocity * dt);
            }
            var cols = Colliders().ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    if (a.gameObject == b.gameObject || (a.attachedRigidbody == null && b.attachedRigidbody == null)) continue;
                    if (a.Box.Overlaps(b.Box)) now.Add((a, b));
                }
            foreach (var p in now) Send(p, touching.Contains(p) ? "Stay" : "Enter");
            foreach (var p in touching.Where(p => !now.Contains(p) && p.Item1 && p.Item2).ToList()) Send(p, "Exit");
            touching = now;
        }

        static void Send((Collider2D a, Collider2D b) p, string phase)
        {
            bool trigger = p.a.isTrigger || p.b.isTrigger;
            foreach (var (self, other) in new[] { (p.a, p.b), (p.b, p.a) })
            {
                if (!self || !other) continue;
                if (trigger) self.gameObject.SendMessage("OnTrigger" + phase + "2D", other);
                else self.gameObject.SendMessage("OnCollision" + phase + "2D", new Collision2D { collider = other, otherCollider = self });
            }
        }
    }
}
