/*
 * Shows a TechPartController's localized name and its part slot. RefreshCarData binds the slot to
 * the slot view, subscribes to the slot's item changes and refreshes the display. Each later
 * change calls Refresh again, and OnDestroy removes the subscription.
 */
using Controllers.World.Technics.TransportCustomization;
using UI.GameUi.GameInventory;
using UI.GameUi.HUD;
using UnityEngine;

namespace UI.GameUi.GameWidgets
{
    public class UiCarPartWidget : UiBaseWidget
    {
        public UILabel CarPartNameLabel;
        public ItemHolderSlotViewController ItemSlotView;

        private TechPartController _partController;

        protected override void OnInitialize()
        {
            // The slot view is initialized before RefreshCarData hands it a slot.
            ItemSlotView.Initialize();
        }

        public void RefreshCarData(TechPartController partController)
        {
            _partController = partController;

            ItemSlotView.SetItemHolderSlot(_partController.TechPartSlot);
            _partController.TechPartSlot.OnItemChange += OnSlotItemChange;
            Refresh();
        }

        public void Refresh()
        {
            // The name label is optional. Without it, only the slot view refreshes. Refresh needs
            // RefreshCarData first, because it reads _partController.
            if (CarPartNameLabel != null)
            {
                CarPartNameLabel.text = Localization.Get(_partController.LocalizedName);
            }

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
                // Detaches from the slot's event so that the slot no longer calls into a destroyed
                // widget.
                _partController.TechPartSlot.OnItemChange -= OnSlotItemChange;
            }
        }
    }
}
