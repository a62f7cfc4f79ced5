/*
 * Boat-driving panel that feeds two on-screen axes into the player's input binder each frame and
 * shows the boat's fuel widget. OnInitialize sets up the info widget and hides the panel.
 * InitializeAfterPlayerInit must then run before OnUpdate or OnShow, because both dereference the
 * player it stores. Showing the panel hands the player's current BoatController to the info
 * widget.
 */
namespace Assets.Scripts.UI.GameUi.HUD
{
    using Controllers;
    using Controllers.World.Boats;
    using Controllers.Characters.PlayerControllers;
    using UiBaseControllers;
    using UiHelpScripts;
    using UnityEngine;

    public class UiBoatControlPanel : UiBasePanelView
    {
        public UiBoatHudInfoWidget BoatInfoWidget;
        public AxisSlideController TurnAxis;
        public AxisSlideController AccelerationAxis;

        public GameObject LeaveBoatButton;
        public GameObject RotateBoatToNormalButton;

        private PlayerViewController _playerViewController;


        #region Overrides


        protected override void OnInitialize()
        {
            BoatInfoWidget.Initialize();
            Hide();
        }

        /// <summary>
        /// Reads the player and binds the leave and rotate-to-normal buttons to the input binder.
        /// It is separate from OnInitialize because the player must already exist.
        /// </summary>
        public void InitializeAfterPlayerInit()
        {
            _playerViewController = GameManager.DataManager.MainGameLogic.LevelManager.Player;
            UIEventListener.Get(LeaveBoatButton).onClick += _playerViewController.InputController.InputPlayerBinder.ExitBoatClicked;
            UIEventListener.Get(RotateBoatToNormalButton).onClick += _playerViewController.InputController.InputPlayerBinder.RotateToNormalBoatClicked;
        }

        /// <summary>
        /// Sends the acceleration axis to LeftAccelerationChanged and the turn axis to
        /// RightAccelerationChanged.
        /// </summary>
        public override void OnUpdate(float timeDelta)
        {
            _playerViewController.InputController.InputPlayerBinder.LeftAccelerationChanged(AccelerationAxis.GetControlValue());
            _playerViewController.InputController.InputPlayerBinder.RightAccelerationChanged(TurnAxis.GetControlValue());
        }

        /// <summary>
        /// Binds the boat on every show, so the info widget always reflects the boat the player is
        /// currently in.
        /// </summary>
        protected override void OnShow()
        {
            base.OnShow();
            BoatInfoWidget.SetBoatController(_playerViewController.WorldInteractionController.BoatController);
            BoatInfoWidget.Enable();
        }

        #endregion
    }
}
