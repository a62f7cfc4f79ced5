/*
 * Splits the map into square clusters 500 units wide, files each terrain tree into one of them,
 * and turns clusters on and off by their horizontal distance to the player. Initialize builds the
 * grid from the scene's map bounds, adds the trees, then forces every cluster's state.
 * ManualUpdate checks once per second whether the player has moved far enough. If so, every
 * cluster is re-evaluated against the enable radius, which spawns or removes its placers' objects;
 * otherwise only active clusters update their placers. SetDrawDistance resizes both radii, and
 * GetActiveClusters exposes the live active list.
 */
using System.Collections.Generic;
using Controllers.Characters.PlayerControllers;
using Controllers.GameScenesManagement;
using Controllers.World.Spawn;
using UI;
using UnityEngine;
using System.Linq;
using UI.UiHelpScripts;

namespace Controllers.World.SpacePartitioning
{
    /// <summary>
    /// Доступ к листу деревьев из компонента террейна долгий, собираем данные деревьев в менеджере,
    /// чтобы при необходимости можно было быстро найти близжайшее дерево к меситу добычи ресурса
    /// </summary>
    public class GameSpaceManager : MonoBehaviour
    {
        private GameManager _gameManager;

        private PlayerViewController _player;
        private bool _initialized;

        private const float CLUSTER_SIZE = 500f;
        private const float CLUSTER_SIZE_HALF = 250f;
        //список кластеров карты
        private List<GameSpaceCluster> _gameSpaceClusters;
        //активные кластеры карты
        private List<GameSpaceCluster> _gameSpaceClustersActive;

        #region FastClusterSearch

        
        /// <summary>
        /// Keyed by each cluster's center cast to int, which is the same key FastClusterSearch
        /// rebuilds from a world position.
        /// </summary>
        private Dictionary<IntVector2, GameSpaceCluster> _clustersByPos;
        

        #endregion
        
        private float _updateTimer;

        /// <summary>
        /// Squared enable radius: 4,000,000 means 2,000 units from the player to a cluster center.
        /// </summary>
        private float _srqDistanceToEnableCluster = 1000f * 1000f * 4;
        /// <summary>
        /// Squared movement threshold that triggers re-evaluation: 800,000, about 894 units.
        /// </summary>
        private float _srqDistanceToCheckCluster = 1000f * 1000f * 4 * 0.2f;
        /// <summary>
        /// Starts at the origin, so the first movement check compares against world zero.
        /// </summary>
        private Vector3 _lastPlayerPosition = Vector3.zero;

        /// <summary>
        /// Starts true, so the first ManualUpdate evaluates every cluster and turns on the nearby
        /// ones.
        /// </summary>
        private bool _needUpdateDistance = true;

        public void Initialize(GameSceneData sceneData)
        {
            _gameManager = GameManager.Instance;
            _player = _gameManager.DataManager.MainGameLogic.LevelManager.Player;
            _gameSpaceClusters = new List<GameSpaceCluster>();
            _gameSpaceClustersActive = new List<GameSpaceCluster>();
            _clustersByPos = new Dictionary<IntVector2, GameSpaceCluster>();
            // The rect is read as a center position plus a size; see GenerateClusters.
            GenerateClusters((Rect) sceneData.GetLevelContent(LevelContentType.MapBounds));

            // Trees are filed after the grid exists, because the lookup needs _clustersByPos.
            RefreshTrees();
            //включаем только активные кластеры
            RefreshClustersState();

            _initialized = true;
        }

        public void ManualUpdate(float timeDelta)
        {
            if (!_initialized || _player == null)
            {
                return;
            }

            bool debugMode = _gameManager.DataManager.MainGameLogic.LevelManager.EnableDebug;

            var playerPos = _player.CachedTransform.position;
            _updateTimer += timeDelta;
            // Movement is checked once per second of accumulated delta time, not on every call.
            if (_updateTimer >= 1f)
            {
                _updateTimer = 0f;
                CheckPlayerMoveDelta();
            }

            if (_needUpdateDistance)
            {
                // Every cluster, including any disabled in this pass, gets one placer update here.
                foreach (GameSpaceCluster cluster in _gameSpaceClusters)
                {
                    bool isByDistanceActive = CheckIfEnabledByDistanceToPlayer(cluster, playerPos);
                    if (isByDistanceActive)
                    {
                        SetClusterActive(cluster);
                    }
                    else
                    {
                        SetClusterDisabled(cluster);
                    }

                    cluster.ManualUpdate(timeDelta, debugMode);
                }

                // Stays false until the next movement check sets it again.
                _needUpdateDistance = false;
            }
            else
            {
                //если игрок двигался без отключения и включения кластеров, то проверяем только включенные кластеры
                foreach (GameSpaceCluster cluster in _gameSpaceClustersActive)
                {
                    cluster.ManualUpdate(timeDelta, debugMode);
                }
            }
        }

        private bool CheckIfEnabledByDistanceToPlayer(GameSpaceCluster cluster, Vector3 playerPos)
        {
            // Only X and Z count; differences in height are ignored.
            var distanceToPlayer = new Vector2(playerPos.x - cluster.PosX, playerPos.z - cluster.PosZ);
            return distanceToPlayer.sqrMagnitude < _srqDistanceToEnableCluster;
        }

        public GameSpaceCluster FastClusterSearch(Vector3 posInGameWorld)
        {
            // C#'s % keeps the sign of x, so this snaps to a cluster center on either side of
            // zero. For example, x = 730 gives 730 - 230 + 250 = 750, and x = -730 gives -730 +
            // 230 - 250 = -750. Mathf.Sign returns 1 for 0, so x = 0 maps to 250.
            float posX = posInGameWorld.x - posInGameWorld.x % CLUSTER_SIZE + CLUSTER_SIZE_HALF * Mathf.Sign(posInGameWorld.x);
            float posZ = posInGameWorld.z - posInGameWorld.z % CLUSTER_SIZE + CLUSTER_SIZE_HALF * Mathf.Sign(posInGameWorld.z);
            var intPos = new IntVector2((int)posX, (int)posZ);
            // This matches only when the generated centers fall on these snapped values;
            // RefreshTrees falls back to a linear scan when it gets null.
            if (_clustersByPos.ContainsKey(intPos))
            {
                return _clustersByPos[intPos];
            }

            return null;
        }

        public void SetDrawDistance(float distance)
        {
            // 1.44 is 1.2 squared, so the enable radius is 1.2 times the distance: 1,000 gives
            // 1,200 units, and the movement threshold becomes 288,000, about 537 units. This does
            // not set _needUpdateDistance itself.
            _srqDistanceToEnableCluster = distance*distance*1.44f;
            _srqDistanceToCheckCluster = _srqDistanceToEnableCluster * 0.2f;
        }

        private void GenerateClusters(Rect mapBounds)
        {
            //генерируем индексы кластеров для исследуемой карты
            var xCount = mapBounds.width / CLUSTER_SIZE;
            //определяем сколько кластеров нужно, чтобы окружить всю игровую зона, и убираем остатки от деления пространства карты по размеру кластеров
            xCount -= xCount % 2;

            // Float % 2 removes both the fraction and any odd cluster; for example, 2,700 / 500 =
            // 5.4, and 5.4 - 1.4 leaves 4 clusters. The same applies to the width above.
            var yCount = mapBounds.height / CLUSTER_SIZE;
            yCount -= yCount % 2;


            //по умолчанию границы кластера будут от posX - размер кластера / 2 до posX + размер кластера / 2
            //игровые карту строим из центра
            float xStart = mapBounds.x - xCount / 2 * CLUSTER_SIZE + CLUSTER_SIZE_HALF;
            // With mapBounds.x taken as the center, 4 clusters and x = 0 give xStart -750 and
            // centers at -750, -250, 250 and 750. The rect's y becomes world Z.
            float yStart = mapBounds.y - yCount / 2 * CLUSTER_SIZE + CLUSTER_SIZE_HALF;
            for (int x = 0; x < xCount; x++)
            {
                for (int y = 0; y < yCount; y++)
                {
                    var cluster = new GameSpaceCluster();
                    cluster.PosX = xStart + CLUSTER_SIZE * x;
                    cluster.PosZ = yStart + CLUSTER_SIZE * y;
                    cluster.Size = CLUSTER_SIZE;
                    _gameSpaceClusters.Add(cluster);

                    //сохраняем для быстрого поиска нужного кластера по координатам
                    var intVec = new IntVector2((int)cluster.PosX, (int)cluster.PosZ);
                    _clustersByPos[intVec] = cluster;
                }
            }
        }

        private void RefreshTrees()
        {
            var trees = Terrain.activeTerrain.terrainData.treeInstances;
            var terrainPos = Terrain.activeTerrain.transform.position;
            var terrainWorldScale = Terrain.activeTerrain.terrainData.size;

            //для каждого дерева на карте ищем подходящий кластер и добавляем в него
            for (int i = 0; i < trees.Length; i++)
            {
                var tree = trees[i];
                // Terrain tree positions are normalized from 0 to 1 within the terrain, so scaling
                // by the terrain size and adding the terrain origin gives world coordinates.
                Vector3 posInGameWorld = Vector3.Scale(terrainWorldScale, tree.position) + terrainPos;
                
                // i is kept as the id, matching the tree's index in treeInstances.
                BasicTreeData treeData = new BasicTreeData(posInGameWorld, tree.heightScale, i);

                var possibleCluster = FastClusterSearch(posInGameWorld);
                if (possibleCluster != null)
                {
                    possibleCluster.AddTree(treeData);
                }
                else
                {
                    foreach (GameSpaceCluster cluster in _gameSpaceClusters)
                    {
                        if (cluster.IsPointInside(posInGameWorld))
                        {
                            cluster.AddTree(treeData);
                            // A tree outside every cluster is not stored and can never be found by
                            // the nearest-tree search.
                            break;
                        }
                    }
                }
            }
        }

        public void RefreshClustersState()
        {
            foreach (GameSpaceCluster cluster in _gameSpaceClusters)
            {
                if (cluster.IsActive)
                {
                    // At Initialize every cluster's IsActive is still false, so this call disables
                    // them all; enabling waits for the first ManualUpdate.
                    EnableClusterForced(cluster);
                }
                else
                {
                    DisableClusterForced(cluster);
                }
            }
        }

        public List<GameSpaceCluster> GetActiveClusters()
        {
            // Returns the field itself rather than a copy, so its contents change as clusters
            // toggle.
            return _gameSpaceClustersActive;
        }

        public void SetClusterActive(GameSpaceCluster cluster)
        {
            // Acting only on a change stops SpawnObject from running again for an already active
            // cluster on each re-evaluation.
            if (!cluster.IsActive)
            {
                EnableClusterForced(cluster);
            }
        }

        public void SetClusterDisabled(GameSpaceCluster cluster)
        {
            // Likewise stops RemoveObject from running again for a cluster that is already
            // inactive.
            if (cluster.IsActive)
            {
                DisableClusterForced(cluster);
            }
        }

        private void EnableClusterForced(GameSpaceCluster cluster)
        {
            cluster.IsActive = true;
            // The Contains check keeps the active list free of duplicates.
            if (!_gameSpaceClustersActive.Contains(cluster))
            {
                _gameSpaceClustersActive.Add(cluster);
            }

            EnableSpawnPlacers(cluster);
        }

        private void DisableClusterForced(GameSpaceCluster cluster)
        {
            cluster.IsActive = false;
            if (_gameSpaceClustersActive.Contains(cluster))
            {
                _gameSpaceClustersActive.Remove(cluster);
            }

            DisableSpawnPlacers(cluster);
        }

        private void EnableSpawnPlacers(GameSpaceCluster cluster)
        {
            foreach (var placer in cluster.ClusterPlacers)
            {
                placer.SpawnObject();
            }
        }

        private void DisableSpawnPlacers(GameSpaceCluster cluster)
        {
            foreach (var placer in cluster.ClusterPlacers)
            {
                placer.RemoveObject();
            }
        }

        /// <summary>
        /// для отладки
        /// </summary>
        public List<Vector3> GetVisibleTrees()
        {
            var visibleTrees = new List<Vector3>();
            //собираем инфо по всем видимым деревьям, которое отдаем дальше
            foreach (GameSpaceCluster cluster in _gameSpaceClustersActive)
            {
                foreach (var treeData in cluster.TreesInstances)
                {
                    visibleTrees.Add(treeData.Position);
                }
            }

            return visibleTrees;
        }

        private void CheckPlayerMoveDelta()
        {
            var distance = _lastPlayerPosition - _player.CachedTransform.position;
            // Vertical movement is ignored.
            distance.y = 0f;
            if (distance.sqrMagnitude > _srqDistanceToCheckCluster)
            {
                _needUpdateDistance = true;
                // The reference point moves only when the threshold is passed, so small steps add
                // up until together they cross it.
                _lastPlayerPosition = _player.CachedTransform.position;
            }
        }
    }
}
