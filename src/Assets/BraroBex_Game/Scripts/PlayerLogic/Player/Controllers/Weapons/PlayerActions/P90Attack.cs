/*
 * Sets the P90 attack action's timings after the base Init runs: action time 0.07, hit time 0.05,
 * and the current timer zeroed.
 */
using UnityEngine;

namespace Controllers.Characters.PlayerControllers.PlayerActions
{
    public class P90Attack : BasePlayerAction
    {
        public P90Attack()
        {
        }

        public override void Init()
        {
            base.Init();
            _actionTime = 0.07f;
            _hitTime = 0.05f;

            _currentActionTime = 0;
        }
    }
}
