// Stand-in for Edy's Vehicle Physics (third-party Unity asset, namespace EVP): the vehicle and its
// engine sound. Plain holders: they keep the inputs that are set; with no physics world the speed simply
// follows the throttle each frame (full throttle: 20 m/s forward), the brake slows it, and the car goes along its
// forward by its speed, turning by its steering as it goes (full steering: 5 degrees a metre); the rpm stays where it is.
using UnityEngine;

namespace EVP
{
    public class VehicleController : MonoBehaviour
    {
        public float steerInput;
        public float throttleInput;
        public float brakeInput;

        public float speed { get; private set; }

        private void FixedUpdate()
        {
            float target = throttleInput * 20f * (1f - Mathf.Clamp01(brakeInput));
            speed = Mathf.MoveTowards(speed, target, 10f * Time.deltaTime);
            transform.Rotate(0f, steerInput * 5f * speed * Time.deltaTime, 0f);
            transform.position += transform.forward * speed * Time.deltaTime;
        }
    }

    public class VehicleAudio : MonoBehaviour
    {
        public float simulatedEngineRpm { get; private set; }
    }
}
