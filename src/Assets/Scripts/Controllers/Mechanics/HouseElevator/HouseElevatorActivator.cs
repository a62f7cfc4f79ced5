using UnityEngine;
using Assets.Scripts.Models;

namespace Assets.Scripts.Controllers.Mechanics.HouseElevator
{
    public class HouseElevatorActivator : BaseActivatedObject
    {
        public HouseElevatorController Elevator;

        protected override void OnActivate(BaseActivator activator = null)
        {
            if (Elevator != null && activator != null)
            {
                HouseElevatorFloor activatorFloor = (HouseElevatorFloor) activator;

                Elevator.CallUpToFloor(activatorFloor);
            }
        }
    }
}
