/*
 * Shows and changes a vehicle body's paint. RefreshCarData binds the widget to a body controller,
 * points the item slot view at its paint slot and subscribes to that slot, so each item change
 * redraws the label, color swatch and top-view tint. The paint button calls PaintBody on the bound
 * controller. RefreshCarData must run before Refresh or a button click, since both read the stored
 * controller, and OnDestroy removes the slot subscription.
 */
using Controllers.World.Technics.TransportCustomization;
using UnityEngine;

namespace UI.GameUi.GameWidgets
{
    public class UiVehicleBodyColorWidget: UI.GameUi.HUD.UiBaseWidget
    {
        public UISprite CarTopViewSprite;
        public UISprite PaintColorSprite;
        public UILabel CarPartNameLabel;
        public GameObject PaintButton;
        public UI.GameUi.GameInventory.ItemHolderSlotViewController PaintItemSlotView;
        
        private VehicleBodyController _partController;
        
        protected override void OnInitialize()
        {
            PaintItemSlotView.Initialize();
            UIEventListener.Get(PaintButton).onClick += TryToPaint;
        }

        public void RefreshCarData(VehicleBodyController partController)
        {
            _partController = partController;
            PaintItemSlotView.SetItemHolderSlot(_partController.PaintSlot);
            _partController.PaintSlot.OnItemChange += OnSlotItemChange;
            Refresh();
        }

        public void Refresh()
        {
            CarPartNameLabel.text = Localization.Get("car_paint");
            PaintColorSprite.color = _partController.BodyColor;
            // The top-view sprite is optional; when it is null, only the swatch is tinted.
            if (CarTopViewSprite != null)
            {
                // The tint is the body color scaled to 70%, with alpha forced back to 1 because
                // the multiply also scales alpha. For example, (1, 0.5, 0.2, 1) becomes (0.7,
                // 0.35, 0.14, 1).
                Color c = _partController.BodyColor * 0.7f;
                c.a = 1;
                CarTopViewSprite.color = c;
            }

            PaintItemSlotView.UpdateView();
        }

        private void OnSlotItemChange()
        {
            Refresh();
        }

        private void TryToPaint(GameObject go)
        {
            _partController.PaintBody();
        }

        private void OnDestroy()
        {
            if (_partController != null)
            {
                _partController.PaintSlot.OnItemChange -= OnSlotItemChange;
            }
        }
    }
}
