// Stands in for the Unity engine's 2D physics: Collider2D, CircleCollider2D and BoxCollider2D.
// Shapes are read from the transform each time they are used, so moves reach physics at once.
using System;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Collider2D()
        {
            PhysicsWorld.Register(this);
        }

        /// <summary>The nearest Rigidbody2D on this object or up its parents.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D rb = t.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        /// <summary>World-space axis-aligned box around the collider (z extent 0).</summary>
        public Bounds bounds
        {
            get
            {
                Shape2D s;
                Compute(false, out s);
                float ex, ey;
                s.Extents(out ex, out ey);
                return new Bounds(new Vector3(s.center.x, s.center.y, transform.position.z), new Vector3(ex * 2f, ey * 2f, 0f));
            }
        }

        internal Shape2D WorldShape()
        {
            Shape2D s;
            Compute(false, out s);
            return s;
        }

        /// <summary>
        /// The world shape, from one walk up the hierarchy (the same maths as Transform.TransformPoint
        /// and lossyScale). With requireActive, false as soon as the object or a parent is inactive.
        /// </summary>
        internal bool Compute(bool requireActive, out Shape2D shape)
        {
            shape = default(Shape2D);
            Vector3 v = new Vector3(offset.x, offset.y, 0f);
            Vector3 scale = new Vector3(1f, 1f, 1f);
            Quaternion rot = Quaternion.identity;
            for (Transform t = m_gameObject.m_transform; t != null; t = t.m_parent)
            {
                if (requireActive && !t.m_gameObject.m_activeSelf) return false;
                Vector3 ls = t.ls;
                v = new Vector3(v.x * ls.x, v.y * ls.y, v.z * ls.z);
                Quaternion q = t.lr;
                if (q.x != 0f || q.y != 0f || q.z != 0f)
                {
                    v = q * v;
                    rot = q * rot;
                }
                v += t.lp;
                scale = new Vector3(scale.x * ls.x, scale.y * ls.y, scale.z * ls.z);
            }
            shape = MakeShape(new Vector2(v.x, v.y), scale, rot);
            return true;
        }

        internal virtual Shape2D MakeShape(Vector2 center, Vector3 lossyScale, Quaternion rotation)
        {
            return Shape2D.Circle(center, 0f);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        // World radius: the local radius times the larger of |lossyScale.x| and |lossyScale.y|.
        internal override Shape2D MakeShape(Vector2 center, Vector3 s, Quaternion rotation)
        {
            return Shape2D.Circle(center, radius * MathF.Max(MathF.Abs(s.x), MathF.Abs(s.y)));
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        // World box: size scaled by |lossyScale|, turned by the transform's rotation about z.
        internal override Shape2D MakeShape(Vector2 center, Vector3 s, Quaternion rotation)
        {
            Vector3 right = rotation * new Vector3(1f, 0f, 0f);
            float len = MathF.Sqrt(right.x * right.x + right.y * right.y);
            Vector2 ax = len > 1e-6f ? new Vector2(right.x / len, right.y / len) : new Vector2(1f, 0f);
            return new Shape2D
            {
                isBox = true,
                center = center,
                axisX = ax,
                axisY = new Vector2(-ax.y, ax.x),
                half = new Vector2(size.x * MathF.Abs(s.x) * 0.5f, size.y * MathF.Abs(s.y) * 0.5f),
            };
        }
    }
}
