/*
 * Wraps the EVP vehicle controller and vehicle audio components on the same GameObject behind
 * ICarPhysicsAdapter. Both are fetched in Awake. The adapter then forwards steer, throttle and
 * brake input to the controller and reads speed and engine rpm back.
 */
using UnityEngine;

namespace Controllers.World.Technics
{
    public class EvpCarPhysicsAdapter : MonoBehaviour, ICarPhysicsAdapter
    {
        public EVP.VehicleAudio VehicleAudio { get; set; }
        
        public EVP.VehicleController VehicleContr { get; set; }
        
        private void Awake()
        {
            VehicleContr = gameObject.GetComponent<EVP.VehicleController>();
            VehicleAudio = gameObject.GetComponent<EVP.VehicleAudio>();
        }

        public float GetCurrentSpeedInKph()
        {
            // Divides the controller's speed by a fixed 40. Example: a speed of 400 gives 10.
            return VehicleContr.speed / 40;
        }

        public float GetCurrentEngineRpm()
        {
            // The rpm comes from the audio component's simulated value, not from the controller.
            return VehicleAudio.simulatedEngineRpm;
        }

        public void SetSteerInput(float steerInput)
        {
            VehicleContr.steerInput = steerInput;
        }

        public void SetThrottleInput(float throttleInput)
        {
            VehicleContr.throttleInput = throttleInput;
        }

        public void SetBrakeInput(float brakeInput)
        {
            VehicleContr.brakeInput = brakeInput;
        }
    }
}
