/*
 * Creates scene views for the vehicles parked in the scene the player is in, and keeps them in one
 * list that later calls search and tear down. Initialize must run first, since it caches the
 * global world controller and creates that list. SpawnVehiclesOnSceneLoading picks the vehicles
 * whose current place has the player's scene name, instantiates each template's prefab at a
 * height-adjusted position and hands the view its global model. FindNearestToPlayerVehicle,
 * RespawnCar and ManualDestroy all work over the same list.
 */
using Controllers.Map;
using Controllers.World.Boats;
using Controllers.World.Technics;
using Controllers.World.Water;
using Models.Transport;
using UnityEngine;

namespace Controllers.World.Spawn
{
    public class SceneVehiclesSpawnController : MonoBehaviour
    {
        private GlobalWorldScripts.GlobalWorldController _globalWorldController;

        /// <summary>
        /// Holds one view per spawned vehicle, typed as MonoBehaviour so cars and boats share the
        /// list; callers cast back by checking the concrete view type.
        /// </summary>
        private System.Collections.Generic.List<MonoBehaviour> _vehicleViews;

        public void Initialize()
        {
            _globalWorldController = GameManager.Instance.DataManager.MainGameLogic.GlobalWorldController;
            _vehicleViews = new System.Collections.Generic.List<MonoBehaviour>();
        }

        public void SpawnVehiclesOnSceneLoading()
        {
            // Vehicles are matched by the scene name of their current place, not by place
            // identity, so every vehicle stored anywhere on a map place with this scene name is
            // spawned here.
            var sceneName = _globalWorldController.PlayerController.CurrentPlaceOnGlobalMap.PlaceData.SceneName;
            
            foreach (var vehicle in _globalWorldController.EntityManager.TransportManager.Vehicles)
            {
                if(vehicle.CurrentPlaceOnGlobalMap.PlaceData.SceneName != sceneName)
                    continue;
                
                var viewObj = CreateVehicleViewOnScene(vehicle);
                // The view is bound to its model only after the prefab has been instantiated and
                // positioned.
                if (vehicle.VehicleTemplate.VehicleType == VehicleType.Car)
                {
                    (viewObj as SceneCarViewController).SetDataModel(vehicle as GlobalCarController);
                }
                else if(vehicle.VehicleTemplate.VehicleType == VehicleType.Boat)
                {
                    (viewObj as SceneBoatViewController).SetDataModel(vehicle as GlobalBoatController);
                }
                
                _vehicleViews.Add(viewObj);
            }
        }

        public void ManualDestroy()
        {
            // Each view is torn down through its own ManualDestroy, and this object's GameObject
            // is destroyed after the loop.
            for (int i = _vehicleViews.Count - 1; i >= 0; i--)
            {
                var vehicle = _vehicleViews[i];
                
                var carController = vehicle as SceneCarViewController;
                if (carController != null)
                {
                    carController.ManualDestroy();
                }
                else
                {
                    var boatController = vehicle as SceneBoatViewController;
                    if (boatController != null)
                    {
                        boatController.ManualDestroy();
                    }
                }
            }
            
            Destroy(gameObject);
        }

        public MonoBehaviour FindNearestToPlayerVehicle(Vector3 playerPosition)
        {
            if (_vehicleViews.Count > 0)
            {
                // Squared distances keep the same ordering as real distances without a square
                // root; the first view seeds the search, so a list of one returns that view.
                float nearestDistance = (playerPosition - _vehicleViews[0].transform.position).sqrMagnitude;
                MonoBehaviour nearestView = _vehicleViews[0];
                
                foreach (var vehicle in _vehicleViews)
                {
                    float distance = (playerPosition - vehicle.transform.position).sqrMagnitude;

                    if (distance < nearestDistance)
                    {
                        nearestDistance = distance;
                        nearestView = vehicle;
                    }
                }
                
                return nearestView;
            }

            // An empty list gives null, so callers must handle having no vehicle in the scene.
            return null;
        }

        public void RespawnCar(Vector3 respawnPointPosition, Vector3 respawnPointLocalEulerAngles)
        {
            // The scan runs from the end and stops at the first car view found, so with several
            // cars only the last one added is moved; boats are skipped.
            for (int i = _vehicleViews.Count - 1; i >= 0; i--)
            {
                var vehicle = _vehicleViews[i];
                
                var carController = vehicle as SceneCarViewController;
                if (carController != null)
                {
                    carController.CachedTransform.position = respawnPointPosition;
                    // Local Euler angles are set directly, so the car takes exactly the respawn
                    // point's orientation.
                    carController.CachedTransform.localEulerAngles = respawnPointLocalEulerAngles;

                    return;
                }
            }
        }

        private MonoBehaviour CreateVehicleViewOnScene(GlobalVehicleController vehicleController)
        {
            // A vehicle type other than car or boat keeps the world origin as its spawn point.
            Vector3 spawnPosition = Vector3.zero;

            if (vehicleController.VehicleTemplate.VehicleType == VehicleType.Car)
            {
                spawnPosition = GetCarSpawnPosition(vehicleController.LocalPosition);
            }
            else if(vehicleController.VehicleTemplate.VehicleType == VehicleType.Boat)
            {
                spawnPosition = GetBoatSpawnPosition(vehicleController.LocalPosition);
            }
            
            var vehicleGameObject = AssetResourcesManager.InstantiateFromReference(
                vehicleController.VehicleTemplate.PrefabName,
                null, false);
            
            vehicleGameObject.transform.position = spawnPosition;

            // GetComponent returns the first MonoBehaviour on the prefab root, and that component
            // is what the caller casts to a car or boat view.
            return vehicleGameObject.GetComponent<MonoBehaviour>();
        }

        private Vector3 GetCarSpawnPosition(Vector3 defaultSpawnPos)
        {
            var spawnPosition = defaultSpawnPos;
            RaycastHit hitInfo;
			
            // The ray starts 50 units above the stored position and 2 units along world +Z, then
            // casts 50 units down, so it reaches roughly the stored height; for a stored (10, 3,
            // 20) the origin is (10, 53, 22).
            if (Physics.Raycast(new Ray(spawnPosition + Vector3.up * 50f + Vector3.forward * 2f, Vector3.down), 
                out hitInfo, 50f))
            {
                // On a water volume the car is placed at the hit point on it; any other hit snaps
                // the stored x/z to the active terrain's height instead.
                var waterVolume = hitInfo.collider.gameObject.GetComponent<Water.WaterVolumeController>();
                if (waterVolume != null)
                {
                    spawnPosition = hitInfo.point;
                }
                else
                {
                    // The height is sampled at the stored x/z, not at the offset ray origin.
                    spawnPosition.y = Terrain.activeTerrain.SampleHeight(spawnPosition);
                }
            }

            // With no hit within 50 units, the stored position is returned unchanged.
            return spawnPosition;
        }

        private Vector3 GetBoatSpawnPosition(Vector3 defaultSpawnPos)
        {
            // Boats use their stored local position as is, with no height correction.
            var spawnPosition = defaultSpawnPos;

            return spawnPosition;
        }
    }
}
