/*
 * Adds no data or behaviour; a GameObject having it is all it provides.
 */
using UnityEngine;

namespace Assets.Scripts.Controllers.World.ResourceMining.MiningTrees
{
	public class MiningTreeMarker : MonoBehaviour
    {
    }
}
