/*
 * Shows a vehicle gas tank. RefreshCarData binds the slot view to the controller's gasoline slot,
 * subscribes to that slot's item-change event and draws. Each later slot change redraws the fill
 * sprite from GasLevel and updates the slot view. OnDestroy removes the subscription.
 */
using Assets.Scripts.Controllers.World.Technics.TransportCustomization;
using Assets.Scripts.UI.GameUi.GameInventory;
using Assets.Scripts.UI.GameUi.HUD;

namespace Assets.Scripts.UI.GameUi.GameWidgets
{
    public class UiGasTankWidget : UiBaseWidget
    {
        public UISprite GasolineInsideAmount;
        public UILabel CarPartNameLabel;
        public ItemHolderSlotViewController ItemSlotView;

        private GasTankController _partController;
				
        protected override void OnInitialize ()
        {
            ItemSlotView.Initialize();
        }

        /// <summary>
        /// Must run before Refresh or OnDestroy, since both dereference _partController.
        /// </summary>
        public void RefreshCarData(GasTankController partController)
        {
            _partController = partController;

            ItemSlotView.SetItemHolderSlot(_partController.GasolineSlot);

            _partController.GasolineSlot.OnItemChange += OnSlotItemChange;

            Refresh();
        }

        public void Refresh()
        {
            // GasLevel is used directly as the sprite fill, which reads as a 0–1 fraction.
            GasolineInsideAmount.fillAmount = _partController.GasLevel;

            ItemSlotView.UpdateView();
        }

        private void OnSlotItemChange()
        {
            Refresh();
        }

        private void OnDestroy()
        {
            _partController.GasolineSlot.OnItemChange -= OnSlotItemChange;
        }
    }
}
