/*
 * One square cell of the world partition, centered on PosX and PosZ with side length Size, holding
 * the trees and spawn placers that fall inside it. The manager sets IsActive and spawns or removes
 * its placers' objects. Each update of the cell calls ManualUpdate on every placer.
 */
using System.Collections.Generic;
using Controllers.World.Spawn;
using UnityEngine;

namespace Controllers.World.SpacePartitioning
{
    public class GameSpaceCluster
    {
        public float PosX;
        public float PosZ;
        public float Size;
        public List<BasicTreeData> TreesInstances = new List<BasicTreeData>();
        public List<ISpawnPlacer> ClusterPlacers = new List<ISpawnPlacer>();

        public bool IsActive { get; set; }

        public bool IsPointInside(Vector3 position)
        {
            // The bounds are exclusive, so a point lying exactly on a cell edge is inside no cell.
            if(position.x > PosX - Size/2f &&  position.x < PosX + Size / 2f && position.z > PosZ - Size / 2f && position.z < PosZ + Size / 2f)
            {
                return true;
            }

            return false;
        }

        public void AddTree(BasicTreeData tree)
        {
            TreesInstances.Add(tree);
        }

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
            // Walking from the end lets a placer remove itself from the list during its own update
            // without the next placer being skipped.
            for (int i = ClusterPlacers.Count - 1; i >= 0; i--)
            {
                ClusterPlacers[i].ManualUpdate(timeDelta);
            }
        }
    }
}
