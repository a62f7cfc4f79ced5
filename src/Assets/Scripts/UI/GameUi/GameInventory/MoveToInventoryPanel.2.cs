/*
 * Dialog for moving part of a stack into a free slot. SetData captures the source holder and both
 * slot views and fills in the icon, name and type. Update shows the amount chosen with the scroll
 * bar, between 1 and the source amount. OK subtracts that amount from the source, places a new
 * holder with that amount in the destination, empties the source if nothing is left and notifies
 * both slots. Cancel closes without moving anything.
 */
using Assets.Scripts.Models.FactoryManager;
using Assets.Scripts.UI.UiBaseControllers;
using Assets.Scripts.UI.UiHelpScripts;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameInventory
{
    using Assets.Scripts.Controllers.World.Base;

    public class MoveToInventoryPanel : UiBasePanelView
    {
        public GameObject OkButton;
        public GameObject CancelButton;
        public UISprite IconSprite;
        public UILabel ItemNameLabel;
        public UILabel ItemDescriptionLabel;
        public UILabel AmountLabel;
        public UIScrollBar ScrollBar;

        /// <summary>
        /// The source holder captured in SetData; Update and OK read its current Amount.
        /// </summary>
        private ItemHolder _item;
        private ItemHolderSlotViewController _sourceSlotView;
        private ItemHolderSlotViewController _destSlotView;
        private int _startImageHeight;

        protected override void OnInitialize()
        {
            UIEventListener.Get(OkButton).onClick = OnOkClicked;
            UIEventListener.Get(CancelButton).onClick += OnCancelClicked;
        }

        public void SetData(ItemHolderSlotViewController sourceSlotView, ItemHolderSlotViewController destSlotView)
        {
            _item = sourceSlotView.ItemHolder;
            _sourceSlotView = sourceSlotView;
            _destSlotView = destSlotView;
            IconSprite.spriteName = _item.Item.BaseProperties.Icon;
            // The icon is always sized to a height of 140.
            _startImageHeight = 140;
            GameHelper.SetSpriteSizeByHeight(IconSprite, _startImageHeight, _startImageHeight);
            ItemNameLabel.text = Localization.Get(_item.Item.BaseProperties.LocalizedName).ToUpper();
            ItemDescriptionLabel.text = Localization.Get(_item.Item.BaseProperties.LocalizedType);
        }

        void Update()
        {
            if (_item != null)
            {
                // The scroll bar value is mapped onto the range 1 to the source amount and shown
                // as "chosen / total".
                int itemAmountToMove = GameHelper.InterpolateIntValue(1, _item.Amount, ScrollBar.value);
                AmountLabel.text = itemAmountToMove + " / " + _item.Amount;
            }
        }

        public void OnOkClicked(GameObject go)
        {
            if (_item != null)
            {
                var amount = GameHelper.InterpolateIntValue(1, _item.Amount, ScrollBar.value);
                if (amount > 0)
                {
                    // The source holder is reduced in place, and the destination gets a new holder
                    // of the same Item; for example, taking 4 from 10 leaves 6 in the source and
                    // puts 4 in the destination.
                    var sourcePlacedItem = _sourceSlotView.ItemHolderSlot.PlacedItem;
                    sourcePlacedItem.Amount -= amount;
                    // SetItem replaces whatever the destination holds; MoveFromAnotherInventory
                    // opens this panel only when the destination slot is free.
                    _destSlotView.ItemHolderSlot.SetItem(ItemHolderFactory.CreateItemHolder(_sourceSlotView.ItemHolderSlot.PlacedItem.Item, amount), false);
                    // If the whole stack was taken, for example 10 of 10, the source slot is
                    // emptied rather than left with a holder of amount 0.
                    if (_sourceSlotView.ItemHolderSlot.PlacedItem.Amount == 0)
                    {
                        _sourceSlotView.ItemHolderSlot.SetItem(ItemHolder.ItemHolderNull, false);
                    }
                    
                    // Both slots are notified after all changes, so listeners see the final state
                    // of each.
                    _destSlotView.ItemHolderSlot.NotifyOnChange();
                    _sourceSlotView.ItemHolderSlot.NotifyOnChange();
                }
            }

            Hide();
        }

        public void OnCancelClicked(GameObject go)
        {
            Close();
        }
    }
}
