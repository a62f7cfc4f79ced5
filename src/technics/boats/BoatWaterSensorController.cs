/*
 * Reports each frame whether this object's position lies inside water, testing it against the
 * bounding boxes of colliders on water volumes found when Initialize runs. Until Initialize is
 * called, Update skips the check and InWater stays false.
 */
using System.Collections.Generic;
using Controllers.World.Water;
using UnityEngine;

namespace Controllers.World.Boats
{
    public class BoatWaterSensorController : MonoBehaviour
    {
        public bool InWater { get; private set; }
        private List<Collider> _waterVolumes;
        private Transform _cachedTransform;
        private bool _initialized;

        public void Initialize()
        {
            _waterVolumes = new List<Collider>();
            Water.WaterVolumeController[] volumes = FindObjectsOfType<Water.WaterVolumeController>();
            foreach (Water.WaterVolumeController volume in volumes)
            {
                Collider collider = volume.GetComponent<Collider>();
                if (collider != null)
                {
                    _waterVolumes.Add(collider);
                }
            }
            _cachedTransform = transform;
            _initialized = true;
        }

        private void Update()
        {
            if (!_initialized)
            {
                return;
            }

            InWater = IsInWater();
        }

        private bool IsInWater()
        {
            foreach (Collider volume in _waterVolumes)
            {
                Bounds bounds = volume.bounds;
                // The test uses the axis-aligned box, so for a rotated or non-box collider the
                // whole box counts.
                if (bounds.Contains(_cachedTransform.position))
                {
                    // The ground under the point must also be below the water's top. For example,
                    // a sample of 3 on terrain at y 10 gives ground at 13, so water topping out at
                    // 12 does not count.
                    if (Terrain.activeTerrain.SampleHeight(_cachedTransform.position) + Terrain.activeTerrain.transform.position.y < volume.bounds.max.y)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
