/*
 * Shows one refinery output slot with a time label and a progress fill. SetData binds the slot
 * view to slot 0 of the result inventory and subscribes to its change event, so the slot redraws
 * when the inventory changes. UpdateStatus is fed time and progress from outside, and OnDestroy
 * removes the subscription.
 */
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.UI.UiHelpScripts;

namespace Assets.Scripts.UI.GameUi.GameInventory
{
    public class OilRefineryPanel : UiBaseControllers.UiBasePanelView
    {
        public InventorySlotViewController OilSlotView;
        public UILabel TimeLabel;
        public UISprite ProgressSprite;

        private Inventory _resultInventory;

        protected override void OnInitialize()
        {
            OilSlotView.Initialize();
        }

        public void SetData(Inventory resultInventory)
        {
            OilSlotView.SetInventorySlot(resultInventory.GetInventorySlotAtIndex(0));

            _resultInventory = resultInventory;
            // The handler keeps the slot view in step with the inventory without the owner having
            // to call UpdateView.
            _resultInventory.OnChange += UpdateView;

            UpdateView();
        }

        public void UpdateView()
        {
            OilSlotView.UpdateView();
        }

        public void UpdateStatus(float currentTime, float progress)
        {
            TimeLabel.text = GameHelper.GetLocalizedTimeSpan(currentTime);
            // progress is used as a fill fraction, so 0.5 fills half of the sprite.
            ProgressSprite.fillAmount = progress;
        }

        private void OnDestroy()
        {
            // When SetData was never called, _resultInventory is still null and there is nothing
            // to unsubscribe.
            if (_resultInventory != null && _resultInventory.OnChange != null)
            {
                _resultInventory.OnChange -= UpdateView;
            }
        }
    }
}
