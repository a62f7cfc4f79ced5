/*
 * Turns accumulated acceleration and steering modifiers into physics inputs and rotates the
 * steering wheel model to match. The owning car calls ManualUpdate each frame while the player is
 * inside and StopCar otherwise. Initialize must run first because it caches the physics adapter
 * and the wheel's starting angles.
 */
using UnityEngine;

namespace Controllers.World.Technics.TransportCustomization
{
    public class CarDrivingControls : MonoBehaviour
    {
        public Transform SteeringWheelObject;

        public float AccelModifier { get; set; }
        public float SteeringModifier { get; set; }

        private SceneCarViewController _mainCarController;
        private ICarPhysicsAdapter _carPhysicsController;

        private float _currentAccel;
        private float _currentSteer;

        private Vector3 _steeringWheelRot;

        public void Initialize(SceneCarViewController carController)
        {
            _mainCarController = carController;
            _carPhysicsController = _mainCarController.CarPhysicsController;

            _steeringWheelRot = SteeringWheelObject.transform.localEulerAngles;
        }

        public void ManualUpdate(float deltaTime)
        {

            // When the car cannot drive, the modifier itself is cleared, so the throttle stays at
            // zero until something sets the modifier again.
            if (!_mainCarController.CanDrive())
            {
                AccelModifier = 0;
            }

            if (AccelModifier != 0)
            {
                // Each call adds the modifier once, without using deltaTime, so with an
                // AccelModifier of 0.25 the throttle reaches full (1) on the fourth call; a zero
                // modifier snaps it back to 0 at once.
                _currentAccel += AccelModifier;
                _currentAccel = Mathf.Clamp(_currentAccel, -1f, 1f);
            }
            else
            {
                _currentAccel = 0;
            }

            if (SteeringModifier != 0)
            {
                _currentSteer += SteeringModifier;
                _currentSteer = Mathf.Clamp(_currentSteer, -1f, 1f);
            }
            else
            {
                _currentSteer = 0;
            }

            _carPhysicsController.SetSteerInput(_currentSteer);
            _carPhysicsController.SetThrottleInput(_currentAccel);
            // The brake is released while the player drives; only StopCar applies it.
            _carPhysicsController.SetBrakeInput(0);

            RotateSteeringWheel(_currentSteer);
        }

        public void StopCar()
        {
            _carPhysicsController.SetSteerInput(0);
            _carPhysicsController.SetThrottleInput(0);
            _carPhysicsController.SetBrakeInput(0.3f);
        }

        private void RotateSteeringWheel(float currentSteering)
        {
            // A full steer of 1 turns the wheel to -100 degrees on z, and -1 turns it to +100; x
            // and y keep the values cached at Initialize.
            _steeringWheelRot.z = -currentSteering * 100f;
            SteeringWheelObject.localEulerAngles = _steeringWheelRot;
        }
    }
}
