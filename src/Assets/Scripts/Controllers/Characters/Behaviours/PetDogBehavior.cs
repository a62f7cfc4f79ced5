/*
 * Runs a pet dog as a state machine with three states: following the player, waiting for a player
 * who went too far, and wandering near its doghouse. OnPetStateChanged picks wandering or
 * following from the DogPet's CurrentState, and Activate does the same on start. Navigation
 * results arrive through OnNewCommand as messages and reach only the current state.
 */
using Controllers.Characters.LifeForm.Pet;
using Tools.FiniteStateMachine;
using UnityEngine;

namespace Controllers.Characters.Behaviours
{
    /// <summary>
    /// A dog follows the player (or waits when the player went too far), or walks around its doghouse,
    /// as its owner chose (DogPet.CurrentState).
    /// </summary>
    public class PetDogBehavior : FiniteStateMachine
    {
        /// <summary>
        /// Distances are compared squared: 25 is 5 m, within which a following dog gets no new
        /// move, and 225 is 15 m, beyond which it runs.
        /// </summary>
        private const float SqrDistanceToFollow = 25f;
        private const float SqrDistanceToRun = 225f;
        private const float WalkAroundRadius = 10f;

        public class BaseDogState : FsmBaseState
        {
            protected DogPet Dog;
            protected PetDogBehavior Behavior;

            public override void Initialize()
            {
                // Each state reads the dog from the machine, so these states work only inside a
                // PetDogBehavior.
                Behavior = (PetDogBehavior) Fsm;
                Dog = Behavior._dog;
            }

            public virtual void ReceiveMessage(string type, object body)
            {
            }
        }

        public class DogFollowPlayerState : BaseDogState
        {
            private float _timer;

            public override void Enter()
            {
                // A zero timer makes the first Update check at once; later checks come every half
                // second.
                _timer = 0f;
            }

            public override void Update(float delta)
            {
                _timer -= delta;
                if (_timer > 0f)
                {
                    return;
                }

                _timer = 0.5f;
                Dog.UpdateDistanceToPlayer();
                if (Dog.SqrDistanceToPlayer > DogPet.SQR_DISTANCE_TO_WAIT_PLAYER)
                {
                    GoTo<DogWaitPlayerState>();
                }
                else if (Dog.SqrDistanceToPlayer > SqrDistanceToFollow)
                {
                    // While under the wait distance, a squared distance of 100 (10 m) gives walk
                    // speed and 300 gives run speed.
                    Dog.CharacterNavMeshAgent.Speed = Dog.SqrDistanceToPlayer > SqrDistanceToRun
                        ? Dog.Template.RunSpeed
                        : Dog.Template.WalkSpeed;
                    Dog.CharacterNavMeshAgent.IsStopped = false;
                    Dog.MoveToPlayer();
                }
            }

            public override void ReceiveMessage(string type, object body)
            {
                // Arriving or failing to arrive stops the dog in Idle until the next check sends
                // it on.
                if (type == "target_reached" || type == "target_reach_failed")
                {
                    Dog.CharacterNavMeshAgent.IsStopped = true;
                    Dog.SetAnimationState("Idle");
                }
            }
        }

        public class DogWaitPlayerState : BaseDogState
        {
            private float _timer;

            public override void Enter()
            {
                Dog.CharacterNavMeshAgent.IsStopped = true;
                // A dog with no Energy sleeps while it waits.
                Dog.SetAnimationState(Dog.Energy > 0f ? "Idle" : "Sleep");
            }

            public override void Update(float delta)
            {
                _timer -= delta;
                if (_timer > 0f)
                {
                    return;
                }

                _timer = 1f;
                Dog.UpdateDistanceToPlayer();
                // The return test uses the same threshold as leaving, checked once a second.
                if (Dog.SqrDistanceToPlayer <= DogPet.SQR_DISTANCE_TO_WAIT_PLAYER)
                {
                    Dog.SetAnimationState("Barking");
                    GoTo<DogFollowPlayerState>();
                }
            }
        }

        public class DogWalkAroundState : BaseDogState
        {
            private float _idleTimer;

            public override void Enter()
            {
                WalkToNextPoint();
            }

            public override void Update(float delta)
            {
                // The idle timer counts only after a walk ended; while walking it is not above
                // zero and Update does nothing.
                if (_idleTimer > 0f)
                {
                    _idleTimer -= delta;
                    if (_idleTimer <= 0f)
                    {
                        WalkToNextPoint();
                    }
                }
            }

            public override void ReceiveMessage(string type, object body)
            {
                if (type == "target_reached" || type == "target_reach_failed")
                {
                    Dog.CharacterNavMeshAgent.IsStopped = true;
                    Dog.SetAnimationState(Dog.Energy > 0f ? "Idle" : "Sleep");
                    // The int overload gives a pause of 3 to 9 whole seconds.
                    _idleTimer = Random.Range(3, 10);
                }
            }

            private void WalkToNextPoint()
            {
                // Without a doghouse the dog wanders around the player instead.
                Vector3 center = Dog.SelfDoghouse != null ? Dog.SelfDoghouse.SpawnPosition : Dog.GetPlayerPosition();
                // A random point within 10 m of the centre on the horizontal plane, at the
                // centre's height.
                Vector2 offset = Random.insideUnitCircle * WalkAroundRadius;
                Dog.CharacterNavMeshAgent.Speed = Dog.Template.WalkSpeed;
                Dog.CharacterNavMeshAgent.IsStopped = false;
                Dog.CharacterNavMeshAgent.MoveToPoint(center + new Vector3(offset.x, 0f, offset.y));
            }
        }

        private readonly DogPet _dog;

        public PetDogBehavior(DogPet dog) : base(dog)
        {
            _dog = dog;
        }

        public override void Activate()
        {
            OnPetStateChanged();
        }

        public void OnPetStateChanged()
        {
            // Any state other than WalkAround means following.
            if (_dog.CurrentState == DogPet.PetState.WalkAround)
            {
                GoTo<DogWalkAroundState>();
            }
            else
            {
                GoTo<DogFollowPlayerState>();
            }
        }

        public void OnNewCommand(string command, object data)
        {
            // Messages are dropped when no dog state is current.
            var state = CurrentState as BaseDogState;
            if (state != null)
            {
                state.ReceiveMessage(command, data);
            }
        }
    }
}
