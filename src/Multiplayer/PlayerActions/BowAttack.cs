/*
 * A timed bow shot: Init sets a 2.7 second action and a 2.4 second release point. In OnUpdate,
 * once CurrentActionTime passes 2.4, OnAttackTime is invoked.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Controllers.PlayerActions
{
    public class BowAttack : BasePlayerAction
    {
        public Action OnAttackTime;

        private float _attackTime;
        private bool _attacked;

        public override void Init()
        {
            base.Init();
            ActionTime = 2.7f;
            _attackTime = 2.4f;
            CurrentActionTime = 0.0f;
        }

        public override void OnUpdate(float deltaTime)
        {
            base.OnUpdate(deltaTime);
            // The _attacked flag stops the callback from firing again on later frames once the
            // release point has passed.
            if (!_attacked && CurrentActionTime > _attackTime)
            {
                _attacked = true;
                if (OnAttackTime != null)
                {
                    OnAttackTime();
                }
            }
        }


    }
}
