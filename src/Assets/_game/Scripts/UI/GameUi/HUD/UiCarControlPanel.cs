/*
 * Runs the car driving panel. The steering, accelerate and brake buttons send press events to the
 * player's input binder, and the leave and headlight buttons send clicks.
 * InitializeAfterPlayerInit must run once the player exists; it binds all six buttons and starts
 * the lights icon black. RefreshCarLightsButton paints that icon white when the current car's
 * headlights are on and black otherwise. It runs each time the panel's object is enabled.
 */
using Controllers.Characters.PlayerControllers;
using UI.UiBaseControllers;
using UI.UiHelpScripts;
using UnityEngine;

namespace UI.GameUi.HUD
{
    public class UiCarControlPanel : UiBasePanelView
    {
        public GameObject LeftTurnButton;
        public GameObject RightTurnButton;
        public GameObject AccelButton;
        public GameObject BrakeButton;
        public GameObject LeaveCarButton;
        public GameObject CarLightsButton;
        
        private PlayerViewController _playerViewController;

        protected override void OnInitialize()
        {
            Hide();
        }

        public void InitializeAfterPlayerInit()
        {
            _playerViewController = GameManager.DataManager.MainGameLogic.LevelManager.Player;
            // onPress gives hold-to-drive controls: the binder gets true when a button is pressed
            // and false when it is released.
            UIEventListener.Get(LeftTurnButton).onPress += _playerViewController.InputController.InputPlayerBinder.LeftRotateCarClicked;
            UIEventListener.Get(RightTurnButton).onPress += _playerViewController.InputController.InputPlayerBinder.RightRotateCarClicked;
            UIEventListener.Get(AccelButton).onPress += _playerViewController.InputController.InputPlayerBinder.MoveForwardCarClicked;
            UIEventListener.Get(BrakeButton).onPress += _playerViewController.InputController.InputPlayerBinder.MoveBackCarClicked;
            
            UIEventListener.Get(LeaveCarButton).onClick += _playerViewController.InputController.InputPlayerBinder.LeaveCarClicked;
            UIEventListener.Get(CarLightsButton).onClick += _playerViewController.InputController.InputPlayerBinder.CarLightClicked;
            CarLightsButton.GetComponent<ButtonController>().SetIconSpriteColor(Color.black);
        }

        public void RefreshCarLightsButton()
        {
            // This guard skips the update before InitializeAfterPlayerInit has run or when no car
            // is present, because OnEnable can fire in either case.
            if (_playerViewController != null && _playerViewController.WorldInteractionController.CarViewController != null)
            {
                CarLightsButton.GetComponent<ButtonController>().SetIconSpriteColor(!_playerViewController.WorldInteractionController.CarViewController.Headlights.IsActiveState() ? Color.black : Color.white);
            }
        }

        private void OnEnable()
        {
            RefreshCarLightsButton();
        }

        private void OnDestroy()
        {
            
        }
    }
}
