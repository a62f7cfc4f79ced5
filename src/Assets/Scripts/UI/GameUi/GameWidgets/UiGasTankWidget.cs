/*
 * Shows a gas tank's fuel slot and fill level. RefreshCarData binds FuelSlot to the slot view and
 * subscribes to its item changes, so any change redraws both the fill bar and the slot. OnDestroy
 * removes the subscription.
 */
using Controllers.World.Technics.TransportCustomization;
using UI.GameUi.GameInventory;
using UI.GameUi.HUD;
using UnityEngine;

namespace UI.GameUi.GameWidgets
{
    public class UiGasTankWidget : UiBaseWidget
    {
        public UISprite GasolineInsideAmount;

        public UILabel CarPartNameLabel;
        public ItemHolderSlotViewController ItemSlotView;

        private GasTankController _partController;

        protected override void OnInitialize()
        {
            ItemSlotView.Initialize();
        }

        public void RefreshCarData(GasTankController partController)
        {
            _partController = partController;

            ItemSlotView.SetItemHolderSlot(_partController.FuelSlot);
            _partController.FuelSlot.OnItemChange += OnSlotItemChange;
            Refresh();
        }

        public void Refresh()
        {
            // Requires RefreshCarData to have set _partController. GetFillPercent is written
            // straight to fillAmount, which NGUI reads as the 0 to 1 fraction of the sprite to
            // draw.
            GasolineInsideAmount.fillAmount = _partController.GetFillPercent();
            ItemSlotView.UpdateView();
        }

        private void OnSlotItemChange()
        {
            Refresh();
        }

        private void OnDestroy()
        {
            if (_partController != null)
            {
                // Unsubscribes so that the fuel slot stops calling into a destroyed widget.
                _partController.FuelSlot.OnItemChange -= OnSlotItemChange;
            }
        }
    }
}
