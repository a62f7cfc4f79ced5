/*
 * A two-state button that shows its state through an icon colour looked up by name in the colour
 * scheme data. A click flips the state and always notifies OnStateChanged. SetCurrentState sets
 * the state from code and notifies only when asked, so the initial false state set in OnInitialize
 * raises no event.
 */
namespace UI.MainMenuUi.MainMenuOthers
{
    using Models.StaticData;
    using System;
    using UI.GameUi.HUD;
    using UnityEngine;

    public class UiToggleButton : UiBaseWidget
    {
        public Action<bool> OnStateChanged;

        [SerializeField]
        private UISprite _buttonIcon;
        [SerializeField]
        private UISprite _buttonBackground;
        private bool _currentState;

        protected override void OnInitialize()
        {
            base.OnInitialize();

            UIEventListener.Get(Root).onClick += OnButtonClicked;
            SetCurrentState(false);
        }

        /// <summary>
        /// With notify left false, the icon updates but listeners are not told, so syncing the
        /// button to an existing value raises no change.
        /// </summary>
        public void SetCurrentState(bool state, bool notify = false)
        {
            _currentState = state;
            UpdateIcon();

            if (notify && OnStateChanged != null)
            {
                OnStateChanged.Invoke(_currentState);
            }
        }

        public bool GetState()
        {
            return _currentState;
        }

        /// <summary>
        /// Unlike SetCurrentState, a user click always invokes the listeners with the new state.
        /// </summary>
        private void OnButtonClicked(GameObject go)
        {
            _currentState = !_currentState;
            UpdateIcon();

            if (OnStateChanged != null)
            {
                OnStateChanged.Invoke(_currentState);
            }
        }

        private void UpdateIcon()
        {
            // Only the icon tint changes, and both colour keys are looked up again on every state
            // change.
            _buttonIcon.color = _currentState ? GameColorSchemesData.GetColor("button_toggle_enabled_color") : GameColorSchemesData.GetColor("button_toggle_disabled_color");
        }
    }
}
