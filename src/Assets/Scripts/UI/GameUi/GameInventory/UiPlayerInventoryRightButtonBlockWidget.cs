/*
 * Drives two context buttons beside the player inventory. Their labels and click actions depend on
 * which inventory panel is open. SetCurrentState stores the panel state and relabels the buttons.
 * Each click handler branches on the same state and forwards either to the player's input binder
 * or, for take-all, to the inventory controller. In any state other than the three panel states,
 * both buttons are hidden and clicks do nothing.
 */
using Controllers.Characters.PlayerControllers;
using Controllers.MainManagers;
using UI.GameUi.HUD;
using UnityEngine;

namespace UI.GameUi.GameInventory
{
    public class UiPlayerInventoryRightButtonBlockWidget : UiBaseWidget
    {
        [SerializeField]
        private GameObject _firstButton;
        [SerializeField]
        private UILabel _firstButtonLabel;
        [SerializeField]
        private GameObject _secondButton;
        [SerializeField]
        private UILabel _secondButtonLabel;

        private PlayerViewController _pvc;

        public PlayerInventoryRightButtonBlockState State { get; private set; }

        protected override void OnInitialize()
        {
            // Player controller used by both click handlers.
            _pvc = GameManager.DataManager.MainGameLogic.LevelManager.Player;
            
            // OnInitialize does not call UpdateView, so the buttons keep their scene state until
            // SetCurrentState runs.
            UIEventListener.Get(_firstButton).onClick += FirstButtonClicked;
            UIEventListener.Get(_secondButton).onClick += SecondButtonClicked;
        }

        public void SetCurrentState(PlayerInventoryRightButtonBlockState state)
        {
            State = state;
            UpdateView();
        }

        private void UpdateView()
        {
            if (State == PlayerInventoryRightButtonBlockState.EquipmentPanel)
            {
                // Equipment panel: craft and inbox labels.
                _firstButton.SetActive(true);
                _secondButton.SetActive(true);
                _firstButtonLabel.text = Localization.Get("ui-button_craft");
                _secondButtonLabel.text = Localization.Get("ui-button_inbox");
            }
            else if (State == PlayerInventoryRightButtonBlockState.InventoryPanel)
            {
                // Inventory panel: equipment and take-all labels.
                _firstButton.SetActive(true);
                _secondButton.SetActive(true);
                _firstButtonLabel.text = Localization.Get("ui-equipment");
                _secondButtonLabel.text = Localization.Get("ui-take_all");
            }
            else if (State == PlayerInventoryRightButtonBlockState.InboxPanel)
            {
                // Inbox panel: craft and equipment labels.
                _firstButton.SetActive(true);
                _secondButton.SetActive(true);
                _firstButtonLabel.text = Localization.Get("ui-button_craft");
                _secondButtonLabel.text = Localization.Get("ui-equipment");
            }
            else
            {
                // Any other state hides both buttons.
                _firstButton.SetActive(false);
                _secondButton.SetActive(false);
            }
        }

        private void FirstButtonClicked(GameObject go)
        {
            // In both the equipment and inbox states, the first button goes to CraftButtonClicked.
            if (State == PlayerInventoryRightButtonBlockState.EquipmentPanel || State == PlayerInventoryRightButtonBlockState.InboxPanel)
            {
                _pvc.InputController.InputPlayerBinder.CraftButtonClicked(go);
            }
            else if (State == PlayerInventoryRightButtonBlockState.InventoryPanel)
            {
                // In the inventory state, the first button (labelled equipment) goes to
                // InventoryButtonClicked.
                _pvc.InputController.InputPlayerBinder.InventoryButtonClicked(go);
            }
        }

        private void SecondButtonClicked(GameObject go)
        {
            if (State == PlayerInventoryRightButtonBlockState.EquipmentPanel)
            {
                // In the equipment state, the second button (labelled inbox) also calls
                // InventoryButtonClicked.
                _pvc.InputController.InputPlayerBinder.InventoryButtonClicked(go);
            }
            else if (State == PlayerInventoryRightButtonBlockState.InventoryPanel)
            {
                // The take-all label maps to TakeAllFromSlaveInventory on the player's inventory
                // controller.
                _pvc.GlobalPlayer.InventoryController.TakeAllFromSlaveInventory();
            }
            else if (State == PlayerInventoryRightButtonBlockState.InboxPanel)
            {
                // In the inbox state, the second button (labelled equipment) forwards to
                // EquipmentButtonClicked.
                _pvc.InputController.InputPlayerBinder.EquipmentButtonClicked(go);
            }
        }
    }
}
