/*
 * Keeps a small pool of fish and places at most one free fish in water in front of the player per
 * pass. Initialize creates the pool only when CheckPlayerMagnitude is true, and Update does
 * nothing until then. Every 5 seconds, UpdateSpawnedFish replaces destroyed fish, frees flagged or
 * distant ones and places a free one. While a rod is equipped, UpdateDistToFishingRod chooses
 * NearFish every frame. Each dictionary value is true when that fish is placed and false when it
 * waits in the pool.
 */
using System.Collections.Generic;
using Controllers.World.Underwater;
using UnityEngine;

namespace Controllers.World.Spawn
{
    public class FishSpawnController : MonoBehaviour
    {
        public GameObject FishPrefab;
        private GameManager _gameManager;

        private float _updateTimer;
        private Dictionary<GameObject, bool> _fishPool;
        private bool _initialized;
        private GameObject _fishRoot;

		public int FishSpawnCount;
		#region Properties

        public FishController NearFish { get; set; }
		#endregion


		public void Initialize(GameManager gameManager)
        {
            _gameManager = gameManager;
            // CheckPlayerMagnitude reads the player's position, so the player must exist before
            // Initialize is called.
            if (CheckPlayerMagnitude())
            {
                CreateFishPool();
                _initialized = true;
            }
            else
            {
                _initialized = false;

            }
            FishSpawnCount = 5;

        }
        private void CreateFishPool()
        {
            _fishRoot = new GameObject("FishPool");
            _fishRoot.transform.position = Vector3.zero;
            _fishRoot.transform.rotation = Quaternion.identity;

            _fishPool = new Dictionary<GameObject, bool>();
            for (var i = 0; i < 3; i++)
            {                
                CreateNewFish();                
            }
        }

        private void Update()
        {
            if (!_initialized)
                return;
            if (_updateTimer > 0)
            {
                _updateTimer -= Time.deltaTime;
            }
            else
            {
                UpdateSpawnedFish();
                // The timer starts at zero, so the first spawn pass runs on the first initialized
                // frame.
                _updateTimer = 5;
            }

            //проверяем дистанцию до удочки
            var player = _gameManager.DataManager.MainGameLogic.LevelManager.Player;
            if (player != null && player.PlayerEquipmentController!=null && player.PlayerEquipmentController.GetCurrentItemController() is Models.PlayerItems.ItemControllers.RodItemController)
            {
                UpdateDistToFishingRod();
            }
        }

        private void UpdateDistToFishingRod()
        {
            // Only placed, living fish within a squared distance of 3*3 = 9 of the rod count. For
            // example, with fish at squared distances 4 and 7, NearFish becomes the one at 4. If
            // no fish qualifies, NearFish stays null.
            float minDist = 10000;
            NearFish = null;
            foreach (var fishItem in _fishPool)
            {
                var fishController = fishItem.Key.GetComponent<FishController>();
                if (fishController.IsDead) continue;
                if (!fishItem.Value)  continue;
                if (fishController.SqrDistToFishingRod < 3*3 && fishController.SqrDistToFishingRod < minDist)
                {
                    minDist = fishController.SqrDistToFishingRod;
                    NearFish = fishController;
                }
            }


        }

        private void UpdateSpawnedFish()
        {
            CheckFish();
            var freeFishKeys = new List<GameObject>();
            var keysToDeactivate = new List<GameObject>();
            foreach (var fishItem in _fishPool)
            {
                var fishController = fishItem.Key.GetComponent<FishController>();
                // A fish flagged NeedToBeFree is reset even if it is dead. A dead fish without
                // that flag stays placed.
                if (fishController.NeedToBeFree)
                {
                    keysToDeactivate.Add(fishItem.Key);
                    continue;
                }
                if (fishController.IsDead)
                    continue;
                // Unplaced fish are candidates for placement. A placed fish that is far from the
                // player is freed and offered for placement again in the same pass.
                if (!fishItem.Value)
                {
                    freeFishKeys.Add(fishItem.Key);
                }
                else if (fishController.IsFarFromPlayer())
                {
                    freeFishKeys.Add(fishItem.Key);
                    keysToDeactivate.Add(fishItem.Key);
                }
            }
            if (keysToDeactivate.Count > 0)
            {
                foreach (var key in keysToDeactivate)
                {
                    // Freeing a fish clears busy, NeedToBeFree and IsDead so the fish can be
                    // reused.
                    _fishPool[key] = false;
                    var fsh = key.GetComponent<FishController>();
                    fsh.SetBusy(false);
                    fsh.NeedToBeFree = false;
                    fsh.IsDead = false;
                }
            }
            if (freeFishKeys.Count > 0)
            {
                var player = _gameManager.DataManager.MainGameLogic.LevelManager.Player;
                var plTransform = player.CachedTransform;
                // The ray starts 2 units ahead of the player and 5 units up, and it reaches 10
                // units down. It therefore finds surfaces between 5 units above and 5 units below
                // that forward point.
                Vector3 fwd = plTransform.position + plTransform.forward * 2;
                fwd.y = fwd.y + 5;

                var ray = new Ray(fwd, Vector3.down);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit, 10) && hit.collider != null)
                {
                    var wVol = hit.collider.GetComponent<WaterVolumeController>();
                    // A fish is placed only when the hit collider has a WaterVolumeController.
                    // Only the first free fish is used, and it is placed 0.5 units below the hit
                    // point.
                    if (wVol != null)
                    {
                        freeFishKeys[0].GetComponent<FishController>().SetBusy(true);
                        var point = hit.point;
                        point.y = point.y - 0.5f;
                        freeFishKeys[0].GetComponent<FishController>().SetPosition(point);
                        Debug.DrawLine(point, point + Vector3.up * 10, Color.cyan, 30);
                        _fishPool[freeFishKeys[0]] = true;
                    }
                }
            }
        }

        private void CheckFish()
        {
            var keysToReplace = new List<GameObject>();
            foreach (var fishItem in _fishPool)
            {
                // Destroyed fish compare equal to null under Unity's ==. They are removed and
                // replaced one for one, which keeps the pool at its starting size of 3.
                if (fishItem.Key == null)
                    keysToReplace.Add(fishItem.Key);
            }
            if (keysToReplace.Count > 0)
            {
                foreach (var key in keysToReplace)
                {
                    _fishPool.Remove(key);
                    CreateNewFish();
                }
            }

        }

        private void CreateNewFish()
        {
            var fishGo = (GameObject)Instantiate(FishPrefab, Vector3.zero, Quaternion.identity);
            fishGo.transform.parent = _fishRoot.transform;
            _fishPool.Add(fishGo, false);

            var fish = fishGo.GetComponent<FishController>();
            fish.Initialize(_gameManager);
        }

        public bool CheckPlayerMagnitude()
        {
            var dist = (transform.position - _gameManager.DataManager.MainGameLogic.LevelManager.Player.transform.position).sqrMagnitude;
            // Returns true when the squared distance from this spawner to the player exceeds
            // 175003.
            return dist > 175003;
        }

    }
}
