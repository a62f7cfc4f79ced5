/*
 * Plain record of one terrain tree: its world position, its height scale and its index in the
 * terrain's tree instance array, as filled in by GameSpaceManager.RefreshTrees.
 */
using UnityEngine;

namespace Assets.Scripts.Controllers.World.SpacePartitioning
{
    public class BasicTreeData
    {
        #region Fields

        public Vector3 Position;
        public float HeightScale;
        public int TreeInstanceId;

        #endregion

        #region Constructor

        public BasicTreeData(Vector3 position, float heightscale, int treeInstanceId)
        {
            Position = position;
            HeightScale = heightscale;
            TreeInstanceId = treeInstanceId;
        }

        #endregion
    }
}
