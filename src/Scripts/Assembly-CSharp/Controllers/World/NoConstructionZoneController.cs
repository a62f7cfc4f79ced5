/*
 * Hides this zone's MeshRenderer on Awake; an object without a MeshRenderer is left as it is.
 */
using UnityEngine;

namespace Controllers.World {
    public class NoConstructionZoneController : MonoBehaviour {
        public NoConstructionZoneController() { }
        private void Awake() {
            MeshRenderer renderer = GetComponent<MeshRenderer>();
            if (renderer != null) {
                renderer.enabled = false;
            }
        }
    }
}
