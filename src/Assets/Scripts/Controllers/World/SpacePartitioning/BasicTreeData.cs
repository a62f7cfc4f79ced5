/*
 * Plain record of one terrain tree in world space, built by the space-partitioning manager and
 * read when the nearest tree is chosen.
 */
using Controllers.Characters.PlayerControllers;
using Controllers.GameScenesManagement;
using Controllers.World.Spawn;
using Models;
using UnityEngine;

namespace Controllers.World.SpacePartitioning
{
    public class BasicTreeData
    {
        public Vector3 Position;
        /// <summary>
        /// Scales the resource spawner when it moves to this tree.
        /// </summary>
        public float HeightScale;
        /// <summary>
        /// Index of this tree in the terrain's treeInstances array.
        /// </summary>
        public int TreeInstanceId;

        public BasicTreeData(Vector3 position, float heightscale, int treeInstanceId)
        {
            Position = position;
            HeightScale = heightscale;
            TreeInstanceId = treeInstanceId;
        }
    }
}
