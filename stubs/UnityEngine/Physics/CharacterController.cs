// Stand-in for the Unity engine (UnityEngine): CharacterController. A capsule collider (center, radius, height) that
// Move() displaces: sideways freely, and down until its foot stands on the highest collider top under it that is no
// higher than its middle (a controller sunk into the ground is pushed up), which makes it grounded. Walls do not stop it.
namespace UnityEngine
{
    public class CharacterController : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        public float stepOffset = 0.3f;

        public Vector3 velocity { get; private set; }

        public bool isGrounded { get; private set; }

        public override Bounds bounds
        {
            get { return CapsuleBox(center, radius, height, 1); }
        }

        public void Move(Vector3 motion)
        {
            var target = transform.position + motion;
            isGrounded = false;
            if (motion.y <= 0f)
            {
                var box = bounds;
                float foot = box.min.y;
                float ground;
                if (Physics.GroundBelow(this, new Vector3(target.x, foot, target.z), Mathf.Max(box.center.y, foot + stepOffset), foot + motion.y, out ground))
                {
                    target.y += ground - (foot + motion.y);
                    isGrounded = true;
                }
            }
            transform.position = target;
            velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
        }
    }
}
