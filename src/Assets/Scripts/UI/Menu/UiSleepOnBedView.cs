/*
 * Bed sleep dialog that offers to save and return to the main menu, or to close. Saving calls
 * SaveGame with true, hides the view, loads the main menu and then destroys this view's
 * GameObject.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Menu
{
    public class UiSleepOnBedView : UIView
    {
        public GameObject CloseWindowButton;
        public GameObject SaveAndExitButton;
        
        public override void Init(Controllers.GameManager gameManager)
        {
            base.Init(gameManager);

            UIEventListener.Get(SaveAndExitButton).onClick += SaveAndExitButtonClicked;
            UIEventListener.Get(CloseWindowButton).onClick += CloseWindow;
        }

        private void SaveAndExitButtonClicked(GameObject go)
        {
            GameManager.DataManager.SaveLoadManager.SaveGame(true);
            Hide();
            OnExitClicked();
        }

        private void OnExitClicked()
        {
            GameManager.LoadMainMenu();
            CloseWindow(null);
        }

        /// <summary>
        /// Destroys the GameObject instead of hiding it, so both buttons end with the view gone.
        /// </summary>
        private void CloseWindow(GameObject go)
        {
            Destroy(gameObject);
        }
    }
}
