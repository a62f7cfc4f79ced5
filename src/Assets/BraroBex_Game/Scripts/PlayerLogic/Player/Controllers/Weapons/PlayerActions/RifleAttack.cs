/*
 * Sets the rifle attack action's timings after the base Init runs: action time 0.1, hit time 0.08,
 * and the current timer reset to zero.
 */
using UnityEngine;

namespace Controllers.Characters.PlayerControllers.PlayerActions
{
    public class RifleAttack : BasePlayerAction
    {

        public RifleAttack()
        {
        }

        public override void Init()
        {
            base.Init();
            _actionTime = 0.1f;
            _hitTime = 0.08f;
            _currentActionTime = 0;
        }
    }
}
