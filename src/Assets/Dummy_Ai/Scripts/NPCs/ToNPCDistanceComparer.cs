using System.Collections.Generic;
using UnityEngine;

namespace Ai.SimpleNPC
{
    /// <summary>
    /// Orders points from the nearest to the farthest from the NPC.
    /// </summary>
    public class ToNPCDistanceComparer : IComparer<Vector3>
    {
        public Transform NpcTransform;

        public int Compare(Vector3 x, Vector3 y)
        {
            Vector3 npcPosition = NpcTransform.position;
            return (x - npcPosition).sqrMagnitude.CompareTo((y - npcPosition).sqrMagnitude);
        }
    }
}
