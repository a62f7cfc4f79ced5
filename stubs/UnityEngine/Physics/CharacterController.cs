// Stand-in for the Unity engine (UnityEngine): CharacterController. Move() displaces the transform freely
// (there is no physics world to collide with), so the controller is never grounded.
namespace UnityEngine
{
    public class CharacterController : Collider
    {
        public Vector3 velocity { get; private set; }

        public bool isGrounded
        {
            get { return false; }
        }

        public void Move(Vector3 motion)
        {
            transform.position = transform.position + motion;
            velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
        }
    }
}
