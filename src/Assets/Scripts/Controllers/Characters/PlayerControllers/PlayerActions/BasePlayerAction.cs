/*
 * Times one player action in seconds. After Reset, each ManualUpdate adds the frame delta. It
 * fires OnAttackTime once per cycle when the hit time is reached, and fires OnActionEnded when the
 * action time is reached. Subclasses set both durations in Init.
 */
using System;
using Models;
using UnityEngine;
using Object = System.Object;

namespace Controllers.Characters.PlayerControllers.PlayerActions
{
    public class BasePlayerAction
    {
        protected float _actionTime;
        protected float _currentActionTime;
        protected float _hitTime;
        public Action OnAttackTime { get; set; }
        public Action OnActionEnded { get; set; }
        public bool IsDone { get; protected set; }
        public bool Cyclic { get; set; }
        public bool AttackOccuredInCurrentCycle { get; protected set; }

        /// <summary>
        /// Leaves the action done, so ManualUpdate does nothing until Reset starts a cycle.
        /// </summary>
        public virtual void Init()
        {
            IsDone = true;
            Cyclic = true;
            AttackOccuredInCurrentCycle = false;
        }

        public void Reset()
        {
            AttackOccuredInCurrentCycle = false;
            _currentActionTime = 0f;
            IsDone = false;
        }

        public virtual void ManualUpdate(float deltaTime)
        {
            if (IsDone)
            {
                return;
            }

            _currentActionTime += deltaTime;
            if (_currentActionTime >= _actionTime)
            {
                IsDone = true;
            }

            // MeleeAttack example: with deltas of 0.3, the elapsed time goes 0.3, 0.6, 0.9, 1.2,
            // so the hit fires at 0.6 and the end at 1.2. When both are reached on one update, the
            // hit fires first.
            if (OnAttackTime != null && AttackOccuredInCurrentCycle == false && _currentActionTime >= _hitTime)
            {
                AttackOccuredInCurrentCycle = true;
                OnAttackTime();
            }

            if (IsDone)
            {
                if (OnActionEnded != null)
                {
                    OnActionEnded();
                }

                // Restarts from zero at once and drops the time that ran past the action time.
                if (Cyclic)
                {
                    Reset();
                }
            }
        }

        private void Destroy()
        {
            if (!IsDone && _currentActionTime > 0 && Cyclic)
            {
                Reset();
            }

            SelfDestroy(this);
        }

        private void SelfDestroy(BasePlayerAction basePlayerAction)
        {
            basePlayerAction.OnActionEnded = null;
            basePlayerAction.OnAttackTime = null;
            basePlayerAction = null;
        }
    }
}
