/*
 * When triggered by an activator that carries a HouseElevatorFloor, sends the linked elevator
 * straight to that floor. With no elevator or no activator, it does nothing.
 */
using Assets.Scripts.Models;

namespace Assets.Scripts.Controllers.Mechanics.HouseElevator
{
    public class HouseElevatorActivatedObject : BaseActivatedObject
    {
        public HouseElevatorController Elevator;

        protected override void OnActivate(BaseActivator activator = null)
        {
            if (Elevator != null && activator != null)
            {
                var activatedFloor = activator.GetComponent<HouseElevatorFloor>();
                Elevator.CallUpToFloor(activatedFloor);
            }
        }
    }
}
