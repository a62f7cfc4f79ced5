using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Models.Interactive.Interfaces;
using UnityEngine;

namespace Assets.Scripts.Controllers.World.Technics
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

            return true;
        }

        public bool IsUsing()
        {
            return false;
        }
    }
}
