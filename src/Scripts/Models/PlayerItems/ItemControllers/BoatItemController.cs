/*
 * Item controller for a boat. It clears the selected item at initialization and switches the game
 * screen to the HUD_Boat mode when enabled.
 */
using Controllers;
using Controllers.World.Base;
using Models.Items;
using UI.UiHelpScripts;
using UnityEngine;

namespace Models.PlayerItems.ItemControllers
{
    public class BoatItemController : BaseItemController
    {
        protected override void OnControllerInitialize()
        {
            base.OnControllerInitialize();
            // This is plain null rather than the null holder used elsewhere; ItemWasSelected
            // replaces it on selection.
            SelectedItem = null;
        }

        protected override void OnControllerEnable()
        {
            base.OnControllerEnable();
            GameManager.DataManager.MainGameLogic.LevelManager.Player.PlayerUiController.GameScreenView.SetScreenMode("HUD_Boat");
        }
    }
}
