/*
 * Item logic for the boat. It clears the selected item during initialization, and each time it is
 * enabled it switches the game screen to the "HUD_Boat" layout.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.Items;
using UnityEngine;

namespace Assets.Scripts.Models.PlayerItems.ItemControllers
{
    public class BoatItemController : BaseItemController
    {
        protected override void OnControllerInitialize()
        {
            base.OnControllerInitialize();
            SelectedItem = null;
        }

        protected override void OnControllerEnable()
        {
            base.OnControllerEnable();
            GameManager.DataManager.MainGameLogic.LevelManager.Player.PlayerUiController.GameScreenView.SetScreenMode("HUD_Boat");
        }
    }
}
