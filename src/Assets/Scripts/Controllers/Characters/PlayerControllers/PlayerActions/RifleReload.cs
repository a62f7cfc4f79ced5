/*
 * Gives the rifle reload an action time of 3 and a zeroed timer; the hit time is left as the base
 * Init sets it.
 */
using UnityEngine;

namespace Controllers.Characters.PlayerControllers.PlayerActions
{
    public class RifleReload : BasePlayerAction
    {

        public RifleReload()
        {
        }

        public override void Init()
        {
            base.Init();
            _actionTime = 3f;
            _currentActionTime = 0;
        }
    }
}
