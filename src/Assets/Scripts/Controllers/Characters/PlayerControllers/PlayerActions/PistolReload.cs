/*
 * Sets the pistol reload's action time to 2 and zeroes its timer; the hit time keeps whatever the
 * base Init leaves.
 */
using UnityEngine;

namespace Controllers.Characters.PlayerControllers.PlayerActions
{
    public class PistolReload : BasePlayerAction
    {
        public PistolReload()
        {
        }

        public override void Init()
        {
            base.Init();
            _actionTime = 2f;
            _currentActionTime = 0;
        }
    }
}
