/*
 * Keeps one shared resource spawner beside the terrain tree nearest the player, so that a painted
 * terrain tree can be mined through it. Init loads and instantiates the TreeBaseResSpawner prefab.
 * ManualUpdate, driven by the caller's delta time, runs a check every second, with the first check
 * after five seconds. Each check scans the trees of the active clusters from the
 * space-partitioning manager. When the nearest tree changes, the spawner gets fresh default
 * products, is scaled by that tree's height scale and is moved onto it. ManualDestory removes the
 * spawner and this object.
 */
using UnityEngine;

namespace Controllers.World.ResourceMining.MiningTrees
{
    /// <summary>
    /// этот скрипт смещает объекты, которые можно добывать, на те позиции, где был помещен спрайт дерева в редакторе террейна
    /// </summary>
    public class TerrainTreeResourceSpawnManager : MonoBehaviour
    {
        private GameManager _gameManager;
        private ResourceProducer _treeResSpawner;
        /// <summary>
        /// Interval between tree checks after the first one; Init sets it to one second.
        /// </summary>
        private float _refreshTimer;
        //базовый размер для резурс продюсера
        private Vector3 _defaultResSpawnerScale;
        //позиция сервисного дерева, рядом с которой переносится ресурс для добычи
        private Vector3 _prevTreePosition;
        /// <summary>
        /// Starts at five seconds, so the first check happens after five seconds of updates rather
        /// than one.
        /// </summary>
        private float _refreshTimerCurrent = 5f;
        private bool _initialized = false;

        public void Init()
        {
            _gameManager = GameManager.Instance;
            var treeRessourceSpawner = Resources.Load<GameObject>("TreeBaseResSpawner");
            _treeResSpawner = Instantiate(treeRessourceSpawner, Vector3.zero, Quaternion.identity).GetComponent<ResourceProducer>();
            // The spawner must be initialized before RestoreState, which reads the template cached
            // here.
            _treeResSpawner.Initialize();
            _defaultResSpawnerScale = _treeResSpawner.transform.localScale;
            _refreshTimer = 1f;
            _prevTreePosition = Vector3.zero;
            _initialized = true;
        }


        public void ManualUpdate(float deltaTime)
        {
            if (!_initialized)
            {
                return;
            }

            //Обновление прелюда с деревьями
            if (_refreshTimerCurrent <= 0f)
            {
                UpdateTrees();
            }

            _refreshTimerCurrent -= deltaTime;
        }

        public void ManualDestory()
        {
            if (_treeResSpawner != null)
            {
                Destroy(_treeResSpawner.gameObject);
            }

            Destroy(gameObject);
        }

        private void UpdateTrees()
        {
            _refreshTimerCurrent = _refreshTimer;
            // The timer is reset before this early return, so a terrain without trees is still
            // rechecked only once per interval.
            if (Terrain.activeTerrain.terrainData.treeInstanceCount == 0)
            {
                return;
            }

            // Compared against squared distances, so only trees within 10,000 units of the player
            // can be chosen.
            float closestToPlayerDistance = 100000000f;
            var terrainClusters = _gameManager.DataManager.MainGameLogic.LevelManager.TerrainResourcesManager.GameSpaceManager.GetActiveClusters();
            Controllers.World.SpacePartitioning.BasicTreeData closestTreeData = null;
            bool hasClosestTree = false;
            //ищем ближайшее среди активных
            foreach (var terrainCluster in terrainClusters)
            {
                foreach (var treeData in terrainCluster.TreesInstances)
                {
                    var midWPos = treeData.Position - _gameManager.DataManager.MainGameLogic.LevelManager.Player.CachedTransform
                                      .position;
                    var sqrDistance = midWPos.sqrMagnitude;
                    if (sqrDistance < closestToPlayerDistance)
                    {
                        hasClosestTree = true;
                        closestToPlayerDistance = sqrDistance;
                        closestTreeData = treeData;
                    }
                }
            }

            //двигаем префаб спавнера  ресурсов чтобы он был рядом с ближайшим из дерево
            if (closestTreeData != null)
            {
                var difference = closestTreeData.Position - _prevTreePosition;
                // 0.25 is a squared distance: if the nearest tree is within 0.5 units of the tree
                // the spawner last moved to, nothing changes.
                if (difference.sqrMagnitude < 0.25f)
                {
                    return;
                }
            }
            else
            {
                return;
            }

            if (hasClosestTree)
            {
                var moveRSD = closestTreeData.Position - _treeResSpawner.transform.position;
                // Measured from the spawner's current position, which sits raised above its tree;
                // the move happens only when this gap is more than 1 unit.
                if (moveRSD.sqrMagnitude > 1f)
                {
                    // Rolls new products from the template, so each newly chosen tree starts with
                    // a fresh random stock.
                    _treeResSpawner.RestoreState();
                    _treeResSpawner.transform.localScale = _defaultResSpawnerScale*closestTreeData.HeightScale;
                    var spawnerPosition = closestTreeData.Position;
                    // Raises the spawner by its scaled height; for example, a default Y scale of 2
                    // and a HeightScale of 1.5 give a lift of 3 units.
                    spawnerPosition.y += _treeResSpawner.transform.localScale.y;
                    _treeResSpawner.transform.position = spawnerPosition;
                    _prevTreePosition = closestTreeData.Position;
                }
            }
        }
    }
}
