// Stands in for the Unity engine's 2D physics: Physics2D gravity and the queries the game uses
// (OverlapCircle, OverlapCircleAll, CircleCast). Queries see every enabled collider on an active
// in-scene object, triggers included, on the layers of the mask (default: all but "Ignore Raycast",
// as in Unity), and read the transforms as they are now.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        const int DefaultRaycastLayers = ~(1 << 2);

        public static Vector2 gravity = new Vector2(0f, -9.81f);

        /// <summary>
        /// A collider overlapping the circle, or null. With several, the one whose centre is nearest
        /// to the point (Unity leaves the choice open).
        /// </summary>
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            Shape2D probe = Shape2D.Circle(point, radius);
            Collider2D best = null;
            float bestDist = float.PositiveInfinity;
            List<Collider2D> all = PhysicsWorld.colliders;
            for (int i = 0; i < all.Count; i++)
            {
                Collider2D c = all[i];
                Shape2D s;
                if (!Overlaps(c, probe, layerMask, out s)) continue;
                Vector2 d = s.center - point;
                float dist = d.x * d.x + d.y * d.y;
                if (dist < bestDist)
                {
                    best = c;
                    bestDist = dist;
                }
            }
            return best;
        }

        /// <summary>Every collider overlapping the circle, in the order they were created.</summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            Shape2D probe = Shape2D.Circle(point, radius);
            List<Collider2D> found = new List<Collider2D>();
            List<Collider2D> all = PhysicsWorld.colliders;
            for (int i = 0; i < all.Count; i++)
            {
                Shape2D s;
                if (Overlaps(all[i], probe, layerMask, out s)) found.Add(all[i]);
            }
            return found.ToArray();
        }

        /// <summary>
        /// Sweeps a circle from origin along direction for up to distance and returns the first collider
        /// it touches, with the contact point, the surface normal, the distance and the fraction. A
        /// collider already overlapping the circle at the origin is hit at distance 0 with the normal
        /// opposite to the direction. No hit: a result whose collider is null (false as a bool).
        /// </summary>
        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction,
            float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            float len = MathF.Sqrt(direction.x * direction.x + direction.y * direction.y);
            Vector2 dir = len > 1e-9f ? new Vector2(direction.x / len, direction.y / len) : new Vector2(0f, 0f);
            if (distance < 0f) distance = 0f;

            RaycastHit2D hit = new RaycastHit2D();
            float bestT = float.PositiveInfinity;
            List<Collider2D> all = PhysicsWorld.colliders;
            for (int i = 0; i < all.Count; i++)
            {
                Collider2D c = all[i];
                Shape2D s;
                if (!InMask(c, layerMask) || !PhysicsWorld.Live(c, out s)) continue;
                float t;
                Vector2 n;
                if (!Geometry2D.CircleCast(origin, radius, dir, distance, s, out t, out n) || t >= bestT) continue;
                bestT = t;
                Vector2 centroid = origin + dir * t;
                hit.collider = c;
                hit.normal = n;
                hit.point = t > 0f ? centroid - n * radius : origin;
                hit.distance = t;
                hit.fraction = float.IsInfinity(distance) || distance <= 0f ? 0f : t / distance;
            }
            return hit;
        }

        static bool InMask(Collider2D c, int layerMask)
        {
            GameObject go = c.m_gameObject;
            return go != null && (layerMask & (1 << go.layer)) != 0;
        }

        static bool Overlaps(Collider2D c, Shape2D probe, int layerMask, out Shape2D s)
        {
            s = default(Shape2D);
            if (!InMask(c, layerMask) || !PhysicsWorld.Live(c, out s)) return false;
            Vector2 n;
            return Geometry2D.Separation(s, probe, out n) < 1e-5f;
        }
    }
}
