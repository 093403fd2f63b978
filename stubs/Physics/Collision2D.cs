// Stands in for the Unity engine's 2D physics: Collision2D (the argument of OnCollisionEnter2D) and
// RaycastHit2D (the result of Physics2D.CircleCast).

namespace UnityEngine
{
    public class Collision2D
    {
        /// <summary>The other collider in the contact.</summary>
        public Collider2D collider { get; }
        /// <summary>The receiver's own collider in the contact.</summary>
        public Collider2D otherCollider { get; }
        /// <summary>The other collider's Rigidbody2D, or null.</summary>
        public Rigidbody2D rigidbody { get; }
        public Rigidbody2D otherRigidbody { get; }

        internal Collision2D(Collider2D collider, Collider2D otherCollider, Rigidbody2D rigidbody, Rigidbody2D otherRigidbody)
        {
            this.collider = collider;
            this.otherCollider = otherCollider;
            this.rigidbody = rigidbody;
            this.otherRigidbody = otherRigidbody;
        }

        /// <summary>As in Unity: the other body's object if it has a body, else the other collider's object.</summary>
        public GameObject gameObject
        {
            get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; }
        }
    }

    public struct RaycastHit2D
    {
        /// <summary>The collider hit, or null when nothing was hit.</summary>
        public Collider2D collider { get; internal set; }
        /// <summary>The point on the collider's surface where the cast shape touched it.</summary>
        public Vector2 point { get; internal set; }
        /// <summary>The surface normal at the hit, pointing back toward the cast.</summary>
        public Vector2 normal { get; internal set; }
        /// <summary>How far the shape travelled along the (normalized) direction before touching.</summary>
        public float distance { get; internal set; }
        /// <summary>distance as a fraction of the cast's maximum distance.</summary>
        public float fraction { get; internal set; }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }
}
