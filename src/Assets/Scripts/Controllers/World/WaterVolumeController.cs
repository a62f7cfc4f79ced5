/*
 * Switches a water body between a low-quality mesh and a high-quality mesh with a flipped variant,
 * and swaps meshes and camera effects as the player's head crosses its trigger. SetWaterQuality
 * picks the mesh set and stores the choice. The trigger callbacks then use that choice through
 * EnableWaterMesh. Body colliders only toggle the head's in-water mode. Head colliders, real or
 * dummy, also change the visible mesh and the camera mode.
 */
using UnityEngine;
using Controllers.Characters.PlayerControllers;

namespace Controllers.World
{
    public class WaterVolumeController : MonoBehaviour
    {
        public MeshRenderer WaterMeshHiQuality;
        public MeshRenderer WaterMeshHiQualityFliped;

        public MeshRenderer WaterMeshOld;

        public AQUAS_Reflection ReflectionScript;

        public bool FreshWater;

        /// <summary>
        /// Set by SetWaterQuality; decides which mesh EnableWaterMesh toggles.
        /// </summary>
        private bool _hiQualityWater;
        
        private bool _enableReflections;

        public void Initialize()
        {
            // Gives the normal and flipped high-quality materials different Density values.
            WaterMeshHiQuality.material.SetFloat("Density", 1.05f);
            WaterMeshHiQualityFliped.material.SetFloat("Density", 0.25f);
        }

        /// <summary>
        /// 0 selects the low-quality mesh; any other value selects high quality. The flipped mesh
        /// always starts hidden and the reflection script is turned off. The material's reflection
        /// float is 0.6 when the reflections flag is set and 0 otherwise.
        /// </summary>
        public void SetWaterQuality(int waterQuality)
        {
            if (waterQuality == 0)
            {
                _hiQualityWater = false;

            }
            else
            {
                _hiQualityWater = true;
            }

            WaterMeshOld.gameObject.SetActive(!_hiQualityWater);
            WaterMeshHiQuality.gameObject.SetActive(_hiQualityWater);
            WaterMeshHiQualityFliped.gameObject.SetActive(false);

            ReflectionScript.enabled = false;
            WaterMeshHiQuality.material.SetFloat("_EnableReflections", _enableReflections ? 0.6f : 0f);
        }

        /// <summary>
        /// A collider with a player view puts that player's child head object into water mode. A
        /// dummy head is checked before a real head, and the real head is looked up only when no
        /// dummy is found. Either one hides the normal surface mesh, marks the real head as under
        /// water and switches the cameras to Underwater.
        /// </summary>
        private void OnTriggerEnter(Collider otherCollider)
        {
            PlayerViewController pvc = otherCollider.GetComponent<PlayerViewController>();
            if (pvc != null)
            {
                pvc.GetComponentInChildren<PlayerHeadObject>().InWaterMode(true);
            }

            DummyPlayerHeadObject dummyHeadComponent = otherCollider.GetComponent<DummyPlayerHeadObject>();
            if (dummyHeadComponent != null)
            {
                EnableWaterMesh(false);
                dummyHeadComponent.PlayerRealHead.UnderWater(true);
                dummyHeadComponent.PlayerRealHead.Player.PlayerCameraFxController.SetCamerasMode(PlayerCameraMode.Underwater);
            }
            else
            {
                PlayerHeadObject headComponent = otherCollider.GetComponent<PlayerHeadObject>();

                if (headComponent != null)
                {
                    EnableWaterMesh(false);
                    headComponent.UnderWater(true);
                    headComponent.Player.PlayerCameraFxController.SetCamerasMode(PlayerCameraMode.Underwater);
                }
            }
        }

        /// <summary>
        /// Mirrors OnTriggerEnter: it leaves water mode, shows the surface mesh again, clears the
        /// underwater flag and restores the Normal camera mode.
        /// </summary>
        private void OnTriggerExit(Collider otherCollider)
        {
            PlayerViewController pvc = otherCollider.GetComponent<PlayerViewController>();
            if (pvc != null)
            {
                pvc.GetComponentInChildren<PlayerHeadObject>().InWaterMode(false);
            }

            DummyPlayerHeadObject dummyHeadComponent = otherCollider.GetComponent<DummyPlayerHeadObject>();
            if (dummyHeadComponent != null)
            {
                EnableWaterMesh(true);
                dummyHeadComponent.PlayerRealHead.UnderWater(false);
                dummyHeadComponent.PlayerRealHead.Player.PlayerCameraFxController.SetCamerasMode(PlayerCameraMode.Normal);
            }
            else
            {
                PlayerHeadObject headComponent = otherCollider.GetComponent<PlayerHeadObject>();

                if (headComponent != null)
                {
                    EnableWaterMesh(true);
                    headComponent.UnderWater(false);
                    headComponent.Player.PlayerCameraFxController.SetCamerasMode(PlayerCameraMode.Normal);
                }
            }
        }

        /// <summary>
        /// In high quality, the normal and flipped meshes are swapped through their GameObjects, so
        /// the flipped one shows only while the head is under water. In low quality only the old
        /// mesh's renderer is toggled; its GameObject stays active, as SetWaterQuality left it.
        /// </summary>
        private void EnableWaterMesh(bool enableMesh)
        {
            if (_hiQualityWater)
            {
                if (enableMesh)
                {
                    WaterMeshHiQuality.gameObject.SetActive(true);
                    WaterMeshHiQualityFliped.gameObject.SetActive(false);
                    return;
                }

                WaterMeshHiQuality.gameObject.SetActive(false);
                WaterMeshHiQualityFliped.gameObject.SetActive(true);
                return;
            }

            WaterMeshOld.enabled = enableMesh;
        }
    }
}
