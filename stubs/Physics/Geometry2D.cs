// Stands in for the Unity engine's 2D physics: the plain shape maths (circles and boxes) behind
// contacts, overlap queries and circle casts. Not part of Unity's API.
using System;

namespace UnityEngine
{
    /// <summary>A collider's shape in world space: a circle, or a box with its two axes and half size.</summary>
    internal struct Shape2D
    {
        internal bool isBox;
        internal Vector2 center;
        internal float radius;
        internal Vector2 axisX, axisY, half;

        internal static Shape2D Circle(Vector2 center, float radius)
        {
            return new Shape2D { center = center, radius = radius };
        }

        internal void Extents(out float ex, out float ey)
        {
            if (!isBox) { ex = radius; ey = radius; return; }
            ex = MathF.Abs(axisX.x) * half.x + MathF.Abs(axisY.x) * half.y;
            ey = MathF.Abs(axisX.y) * half.x + MathF.Abs(axisY.y) * half.y;
        }
    }

    internal static class Geometry2D
    {
        static float Dot(Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }
        static float Sign(float v) { return v < 0f ? -1f : 1f; }

        /// <summary>
        /// Signed distance between two shapes (negative = depth of overlap) and the unit normal that
        /// points from b toward a, i.e. the way to push a out of b.
        /// </summary>
        internal static float Separation(Shape2D a, Shape2D b, out Vector2 normal)
        {
            if (!a.isBox && !b.isBox)
            {
                Vector2 d = a.center - b.center;
                float dist = MathF.Sqrt(Dot(d, d));
                normal = dist > 1e-6f ? new Vector2(d.x / dist, d.y / dist) : new Vector2(0f, 1f);
                return dist - a.radius - b.radius;
            }
            if (!a.isBox) return CircleBox(a, b, out normal);
            if (!b.isBox)
            {
                float s = CircleBox(b, a, out normal);
                normal = new Vector2(-normal.x, -normal.y);
                return s;
            }
            return BoxBox(a, b, out normal);
        }

        // Circle c against box b; the normal points from the box toward the circle.
        static float CircleBox(Shape2D c, Shape2D b, out Vector2 normal)
        {
            Vector2 d = c.center - b.center;
            float lx = Dot(d, b.axisX), ly = Dot(d, b.axisY);
            if (MathF.Abs(lx) > b.half.x || MathF.Abs(ly) > b.half.y)
            {
                float qx = Math.Clamp(lx, -b.half.x, b.half.x), qy = Math.Clamp(ly, -b.half.y, b.half.y);
                float dx = lx - qx, dy = ly - qy;
                float dist = MathF.Sqrt(dx * dx + dy * dy);
                normal = (b.axisX * (dx / dist)) + (b.axisY * (dy / dist));
                return dist - c.radius;
            }
            // Centre inside the box: leave by the nearest face.
            float penX = b.half.x - MathF.Abs(lx), penY = b.half.y - MathF.Abs(ly);
            if (penX < penY)
            {
                normal = b.axisX * Sign(lx);
                return -(penX + c.radius);
            }
            normal = b.axisY * Sign(ly);
            return -(penY + c.radius);
        }

        // Separating-axis test of two boxes: the axis of least overlap gives the normal.
        static float BoxBox(Shape2D a, Shape2D b, out Vector2 normal)
        {
            Vector2 d = a.center - b.center;
            float best = float.NegativeInfinity;
            normal = new Vector2(0f, 1f);
            Vector2[] axes = { a.axisX, a.axisY, b.axisX, b.axisY };
            foreach (Vector2 l in axes)
            {
                float pa = a.half.x * MathF.Abs(Dot(a.axisX, l)) + a.half.y * MathF.Abs(Dot(a.axisY, l));
                float pb = b.half.x * MathF.Abs(Dot(b.axisX, l)) + b.half.y * MathF.Abs(Dot(b.axisY, l));
                float dl = Dot(d, l);
                float sep = MathF.Abs(dl) - pa - pb;
                if (sep > best)
                {
                    best = sep;
                    normal = l * Sign(dl);
                }
            }
            return best;
        }

        /// <summary>
        /// Sweeps a circle (origin o, radius r) along the unit direction dir for up to maxDist and
        /// reports the travel t at first touch of shape s and the surface normal there. A circle that
        /// already overlaps s at the start hits at t = 0 with the normal opposite to dir (as Unity does).
        /// </summary>
        internal static bool CircleCast(Vector2 o, float r, Vector2 dir, float maxDist, Shape2D s,
            out float t, out Vector2 normal)
        {
            t = 0f;
            normal = new Vector2(-dir.x, -dir.y);
            Vector2 unused;
            if (Separation(Shape2D.Circle(o, r), s, out unused) < 0f) return true;
            if (Dot(dir, dir) < 1e-12f) return false;

            if (!s.isBox)
            {
                if (!RayCircle(o, dir, s.center, r + s.radius, out t) || t > maxDist) return false;
                Vector2 n = o + dir * t - s.center;
                normal = n / (r + s.radius);
                return true;
            }

            // In the box's frame: a ray against the box grown by r (flat faces, rounded corners).
            Vector2 d0 = o - s.center;
            Vector2 lo = new Vector2(Dot(d0, s.axisX), Dot(d0, s.axisY));
            Vector2 ld = new Vector2(Dot(dir, s.axisX), Dot(dir, s.axisY));
            float ex = s.half.x + r, ey = s.half.y + r;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            int axis = 0;
            float axisSign = 0f;
            if (!Slab(lo.x, ld.x, ex, 0, ref tMin, ref tMax, ref axis, ref axisSign)) return false;
            if (!Slab(lo.y, ld.y, ey, 1, ref tMin, ref tMax, ref axis, ref axisSign)) return false;
            if (tMin > tMax || tMax < 0f || tMin > maxDist) return false;

            Vector2 p = tMin >= 0f ? lo + ld * tMin : lo;
            Vector2 local;
            if (tMin >= 0f && (MathF.Abs(p.x) <= s.half.x || MathF.Abs(p.y) <= s.half.y))
            {
                t = tMin;
                local = axis == 0 ? new Vector2(axisSign, 0f) : new Vector2(0f, axisSign);
            }
            else
            {
                // Corner region: the ray against the circle of radius r around that corner.
                Vector2 corner = new Vector2(Sign(p.x) * s.half.x, Sign(p.y) * s.half.y);
                if (!RayCircle(lo, ld, corner, r, out t) || t > maxDist) return false;
                local = (lo + ld * t - corner) / r;
            }
            normal = s.axisX * local.x + s.axisY * local.y;
            return true;
        }

        static bool Slab(float o, float d, float e, int index, ref float tMin, ref float tMax,
            ref int axis, ref float axisSign)
        {
            if (MathF.Abs(d) < 1e-9f) return MathF.Abs(o) <= e;
            float t1 = (-e - o) / d, t2 = (e - o) / d;
            if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
            if (t1 > tMin) { tMin = t1; axis = index; axisSign = d > 0f ? -1f : 1f; }
            if (t2 < tMax) tMax = t2;
            return true;
        }

        // First t >= 0 where the ray o + d t (d unit length) meets the circle (c, radius).
        static bool RayCircle(Vector2 o, Vector2 d, Vector2 c, float radius, out float t)
        {
            t = 0f;
            Vector2 m = o - c;
            float b = Dot(m, d);
            float cc = Dot(m, m) - radius * radius;
            if (cc > 0f && b > 0f) return false;
            float disc = b * b - cc;
            if (disc < 0f) return false;
            t = MathF.Max(0f, -b - MathF.Sqrt(disc));
            return true;
        }
    }
}
