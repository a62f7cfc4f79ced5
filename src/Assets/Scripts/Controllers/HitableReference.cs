using UnityEngine;

namespace Controllers
{
    // Put on a collider that belongs to a hitable object elsewhere in the hierarchy: a hit on this
    // collider is passed to that object.
    public class HitableReference : MonoBehaviour
    {
        /// <summary>
        /// Assigned per collider in the scene; public so Unity serializes it.
        /// </summary>
        public GameObject HitableObject;
    }
}
