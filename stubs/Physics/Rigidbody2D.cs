// Stands in for the Unity engine's 2D physics: Rigidbody2D and its enums. Plain point-mass bodies:
// gravity, forces, impulses and linear drag, integrated by PhysicsWorld each fixed step. No rotation
// dynamics, no sleeping.

namespace UnityEngine
{
    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    [System.Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezeRotation = 4,
        FreezePosition = 3,
        FreezeAll = 7,
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1f;
        public float gravityScale = 1f;
        /// <summary>Linear damping: each step v *= 1 / (1 + drag * dt).</summary>
        public float drag;
        public float angularDrag = 0.05f;
        /// <summary>Kept for the scripts; bodies do not rotate.</summary>
        public float angularVelocity;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public RigidbodyConstraints2D constraints;

        internal Vector2 force;          // Force-mode forces, applied at the next step
        internal bool hasMoveTarget;
        internal Vector2 moveTarget;

        public Rigidbody2D()
        {
            PhysicsWorld.Register(this);
        }

        public bool isKinematic
        {
            get { return bodyType == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        public bool freezeRotation
        {
            get { return (constraints & RigidbodyConstraints2D.FreezeRotation) != 0; }
            set
            {
                if (value) constraints |= RigidbodyConstraints2D.FreezeRotation;
                else constraints &= ~RigidbodyConstraints2D.FreezeRotation;
            }
        }

        /// <summary>The body's world position (its transform's x and y).</summary>
        public Vector2 position
        {
            get { Vector3 p = transform.position; return new Vector2(p.x, p.y); }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        /// <summary>
        /// Force: adds force / mass * dt to the velocity at the next step. Impulse: adds impulse / mass
        /// now. Only dynamic bodies respond.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (bodyType != RigidbodyType2D.Dynamic) return;
            if (mode == ForceMode2D.Impulse) velocity += force / SafeMass;
            else this.force += force;
        }

        /// <summary>Moves the body to the position at the next step.</summary>
        public void MovePosition(Vector2 position)
        {
            hasMoveTarget = true;
            moveTarget = position;
        }

        internal float SafeMass { get { return mass > 1e-6f ? mass : 1e-6f; } }

        internal bool IsDynamic { get { return bodyType == RigidbodyType2D.Dynamic; } }

        internal Vector2 Constrain(Vector2 v)
        {
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0f;
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0f;
            return v;
        }
    }
}
