/*
 * Connects the inventory and craft buttons to the player's input binder when the widget
 * initializes.
 */
namespace Assets.Scripts.UI.GameUi.HUD
{
    using Controllers;
    using Controllers.Characters.PlayerControllers;
    using UnityEngine;

    public class UiModeButtonsView : UiBaseWidget
    {

        public GameObject InventoryButton;
        public GameObject CraftButton;

        private PlayerViewController _player;


        protected override void OnInitialize()
        {
            base.OnInitialize();
            _player = GameManager.DataManager.MainGameLogic.LevelManager.Player;
            UIEventListener.Get(InventoryButton).onClick += _player.InputController.InputPlayerBinder.InventoryButtonClicked;
            UIEventListener.Get(CraftButton).onClick += _player.InputController.InputPlayerBinder.CraftButtonClicked;
        }
    }
}
