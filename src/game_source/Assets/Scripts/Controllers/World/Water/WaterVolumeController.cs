/*
 * Switches a body of water between a high-quality mesh and an old mesh based on a quality setting.
 * The high-quality mesh can be swapped for a flipped variant. A trigger collider tells ISwimming
 * objects when they enter or leave the water. Run Initialize first, since it caches the transform
 * and sets the density of both high-quality materials.
 */
using UnityEngine;

namespace Controllers.World.Water
{
    public class WaterVolumeController: MonoBehaviour
    {
        public MeshRenderer WaterMeshHiQuality;
        public MeshRenderer WaterMeshHiQualityFliped;
        public MeshRenderer WaterMeshOld;
        public AQUAS_Reflection ReflectionScript;
        public bool FreshWater;

        public Transform CachedTransform { get; private set; }
        
        private bool _hiQualityWater;
        private bool _enableReflections;

        public void Initialize()
        {
            CachedTransform = transform;
           
            // Renderer.material gives each renderer its own material instance, so these densities
            // affect only this water.
            WaterMeshHiQuality.material.SetFloat("Density", 1.05f);
            WaterMeshHiQualityFliped.material.SetFloat("Density", 0.25f);
        }

        public void SetWaterQuality(int waterQuality)
        {
            // Any nonzero setting selects high quality.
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
            // After every quality change, the flipped mesh and the reflection script are off. The
            // reflection shader value is 0.6 only when _enableReflections is true.
            WaterMeshHiQualityFliped.gameObject.SetActive(false);
            ReflectionScript.enabled = false;
            WaterMeshHiQuality.material.SetFloat("_EnableReflections", !_enableReflections ? 0f: 0.6f);
        }

        public void EnableWaterMesh(bool enableMesh)
        {
            // In high quality, exactly one of the two high-quality meshes is left active. In low
            // quality only the renderer is toggled, so the old mesh's object stays active.
            if (_hiQualityWater)
            {
                if (enableMesh)
                {
                    WaterMeshHiQuality.gameObject.SetActive(true);
                    WaterMeshHiQualityFliped.gameObject.SetActive(false);
                }
                else
                {
                    WaterMeshHiQuality.gameObject.SetActive(false);
                    WaterMeshHiQualityFliped.gameObject.SetActive(true);
                }
            }
            else
            {
                WaterMeshOld.enabled = enableMesh;
            }
        }

        private void OnTriggerEnter(Collider otherCollider)
        {
            // GetComponent searches only the entering collider's own GameObject, so an ISwimming
            // component on a parent is not found.
            ISwimming possibleSwimmingObject = otherCollider.GetComponent<ISwimming>();
            if (possibleSwimmingObject != null)
            {
                possibleSwimmingObject.OnInWaterState(this);
            }
        }

        private void OnTriggerExit(Collider otherCollider)
        {
            ISwimming possibleSwimmingObject = otherCollider.GetComponent<ISwimming>();
            if (possibleSwimmingObject != null)
            {
                possibleSwimmingObject.OnLeftWaterState();
            }
        }
    }
}
