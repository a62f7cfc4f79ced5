/*
 * Shows a vehicle body's condition. RefreshCarData binds the slot view to the repair-parts slot,
 * subscribes to its item-change event and draws. The repair button calls Repair on the controller,
 * and OnDestroy removes the subscription.
 */
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Controllers.World.Technics.TransportCustomization;
using Assets.Scripts.UI.GameUi.GameInventory;
using Assets.Scripts.UI.GameUi.HUD;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameWidgets
{
    public class UiVehicleBodyConditionWidget : UiBaseWidget
    {
        public UISprite ConditionFillSprite;
        public UILabel ConditionLabel;
        public UILabel CarPartNameLabel;
        public GameObject RepairButton;
        public ItemHolderSlotViewController ItemSlotView;

        private TransportBodyController _partController;
					
        protected override void OnInitialize()
        {
            ItemSlotView.Initialize();
            UIEventListener.Get(RepairButton).onClick += TryToRepair;
        }

        /// <summary>
        /// Must run before Refresh, TryToRepair or OnDestroy, all of which dereference
        /// _partController.
        /// </summary>
        public void RefreshCarData(TransportBodyController partController)
        {
            _partController = partController;

            ItemSlotView.SetItemHolderSlot(_partController.RepairPartsSlot);

            _partController.RepairPartsSlot.OnItemChange += OnSlotItemChange;

            Refresh();
        }

        public void Refresh()
        {
            // Condition is treated as a 0–100 percentage. For example, 73.6 shows as "74 %" and
            // fills the sprite to 0.736.
            ConditionLabel.text = _partController.Condition.ToString("F0") + " %";
            ConditionFillSprite.fillAmount = _partController.Condition * 0.01f;

            ItemSlotView.UpdateView();
        }

        private void OnSlotItemChange()
        {
            Refresh();
        }

        /// <summary>
        /// As with painting, the widget redraws only when the slot raises OnItemChange.
        /// </summary>
        private void TryToRepair(GameObject go)
        {
            _partController.Repair();
        }

        private void OnDestroy()
        {
            _partController.RepairPartsSlot.OnItemChange -= OnSlotItemChange;
        }
    }
}
