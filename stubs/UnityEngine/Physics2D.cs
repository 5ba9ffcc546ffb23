// Stand-in of the game engine (UnityEngine): 2D physics reduced to what the scripts use. Bodies move
// where they are told; each fixed step, overlapping boxes and circles send trigger or collision
// messages to the scripts on both objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        public void MovePosition(Vector2 target)
        {
            // The body moves at once; Unity's MovePosition moves it during the next physics step.
            position = target;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal Vector2 Center
        {
            get
            {
                var s = transform.lossyScale;
                var p = transform.position;
                return new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y);
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal Vector2 Half
        {
            get
            {
                var s = transform.lossyScale;
                return new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2);
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius
        {
            get
            {
                var s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            }
        }
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
    }

    public static class Physics2D
    {
        static readonly HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore = true)
        {
            if (ignore) { ignored.Add((a, b)); ignored.Add((b, a)); }
            else { ignored.Remove((a, b)); ignored.Remove((b, a)); }
        }

        internal static void Clear()
        {
            ignored.Clear();
            touching.Clear();
        }

        /// <summary>
        /// One fixed step: pairs need a body on at least one side and not the same body on both.
        /// </summary>
        internal static void Step()
        {
            var live = Host.components.OfType<Collider2D>()
                .Where(c => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy).ToList();
            var bodies = live.ToDictionary(c => c, c => c.GetComponentInParent<Rigidbody2D>());
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    if (bodies[a] == null && bodies[b] == null) continue;
                    if (bodies[a] != null && ReferenceEquals(bodies[a], bodies[b])) continue;
                    if (ignored.Contains((a, b)) || !Overlap(a, b)) continue;
                    now.Add((a, b));
                }
            }
            var before = touching;
            touching = now;
            foreach (var pair in now)
            {
                bool entered = !before.Contains(pair);
                if (pair.Item1.isTrigger || pair.Item2.isTrigger)
                {
                    Notify(pair, entered ? "OnTriggerEnter2D" : "OnTriggerStay2D");
                }
                else if (entered)
                {
                    // Solid contacts get only this enter message; Unity also sends
                    // OnCollisionStay2D and OnCollisionExit2D, and neither is ever sent here.
                    Host.Send(pair.Item1.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = pair.Item2.gameObject });
                    Host.Send(pair.Item2.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = pair.Item1.gameObject });
                }
            }
            foreach (var pair in before.Where(p => !now.Contains(p)))
            {
                if ((pair.Item1.isTrigger || pair.Item2.isTrigger) && !pair.Item1.destroyed && !pair.Item2.destroyed)
                {
                    Notify(pair, "OnTriggerExit2D");
                }
            }
        }

        static void Notify((Collider2D, Collider2D) pair, string message)
        {
            if (pair.Item1.destroyed || pair.Item2.destroyed) return;
            Host.Send(pair.Item1.gameObject, message, pair.Item2);
            Host.Send(pair.Item2.gameObject, message, pair.Item1);
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is BoxCollider2D ba && b is BoxCollider2D bb)
            {
                Vector2 d = ba.Center - bb.Center, h = ba.Half + bb.Half;
                return Math.Abs(d.x) < h.x && Math.Abs(d.y) < h.y;
            }
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
            {
                return Vector2.Distance(ca.Center, cb.Center) < ca.WorldRadius + cb.WorldRadius;
            }
            var box = (a as BoxCollider2D) ?? (BoxCollider2D)b;
            var circle = (a as CircleCollider2D) ?? (CircleCollider2D)b;
            if (box == null || circle == null) return false;
            Vector2 c = circle.Center, bc = box.Center, bh = box.Half;
            var nearest = new Vector2(Math.Clamp(c.x, bc.x - bh.x, bc.x + bh.x), Math.Clamp(c.y, bc.y - bh.y, bc.y + bh.y));
            return Vector2.Distance(nearest, c) < circle.WorldRadius;
        }
    }
}
