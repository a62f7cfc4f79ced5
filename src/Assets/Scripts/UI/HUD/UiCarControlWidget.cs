/*
 * Binds on-screen buttons to the player's current car: hold buttons set steering and acceleration
 * modifiers while pressed and reset them to zero on release, and clicks toggle the headlights or
 * leave the car. Each frame it refreshes the gas widget when the player has a car. The player
 * controller is cached at initialization, so the handlers read its CarController at the moment of
 * each event.
 */
using Assets.Scripts.Models;
using UnityEngine;

namespace Assets.Scripts.UI.HUD
{
    public class UiCarControlWidget : UiBaseWidget
    {
        public GameObject LeftTurnButton;
        public GameObject RightTurnButton;
        public GameObject AccelButton;
        public GameObject BrakeButton;
        public GameObject LeaveCarButton;
        public GameObject CarLightsButton;
        public UiCarGasWidget CarGasLevelWidget;

        /// <summary>
        /// Set once in OnInitialize and read by every handler at event time.
        /// </summary>
        private PlayerViewController _playerViewController;

        protected override void OnInitialize()
        {
            _playerViewController = GameManager.LevelManager.Player;

            Disable();

            // onPress fires with true on press and false on release, letting one handler start and
            // stop the input.
            UIEventListener.Get(LeftTurnButton).onPress += OnLeftTurnPressed;
            UIEventListener.Get(RightTurnButton).onPress += OnRightTurnPressed;
            UIEventListener.Get(AccelButton).onPress += OnCarAccelPressed;
            UIEventListener.Get(BrakeButton).onPress += OnCarBrakePressed;
            UIEventListener.Get(LeaveCarButton).onClick += LeaveCarButtonClicked;
            UIEventListener.Get(CarLightsButton).onClick += CarLightsButtonClicked;

            CarGasLevelWidget.Initialize(GameManager);
            CarGasLevelWidget.Enable();
        }

        private void Update()
        {
            if (_playerViewController != null && _playerViewController.CarController != null)
            {
                CarGasLevelWidget.Refresh(_playerViewController.CarController);
            }
        }

        public void RefreshCarLightsButton()
        {
            // The icon is black while the headlight object is inactive and white while it is
            // active.
            CarLightsButton.GetComponent<ButtonController>().IconSprite.color = !_playerViewController.CarController.CarHeadlightGo.activeSelf ? Color.black : Color.white;
        }

        private void OnLeftTurnPressed(GameObject go, bool pressed)
        {
            if (pressed)
            {
                // Left and right share one modifier: releasing either sets it to 0, even if the
                // other is still held.
                _playerViewController.CarController.SteeringModifier = -0.1f;
            }
            else
            {
                _playerViewController.CarController.SteeringModifier = 0f;
            }
        }

        private void OnRightTurnPressed(GameObject go, bool pressed)
        {
            if (pressed)
            {
                _playerViewController.CarController.SteeringModifier = 0.1f;
            }
            else
            {
                _playerViewController.CarController.SteeringModifier = 0f;
            }
        }

        private void OnCarAccelPressed(GameObject go, bool pressed)
        {
            // With no gas or when CanDrive is false a press is ignored, but a release still zeroes
            // AccelModifier so the car does not keep accelerating.
            if (pressed && (_playerViewController.CarController.GasLevel <= 0f || !_playerViewController.CarController.CanDrive()))
            {
                return;
            }

            if (pressed)
            {
                _playerViewController.CarController.AccelModifier = 1.0f;
            }
            else
            {
                _playerViewController.CarController.AccelModifier = 0f;
            }

        }

        private void OnCarBrakePressed(GameObject go, bool pressed)
        {
            if (pressed && (_playerViewController.CarController.GasLevel <= 0f || !_playerViewController.CarController.CanDrive()))
            {
                return;
            }
            if (pressed)
            {
                // Braking is negative acceleration on the same modifier, so releasing brake also
                // cancels a held accelerate.
                _playerViewController.CarController.AccelModifier = -1.0f;
            }
            else
            {
                _playerViewController.CarController.AccelModifier = 0f;
            }
        }

        private void CarLightsButtonClicked(GameObject go)
        {
            _playerViewController.CarController.SwitchHeadlight();
            // Recolours after toggling, matching RefreshCarLightsButton.
            CarLightsButton.GetComponent<ButtonController>().IconSprite.color = !_playerViewController.CarController.CarHeadlightGo.activeSelf ? Color.black : Color.white;
        }

        private void LeaveCarButtonClicked(GameObject go)
        {
            _playerViewController.ExitCar();
        }

        private void OnDestroy()
        {
        }
    }
}
