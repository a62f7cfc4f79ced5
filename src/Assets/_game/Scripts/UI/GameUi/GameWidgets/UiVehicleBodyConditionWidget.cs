/*
 * Shows a vehicle body's condition as a percent label and a fill bar, and lets the player repair
 * it. RefreshCarData ties the item slot view to the controller's repair-parts slot and redraws on
 * each item change in that slot. The repair button calls Repair and then redraws. OnDestroy
 * removes the slot subscription.
 */
using Controllers.World.Technics.TransportCustomization;
using UnityEngine;

namespace UI.GameUi.GameWidgets
{
    public class UiVehicleBodyConditionWidget : UI.GameUi.HUD.UiBaseWidget
    {
        public UISprite ConditionFillSprite;
        public UILabel ConditionLabel;
        public UILabel CarPartNameLabel;
        public UI.GameUi.GameInventory.ItemHolderSlotViewController ItemSlotView;
        
        public GameObject RepairButton;
        private VehicleBodyController _partController;

        protected override void OnInitialize()
        {
            ItemSlotView.Initialize();
            UIEventListener.Get(RepairButton).onClick += TryToRepair;
        }

        public void RefreshCarData(VehicleBodyController partController)
        {
            _partController = partController;
            ItemSlotView.SetItemHolderSlot(_partController.RepairPartsSlot);
            _partController.RepairPartsSlot.OnItemChange += OnSlotItemChange;
            Refresh();
        }

        public void Refresh()
        {
            // Condition is used on a 0–100 scale. F0 rounds it to a whole number and 0.01 maps it
            // to the 0–1 fill range, so 73.6 shows "74 %" and a fill of 0.736.
            ConditionLabel.text = $"{_partController.Condition:F0} %";
            ConditionFillSprite.fillAmount = _partController.Condition * 0.01f;
            ItemSlotView.UpdateView();
        }

        private void OnSlotItemChange()
        {
            Refresh();
        }

        private void TryToRepair(GameObject go)
        {
            _partController.Repair();
            // Redraws right away so the label and bar show the condition after Repair.
            Refresh();
        }

        private void OnDestroy()
        {
            if (_partController != null)
            {
                _partController.RepairPartsSlot.OnItemChange -= OnSlotItemChange;
            }
        }
    }
}
