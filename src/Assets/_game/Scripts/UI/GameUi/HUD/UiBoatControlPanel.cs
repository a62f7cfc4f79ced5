/*
 * Runs the boat driving panel. Every update, two slider axes are read and sent to the player's
 * input binder, and two buttons leave the boat or set it upright. InitializeAfterPlayerInit must
 * run after the player exists and before the panel updates or shows, since OnUpdate and OnShow
 * read the stored player. Showing the panel binds the info widget to the current boat's model and
 * enables it.
 */
using Controllers.Characters.PlayerControllers;
using UI.UiBaseControllers;
using UI.UiHelpScripts;
using UnityEngine;

namespace UI.GameUi.HUD
{
    public class UiBoatControlPanel : UiBasePanelView
    {
        public UiBoatHudInfoWidget BoatInfoWidget;
        public AxisSlideController TurnAxis;
        public AxisSlideController AccelerationAxis;
        public GameObject LeaveBoatButton;
        public GameObject RotateBoatToNormalButton;
        
        private PlayerViewController _playerViewController;
        
        protected override void OnInitialize()
        {
            BoatInfoWidget.Initialize();
            Hide();
        }

        public void InitializeAfterPlayerInit()
        {
            _playerViewController = GameManager.DataManager.MainGameLogic.LevelManager.Player;
            UIEventListener.Get(LeaveBoatButton).onClick += _playerViewController.InputController.InputPlayerBinder.ExitBoatClicked;
            UIEventListener.Get(RotateBoatToNormalButton).onClick += _playerViewController.InputController.InputPlayerBinder.RotateToNormalBoatClicked;
        }

        public override void OnUpdate(float timeDelta)
        {
            _playerViewController.InputController.InputPlayerBinder.LeftAccelerationChanged(AccelerationAxis.GetControlValue());
            // The turn slider's value goes to RightAccelerationChanged, and the acceleration
            // slider's value goes to LeftAccelerationChanged.
            _playerViewController.InputController.InputPlayerBinder.RightAccelerationChanged(TurnAxis.GetControlValue());
        }

        protected override void OnShow()
        {
            base.OnShow();
            BoatInfoWidget.SetBoatController(_playerViewController.WorldInteractionController.SceneBoatViewController.GetGlobalModel());
            BoatInfoWidget.Enable();
        }
    }
}
