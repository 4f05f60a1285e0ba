// Stand-in for Unity's 2D physics (UnityEngine): bodies that move with force, velocity and a linear drag,
// circle and box colliders, and the trigger and collision messages that the scripts in src/ answer.
// Not Unity's physics engine: overlaps are tested each step, without rotation of boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool freezeRotation;
        /// <summary>Linear drag: the velocity shrinks by 1 / (1 + drag * step) each step.</summary>
        public float drag;
        internal Vector2 force;

        public void AddForce(Vector2 force) => this.force += force;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal float Scale => Math.Max(Math.Abs(transform.localScale.x), Math.Abs(transform.localScale.y));
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public static class Physics2D
    {
        /// <summary>Solids this close count as touching, so a body pressed against another keeps its contact.</summary>
        const float ContactMargin = 0.01f;
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Step(float dt)
        {
            var live = Engine.Live().ToList();
            foreach (Rigidbody2D rb in live.Select(go => go.GetComponent<Rigidbody2D>()).Where(rb => rb != null))
            {
                rb.velocity = (rb.velocity + rb.force * dt) * (1f / (1f + rb.drag * dt));
                rb.force = Vector2.zero;
                rb.transform.position = rb.transform.position + (Vector3)(rb.velocity * dt);
            }

            var colliders = live.SelectMany(go => go.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    Contact(colliders[i], colliders[j], now);
            touching.IntersectWith(now);
        }

        static void Contact(Collider2D a, Collider2D b, HashSet<(Collider2D, Collider2D)> now)
        {
            GameObject ga = a.gameObject, gb = b.gameObject;
            Rigidbody2D ra = ga.GetComponent<Rigidbody2D>(), rb = gb.GetComponent<Rigidbody2D>();
            // As in Unity, an object destroyed during the step still meets the rest of its contacts in it.
            if (ga == gb || (ra == null && rb == null) || !a.enabled || !b.enabled)
                return;
            bool trigger = a.isTrigger || b.isTrigger;
            Overlap(a, b, out Vector2 normal, out float depth);
            if (depth < (trigger ? 0f : -ContactMargin))
                return;
            now.Add((a, b));
            bool entered = touching.Add((a, b));
            if (trigger)
            {
                if (entered)
                {
                    Engine.SendAll(ga, "OnTriggerEnter2D", b);
                    Engine.SendAll(gb, "OnTriggerEnter2D", a);
                }
                return;
            }
            if (depth > 0)
            {
                float share = ra != null && rb != null ? 0.5f : 1f;
                if (ra != null)
                    ga.transform.position = ga.transform.position - (Vector3)(normal * (depth * share));
                if (rb != null)
                    gb.transform.position = gb.transform.position + (Vector3)(normal * (depth * share));
            }
            string message = entered ? "OnCollisionEnter2D" : "OnCollisionStay2D";
            Engine.SendAll(ga, message, new Collision2D { gameObject = gb });
            Engine.SendAll(gb, message, new Collision2D { gameObject = ga });
        }

        /// <summary>How the two shapes meet: normal points from a to b, depth is how far they overlap.</summary>
        static void Overlap(Collider2D a, Collider2D b, out Vector2 normal, out float depth)
        {
            if (a is BoxCollider2D && b is CircleCollider2D)
            {
                Overlap(b, a, out normal, out depth);
                normal = normal * -1f;
                return;
            }
            Vector2 pa = a.transform.position, pb = b.transform.position;
            normal = new Vector2(0, 1);
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
            {
                Vector2 d = pb - pa;
                float distance = d.magnitude;
                if (distance > 1e-6f)
                    normal = d * (1f / distance);
                depth = ca.radius * ca.Scale + cb.radius * cb.Scale - distance;
                return;
            }
            Vector2 half = ((BoxCollider2D)b).size * (0.5f * b.Scale);
            if (a is CircleCollider2D circle)
            {
                // The circle's centre seen from the box, and the box's nearest point to it.
                Vector2 d = pa - pb;
                var nearest = new Vector2(Mathf.Clamp(d.x, -half.x, half.x), Mathf.Clamp(d.y, -half.y, half.y));
                float radius = circle.radius * circle.Scale;
                float distance = (d - nearest).magnitude;
                if (distance > 1e-6f)
                {
                    normal = (nearest - d) * (1f / distance);
                    depth = radius - distance;
                    return;
                }
                float inX = half.x - Math.Abs(d.x), inY = half.y - Math.Abs(d.y);
                normal = inX < inY ? new Vector2(d.x < 0 ? 1 : -1, 0) : new Vector2(0, d.y < 0 ? 1 : -1);
                depth = radius + Math.Min(inX, inY);
                return;
            }
            Vector2 halfA = ((BoxCollider2D)a).size * (0.5f * a.Scale);
            float dx = pb.x - pa.x, dy = pb.y - pa.y;
            float px = halfA.x + half.x - Math.Abs(dx), py = halfA.y + half.y - Math.Abs(dy);
            normal = px < py ? new Vector2(dx < 0 ? -1 : 1, 0) : new Vector2(0, dy < 0 ? -1 : 1);
            depth = Math.Min(px, py);
        }
    }
}
