/*
 * Sleep dialog with save-and-exit and shop buttons that closes itself once the player's energy is
 * high enough. Saving calls SaveGame without arguments, loads the main menu and destroys the view.
 * The shop button asks DisplayManager for the "IngameShopPanel" view and calls Init on the result.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Menu
{
    public class UiSleepView : UIView
    {
        public GameObject CloseWindowButton;
        public GameObject SaveAndExitButton;
        public GameObject OpenShopButton;

        public override void Init(Controllers.GameManager gameManager)
        {
            base.Init(gameManager);

            UIEventListener.Get(SaveAndExitButton).onClick += SaveAndExitButtonClicked;
            UIEventListener.Get(OpenShopButton).onClick += OpenShopButtonClicked;
        }

        private void SaveAndExitButtonClicked(GameObject go)
        {
            GameManager.DataManager.SaveLoadManager.SaveGame();
            Hide();
            OnExitClicked();
        }

        private void OpenShopButtonClicked(GameObject go)
        {
            var shopView = GameManager.DisplayManager.ShowView("IngameShopPanel");
            shopView.Init(GameManager);
        }

        private void OnExitClicked()
        {
            GameManager.LoadMainMenu();
            CloseWindow(null);
        }

        /// <summary>
        /// Polled every frame: energy above 2, for example 3, destroys the view, while exactly 2
        /// keeps it open.
        /// </summary>
        private void Update()
        {
            // Close window once the player has enough energy again
            if (GameManager.LevelManager.Player.PlayerStatsManager.Energy.CurrentValue > 2)
            {
                CloseWindow(null);
            }
        }

        private void CloseWindow(GameObject go)
        {
            Destroy(gameObject);
        }
    }
}
