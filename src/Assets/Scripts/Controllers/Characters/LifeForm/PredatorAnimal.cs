/*
 * Specialises BasicLifeForm into an attacking animal driven by PredatorBehaviour. Init sets its
 * animation triggers and a stopping distance inside attack range, and hits and arrivals become
 * behaviour commands. The behaviour calls back to chase and damage the player and to switch
 * between the habitat nav mesh and the player's runtime-baked one. Worry builds near a living
 * player and resets when the player is inactive or inside transport.
 */
using Controllers.Characters.Behaviours;
using Controllers.MainManagers;
using Controllers.MainManagers.EventBus;
using Controllers.MainManagers.EventBus.Messages;
using Models;
using UnityEngine;

namespace Controllers.Characters.LifeForm
{
    public class PredatorAnimal : BasicLifeForm
    {
        private PredatorBehaviour _predatorBehaviour;
        /// <summary>
        /// Compared directly with SqrDistanceToPlayer in UpdateWorryLevel, so the default 1000
        /// covers about 31.6 units.
        /// </summary>
        public float DistanceToPursue = 1000f;

        #region Main
        public override void Init(BasicLifeFormTemplate basicLifeFormTemplate)
        {
            base.Init(basicLifeFormTemplate);
            Behaviour = new PredatorBehaviour(this);
            _predatorBehaviour = Behaviour as PredatorBehaviour;
            AnimationStates = new System.Collections.Generic.List<string>
            {
                "Idle",
                "Walk",
                "Run",
                "Attack",
                "Death"
            };
            // Stops at 70% of the attack distance, so an AttackDistance of 3 gives 2.1 and the
            // predator halts within reach.
            NavigationAgent.StoppingDisance = basicLifeFormTemplate.AttackDistance * 0.7f;
        }
        #endregion

        #region Events
        /// <summary>
        /// Every hit, fatal or not, is first sent to the behaviour as a "hit" command with its
        /// damage. A surviving predator gains 16 worry, eight times MaxWorry.
        /// </summary>
        protected override void OnHit(float damage)
        {
            _predatorBehaviour.OnNewCommand("hit", damage);
            if (CurrentHp <= 0)
            {
                EventBus.Instance.Publish(Topic.KilledByPlayer, new KilledByPlayerMessage());
                _predatorBehaviour.OnAnimalDead();
            }
            else
            {
                CurrentWorry += 16f;
            }
        }

        protected override void OnReachTarget(bool isStuck)
        {
            _predatorBehaviour.OnNewCommand(isStuck ? "target_reach_failed" : "target_reached",
                NavigationAgent.CurrentTarget);
        }
        #endregion

        #region AI methods
        public void DamagePlayer()
        {
            if (_player != null)
            {
                _player.MakeDamage(BasicLifeFormTemplate.AttackPoints);
            }
        }

        public bool PlayerIsAlive()
        {
            // False when there is no player, when the player is inactive, or when the player is
            // inside transport; any of these stops worry from building.
            return _player != null && _player.GlobalPlayer.PlayerStatsController.IsPlayerActive()
                   && !_player.WorldInteractionController.IsPlayerInsideTransport();
        }
        public void MoveToPlayer()
        {
            NavigationAgent.MoveToPoint(_player.CachedTransform.position);
        }

        /// <summary>
        /// Puts the predator on the player's "RuntimeBake" nav mesh so it can follow;
        /// SwitchToZoneNavMesh returns it to the habitat's "Walkable" mesh.
        /// </summary>
        public void SwitchToPlayerNavMesh()
        {
            if (_player == null)
            {
                return;
            }
            NavigationAgent.SetCurrentNavMeshBox(_player.LocalNavMeshBuilder, "RuntimeBake");
        }

        public void SwitchToZoneNavMesh()
        {
            NavigationAgent.SetCurrentNavMeshBox(Habitat, "Walkable");
        }

        /// <summary>
        /// Same rise and decay as the herbivore's worry, except that worry is zeroed whenever the
        /// player is not alive.
        /// </summary>
        public void UpdateWorryLevel(float delta)
        {
            if (!PlayerIsAlive())
            {
                CurrentWorry = 0f;
                return;
            }
            if (SqrDistanceToPlayer <= DistanceToPursue)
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

        public void ResetWorryLevel()
        {
            CurrentWorry = 0f;
        }
        #endregion
    }
}
