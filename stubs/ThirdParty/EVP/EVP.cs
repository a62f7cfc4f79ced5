// Stand-in for Edy's Vehicle Physics (third-party Unity asset, namespace EVP): the vehicle and its
// engine sound. Plain holders: they keep the inputs that are set; with no physics world the car
// does not move, so its speed and simulated engine rpm stay where they are.
using UnityEngine;

namespace EVP
{
    public class VehicleController : MonoBehaviour
    {
        public float steerInput;
        public float throttleInput;
        public float brakeInput;

        public float speed { get; private set; }
    }

    public class VehicleAudio : MonoBehaviour
    {
        public float simulatedEngineRpm { get; private set; }
    }
}
