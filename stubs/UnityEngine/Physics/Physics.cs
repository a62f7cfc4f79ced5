// Stand-in for the Unity engine (UnityEngine): Physics queries, Ray, RaycastHit, Collision, ContactPoint.
// There is no physics world: every cast and overlap finds nothing.
namespace UnityEngine
{
    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default(RaycastHit);
            return false;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            return false;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            hitInfo = default(RaycastHit);
            return false;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return new Collider[0];
        }

        public static Collider[] OverlapCapsule(Vector3 point0, Vector3 point1, float radius)
        {
            return new Collider[0];
        }

        public static int BoxCastNonAlloc(Vector3 center, Vector3 halfExtents, Vector3 direction, RaycastHit[] results)
        {
            return 0;
        }
    }

    public struct Ray
    {
        private readonly Vector3 _origin;
        private readonly Vector3 _direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            _origin = origin;
            _direction = direction.normalized;
        }

        public Vector3 origin
        {
            get { return _origin; }
        }

        public Vector3 direction
        {
            get { return _direction; }
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public Collider collider;

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }
    }

    public class Collision
    {
        public GameObject gameObject { get; private set; }
        public Transform transform { get; private set; }
        public ContactPoint[] contacts { get; private set; } = new ContactPoint[0];
    }

    public struct ContactPoint
    {
        public Vector3 normal { get; private set; }
    }
}
