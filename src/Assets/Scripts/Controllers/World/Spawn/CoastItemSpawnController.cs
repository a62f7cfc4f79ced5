/*
 * Scatters loot boxes over terrain points that lie in a narrow height band. On Initialize it
 * samples the active terrain on a 4-unit grid and caches each point inside the band that a short
 * downward ray confirms is terrain. RollStormEvent gives a small chance to notify the player and
 * drop a batch of boxes at random cached points, with each point used at most once per batch.
 * ItemsRoot parents the spawned boxes so that ManualDestory can remove them together with the
 * controller.
 */
using System.Collections.Generic;
using Controllers.GameScenesManagement;
using Controllers.World.Loot;
using Controllers.World.Water;
using Models;
using UnityEngine;

namespace Controllers.World.Spawn
{
    public class CoastItemSpawnController : MonoBehaviour
    {
        public GameObject ItemsRoot { get; private set; }
        
        private const float _minHeight = 5f;
        private const float _maxHeight = 5.2f;

        private List<Vector3> _spawnPoints = new List<Vector3>();

        public void Initialize(GameSceneData levelData)
        {
            CreateCoastItemsRootObject();
            FindCoastSpawnPoints();
        }
        
        public void RollStormEvent()
        {
            // Random.Range with ints excludes the upper bound, so j is 0 to 99 and the five values
            // 95 to 99 give a 5% chance per roll.
            var j = Random.Range(0, 100);

            if (j >= 95)
            {
                GameManager.Instance.DataManager.MainGameLogic.LevelManager
                    .Player.PlayerUiController.ShowNotification(Localization.Get("ui-storm_event_notification"), 5f);
                SpawnCoastItems("coast_loot_box", 4, 8);
            }
        }
        
        public void SpawnCoastItems(string templateName, int min, int max)
        {
            // Works on a copy so that removing used points leaves the cached list intact for later
            // storms.
            var spawnPointsClone = new List<Vector3>(_spawnPoints);
            // Adding one makes max inclusive: min 4 and max 8 yield 4 to 8 items.
            var numberOfItemsToSpawn = Random.Range(min, max + 1);
            var itemToSpawn = FactoryManager.ItemBasePool.GetItem(templateName);

            for (int i = 0; i < numberOfItemsToSpawn; i++)
            {
                if (spawnPointsClone.Count == 0)
                    break;

                var rand = Random.Range(0, spawnPointsClone.Count);

                var pos = spawnPointsClone[rand];

                var ray = new Ray(pos + Vector3.up, Vector3.down);
                RaycastHit hit;

                // A point whose ray misses is still removed and still counts toward the total, so
                // fewer items than rolled can appear.
                if (Physics.Raycast(ray, out hit, 3f))
                {
                    var itemObj =
                        AssetResourcesManager.InstantiateFromReference(itemToSpawn.PrefabsProperties.Prefab, ItemsRoot)
                            .GetComponent<CoastLootBox>();
                    
                    itemObj.Initialize(itemToSpawn);
                    
                    itemObj.transform.position = spawnPointsClone[rand];
                    itemObj.transform.localRotation = Quaternion.AngleAxis(Random.Range(-180, 180), Vector3.up);
                    // Turns the box so its up axis matches the surface normal under the point,
                    // applied after the random yaw.
                    itemObj.transform.up = hit.normal;
                }

                spawnPointsClone.RemoveAt(rand);
            }
        }
        
        public void ManualDestory()
        {
            if (ItemsRoot != null)
                Destroy(ItemsRoot);
            
            Destroy(gameObject);
        }

        private void FindCoastSpawnPoints()
        {
            _spawnPoints.Clear();

            var terr = Terrain.activeTerrain;
            var terrainSize = terr.terrainData.size.x;
            // Number of grid steps per axis; a 1000-unit terrain gives 250, so 62,500 height
            // samples, and the same count is used for z.
            var xCount = terrainSize / 4;
            var minPos = -terr.terrainData.bounds.extents.x;

            for (int x = 0; x < xCount; x++)
            {
                for (int z = 0; z < xCount; z++)
                {
                    var pos = new Vector3(minPos + x * 4, 0, minPos + z * 4);
                    // SampleHeight replaces y so that the height check and the later raycast start
                    // at ground level.
                    pos.y = terr.SampleHeight(pos);

                    if (pos.y >= _minHeight && pos.y <= _maxHeight)
                    {
                        if (CanSpawnInPoint(pos))
                        {
                            _spawnPoints.Add(pos);
                        }
                    }
                }
            }
        }

        private bool CanSpawnInPoint(Vector3 position)
        {
            // Casts from one unit above the point down three units, the same ray SpawnCoastItems
            // uses, and accepts only a hit on a TerrainCollider.
            var ray = new Ray(position + Vector3.up, Vector3.down);
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit, 3f))
            {
                var terrain = hit.collider.gameObject.GetComponent<TerrainCollider>();

                if (terrain != null) return true;
            }

            return false;
        }

        private void CreateCoastItemsRootObject()
        {
            ItemsRoot = AssetResourcesManager.CreateEmptyGameObject("CoastItemsRoot");
        }
    }
}
