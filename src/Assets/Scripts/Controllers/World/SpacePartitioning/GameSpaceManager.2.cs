/*
 * Splits the map bounds into a grid of 100-unit square clusters, assigns terrain trees to the
 * clusters that contain them, and switches clusters on or off by their horizontal distance to the
 * player. Initialize must build the grid and its position lookup before RefreshTrees uses them.
 * ManualUpdate rechecks distances about once per second and updates every cluster each frame.
 * Turning a cluster on adds it to the active list, which the tree spawner and GetVisibleTrees
 * read, and spawns its placers' objects; turning it off removes them.
 */
using Assets.Scripts.Controllers.GameScenesManagement;
using Assets.Scripts.Controllers.World.Spawn;
using Assets.Scripts.UI.UiHelpScripts;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Controllers.World.SpacePartitioning
{
    public class GameSpaceManager : MonoBehaviour
    {
        #region Defines

        private const float CLUSTER_SIZE = 100.0f;
        private const float CLUSTER_SIZE_HALF = 50.0f;

        #endregion

        #region Fields

        private GameManager _gameManager;

        private bool _initialized;

        private List<GameSpaceCluster> _gameSpaceClusters;
        /// <summary>
        /// Subset of _gameSpaceClusters whose IsActive is true, kept in sync only by the forced
        /// enable and disable methods.
        /// </summary>
        private List<GameSpaceCluster> _gameSpaceClustersActive;
        /// <summary>
        /// Keyed by each cluster's centre truncated to integers, the same key FastClusterSearch
        /// computes.
        /// </summary>
        private Dictionary<IntVector2, GameSpaceCluster> _clustersByPos;

		private float _updateTimer;
		private bool _needUpdateDistance;

		/// <summary>
		/// Activation radius in world units; the squared copy below must stay equal to its square,
		/// which SetDrawDistance maintains.
		/// </summary>
		private float _distanceToEnableCluster = 400;
		private float _srqDistanceToEnableCluster = 400*400;

        #endregion

        #region MonoBehaviour

        public void Initialize(GameSceneData sceneData)
        {
            _gameManager = GameManager.Instance;

            _gameSpaceClusters = new List<GameSpaceCluster>();
            _gameSpaceClustersActive = new List<GameSpaceCluster>();
            _clustersByPos = new Dictionary<IntVector2, GameSpaceCluster>();

            GenerateClusters((Rect)sceneData.GetLevelContent(LevelContentType.MapBounds));
            RefreshTrees();
            // Newly generated clusters are inactive, so this pass disables all of them and leaves
            // the active list empty until the first distance check.
            RefreshClustersState();

            _initialized = true;
        }

        public void ManualUpdate(float timeDelta)
        {
            if (!_initialized)
            {
                return;
            }

            var debugMode = _gameManager.DataManager.MainGameLogic.LevelManager.EnableDebug;
            var playerPos = _gameManager.DataManager.MainGameLogic.LevelManager.Player.CachedTransform.position;

			// The timer resets to zero rather than subtracting 1, so any time past one second is
			// dropped.
			_updateTimer += timeDelta;
			_needUpdateDistance = false;
			if(_updateTimer >= 1)
			{
				_needUpdateDistance = true;
				_updateTimer = 0;
			}

			foreach (var cluster in _gameSpaceClusters)
			{
				if (_needUpdateDistance)
				{
					var isEnabled = CheckIfEnabledByDistanceToPlayer(cluster, playerPos);
					if (isEnabled)
					{
						SetClusterActive(cluster);
					}
					else
					{
						SetClusterDisabled(cluster);
					}
				}
				// Runs every frame for every cluster; inactive clusters skip their placers
				// internally.
				cluster.ManualUpdate(timeDelta, debugMode);
			}
		}
		
		private bool CheckIfEnabledByDistanceToPlayer(GameSpaceCluster cluster, Vector3 playerPos)
		{
			// Only X and Z count, so height is ignored; with the default radius of 400 the squared
			// threshold is 160000.
			var dist = new Vector2(playerPos.x - cluster.PosX, playerPos.z - cluster.PosZ);
			return dist.sqrMagnitude < _srqDistanceToEnableCluster;
		}

        #endregion

        #region Clusters

        public GameSpaceCluster FastClusterSearch(Vector3 posInGameWorld)
        {
            // Snaps the position to the centre of the 100-unit cell that holds it. Example: x =
            // 230 gives 230 - 30 + 50 = 250; x = -230 gives -230 + 30 - 50 = -250, because the C#
            // remainder keeps the sign; x = 0 gives 50, since Mathf.Sign(0) is 1. This matches the
            // generated centres only when the grid's lower edge is a multiple of 100; otherwise
            // the key is absent and null is returned.
            var fastPosX = posInGameWorld.x - posInGameWorld.x % CLUSTER_SIZE + (CLUSTER_SIZE_HALF * Mathf.Sign(posInGameWorld.x));
            var fastPosZ = posInGameWorld.z - posInGameWorld.z % CLUSTER_SIZE + (CLUSTER_SIZE_HALF * Mathf.Sign(posInGameWorld.z));
            var fastPos = new IntVector2((int)fastPosX, (int)fastPosZ);

            if (_clustersByPos.ContainsKey(fastPos))
            {
                return _clustersByPos[fastPos];
            }
           
			return null;
        }

        public void SetDrawDistance(float distance)
        {
            _distanceToEnableCluster = distance;
            _srqDistanceToEnableCluster = _distanceToEnableCluster * _distanceToEnableCluster;
        }

        #endregion

        #region Generation

        private void GenerateClusters(Rect mapBounds)
        {
            // Column and row counts are kept as floats and the loops run while the index is below
            // them. For example, a 950-unit width gives 10 columns, and the last column reaches
            // past the bounds.
            var xModul = mapBounds.width / CLUSTER_SIZE;
            var zModul = mapBounds.height / CLUSTER_SIZE;

            // mapBounds.x and y are treated as the map centre, so the first cell centre sits half
            // a cell inside the lower edge; for example, x 0 and width 1000 give a first centre of
            // -450.
            var startPosX = mapBounds.x - mapBounds.width / 2f + CLUSTER_SIZE_HALF;
            var startPosZ = mapBounds.y - mapBounds.height / 2f + CLUSTER_SIZE_HALF;

            for (int i = 0; i < xModul; i++)
            {
                for (int j = 0; j < zModul; j++)
                {
                    var cluster = new GameSpaceCluster();
                    cluster.PosX = startPosX + CLUSTER_SIZE * i;
                    cluster.PosZ = startPosZ + CLUSTER_SIZE * j;
                    cluster.Size = CLUSTER_SIZE;

                    _gameSpaceClusters.Add(cluster);

                    var posKey = new IntVector2((int)cluster.PosX, (int)cluster.PosZ);
                    _clustersByPos[posKey] = cluster;
                }
            }
        }

        #endregion

        #region Trees

        private void RefreshTrees()
        {
            var treeInstances = Terrain.activeTerrain.terrainData.treeInstances;
            var terrainPos = Terrain.activeTerrain.transform.position;
            var terrainSize = Terrain.activeTerrain.terrainData.size;

            for (int i = 0; i < treeInstances.Length; ++i)
            {
                var tree = treeInstances[i];
                // Terrain tree positions are normalised to the terrain, so they are scaled by its
                // size and offset by its position. Example: size.x 1000, position.x 0.25 and a
                // terrain at x -500 give world x -250.
                var posCurrCluster = Vector3.Scale(terrainSize, tree.position) + terrainPos;

                var fastCluster = FastClusterSearch(posCurrCluster);
                if (fastCluster != null)
                {
                    // TreeInstanceId is the loop index i, which is the tree's index in
                    // treeInstances.
                    var treeInCluster = new BasicTreeData(posCurrCluster, tree.heightScale, i);
                    fastCluster.AddTree(treeInCluster);
                }
                else
                {
                    // Slow path for when the snapped key misses; a tree that lies in no cluster,
                    // including one exactly on a cell edge, is not stored anywhere.
                    foreach (var cluster in _gameSpaceClusters)
                    {
                        if (cluster.IsPointInside(posCurrCluster))
                        {
                            var treeInCluster = new BasicTreeData(posCurrCluster, tree.heightScale, i);
                            cluster.AddTree(treeInCluster);
                            break;
                        }
                    }
                }

            }
        }


        #endregion

        #region Active clusters management

        /// <summary>
        /// This method only neccessary for restoring saved states.
        /// </summary>
        public void RefreshClustersState()
        {
            foreach (var cluster in _gameSpaceClusters)
            {
                if (cluster.IsActive)
                {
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
            return _gameSpaceClustersActive;
        }

        public void SetClusterActive(GameSpaceCluster cluster)
        {
            // Acts only on a change of state, so the once-per-second check does not respawn the
            // placers of a cluster that is already on.
            if (!cluster.IsActive)
            {
                EnableClusterForced(cluster);
            }
        }

        public void SetClusterDisabled(GameSpaceCluster cluster)
        {
            if (cluster.IsActive)
            {
                DisableClusterForced(cluster);
            }
        }

        private void EnableClusterForced(GameSpaceCluster cluster)
        {
            cluster.IsActive = true;
            // These Contains checks keep the active list free of duplicates even when a forced
            // method runs on a cluster already in that state.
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
                // Each placer decides whether to create anything; an animal placer marked killed,
                // for example, spawns nothing.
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

        public List<Vector3> GetVisibleTrees()
        {
            // Builds a new list of tree positions from active clusters only, so trees in disabled
            // clusters are left out.
            var result = new List<Vector3>();

            foreach (var cluster in _gameSpaceClustersActive)
            {
                foreach (var tree in cluster.TreesInstances)
                {
                    result.Add(tree.Position);
                }
            }

            return result;
        }

        #endregion
    }
}
