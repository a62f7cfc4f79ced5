/*
 * Shows a vehicle body's paint state. RefreshCarData binds the slot view to the paint slot,
 * subscribes to its item-change event and draws the current body colour. The paint button calls
 * PaintBody on the controller.
 */
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Controllers.World.Technics.TransportCustomization;
using Assets.Scripts.UI.GameUi.GameInventory;
using Assets.Scripts.UI.GameUi.HUD;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameWidgets
{
    public class UiVehicleBodyColorWidget : UiBaseWidget
    {
        public UISprite CarTopViewSprite;
        public UISprite PaintColorSprite;
        public UILabel CarPartNameLabel;
        public GameObject PaintButton;
        public ItemHolderSlotViewController PaintItemSlotView;

        private TransportBodyController _partController;

        protected override void OnInitialize()
        {
            PaintItemSlotView.Initialize();
            // Clicks on PaintButton go to TryToPaint.
            UIEventListener.Get(PaintButton).onClick += TryToPaint;
        }

        /// <summary>
        /// Must run before Refresh, TryToPaint or OnDestroy, all of which dereference
        /// _partController.
        /// </summary>
        public void RefreshCarData(TransportBodyController partController)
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
            // The top-view sprite is optional and is skipped when unassigned.
            if(CarTopViewSprite != null)
            {
                // Multiplying a Color by a float also scales alpha. For example, (0.8, 0.4, 0.2,
                // 1) × 0.7 gives (0.56, 0.28, 0.14, 0.7), so alpha is reset to 1 to keep the
                // sprite opaque.
                var darkerColor = (_partController.BodyColor * 0.7f);
                darkerColor.a = 1f;
                CarTopViewSprite.color = darkerColor;
            }

            PaintItemSlotView.UpdateView();            
        }

        private void OnSlotItemChange()
        {
            Refresh();
        }

        /// <summary>
        /// No redraw happens here; the view updates only through OnSlotItemChange.
        /// </summary>
        private void TryToPaint(GameObject go)
        {
            _partController.PaintBody();
        }

        private void OnDestroy()
        {
            _partController.PaintSlot.OnItemChange -= OnSlotItemChange;
        }
    }
}
