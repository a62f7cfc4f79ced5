using UnityEngine;

/// <summary>
/// The area an Animal lives in: a box centred on this object's position and sized by its local scale.
/// </summary>
public class AnimalHabitatController : MonoBehaviour
{
}
