/*
 * Runs a predator as a state machine: it idles and walks in its zone, pursues the player once
 * worry reaches its reaction level or it is hit, attacks in range, and walks to a random point on
 * its zone's nav mesh when the player dies or cannot be reached. Navigation and hit events come in
 * through OnNewCommand, and OnAnimalDead forces the death state. Worry is refreshed only per frame
 * in idle and walk; distance also every half second in pursuit and each attack interval.
 */
using Controllers.Characters.LifeForm;
using Tools.FiniteStateMachine;
using UnityEngine;

namespace Controllers.Characters.Behaviours
{
    /// <summary>
    /// A predator wanders in its habitat, pursues the player who comes near or hits it, attacks at close range
    /// and goes back to its habitat when the player is gone.
    /// </summary>
    public class PredatorBehaviour : BasicLifeFormBehavior
    {
        public class BasePredatorState : BaseStateOfLifeForm
        {
            protected PredatorAnimal Predator
            {
                get { return (PredatorAnimal) Lifeform; }
            }

            /// <summary>
            /// Default message handling: a hit sends any state that does not override it into
            /// pursuit; attack and death override it with empty handlers, so hits change nothing
            /// there.
            /// </summary>
            public virtual void ReceiveMessage(string type, object body)
            {
                if (type == "hit")
                {
                    GoTo<PredatorPursueState>();
                }
            }

            protected bool WantsToPursue()
            {
                // Both conditions are needed: a worried predator ignores a dead player.
                return Predator.PlayerIsAlive() && Predator.CurrentWorry >= Predator.ReactionLevelWorry;
            }
        }

        public class PredatorIdleState : BasePredatorState
        {
            private float _timer;

            public override void Enter()
            {
                Predator.SetAnimationState("Idle");
                Predator.NavigationAgent.IsStopped = true;
                // The int overload gives an idle of 1 to 4 seconds.
                _timer = Random.Range(1, 5);
            }

            public override void Update(float delta)
            {
                Predator.UpdateSqrDistanceToPlayer();
                Predator.UpdateWorryLevel(delta);
                _timer -= delta;
                // Pursuit is checked before the timer, so worry reaching the level ends the idle
                // at once.
                if (WantsToPursue())
                {
                    GoTo<PredatorPursueState>();
                }
                else if (_timer <= 0f)
                {
                    GoTo<PredatorWalkState>();
                }
            }
        }

        public class PredatorWalkState : BasePredatorState
        {
            public override void Enter()
            {
                Predator.SetAnimationState("Walk");
                Predator.NavigationAgent.Speed = Predator.BasicLifeFormTemplate.WalkSpeed;
                Predator.NavigationAgent.IsStopped = false;
                Predator.WalkToRandomPoint();
            }

            public override void Update(float delta)
            {
                Predator.UpdateSqrDistanceToPlayer();
                Predator.UpdateWorryLevel(delta);
                if (WantsToPursue())
                {
                    GoTo<PredatorPursueState>();
                }
            }

            public override void ReceiveMessage(string type, object body)
            {
                // Arriving at the random point, or failing to, starts a new idle; other messages
                // fall to the hit handling.
                if (type == "target_reached" || type == "target_reach_failed")
                {
                    GoTo<PredatorIdleState>();
                    return;
                }

                base.ReceiveMessage(type, body);
            }
        }

        public class PredatorPursueState : BasePredatorState
        {
            private float _timer;

            public override void Enter()
            {
                Predator.SetAnimationState("Run");
                Predator.NavigationAgent.Speed = Predator.BasicLifeFormTemplate.RunSpeed;
                Predator.NavigationAgent.IsStopped = false;
                // Pursuit leaves the zone's nav mesh for the player's; going back switches again.
                Predator.SwitchToPlayerNavMesh();
                Predator.MoveToPlayer();
                _timer = 0.5f;
            }

            public override void Update(float delta)
            {
                _timer -= delta;
                if (_timer > 0f)
                {
                    return;
                }

                // Every half second: a dead player sends it back, a player in range starts the
                // attack, otherwise the path to the player is renewed.
                _timer = 0.5f;
                Predator.UpdateSqrDistanceToPlayer();
                if (!Predator.PlayerIsAlive())
                {
                    GoTo<PredatorGoBackState>();
                }
                else if (IsPlayerInAttackRange(Predator))
                {
                    GoTo<PredatorAttackState>();
                }
                else
                {
                    Predator.MoveToPlayer();
                }
            }

            public override void ReceiveMessage(string type, object body)
            {
                // Only a failed path ends the pursuit; hits are not passed to the base handler
                // here.
                if (type == "target_reach_failed")
                {
                    GoTo<PredatorGoBackState>();
                }
            }
        }

        public class PredatorAttackState : BasePredatorState
        {
            private const float AttackInterval = 1.5f;
            private float _timer;

            public override void Enter()
            {
                Predator.NavigationAgent.IsStopped = true;
                Predator.SetAnimationState("Attack");
                // The first bite comes one interval after entering, not on entry.
                _timer = AttackInterval;
            }

            public override void Update(float delta)
            {
                _timer -= delta;
                if (_timer > 0f)
                {
                    return;
                }

                _timer = AttackInterval;
                Predator.UpdateSqrDistanceToPlayer();
                if (!Predator.PlayerIsAlive())
                {
                    GoTo<PredatorGoBackState>();
                }
                else if (!IsPlayerInAttackRange(Predator))
                {
                    // A player who steps out of range is chased again, checked only once per
                    // interval.
                    GoTo<PredatorPursueState>();
                }
                else
                {
                    Predator.SetAnimationState("Attack");
                    Predator.DamagePlayer();
                }
            }

            public override void ReceiveMessage(string type, object body)
            {
            }
        }

        public class PredatorGoBackState : BasePredatorState
        {
            public override void Enter()
            {
                // Worry is reset on the way back; this state does not update it, so only a hit
                // turns the predator around before it idles.
                Predator.ResetWorryLevel();
                Predator.SetAnimationState("Walk");
                Predator.NavigationAgent.Speed = Predator.BasicLifeFormTemplate.WalkSpeed;
                Predator.NavigationAgent.IsStopped = false;
                Predator.SwitchToZoneNavMesh();
                Predator.WalkToRandomPoint();
            }

            public override void ReceiveMessage(string type, object body)
            {
                if (type == "target_reached" || type == "target_reach_failed")
                {
                    GoTo<PredatorIdleState>();
                    return;
                }

                base.ReceiveMessage(type, body);
            }
        }

        public class PredatorDeathState : BasePredatorState
        {
            public override void Enter()
            {
                Predator.NavigationAgent.IsStopped = true;
                Predator.SetAnimationState("Death");
                Predator.PlaySound(Predator.BasicLifeFormTemplate.DeadSound);
                Predator.SetDeadReward();
            }

            /// <summary>
            /// Messages are ignored from here on; nothing in this class leaves the death state.
            /// </summary>
            public override void ReceiveMessage(string type, object body)
            {
            }
        }

        public PredatorBehaviour(MonoBehaviour predator) : base(predator)
        {
        }

        public override void Activate()
        {
            // Every activation starts in idle.
            GoTo<PredatorIdleState>();
        }

        public void OnNewCommand(string command, object data)
        {
            // Messages are dropped unless a predator state is current.
            var state = CurrentState as BasePredatorState;
            if (state != null)
            {
                state.ReceiveMessage(command, data);
            }
        }

        /// <summary>
        /// Death can come from any state, attack included.
        /// </summary>
        public void OnAnimalDead()
        {
            GoTo<PredatorDeathState>();
        }

        /// <summary>
        /// Squared comparison: AttackDistance 2 gives 4, so a player 1.8 m away (3.24) is in range.
        /// </summary>
        private static bool IsPlayerInAttackRange(PredatorAnimal predator)
        {
            float attackDistance = predator.BasicLifeFormTemplate.AttackDistance;
            return predator.SqrDistanceToPlayer <= attackDistance * attackDistance;
        }
    }
}
