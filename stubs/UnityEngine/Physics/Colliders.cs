// Stand-in for the Unity engine (UnityEngine): Collider and its kinds. Holders of what is set (enabled, isTrigger,
// center, size, radius, height); bounds are the world axis-aligned box of the shape, following the transform. The
// physics queries and the player loop's contacts read these bounds (Physics.cs).
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        // The world box around a local box of this collider's transform.
        protected Bounds WorldBox(Vector3 localCenter, Vector3 localSize)
        {
            Vector3 position = transform.position, scale = transform.lossyScale;
            Quaternion rotation = transform.rotation;
            var result = new Bounds(position + rotation * Vector3.Scale(scale, localCenter), Vector3.zero);
            for (int corner = 0; corner < 8; corner++)
            {
                var offset = new Vector3((corner & 1) == 0 ? -0.5f : 0.5f, (corner & 2) == 0 ? -0.5f : 0.5f, (corner & 4) == 0 ? -0.5f : 0.5f);
                result.Encapsulate(position + rotation * Vector3.Scale(scale, localCenter + Vector3.Scale(offset, localSize)));
            }
            return result;
        }

        // A capsule of this transform (direction 0, 1, 2: x, y, z) as its world box.
        protected Bounds CapsuleBox(Vector3 localCenter, float radius, float height, int direction)
        {
            var size = new Vector3(2f * radius, 2f * radius, 2f * radius);
            size[direction] = Mathf.Max(height, 2f * radius);
            return WorldBox(localCenter, size);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get { return WorldBox(center, size); }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                float diameter = 2f * radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
                return new Bounds(transform.TransformPoint(center), new Vector3(diameter, diameter, diameter));
            }
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        public override Bounds bounds
        {
            get { return CapsuleBox(center, radius, height, direction); }
        }
    }

    // The terrain's collider: the flat surface of the Terrain on its object (heights sample as 0), over the terrain's size.
    public class TerrainCollider : Collider
    {
        public override Bounds bounds
        {
            get
            {
                var terrain = GetComponent<Terrain>();
                if (terrain == null) return base.bounds;
                var size = terrain.terrainData.size;
                var bottom = transform.position;
                var result = new Bounds();
                result.SetMinMax(bottom - new Vector3(0f, 1f, 0f), bottom + new Vector3(size.x, 0f, size.z));
                return result;
            }
        }
    }

    public class WheelCollider : Collider
    {
    }
}
