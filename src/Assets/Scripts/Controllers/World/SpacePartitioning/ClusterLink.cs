/*
 * Component that only stores a GameSpaceCluster reference and two integer grid coordinates, with
 * no logic of its own.
 */
using UnityEngine;

namespace Controllers.World.SpacePartitioning
{
    public class ClusterLink : MonoBehaviour
    {
        #region Fields

        public GameSpaceCluster LinkToCluster;
        public int ClusterPosX;
        public int ClusterPosZ;

        #endregion
    }
}
