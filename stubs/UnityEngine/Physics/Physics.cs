// Stand-in for the Unity engine (UnityEngine): Physics queries, Ray, RaycastHit, Collision, ContactPoint.
// There is no simulation: the queries answer from the enabled colliders of active objects by their bounds (Colliders.cs).
// A ray hits a box that it enters from outside within its distance, nearest first (a box it starts in is not hit, as in
// the engine); casts skip the "Ignore Raycast" layer. Overlaps find the boxes that they touch. The player loop calls
// SendContacts after FixedUpdate: OnTriggerEnter/OnTriggerExit when a trigger's box starts or stops overlapping another
// collider's, OnCollisionEnter when a collider with a non-kinematic Rigidbody starts touching a solid one.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        private const int IgnoreRaycastLayer = 2;
        private static readonly HashSet<KeyValuePair<Collider, Collider>> Touching = new HashSet<KeyValuePair<Collider, Collider>>();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray, out hitInfo, Mathf.Infinity);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, Mathf.Infinity);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            foreach (var c in Engine.LiveColliders())
            {
                float distance;
                Vector3 normal;
                if (c.gameObject.layer == IgnoreRaycastLayer || !Enters(c.bounds, ray, out distance, out normal)) continue;
                if (distance > maxDistance || found && distance >= hitInfo.distance) continue;
                hitInfo = new RaycastHit { point = ray.origin + ray.direction * distance, normal = normal, distance = distance, collider = c };
                found = true;
            }
            return found;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return Engine.LiveColliders().Where(c => c.bounds.SqrDistance(position) <= radius * radius).ToArray();
        }

        public static Collider[] OverlapCapsule(Vector3 point0, Vector3 point1, float radius)
        {
            var box = new Bounds(point0, Vector3.zero);
            box.Encapsulate(point1);
            box.Expand(2f * radius);
            return Engine.LiveColliders().Where(c => c.bounds.Intersects(box)).ToArray();
        }

        // The box (turning is not applied) swept along the direction: each collider it touches within the distance, those
        // it starts in at distance 0.
        public static int BoxCastNonAlloc(Vector3 center, Vector3 halfExtents, Vector3 direction, RaycastHit[] results, Quaternion orientation, float maxDistance)
        {
            var ray = new Ray(center, direction);
            int count = 0;
            foreach (var c in Engine.LiveColliders())
            {
                if (count == results.Length) break;
                if (c.gameObject.layer == IgnoreRaycastLayer) continue;
                var box = c.bounds;
                box.extents += halfExtents;
                float distance;
                Vector3 normal;
                if (box.Contains(center)) results[count++] = new RaycastHit { normal = -ray.direction, collider = c };
                else if (Enters(box, ray, out distance, out normal) && distance <= maxDistance) results[count++] = new RaycastHit { point = ray.origin + ray.direction * distance, normal = normal, distance = distance, collider = c };
            }
            return count;
        }

        // The ray's entry into the box from outside: its distance and the face's normal.
        private static bool Enters(Bounds box, Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            int axis = -1;
            Vector3 min = box.min, max = box.max, o = ray.origin, d = ray.direction;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                if (t1 > near) { near = t1; axis = i; }
                if (t2 < far) far = t2;
            }
            if (axis < 0 || near <= 0f || near > far) return false;
            distance = near;
            normal[axis] = d[axis] > 0f ? -1f : 1f;
            return true;
        }

        // The highest top of a solid collider under the point, between the lowest and highest heights given (CharacterController.Move).
        internal static bool GroundBelow(Collider self, Vector3 foot, float highest, float lowest, out float ground)
        {
            ground = float.NegativeInfinity;
            foreach (var c in Engine.LiveColliders())
            {
                if (c.isTrigger || c.transform.IsChildOf(self.transform)) continue;
                var b = c.bounds;
                float top = b.max.y;
                if (foot.x < b.min.x || foot.x > b.max.x || foot.z < b.min.z || foot.z > b.max.z || top > highest || top < lowest) continue;
                ground = Mathf.Max(ground, top);
            }
            return ground > float.NegativeInfinity;
        }

        // The contacts of this frame against the last frame's: the messages go to the scripts of both colliders' objects.
        internal static void SendContacts()
        {
            var live = Engine.LiveColliders();
            var boxes = live.ToDictionary(c => c, c => c.bounds);
            var now = new HashSet<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < live.Count; i++)
            {
                var a = live[i];
                var body = a.attachedRigidbody;
                bool moving = !a.isTrigger && body != null && !body.isKinematic;
                if (!a.isTrigger && !moving) continue;
                for (int j = 0; j < live.Count; j++)
                {
                    var b = live[j];
                    if (a.gameObject == b.gameObject || (b.isTrigger && (!a.isTrigger || j < i)) || (!a.isTrigger && b.attachedRigidbody == body)) continue;
                    var pair = new KeyValuePair<Collider, Collider>(a, b);
                    if (boxes[a].Intersects(boxes[b]) && now.Add(pair) && !Touching.Contains(pair)) Enter(a, b);
                }
            }
            foreach (var pair in Touching) if (!now.Contains(pair) && boxes.ContainsKey(pair.Key) && boxes.ContainsKey(pair.Value) && pair.Key.isTrigger) Exit(pair.Key, pair.Value);
            Touching.Clear();
            Touching.UnionWith(now);
        }

        private static void Enter(Collider a, Collider b)
        {
            if (a.isTrigger || b.isTrigger)
            {
                Send(a, "OnTriggerEnter", b);
                Send(b, "OnTriggerEnter", a);
                return;
            }
            Send(a, "OnCollisionEnter", new Collision(b, a));
            Send(b, "OnCollisionEnter", new Collision(a, b));
        }

        private static void Exit(Collider a, Collider b)
        {
            Send(a, "OnTriggerExit", b);
            Send(b, "OnTriggerExit", a);
        }

        private static void Send(Collider to, string message, object value)
        {
            foreach (var script in to.gameObject.GetComponents<MonoBehaviour>()) Messages.Send(script, message, value);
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
        public float distance;
        public Collider collider;

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }
    }

    public class Collision
    {
        internal Collision(Collider other, Collider self)
        {
            gameObject = other.gameObject;
            transform = other.transform;
            var point = other.bounds.ClosestPoint(self.bounds.center);
            contacts = new[] { new ContactPoint { normal = (self.bounds.center - point).normalized } };
        }

        public GameObject gameObject { get; private set; }
        public Transform transform { get; private set; }
        public ContactPoint[] contacts { get; private set; } = new ContactPoint[0];
    }

    public struct ContactPoint
    {
        public Vector3 normal { get; internal set; }
    }
}
