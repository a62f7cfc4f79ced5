/*
 * Component holding a single GameObject reference for other scripts to read.
 */
using UnityEngine;

public class DestructibleObjReference : MonoBehaviour
{
	public GameObject DestructibleObj;
}
