/*
 * Runs a herbivore animal as a finite state machine with idle, walk, fear and death states, built
 * on the shared FiniteStateMachine base. The constructor takes the animal component and creates
 * one instance of each state, and Activate starts in idle. Navigation results arrive as string
 * commands through OnNewCommand and go to the current state, while OnAnimalDead switches to death
 * from any state. Idle waits, walk wanders until worry reaches the reaction level, and fear keeps
 * fleeing until worry drops below it.
 */
using Controllers.Characters.LifeForm;
using Tools.FiniteStateMachine;

namespace Controllers.Characters.Behaviours
{
    public class HerbivoreFormBehaviour : FiniteStateMachine
    {
        protected HerbivoreAnimal Lifeform;

        public class BaseHerbivoreState : FsmBaseState
        {
            public HerbivoreAnimal Animal;
            public HerbivoreFormBehaviour Behaviour;

            public override void Initialize()
            {
                // Animal is copied from Behaviour.Lifeform at this moment, so it holds whatever
                // the constructor stored there, including null.
                Behaviour = (HerbivoreFormBehaviour) Fsm;
                Animal = Behaviour.Lifeform;
            }

            /// <summary>
            /// Ignores every message by default; walk and fear override it to react to
            /// "target_reached" and "target_reach_failed".
            /// </summary>
            public virtual void ReceiveMessage(string type, object body)
            {
            }
        }

        public class HerbivoreIdle : BaseHerbivoreState
        {
            private float _timer;

            public override void Enter()
            {
                Animal.SetAnimationState("Idle");
                Animal.NavigationAgent.IsStopped = true;
                // With int arguments Unity's Random.Range excludes the maximum, so idle lasts a
                // whole number of seconds from 1 to 4.
                _timer = UnityEngine.Random.Range(1, 5);
            }

            public override void Update(float delta)
            {
                _timer -= delta;

                if (_timer <= 0)
                {
                    GoTo(Behaviour.WalkState);
                }
            }
        }

        public class HerbivoreWalkState : BaseHerbivoreState
        {
            /// <summary>
            /// Set at construction and after each check, but not in Enter, so a walk that follows a
            /// switch to fear runs its check on its first update.
            /// </summary>
            private float _timer = 1f;

            public override void Enter()
            {
                Animal.SetAnimationState("Walk");
                Animal.NavigationAgent.Speed = Animal.BasicLifeFormTemplate.WalkSpeed;
                WalkToNextRandomPoint();
            }

            public override void Update(float delta)
            {
                // Worry changes every frame, while the player distance it depends on is refreshed
                // only once per second below.
                Animal.UpdateWorryLevel(delta);

                _timer -= delta;
                if (_timer <= 0)
                {
                    Animal.UpdateSqrDistanceToPlayer();
                    if (Animal.CurrentWorry >= Animal.ReactionLevelWorry)
                    {
                        GoTo(Behaviour.FearState);
                    }
                    else
                    {
                        _timer = 1.0f;
                    }
                }
            }

            public override void ReceiveMessage(string type, object body)
            {
                if (type == "target_reached" || type == "target_reach_failed")
                {
                    // Range(0, 100) yields 0 to 99, so values 0 to 24 give a 25% chance to rest
                    // after each finished or failed move.
                    if (UnityEngine.Random.Range(0, 100) < 25)
                    {
                        GoTo(Behaviour.IdleState);
                    }
                    else
                    {
                        WalkToNextRandomPoint();
                    }
                }
            }

            private void WalkToNextRandomPoint()
            {
                Animal.NavigationAgent.IsStopped = false;
                Animal.WalkToRandomPoint();
            }
        }

        public class HerbivoreFearState : BaseHerbivoreState
        {
            /// <summary>
            /// Fear refreshes the player distance every half second, twice as often as walking.
            /// </summary>
            private float _timer = 0.5f;

            public override void Enter()
            {
                Animal.SetAnimationState("Run");
                Animal.NavigationAgent.Speed = Animal.BasicLifeFormTemplate.RunSpeed;
                // Range(1, 4) yields 1, 2 or 3, picking one of three rustling sound names.
                Animal.PlaySound("animals_rustling_" + UnityEngine.Random.Range(1, 4));
                AvoidPlayer();
            }

            public override void Update(float delta)
            {
                Animal.UpdateWorryLevel(delta);
                _timer -= delta;
                if (_timer <= 0)
                {
                    Animal.UpdateSqrDistanceToPlayer();
                    _timer = 0.5f;
                }
            }

            public override void ReceiveMessage(string type, object body)
            {
                if (type == "target_reached" || type == "target_reach_failed")
                {
                    // Each finished or failed escape move is followed by another while worry is
                    // still at or above the reaction level; below it the animal returns to
                    // walking.
                    if (Animal.CurrentWorry >= Animal.ReactionLevelWorry)
                    {
                        AvoidPlayer();
                    }
                    else
                    {
                        GoTo(Behaviour.WalkState);
                    }
                }
            }

            private void AvoidPlayer()
            {
                Animal.NavigationAgent.IsStopped = false;
                Animal.AvoidPlayer();
            }
        }

        public class HerbivoreDeathState : BaseHerbivoreState
        {
            public override void Enter()
            {
                // Death has no Update or message handling, so the animal stays here until GoTo is
                // called again.
                Animal.NavigationAgent.IsStopped = true;
                Animal.SetAnimationState("Death");
                Animal.PlaySound(Animal.BasicLifeFormTemplate.DeadSound);
                Animal.SetDeadReward();
            }
        }

        public HerbivoreFormBehaviour(UnityEngine.MonoBehaviour sharedParams) : base(sharedParams)
        {
            // The `as` cast yields null when sharedParams is not a HerbivoreAnimal, and every
            // state then reads a null Animal.
            Lifeform = sharedParams as HerbivoreAnimal;
            IdleState = new HerbivoreIdle();
            WalkState = new HerbivoreWalkState();
            FearState = new HerbivoreFearState();
            DeathState = new HerbivoreDeathState();
        }

        public BaseHerbivoreState IdleState { get; protected set; }
        public BaseHerbivoreState WalkState { get; protected set; }
        public BaseHerbivoreState FearState { get; protected set; }
        public BaseHerbivoreState DeathState { get; protected set; }

        public override void Activate()
        {
            GoTo(IdleState);
        }

        public void OnNewCommand(string command, object data)
        {
            // Commands are dropped when there is no current state or it is not a herbivore state.
            var state = CurrentState as BaseHerbivoreState;
            if (state != null)
                state.ReceiveMessage(command, data);
        }

        public void OnAnimalDead()
        {
            GoTo(DeathState);
        }
    }
}
