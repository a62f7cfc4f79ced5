/*
 * Spawns a loot rocket when the restored save state is true, placing it at a fixed start position
 * and sending it toward a random point of a zone found by object name. Init must run first so that
 * the zone is known.
 */
using Controllers.ZoneSystem.ZoneApi;
using UnityEngine;

namespace Controllers.MainManagers
{
    public class RocketLootManager : MonoBehaviour
    {
        private TriangulateZoneApi _triangulateZoneApi;

        public void Init(GameManager gameManager)
        {
            var zone = GameObject.Find("LootRocketZone");
            _triangulateZoneApi = zone.GetComponent<TriangulateZoneApi>();
        }

        public void RestoreRocketStateFromSaveModel(bool state)
        {
            if (state == false)
            {
                return;
            }

            SpawnLootRocket();
        }

        private void SpawnLootRocket()
        {
            GameObject rocketPref = AssetResourcesManager.InstantiateFromReference("LootRocket", null);

            rocketPref.transform.position = new Vector3(-261.5f, 157.6f, 3760.94f);

            var rocketController = rocketPref.GetComponent<LootRocketController>();
            // Each spawn picks a new random target point inside the zone.
            rocketController.MoveTo(_triangulateZoneApi.GetRandomPointVector3());
        }
    }
}
