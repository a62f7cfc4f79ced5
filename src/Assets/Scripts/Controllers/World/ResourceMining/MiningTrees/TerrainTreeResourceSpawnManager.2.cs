/*
 * Moves one shared resource-producer object onto whichever terrain tree is nearest the player.
 * Init loads the prefab, creates the single instance and records its base scale, and must run
 * before Update does anything. After that, Update counts down and periodically calls UpdateTrees.
 * UpdateTrees scans the trees of the clusters GameSpaceManager reports as active, picks the
 * nearest by squared distance, then rescales and repositions the producer to sit on that tree.
 */
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Controllers.World.SpacePartitioning;
using UnityEngine;

namespace Assets.Scripts.Controllers.World.ResourceMining.MiningTrees
{
    public class TerrainTreeResourceSpawnManager : MonoBehaviour
    {
        #region Fields

        private GameManager _gameManager;
        private ResourceProducer _treeResSpawner;

        private float _refreshTimer;
        /// <summary>
        /// Starts at 5 while the reload interval is 1, so the first tree search runs about five
        /// seconds after Init and then roughly once per second.
        /// </summary>
        private float _refreshTimerCurrent = 5f;

        private Vector3 _defaultResSpawnerScale;

        private Vector3 _prevTreePosition;

        private bool _initialized;

        #endregion

        #region Interface

        public void Init()
        {
            _gameManager = GameManager.Instance;

            var treeResSpawnerPrefab = Resources.Load<GameObject>("TreeBaseResSpawner");
            // A single ResourceProducer is created at the origin and later moved from tree to
            // tree, rather than one being made per tree.
            _treeResSpawner = Instantiate(treeResSpawnerPrefab, Vector3.zero, Quaternion.identity).GetComponent<ResourceProducer>();
            _treeResSpawner.Init();
            // Kept so each move scales from the prefab's own size instead of compounding the
            // previous tree's scale.
            _defaultResSpawnerScale = _treeResSpawner.transform.localScale;

            _refreshTimer = 1.0f;

            _prevTreePosition = Vector3.zero;

            _initialized = true;
        }

        #endregion

        #region MonoBehaviour

        private void Update()
        {
            if (!_initialized)
            {
                return;
            }

            // UpdateTrees resets the countdown itself, and the decrement below still runs
            // afterwards in the same frame.
            if (_refreshTimerCurrent <= 0)
            {
                UpdateTrees();
            }

            _refreshTimerCurrent -= Time.deltaTime;
        }

        #endregion

        #region Implementation

        private void UpdateTrees()
        {
            _refreshTimerCurrent = _refreshTimer;

            if (Terrain.activeTerrain.terrainData.treeInstanceCount == 0)
            {
                return;
            }

            // Squared distances are compared against this start value, so trees farther than 10000
            // units from the player are never chosen.
            var minDist = 100000000f;
            var clusters = _gameManager.DataManager.MainGameLogic.LevelManager.TerrainResourcesManager.GameSpaceManager.GetActiveClusters();
            BasicTreeData treeToSpawn = null;
            var isFinded = false;
            foreach (var cluster in clusters)
            {
                foreach (var tree in cluster.TreesInstances)
                {
                    var dist = (tree.Position - _gameManager.DataManager.MainGameLogic.LevelManager.Player.CachedTransform.position).sqrMagnitude;
                    if (dist < minDist)
                    {
                        isFinded = true;
                        minDist = dist;
                        treeToSpawn = tree;
                    }
                }
            }

            // The producer moves only if the nearest tree is at least 0.5 units from the last tree
            // used (0.25 squared) and more than 1 unit from the producer's current position, so it
            // stays put while the nearest tree is unchanged.
            if (treeToSpawn != null && (treeToSpawn.Position - _prevTreePosition).sqrMagnitude >= 0.25)
            {
                if (isFinded && (treeToSpawn.Position - _treeResSpawner.transform.position).sqrMagnitude > 1)
                {
                    _treeResSpawner.RestoreState();
                    // Example: a default scale of (1,1,1) and a HeightScale of 1.2 give a scale of
                    // (1.2,1.2,1.2), and the next lines lift the producer 1.2 units above the tree
                    // base.
                    _treeResSpawner.transform.localScale = _defaultResSpawnerScale * treeToSpawn.HeightScale;
                    var resSpawnerPosition = treeToSpawn.Position;
                    resSpawnerPosition.y += _treeResSpawner.transform.localScale.y;
                    _treeResSpawner.transform.position = resSpawnerPosition;
                    _prevTreePosition = treeToSpawn.Position;
                }
            }
        }

        #endregion
    }
}
