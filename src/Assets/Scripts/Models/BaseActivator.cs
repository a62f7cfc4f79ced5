/*
 * Mirrors a linked object's on/off state. Init subscribes to the object's change event and copies
 * its current state. Subclasses react by overriding UpdateActivatorState.
 */
using Controllers;
using UnityEngine;

namespace Models
{
    public class BaseActivator : MonoBehaviour
    {
        public BaseActivatedObject LinkedObject;
        protected bool _activatorState;

        public virtual void Init(GameManager gameManager)
        {
            // Подписка на изменение состояния объекта
            if (LinkedObject != null)
            {
                LinkedObject.OnStateChanged += OnLinkedObjectStateChanged;

                // Установка начального состояния
                UpdateActivatorState(LinkedObject.ActivatedState);
            }
        }

        /// <summary>
        /// Runs once at Init and again on every change. An override that skips the base call leaves
        /// _activatorState unchanged.
        /// </summary>
        protected virtual void UpdateActivatorState(bool state)
        {
            _activatorState = state;
        }

        private void OnLinkedObjectStateChanged(bool state)
        {
            UpdateActivatorState(state);
        }
    }
}
