/*
 * Represents one square cell of the world grid. It holds the terrain trees and spawn placers that
 * fall inside it, plus an active flag that GameSpaceManager toggles by the player's distance. Its
 * placers are updated only while the cluster is active.
 */
using Assets.Scripts.Controllers.World.Spawn;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Controllers.World.SpacePartitioning
{
    public class GameSpaceCluster
    {
        #region Fields

        public float PosX;
        public float PosZ;
        public float Size;

        public List<BasicTreeData> TreesInstances = new List<BasicTreeData>();

        public List<ISpawnPlacer> ClusterPlacers = new List<ISpawnPlacer>();
        
        #endregion

        #region Properties

        public bool IsActive
        {
            get;
            set;
        }

        #endregion

        #region Search

        public bool IsPointInside(Vector3 position)
        {
            // Bounds are strict, so a point exactly on a cell edge belongs to no cluster; for
            // example, PosX 50 with Size 100 accepts x only in (0, 100).
            if (position.x > PosX - Size / 2.0f && position.x < PosX + Size / 2.0f &&
                position.z > PosZ - Size / 2.0f && position.z < PosZ + Size / 2.0f)
            {
                return true;
            }

            return false;
        }

        #endregion

        #region Trees

        public void AddTree(BasicTreeData tree)
        {
            TreesInstances.Add(tree);
        }

        #endregion

        #region Spawn placers

        public void AddPlacer(ISpawnPlacer placer)
        {
            ClusterPlacers.Add(placer);
        }

        public void RemovePlacer(ISpawnPlacer placer)
        {
            ClusterPlacers.Remove(placer);
        }

        public void ManualUpdate(float timeDelta, bool debugMode = false)
        {
            if (IsActive)
            {
                // Iterates backwards because a placer's update can call RemovePlacer on this
                // cluster when its animal leaves, and a backward loop keeps the remaining indices
                // valid.
                for (var i = ClusterPlacers.Count - 1; i >= 0; i--)
                {
                    ClusterPlacers[i].ManualUpdate(timeDelta);
                }
            }
        }
#endregion
    }
}
