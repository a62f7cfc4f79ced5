/*
 * Empty component with no members; only its presence on an object matters.
 */
using UnityEngine;

namespace Controllers.World.ResourceMining.MiningTrees
{
    public class MiningTreeMarker : MonoBehaviour
    {
    }
}
