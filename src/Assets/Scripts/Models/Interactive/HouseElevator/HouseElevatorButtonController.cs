/*
 * A button that passes its ButtonType to the linked elevator when used, and always returns true.
 * Elevator must be assigned before the button is used.
 */
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Models.Interactive.Interfaces;
using UnityEngine;

namespace Assets.Scripts.Controllers.Mechanics.HouseElevator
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
