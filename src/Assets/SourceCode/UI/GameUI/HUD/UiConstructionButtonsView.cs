/*
 * Drives the construction-mode buttons: plus, minus, rotate and grid clicks are forwarded to the
 * player's equipment controller, looked up fresh on each click. The view also tracks its own grid
 * on/off flag, which starts on. Each grid click flips that flag, sends the new value to the
 * controller and recolors the grid button's background. The show/hide methods only toggle button
 * visibility and never touch the grid flag.
 */
namespace Assets.Scripts.UI.GameUi.HUD
{
    using Controllers.Characters.PlayerControllers;
    using Controllers.MiniGame.ConstructionLogic;
    using UiBaseControllers;
    using UiHelpScripts;
    using UnityEngine;

    public class UiConstructionButtonsView : UiBaseWidget
    {
        public GameObject MinusButton;
        public GameObject PlusButton;
        public GameObject RotateItemButton;
        public GameObject GridButton;

        /// <summary>
        /// Grid background colors. Both have alpha 100/255, so they are semi-transparent.
        /// </summary>
        private Color _gridActive;
        private Color _gridInactive;
        private bool _gridMode;


        protected override void OnInitialize()
        {
            base.OnInitialize();
            UIEventListener.Get(PlusButton).onClick += PlusButtonClicked;
            UIEventListener.Get(MinusButton).onClick += MinusButtonClicked;
            UIEventListener.Get(RotateItemButton).onClick += RotateItemButtonClicked;
            UIEventListener.Get(GridButton).onClick += GridButtonClicked;
            // Grid mode starts on, so the line below applies _gridActive.
            _gridMode = true;
            _gridInactive = new Color(71/255f, 209/255f,1,100/255f);
            _gridActive = new Color(1, 40/255f, 40/255f,100/255f);
            GridButton.GetComponent<ButtonController>().BackgroundSprite.color = !_gridMode ? _gridInactive : _gridActive;

        }

        public void EnablePlusMinusButton()
        {
            PlusButton.SetActive(true);
            MinusButton.SetActive(true);
        }

        /// <summary>
        /// Hides both buttons together. EnablePlusMinusButton shows them together.
        /// </summary>
        public void DisalbePlusMinusButton()
        {
            PlusButton.SetActive(false);
            MinusButton.SetActive(false);
        }

        /// <summary>
        /// Only shows or hides the grid button. _gridMode and its color stay as they were, so the
        /// button reappears in its previous state.
        /// </summary>
        public void SetGridState(bool isEnabled)
        {
            GridButton.SetActive(isEnabled);
        }

        /// <summary>
        /// The clicked object is ignored, and the player is fetched from the level manager on every
        /// click.
        /// </summary>
        private void PlusButtonClicked(GameObject go)
        {
            GameManager.DataManager.MainGameLogic.LevelManager.Player.PlayerEquipmentController.PlusClicked();
        }

        private void MinusButtonClicked(GameObject go)
        {
            GameManager.DataManager.MainGameLogic.LevelManager.Player.PlayerEquipmentController.MinusClicked();
        }

        private void RotateItemButtonClicked(GameObject go)
        {
            GameManager.DataManager.MainGameLogic.LevelManager.Player.PlayerEquipmentController.RotateClicked();
        }

        private void GridButtonClicked(GameObject go)
        {
            // The flag flips before the call, so the controller receives the new state. For
            // example, true becomes false, GridClicked(false) is called, and the background
            // switches to _gridInactive.
            _gridMode = !_gridMode;
            GameManager.DataManager.MainGameLogic.LevelManager.Player.PlayerEquipmentController.GridClicked(_gridMode);
            GridButton.GetComponent<ButtonController>().BackgroundSprite.color = !_gridMode ? _gridInactive : _gridActive;
        }

    }


}
