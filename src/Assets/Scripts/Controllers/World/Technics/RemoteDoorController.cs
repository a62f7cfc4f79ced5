/*
 * Interactive switch that forwards a player's use to a linked rotating door, so the door can be
 * operated from somewhere other than the door itself.
 */
using Controllers.Characters.PlayerControllers;
using Models.Interactive.Interfaces;
using UnityEngine;

namespace Controllers.World.Technics
{
    public class RemoteDoorController : MonoBehaviour, IBaseInteractive
    {
        [SerializeField] private EnvironmentRotatedDoor _slaveDoorController;

        public bool Use(PlayerViewController pvc = null)
        {
            if (_slaveDoorController != null)
            {
                _slaveDoorController.Activate();
            }

            // Returns true whether or not a door is linked.
            return true;
        }

        public bool IsUsing()
        {
            return false;
        }
    }
}
