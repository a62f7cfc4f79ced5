/*
 * Unity component that tags a placement game object with a construction object type.
 */
using Models.Items;
using UnityEngine;

public class ConstructionObjectPlaceController : MonoBehaviour
{
    public ConstructionObjectType ConstrObjType;
}
