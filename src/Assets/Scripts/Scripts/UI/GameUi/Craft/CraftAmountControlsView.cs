/*
 * Lets the player step the amount of the item chosen for crafting up or down, keeping it between 1
 * and 50 and wrapping at both ends. The buttons only write the new amount into the craft
 * controller. The label changes when UpdateView is called, which reads the amount back from the
 * controller.
 */
using UI.GameUi.HUD;
using UnityEngine;

namespace UI.GameUi.Craft
{
    public class CraftAmountControlWidget : UiBaseWidget
    {
        [SerializeField] private UILabel _amountLabel;
        [SerializeField] private GameObject _plusButton;
        [SerializeField] private GameObject _minusButton;

        private Controllers.Characters.PlayerControllers.PlayerCraftController _craftController;

        protected override void OnInitialize()
        {
            UIEventListener.Get(_plusButton).onClick += OnPlusButtonClicked;
            UIEventListener.Get(_minusButton).onClick += OnMinusButtonClicked;
            _craftController = GameManager.DataManager.MainGameLogic.GlobalWorldController.PlayerController.CraftController;
        }

        /// <summary>
        /// Sets the amount back to 1 through the controller; the label shows it only after the next
        /// UpdateView.
        /// </summary>
        public void ResetItemAmount()
        {
            _craftController.SetCraftableItemAmount(1);
        }

        private void OnPlusButtonClicked(GameObject go)
        {
            int currentCraftableItemAmount = _craftController.GetCurrentCraftableItem().Amount;
            currentCraftableItemAmount++;
            // Stepping past 50 wraps around, so a click on plus at 50 gives 1.
            if (currentCraftableItemAmount > 50)
            {
                currentCraftableItemAmount = 1;
            }
            _craftController.SetCraftableItemAmount(currentCraftableItemAmount);
        }
        private void OnMinusButtonClicked(GameObject go)
        {
            int currentCraftableItemAmount = _craftController.GetCurrentCraftableItem().Amount;
            currentCraftableItemAmount--;
            // Stepping below 1 wraps the other way, so a click on minus at 1 gives 50.
            if (currentCraftableItemAmount < 1)
            {
                currentCraftableItemAmount = 50;
            }
            _craftController.SetCraftableItemAmount(currentCraftableItemAmount);
        }

        public void UpdateView()
        {
            _amountLabel.text = _craftController.GetCurrentCraftableItem().Amount.ToString();
        }
    }
}
