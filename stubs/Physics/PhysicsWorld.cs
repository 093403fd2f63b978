// Stands in for the Unity engine's physics simulation (not a Unity API): the registry of colliders
// and bodies and the fixed step that the engine stand-in calls after FixedUpdate.
//
// Each step: 3D bodies and 2D bodies are integrated (gravity, forces, drag, then position); then every
// pair of colliders that may interact is tested. A pair that touches now and did not touch last step
// gets OnTriggerEnter2D (either is a trigger) or OnCollisionEnter2D, sent to both sides. A solid pair
// that overlaps is separated along the contact normal and its approach speed along the normal is
// reversed (restitution 1, no friction), by the bodies' inverse masses.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the registered colliders and bodies that the queries and Step read. Step drops
    /// destroyed entries, integrates the 3D bodies and then the 2D bodies, and builds one group per
    /// attached Rigidbody2D (or per lone collider). It culls pairs by padded bounding boxes, then
    /// tests, records and pushes apart each pair before any message is sent. The touching set from
    /// the previous step is swapped with the current one each step, so a pair gets one enter
    /// message until it has been apart for a full step. Only enter messages exist here, unlike
    /// Unity, which also sends the Stay and Exit variants of OnTriggerEnter2D and
    /// OnCollisionEnter2D.
    /// </summary>
    internal static class PhysicsWorld
    {
        /// <summary>Colliders that come within this gap count as touching (Unity's default contact offset).</summary>
        const float ContactOffset = 0.01f;
        const float BroadPhasePad = 0.05f;

        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        static readonly List<Rigidbody2D> bodies2D = new List<Rigidbody2D>();
        static readonly List<Rigidbody> bodies3D = new List<Rigidbody>();

        static HashSet<Pair> touching = new HashSet<Pair>();
        static HashSet<Pair> touchingNow = new HashSet<Pair>();

        internal static void Register(Collider2D c) { colliders.Add(c); }
        internal static void Register(Rigidbody2D rb) { bodies2D.Add(rb); }
        internal static void Register(Rigidbody rb) { bodies3D.Add(rb); }

        /// <summary>
        /// An enabled collider on an active object of a loaded scene (not destroyed, not an asset), with
        /// its world shape.
        /// </summary>
        internal static bool Live(Collider2D c, out Shape2D shape)
        {
            shape = default(Shape2D);
            if (!Object.Alive(c) || !c.m_enabled) return false;
            GameObject go = c.m_gameObject;
            if (!Engine.InScene(go)) return false;
            return c.Compute(true, out shape);
        }

        static bool Live(Component body)
        {
            if (body == null) return false;
            GameObject go = body.gameObject;
            return go != null && Engine.InScene(go) && go.activeInHierarchy;
        }

        internal static void Step(float dt)
        {
            colliders.RemoveAll(c => c == null);
            bodies2D.RemoveAll(b => b == null);
            bodies3D.RemoveAll(b => b == null);

            foreach (Rigidbody rb in bodies3D)
            {
                if (Live(rb)) rb.Integrate(dt);
            }
            Integrate2D(dt);

            List<Event> events = Contacts();
            foreach (Event e in events)
            {
                Send(e.a, e.bodyA, e.b, e.bodyB, e.trigger);
                Send(e.b, e.bodyB, e.a, e.bodyA, e.trigger);
            }
        }

        // ---------------------------------------------------------------- bodies

        static void Integrate2D(float dt)
        {
            List<Rigidbody2D> live = new List<Rigidbody2D>();
            foreach (Rigidbody2D rb in bodies2D)
            {
                if (Live(rb) && rb.bodyType != RigidbodyType2D.Static) live.Add(rb);
            }
            // Parents first, so that a body under another moving body still ends at its own position.
            List<int> depth = new List<int>();
            foreach (Rigidbody2D rb in live) depth.Add(Depth(rb.transform));
            int[] order = new int[live.Count];
            for (int i = 0; i < order.Length; i++) order[i] = i;
            Array.Sort(order, (x, y) => depth[x] != depth[y] ? depth[x].CompareTo(depth[y]) : x.CompareTo(y));

            Vector3[] start = new Vector3[live.Count];
            for (int i = 0; i < live.Count; i++) start[i] = live[i].transform.position;

            foreach (int i in order)
            {
                Rigidbody2D rb = live[i];
                if (rb.IsDynamic)
                {
                    Vector2 v = rb.velocity + (Physics2D.gravity * rb.gravityScale + rb.force / rb.SafeMass) * dt;
                    v *= 1f / (1f + rb.drag * dt);
                    rb.velocity = rb.Constrain(v);
                }
                rb.force = Vector2.zero;
                Vector2 to = new Vector2(start[i].x, start[i].y) + rb.velocity * dt;
                if (rb.hasMoveTarget)
                {
                    to = rb.moveTarget;
                    rb.hasMoveTarget = false;
                }
                Vector3 now = rb.transform.position;
                if (now.x != to.x || now.y != to.y || now.z != start[i].z)
                    rb.transform.position = new Vector3(to.x, to.y, start[i].z);
            }
        }

        static int Depth(Transform t)
        {
            int d = 0;
            for (Transform p = t.parent; p != null; p = p.parent) d++;
            return d;
        }

        // ---------------------------------------------------------------- contacts

        /// <summary>The live colliders of one body (or one lone collider with no body).</summary>
        sealed class Group
        {
            public Rigidbody2D body;
            public bool dynamic, moving, hasTrigger;
            public readonly List<Collider2D> items = new List<Collider2D>();
            public readonly List<Box> boxes = new List<Box>();
            public Box box = Box.Empty;
        }

        struct Box
        {
            public float minX, minY, maxX, maxY;
            public static readonly Box Empty = new Box
            {
                minX = float.PositiveInfinity, minY = float.PositiveInfinity,
                maxX = float.NegativeInfinity, maxY = float.NegativeInfinity,
            };
            public bool Overlaps(Box o)
            {
                return minX <= o.maxX && o.minX <= maxX && minY <= o.maxY && o.minY <= maxY;
            }
            public void Add(Box o)
            {
                minX = MathF.Min(minX, o.minX); minY = MathF.Min(minY, o.minY);
                maxX = MathF.Max(maxX, o.maxX); maxY = MathF.Max(maxY, o.maxY);
            }
        }

        struct Event
        {
            public Collider2D a, b;
            public Rigidbody2D bodyA, bodyB;
            public bool trigger;
        }

        static List<Event> Contacts()
        {
            List<Group> withBody = new List<Group>();
            List<Group> lone = new List<Group>();
            Dictionary<Rigidbody2D, Group> byBody = new Dictionary<Rigidbody2D, Group>(ReferenceEqualityComparer.Instance);
            foreach (Collider2D c in colliders)
            {
                Shape2D s;
                if (!Live(c, out s)) continue;
                Rigidbody2D rb = c.attachedRigidbody;
                Group g;
                if (rb == null)
                {
                    g = new Group();
                    lone.Add(g);
                }
                else if (!byBody.TryGetValue(rb, out g))
                {
                    g = new Group { body = rb, dynamic = rb.IsDynamic, moving = rb.bodyType != RigidbodyType2D.Static };
                    byBody.Add(rb, g);
                    withBody.Add(g);
                }
                float ex, ey;
                s.Extents(out ex, out ey);
                float pad = ContactOffset + BroadPhasePad;
                Box b = new Box { minX = s.center.x - ex - pad, minY = s.center.y - ey - pad, maxX = s.center.x + ex + pad, maxY = s.center.y + ey + pad };
                g.items.Add(c);
                g.boxes.Add(b);
                g.box.Add(b);
                if (c.isTrigger) g.hasTrigger = true;
            }

            List<Event> events = new List<Event>();
            touchingNow.Clear();
            for (int i = 0; i < withBody.Count; i++)
            {
                for (int j = i + 1; j < withBody.Count; j++) Test(withBody[i], withBody[j], events);
                foreach (Group g in lone) Test(withBody[i], g, events);
            }
            HashSet<Pair> swap = touching;
            touching = touchingNow;
            touchingNow = swap;
            return events;
        }

        static void Test(Group ga, Group gb, List<Event> events)
        {
            // Solid pairs need a dynamic body; trigger pairs need a (non-static) body.
            bool solidOk = ga.dynamic || gb.dynamic;
            bool triggerOk = (ga.hasTrigger || gb.hasTrigger) && (ga.moving || gb.moving);
            if (!solidOk && !triggerOk) return;
            if (!ga.box.Overlaps(gb.box)) return;

            for (int i = 0; i < ga.items.Count; i++)
            {
                if (!ga.boxes[i].Overlaps(gb.box)) continue;
                Collider2D a = ga.items[i];
                for (int j = 0; j < gb.items.Count; j++)
                {
                    if (!ga.boxes[i].Overlaps(gb.boxes[j])) continue;
                    Collider2D b = gb.items[j];
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (trigger ? !triggerOk : !solidOk) continue;

                    Vector2 n;
                    float sep = Geometry2D.Separation(a.WorldShape(), b.WorldShape(), out n);
                    if (trigger ? sep >= 0f : sep > ContactOffset) continue;

                    Pair key = new Pair(a, b);
                    touchingNow.Add(key);
                    if (!touching.Contains(key))
                        events.Add(new Event { a = a, b = b, bodyA = ga.body, bodyB = gb.body, trigger = trigger });
                    if (!trigger && sep < 0f) Resolve(ga, gb, n, -sep);
                }
            }
        }

        /// <summary>
        /// Pushes the dynamic side(s) apart along n (which points from b to a) by depth, shared by
        /// inverse mass, and reverses the approach speed along n (restitution 1).
        /// </summary>
        static void Resolve(Group ga, Group gb, Vector2 n, float depth)
        {
            float invA = ga.dynamic ? 1f / ga.body.SafeMass : 0f;
            float invB = gb.dynamic ? 1f / gb.body.SafeMass : 0f;
            float inv = invA + invB;
            if (inv <= 0f) return;

            if (invA > 0f) Move(ga.body, n * (depth * invA / inv));
            if (invB > 0f) Move(gb.body, n * (-depth * invB / inv));

            Vector2 va = ga.body != null ? ga.body.velocity : Vector2.zero;
            Vector2 vb = gb.body != null ? gb.body.velocity : Vector2.zero;
            Vector2 rel = va - vb;
            float vn = rel.x * n.x + rel.y * n.y;
            if (vn >= 0f) return;
            // The impulse is twice the approach speed over the summed inverse masses, so the
            // bodies bounce back with all their normal speed and keep all their tangential speed.
            // Unity's default 2D physics material has friction 0.4 and bounciness 0, so there a
            // plain contact stops the approach instead of reversing it and also slows the sliding.
            float j = -2f * vn / inv;
            if (invA > 0f) ga.body.velocity = ga.body.Constrain(va + n * (j * invA));
            if (invB > 0f) gb.body.velocity = gb.body.Constrain(vb - n * (j * invB));
        }

        static void Move(Rigidbody2D rb, Vector2 delta)
        {
            delta = rb.Constrain(delta);
            Vector3 p = rb.transform.position;
            rb.transform.position = new Vector3(p.x + delta.x, p.y + delta.y, p.z);
        }

        // ---------------------------------------------------------------- messages

        static void Send(Collider2D self, Rigidbody2D selfBody, Collider2D other, Rigidbody2D otherBody, bool trigger)
        {
            if (self == null || other == null) return;
            string message = trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D";
            GameObject go = self.gameObject;
            if (Alive(go))
                go.SendMessage(message, trigger ? (object)other : new Collision2D(other, self, otherBody, selfBody), SendMessageOptions.DontRequireReceiver);
            if (selfBody == null) return;
            GameObject bodyGo = selfBody.gameObject;
            if (!ReferenceEquals(bodyGo, go) && Alive(bodyGo))
                bodyGo.SendMessage(message, trigger ? (object)other : new Collision2D(other, self, otherBody, selfBody), SendMessageOptions.DontRequireReceiver);
        }

        static bool Alive(GameObject go)
        {
            return go != null && go.activeInHierarchy;
        }

        /// <summary>An unordered pair of colliders, compared by reference.</summary>
        readonly struct Pair : IEquatable<Pair>
        {
            readonly Collider2D a, b;

            public Pair(Collider2D a, Collider2D b)
            {
                this.a = a;
                this.b = b;
            }

            public bool Equals(Pair o)
            {
                return (ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b)) || (ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a));
            }

            public override bool Equals(object obj)
            {
                return obj is Pair p && Equals(p);
            }

            public override int GetHashCode()
            {
                return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b);
            }
        }
    }
}
