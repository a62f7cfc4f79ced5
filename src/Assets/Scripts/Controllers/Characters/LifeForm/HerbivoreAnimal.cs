/*
 * Specialises BasicLifeForm into an animal that flees. Init attaches a HerbivoreFormBehaviour and
 * its animation triggers, and hits and arrivals are forwarded to that behaviour. The behaviour
 * calls back into AvoidPlayer and UpdateWorryLevel to run away and to build or shed worry with the
 * player's distance.
 */
using Controllers.Characters.Behaviours;
using Controllers.MainManagers.EventBus;
using Controllers.MainManagers.EventBus.Messages;
using Models;
using UnityEngine;

namespace Controllers.Characters.LifeForm
{
    public class HerbivoreAnimal : BasicLifeForm
    {
        public const float DistanceToFear = 25f;
        /// <summary>
        /// Equals 625, so it can be compared with the squared distance without a square root.
        /// </summary>
        public const float SqrDistanceToFear = DistanceToFear * DistanceToFear;
        private HerbivoreFormBehaviour _herbivoreBehaviour;

        #region Main

        public override void Init(BasicLifeFormTemplate basicLifeFormTemplate)
        {
            base.Init(basicLifeFormTemplate);
            Behaviour = new HerbivoreFormBehaviour(this);
            _herbivoreBehaviour = Behaviour as HerbivoreFormBehaviour;
            AnimationStates = new System.Collections.Generic.List<string>
            {
                "Idle",
                "Walk",
                "Run",
                "Death"
            };
        }
        #endregion

        #region Events

        /// <summary>
        /// A killing blow reports the kill and starts the death behaviour. Any other hit adds 4
        /// worry, double MaxWorry, so one wound is enough to pass ReactionLevelWorry.
        /// </summary>
        protected override void OnHit(float damage)
        {
            if (CurrentHp <= 0f)
            {
                EventBus.Instance.Publish(Topic.KilledByPlayer, new KilledByPlayerMessage());
                _herbivoreBehaviour.OnAnimalDead();
            }
            else
            {
                CurrentWorry += 4f;
            }
        }

        protected override void OnReachTarget(bool isStuck)
        {
            _herbivoreBehaviour.OnNewCommand(isStuck ? "target_reach_failed" : "target_reached",
                NavigationAgent.CurrentTarget);
        }
        #endregion

        #region AI methods

        public void AvoidPlayer()
        {
            Vector3 selfPos = NavigationAgent.CachedTransform.position;
            Vector3 fromPlayerDirection = selfPos - _player.CachedTransform.position;
            Vector3 avoidPoint = Vector3.zero;
            // Aims 37.5 units (25 × 1.5) straight away from the player and snaps that point to the
            // habitat nav mesh within 10 units. If snapping fails, a random habitat point is used
            // instead. When the player and the animal share a position, the direction normalizes
            // to zero and the probe is the animal's own spot.
            if (!Habitat.GetPointOnNavMesh(selfPos + fromPlayerDirection.normalized * DistanceToFear * 1.5f,
                out avoidPoint, 10f))
            {
                avoidPoint = Habitat.GetPointInside();
            }

            NavigationAgent.MoveToPoint(avoidPoint);
        }

        /// <summary>
        /// Worry rises by delta within 25 units and falls beyond that. The limits are checked
        /// before each step, so worry can end up to one delta above MaxWorry or below zero.
        /// </summary>
        public void UpdateWorryLevel(float delta)
        {
            if (SqrDistanceToPlayer <= SqrDistanceToFear)
            {
                if (CurrentWorry < MaxWorry)
                {
                    CurrentWorry += delta;
                }
            }
            else
            {
                if (CurrentWorry > 0f)
                {
                    CurrentWorry -= delta;
                }
            }
        }
        #endregion
    }
}
