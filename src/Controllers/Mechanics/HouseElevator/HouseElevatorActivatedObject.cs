/*
 * Activating this object calls the linked elevator to the floor component found on the activator.
 * Nothing happens when either the elevator or the activator is missing.
 */
using Models;
using UnityEngine;

namespace Controllers.Mechanics.HouseElevator
{
    public class HouseElevatorActivatedObject : BaseActivatedObject
    {
        public HouseElevatorController Elevator;

        protected override void OnActivate(BaseActivator activator = null)
        {
            if (Elevator != null && activator != null)
            {
                HouseElevatorFloor floor = activator.GetComponent<HouseElevatorFloor>();
                Elevator.CallUpToFloor(floor);
            }
        }
    }
}
