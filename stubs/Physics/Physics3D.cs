// Stands in for the Unity engine's 3D physics, as far as this game uses it: Physics.gravity, the
// Rigidbody that pans the cameras (velocity, forces, drag), and Collider/CapsuleCollider, which only
// carry `enabled` (there are no 3D collisions here).

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        /// <summary>Linear damping: each step v *= 1 / (1 + drag * dt).</summary>
        public float drag;
        public bool useGravity = true;
        public bool isKinematic;

        Vector3 force;

        public Rigidbody()
        {
            PhysicsWorld.Register(this);
        }

        /// <summary>The body's world position (its transform's).</summary>
        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            float m = mass > 1e-6f ? mass : 1e-6f;
            switch (mode)
            {
                case ForceMode.Force: this.force += force; break;
                case ForceMode.Acceleration: this.force += force * m; break;
                case ForceMode.Impulse: velocity += force / m; break;
                default: velocity += force; break;
            }
        }

        internal void Integrate(float dt)
        {
            Vector3 f = force;
            force = Vector3.zero;
            if (isKinematic) return;
            float m = mass > 1e-6f ? mass : 1e-6f;
            Vector3 v = velocity + (f / m) * dt;
            if (useGravity) v += Physics.gravity * dt;
            v *= 1f / (1f + drag * dt);
            velocity = v;
            if (v != Vector3.zero) transform.position += v * dt;
        }
    }

    public class Collider : Behaviour
    {
    }

    public class CapsuleCollider : Collider
    {
    }
}
