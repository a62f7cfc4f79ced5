/*
 * A component in the scene that can be used only while Locked is false. Use returns whether the
 * use went ahead, and it never reads its player argument.
 */
namespace Controllers.World
{
    using UnityEngine;
    using Characters.PlayerControllers;

    public class UsableObject : MonoBehaviour,Models.Interactive.Interfaces.IBaseInteractive
    {
        public bool Locked;
        public bool Use(PlayerViewController pvc = null)
        {
            if (!Locked)
            {
                StartAction();
                return true;
            }

            return false;
        }

        public bool IsUsing()
        {
            return true;
        }

        private void StartAction()
        {
        }
    }
}
