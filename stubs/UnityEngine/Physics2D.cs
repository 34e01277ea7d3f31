// Stand-in for Unity's 2D physics (engine stand-in): Rigidbody2D moved by velocity, trigger colliders (box, circle) sending OnTriggerEnter2D.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1f;

        // A steady force, applied over one physics step.
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            // Unity's Rigidbody2D.AddForce also has an Impulse mode; this stub has only Force, and
            // the mode argument is never read.
            float k = Time.fixedDeltaTime / (mass > 0 ? mass : 1f);
            velocity = new Vector2(velocity.x + force.x * k, velocity.y + force.y * k);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal Rigidbody2D attachedRigidbody
        {
            get { for (var t = transform; t is not null; t = t.parent) { var r = t.go.GetComponent<Rigidbody2D>(); if (r is not null) return r; } return null; }
        }

        // World centre and half size (box) or radius (circle, half.x), from the transform's position and scale; rotation is ignored.
        internal virtual bool Shape(out Vector2 centre, out Vector2 half) { centre = new Vector2(0, 0); half = centre; return false; }
        internal Vector2 World(Vector2 local)
        {
            var s = transform.lossyScale;
            var p = transform.position;
            return new Vector2(p.x + local.x * s.x, p.y + local.y * s.y);
        }

        public bool OverlapPoint(Vector2 point)
        {
            bool box = Shape(out var c, out var h);
            float dx = point.x - c.x, dy = point.y - c.y;
            return box ? Math.Abs(dx) <= h.x && Math.Abs(dy) <= h.y : dx * dx + dy * dy <= h.x * h.x;
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            bool ba = a.Shape(out var ca, out var ha), bb = b.Shape(out var cb, out var hb);
            if (ba && bb) return Math.Abs(ca.x - cb.x) <= ha.x + hb.x && Math.Abs(ca.y - cb.y) <= ha.y + hb.y;
            if (!ba && !bb) { float dx = ca.x - cb.x, dy = ca.y - cb.y, r = ha.x + hb.x; return dx * dx + dy * dy <= r * r; }
            if (!ba) { var t = ca; ca = cb; cb = t; t = ha; ha = hb; hb = t; }
            float px = Math.Clamp(cb.x, ca.x - ha.x, ca.x + ha.x) - cb.x, py = Math.Clamp(cb.y, ca.y - ha.y, ca.y + ha.y) - cb.y;
            return px * px + py * py <= hb.x * hb.x;
        }

        // One physics step: bodies move by velocity, then each pair that starts to overlap gets OnTriggerEnter2D both ways.
        internal static void Step()
        {
            foreach (var r in EngineHost.comps.OfType<Rigidbody2D>().ToArray())
                if (!r.destroyed && !r.go.prefab && r.go.activeInHierarchy && (r.velocity.x != 0 || r.velocity.y != 0))
                {
                    var p = r.transform.position;
                    // Only velocity moves a body here, whereas Unity also applies gravity and drag
                    // to dynamic bodies.
                    r.transform.position = new Vector3(p.x + r.velocity.x * Time.fixedDeltaTime, p.y + r.velocity.y * Time.fixedDeltaTime, p.z);
                }
            var cols = EngineHost.comps.OfType<Collider2D>().Where(c => c.live).ToArray();
            var bodies = cols.Select(c => c.attachedRigidbody).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            var enter = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Length; i++)
                for (int j = i + 1; j < cols.Length; j++)
                {
                    // Unity sends OnTriggerEnter2D only when at least one of the two colliders is
                    // a trigger, but this stub never checks isTrigger. It also never sends
                    // OnTriggerStay2D or OnTriggerExit2D.
                    if ((bodies[i] is null && bodies[j] is null) || ReferenceEquals(bodies[i], bodies[j]) || !Overlap(cols[i], cols[j])) continue;
                    var pair = (cols[i], cols[j]);
                    now.Add(pair);
                    if (!touching.Contains(pair)) enter.Add(pair);
                }
            touching.Clear();
            touching.UnionWith(now);
            foreach (var (a, b) in enter)
            {
                if (!a.destroyed && !b.destroyed) Send(a, b);
                if (!a.destroyed && !b.destroyed) Send(b, a);
            }
        }

        static void Send(Collider2D to, Collider2D other)
        {
            foreach (var m in to.go.comps.OfType<MonoBehaviour>().ToArray())
                if (!m.destroyed) EngineHost.Call(m, "OnTriggerEnter2D", true, other);
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1), center;
        internal override bool Shape(out Vector2 c, out Vector2 half)
        {
            var s = transform.lossyScale;
            c = World(center);
            half = new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2);
            return true;
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        public Vector2 center;
        internal override bool Shape(out Vector2 c, out Vector2 half)
        {
            var s = transform.lossyScale;
            c = World(center);
            half = new Vector2(radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)), 0);
            return false;
        }
    }
}
