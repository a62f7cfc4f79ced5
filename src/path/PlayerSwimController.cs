/*
 * Each frame after Initialize, casts a ray straight down from the player's camera for up to 8
 * units. It turns water movement mode on when the hit collider has a WaterVolumeController and off
 * when it has none.
 */
using UnityEngine;
using Controllers;
using Controllers.Characters.PlayerControllers;
using Controllers.World;

namespace Models
{
    public class PlayerSwimController : MonoBehaviour
    {
        private PlayerViewController _pvc;
        private bool _initialized;

        public void Initialize(PlayerViewController pvc)
        {
            _pvc = pvc;
            _initialized = true;
        }

        void Update()
        {
            // Update does nothing until Initialize supplies the player view controller.
            if (!_initialized) return;

            var ray = new Ray(_pvc.PlayerCameraFxController.PlayerCamera.transform.position, Vector3.down);
            Debug.DrawRay(_pvc.PlayerCameraFxController.PlayerCamera.transform.position, Vector3.down, Color.magenta, 0.5f);
            RaycastHit hit;
            // When nothing is hit within 8 units, the water mode keeps its previous value.
            if (Physics.Raycast(ray, out hit, 8)) // 8 threshhold
            {              
                Debug.LogWarning(hit.collider.gameObject.name);
                var water = hit.collider.gameObject.GetComponent<WaterVolumeController>();
                if (water != null)
                {
                    _pvc.PlayerMovementController.InWaterMode = true;
                }
                else
                {
                    _pvc.PlayerMovementController.InWaterMode = false;
                }
            }
        }
    }
}
