// Stand-in for the Unity engine (UnityEngine): Collider and its kinds. Holders of what is set (enabled,
// isTrigger, size, radius); bounds follow the transform. No collision is ever detected.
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
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale)); }
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                float diameter = 2f * radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
                return new Bounds(transform.position, new Vector3(diameter, diameter, diameter));
            }
        }
    }

    public class CapsuleCollider : Collider
    {
    }

    public class TerrainCollider : Collider
    {
    }

    public class WheelCollider : Collider
    {
    }
}
