/*
 * Lets the player split a stack between two slots. SetData records the source and target slot
 * views and shows the item's icon, name and description. Each frame, the amount label shows the
 * count chosen with the scroll bar against the stack size. OK moves that count into the target
 * slot and closes the panel. ItemHolderSlotViewController opens this panel when a stack of more
 * than one is dropped on an empty slot.
 */
using Controllers;
using Controllers.World.Base;
using static Models.FactoryManager;
using UI.UiBaseControllers;
using UI.UiHelpScripts;
using UnityEngine;

namespace UI.GameUi.GameInventory
{
    /// <summary>
    /// Panel to move item(holder) from one inventory(slot) to another
    /// </summary>
	public class MoveToInventoryPanel : UiBasePanelView
	{
		public GameObject OkButton;
		public GameObject CancelButton;
		public UISprite IconSprite;
		public UILabel ItemNameLabel;
		public UILabel ItemDescriptionLabel;
		public UILabel AmountLabel;
		public UIScrollBar ScrollBar;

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
			GameHelper.SetSprite(IconSprite, _item.Item.BaseProperties.Icon);
			_startImageHeight = 140;
			GameHelper.SetSpriteSizeByHeight(IconSprite, _startImageHeight, _startImageHeight);
            ItemNameLabel.text = Localization.Get(_item.Item.BaseProperties.LocalizedName).ToUpper();
            ItemDescriptionLabel.text = Localization.Get(_item.Item.BaseProperties.LocalizedDescription);
		}

		private void Update()
		{
			if (_item != null)
			{
				// Uses the same call as OnOkClicked, so the label shows the amount that OK will
				// move at the current scroll position.
				int currentAmount = GameHelper.InterpolateIntValue(1, _item.Amount, ScrollBar.value);
				AmountLabel.text = currentAmount + " / " + _item.Amount;
			}
		}

		public void OnOkClicked(GameObject go)
		{
            if (_item != null)
            {
                int movingAmount = GameHelper.InterpolateIntValue(1, _item.Amount, ScrollBar.value);
                if (movingAmount > 0)
                {
                    // For example, moving 4 of 10 leaves 6 in the source and places a new holder
                    // of 4 in the target. Moving all 10 leaves 0, so the source slot is emptied.
                    _sourceSlotView.ItemHolderSlot.PlacedItem.Amount -= movingAmount;
                    _destSlotView.ItemHolderSlot.SetItem(
                        ItemHolderFactory.CreateItemHolder(_sourceSlotView.ItemHolderSlot.PlacedItem.Item, movingAmount), false);
                    if (_sourceSlotView.ItemHolderSlot.PlacedItem.Amount == 0)
                    {
                        _sourceSlotView.ItemHolderSlot.SetItem(ItemHolder.ItemHolderNull, false);
                    }
                    // Both slots announce the change after the holders are updated, so listeners
                    // such as InventorySlotsPanel redraw from the final state.
                    _destSlotView.ItemHolderSlot.NotifyOnChange();
                    _sourceSlotView.ItemHolderSlot.NotifyOnChange();
                }
            }

		    // Closes whether or not anything moved.
		    Close();
		}

		public void OnCancelClicked(GameObject go)
		{
			Close();
		}
	}
}
