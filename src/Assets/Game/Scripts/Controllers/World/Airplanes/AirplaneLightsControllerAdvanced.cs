using UnityEngine;

namespace Controllers.World.Airplanes
{
    /// <summary>
    /// The lights of a passing airplane (set on the airplane's object; the airplane keeps a reference to it)
    /// </summary>
    public class AirplaneLightsControllerAdvanced : MonoBehaviour
    {
    }
}
