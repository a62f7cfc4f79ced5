/*
 * Runs a 1.3-second hand attack. Its own OnAttackTime field, which hides the base property, fires
 * once each time the elapsed time rises past one second.
 */
using Models;
using UnityEngine;

namespace Controllers.Characters.PlayerControllers.PlayerActions
{
    public class HandAttack : BasePlayerAction
    {
        public System.Action OnAttackTime;
        private float _attackTime;
        private bool _attacked;
        public override void Init()
        {
            base.Init();
            _actionTime = 1.3f;
            _attackTime = 1f;
            _currentActionTime = 0f;
        }

        public override void ManualUpdate(float deltaTime)
        {
            base.ManualUpdate(deltaTime);
            // _attacked clears once the time is back at one second or less, as after the base
            // Reset, so the callback can fire again next cycle.
            if (!_attacked && _currentActionTime > _attackTime)
            {
                _attacked = true;
                if(OnAttackTime!=null)
                {
                    OnAttackTime();
                }
            }
            else if (_currentActionTime <= _attackTime)
            {
                _attacked = false;
            }
        }
    }
}
