/*
 * When activated by an activator, the elevator is called to the HouseElevatorFloor on the
 * activator's object. A missing elevator or activator makes activation do nothing.
 */
using UnityEngine;
using Models;

namespace Controllers.Mechanics.HouseElevator
{
    public class HouseElevatorActivator : BaseActivatedObject
    {
        public HouseElevatorController Elevator;

        protected override void OnActivate(BaseActivator activator = null)
        {
            if (Elevator != null && activator != null)
            {
                HouseElevatorFloor activatorFloor = activator.GetComponent<HouseElevatorFloor>();

                Elevator.CallUpToFloor(activatorFloor);
            }
        }
    }
}
