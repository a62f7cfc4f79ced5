/*
 * Base for objects with an on/off state. Init sets the state to off and caches the transform and
 * game manager before the subclass's OnInit. Activate toggles the state, while SetState sets it
 * directly. Both raise OnStateChanged before calling the subclass's OnActivate; only Activate
 * passes the activator along.
 */
using Controllers;
using UnityEngine;

namespace Models
{
    public abstract class BaseActivatedObject : MonoBehaviour
    {
        public delegate void OnActivatedObjectStateChanged(bool state);
        public event OnActivatedObjectStateChanged OnStateChanged;
        public bool ActivatedState { get; protected set; }

        protected Transform _cachedTransform;
        protected GameManager _gameManager;

        public void Init(GameManager gameManager)
        {
            ActivatedState = false;
            _cachedTransform = transform;
            _gameManager = gameManager;

            OnInit();
        }

        public void Activate(BaseActivator activator = null)
        {
            ActivatedState = !ActivatedState;
            // Listeners see the new state before OnActivate runs.
            if (OnStateChanged != null)
                OnStateChanged(ActivatedState);
            if (activator != null)
                OnActivate(activator);
            else
                OnActivate();
        }

        public void SetState(bool activateState)
        {
            // Fires the event and OnActivate even when the state does not change: calling
            // SetState(true) twice raises two events.
            ActivatedState = activateState;
            if (OnStateChanged != null)
                OnStateChanged(ActivatedState);
            OnActivate();
        }

        protected virtual void OnInit()
        {
        }

        protected abstract void OnActivate(BaseActivator activator = null);
    }
}
