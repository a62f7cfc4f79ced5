using UnityEngine;

namespace Controllers.World.Airplanes
{
    /// <summary>
    /// A jet airliner of a scripted scene (the intro's airport): the scene's events lower and raise its chassis,
    /// switch its lights, run its engines and close its right door.
    /// </summary>
    public class JetAirplaneController : MonoBehaviour
    {
        public AirplaneLightsControllerAdvanced LightController;
        public AirplaneEnginesController EnginesController;
        public MovingPartController RightDoorController;
        public MovingPartController[] ChassisParts;
        public float ChassisMoveTime = 8f;
        public float DoorMoveTime = 2f;

        // The chassis hangs down (its parts opened) at once, as a plane standing on the ground
        public void ChassisInstantDown()
        {
            foreach (var chassisPart in ChassisParts)
            {
                chassisPart.Open(0.001f);
            }
        }

        public void ChassisUp()
        {
            foreach (var chassisPart in ChassisParts)
            {
                chassisPart.Close(ChassisMoveTime);
            }
        }

        public void CloseRightDoor()
        {
            RightDoorController.Close(DoorMoveTime);
        }
    }
}
