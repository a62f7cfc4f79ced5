/*
 * Unity component that tags a game object with a construction object type.
 */
using Models.Items;
using UnityEngine;

public class ConstructionObjectController : MonoBehaviour
{
    public ConstructionObjectType ConstrObjType;
}
