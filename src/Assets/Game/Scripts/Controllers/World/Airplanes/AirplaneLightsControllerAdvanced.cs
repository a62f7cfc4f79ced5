using UnityEngine;

namespace Controllers.World.Airplanes
{
    /// <summary>
    /// The lights of a passing airplane (set on the airplane's object; the airplane keeps a reference to it)
    /// </summary>
    public class AirplaneLightsControllerAdvanced : MonoBehaviour
    {
        public Light[] Lights;

        // Switches all the airplane's lights on (true) or off (false)
        public void TurnOnAllLights(bool turnOn)
        {
            foreach (var airplaneLight in Lights)
            {
                airplaneLight.enabled = turnOn;
            }
        }
    }
}
