/*
 * A state machine with one current state at a time. GoTo swaps states, and a state can start its
 * own transition through the protected GoTo helpers, which forward to the owning machine.
 */
using System;
using UnityEngine;

namespace Tools.FiniteStateMachine
{
    /// <summary>
    /// State machine: one current state at a time; its owner calls CurrentState.Update each frame.
    /// </summary>
    public class FiniteStateMachine
    {
        public event Action<FiniteStateMachine> OnStateChanged;

        public MonoBehaviour MainObject { get; private set; }

        public FsmBaseState CurrentState { get; private set; }

        public Type CurrentStateType
        {
            get { return CurrentState != null ? CurrentState.GetType() : null; }
        }

        public FiniteStateMachine(MonoBehaviour mainObject)
        {
            MainObject = mainObject;
        }

        /// <summary>
        /// Empty here; subclasses override it to set their first state.
        /// </summary>
        public virtual void Activate()
        {
        }

        /// <summary>
        /// Creates a new T on each call, so a state's fields start fresh on every visit.
        /// </summary>
        public void GoTo<T>() where T : FsmBaseState, new()
        {
            GoTo(new T());
        }

        /// <summary>
        /// The order is: the old state's Exit, then the new state is stored, given Fsm and
        /// Initialized, then listeners are told, then Enter runs. Listeners see the new
        /// CurrentState before its Enter. Going to the current instance calls Exit and then Enter
        /// on it.
        /// </summary>
        public void GoTo(FsmBaseState state)
        {
            if (CurrentState != null)
            {
                CurrentState.Exit();
            }

            CurrentState = state;
            state.Fsm = this;
            state.Initialize();

            if (OnStateChanged != null)
            {
                OnStateChanged(this);
            }

            state.Enter();
        }
    }

    public class FsmBaseState
    {
        public FiniteStateMachine Fsm { get; set; }

        public virtual void Initialize()
        {
        }

        public virtual void Enter()
        {
        }

        public virtual void Update(float delta)
        {
        }

        public virtual void Exit()
        {
        }

        protected void GoTo(FsmBaseState state)
        {
            Fsm.GoTo(state);
        }

        protected void GoTo<T>() where T : FsmBaseState, new()
        {
            Fsm.GoTo<T>();
        }
    }
}
