// Stand-in for the Unity engine (UnityEngine): Rigidbody and ForceMode. A holder of what is set (mass,
// velocity, isKinematic); there is no physics world, so forces move nothing.
namespace UnityEngine
{
    public enum ForceMode
    {
        Impulse = 1
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public Vector3 velocity;
        public bool isKinematic;
        public bool useGravity = true;

        public void AddForce(Vector3 force)
        {
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
        {
        }

        public void AddTorque(Vector3 torque)
        {
        }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
        {
        }
    }
}
