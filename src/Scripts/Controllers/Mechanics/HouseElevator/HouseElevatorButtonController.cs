/*
 * An interactive elevator button: using it passes its configured button type to the linked
 * elevator and always returns true.
 */
using Controllers.Characters.PlayerControllers;
using Models.Interactive.Interfaces;
using UnityEngine;

namespace Controllers.Mechanics.HouseElevator
{
    public class HouseElevatorButtonController : MonoBehaviour, IBaseInteractive
    {
        public HouseElevatorButtonType ButtonType;
        public HouseElevatorController Elevator;

        public GameObject MainGameObject { get; set; }

        public bool Use(PlayerViewController pvc = null)
        {
            Elevator.ChangeStateByButton(ButtonType);
            return true;
        }
    }
}
