/*
 * Sets the pistol attack timings once the base Init has run: action time 0.2, hit time 0.02, and
 * the timer back at zero.
 */
using UnityEngine;

namespace Controllers.Characters.PlayerControllers.PlayerActions
{
    public class PistolAttack : BasePlayerAction
    {
        public PistolAttack()
        {
        }

        public override void Init()
        {
            base.Init();
            _actionTime = 0.2f;
			_hitTime = 0.02f;

            _currentActionTime = 0;
        }
    }
}
