/*
 * Orders points by their squared distance to NpcTransform, nearest first, which keeps the order
 * without taking a square root. NpcTransform must be set before the comparer is used.
 */
using UnityEngine;

namespace Tools
{
    public class ToNpcDistanceComparer : System.Collections.Generic.IComparer<Vector3>
    {
        public Transform NpcTransform;

        public int Compare(Vector3 x, Vector3 y)
        {
            var Ax = (x - NpcTransform.position).sqrMagnitude;
            var Ay = (y - NpcTransform.position).sqrMagnitude;
            if (Ax > Ay) return 1;
            if (Ax < Ay) return -1;
            return 0;
        }
    }
}
