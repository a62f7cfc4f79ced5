/*
 * An on/off button that flips its state on each click, swaps the icon sprite and colour to match,
 * and reports the new state through OnStateChanged. Initialization resets the state to off, so
 * stored states must be applied with SetCurrentState afterwards.
 */
using System;
using Assets.Scripts.Models.StaticData;
using Assets.Scripts.UI.GameUi.HUD;
using UnityEngine;

namespace Assets.Scripts.UI.MainMenuUi.MainMenuOthers
{
    public class UiToggleButton : UiBaseWidget
    {
        public string EnabledIconName;
        public string DisabledIconName;

        public Action<bool> OnStateChanged;

        [SerializeField]
        private UISprite _buttonIcon;
        [SerializeField]
        private UISprite _buttonBackground;

        private bool _currentState;

        protected override void OnInitialize() {
            base.OnInitialize();
            UIEventListener.Get(Root).onClick += OnButtonClicked;
            SetCurrentState(false);
        }

        /// <summary>
        /// Changes made from code stay silent unless notify is true, so loading stored settings
        /// raises no change events.
        /// </summary>
        public void SetCurrentState(bool state, bool notify = false) {
            _currentState = state;
            UpdateIcon();
            if (notify && OnStateChanged != null) {
                OnStateChanged(_currentState);
            }
        }

        public bool GetState() {
            return _currentState;
        }

        private void OnButtonClicked(GameObject go) {
            _currentState = !_currentState;
            UpdateIcon();
            if(OnStateChanged!=null) {
                OnStateChanged(_currentState);
            }
        }

        private void UpdateIcon() {
            _buttonIcon.spriteName = !_currentState ? DisabledIconName : EnabledIconName;
            // The colours come from the shared colour scheme, under the toggle enabled and
            // disabled keys.
            _buttonIcon.color = !_currentState ? GameColorSchemesData.GetColor("button_toggle_disabled_color") : GameColorSchemesData.GetColor("button_toggle_enabled_color") ;

        }
    }
}
