/*
 * Sleep prompt dialog. It offers either to save and quit or to open the in-game shop. It also
 * closes itself as soon as the player's energy rises above 5.
 */
using Assets.Scripts.Controllers.Analytics;
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Models.Items;
using Assets.Scripts.UI.UiBaseControllers;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameDialogs
{
    public class UiSleepView : UiBaseDialogView
    {
        public GameObject CloseWindowButton;
        public GameObject SaveAndExitButton;
        public GameObject OpenShopButton;

        protected override void OnInitialize()
        {
            UIEventListener.Get(SaveAndExitButton).onClick += SaveAndExitButtonClicked;
            UIEventListener.Get(OpenShopButton).onClick += OpenShopButtonClicked;
        }

        private void SaveAndExitButtonClicked(GameObject go)
        {
            // Saves before quitting so the game state is written first.
            GameManager.DataManager.MainGameLogic.SaveLoadManager.SaveGame();
            Close();
            Application.Quit();
        }

        private void OpenShopButtonClicked(GameObject go)
        {
            // Opens the shop panel without closing this dialog.
            GameManager.DisplayManager.ShowPanelView("IngameShopPanel");
        }

        /// <summary>
        /// Runs every frame while the dialog is active; as soon as current energy exceeds 5, for
        /// example 6, the dialog closes.
        /// </summary>
        private void Update()
        {
            if (GameManager.DataManager.MainGameLogic.LevelManager.Player.PlayerStatsController.LiveStats.Energy.CurrentValue >
                5)
            {
                Close();
            }
        }

        private void CloseWindow(GameObject go)
        {
            Close();
        }


    }
}
