/*
 * Holds one ItemHolder, using ItemHolder.ItemHolderNull as the empty marker, and is built from an
 * optional save model. Removals and SetItem change the held item, then NotifyOnChange clears
 * holders whose amount fell to zero or below and fires OnItemChange; GetModel writes the current
 * holder back to a save model.
 */
using System;
using Controllers.World.Base;
using Models;
using Models.Items;
using Models.SaveModels;
using UnityEngine;

namespace Controllers.InventoryData
{
    public class ItemHolderSlot
    {
        public ItemHolderSlot(InventorySlotSaveModel saveModel = null)
        {
            // A missing model or a missing placed item both yield an empty slot.
            if (saveModel != null && saveModel.PlacedItemSaveModel != null)
            {
                PlacedItem = FactoryManager.ItemHolderFactory.GetItem(saveModel.PlacedItemSaveModel);
            }
            else
            {
                PlacedItem = ItemHolder.ItemHolderNull;
            }
        }

        public ItemHolder PlacedItem { get; private set; }

        public Action OnItemChange;

        public InventorySlotSaveModel GetModel()
        {
            InventorySlotSaveModel saveModel = new InventorySlotSaveModel();
            saveModel.PlacedItemSaveModel = PlacedItem.GetModel();
            return saveModel;
        }

        public virtual void SetItem(ItemHolder holder, bool notify = true)
        {
            PlacedItem = holder;

            if (notify)
                NotifyOnChange();
        }

        public bool IsFree()
        {
            // Emptiness is reference equality with the shared null holder, not a zero amount.
            return PlacedItem == ItemHolder.ItemHolderNull;
        }

        public int HasItemAmount(string itemName)
        {
            // Matches any of the item's names; e.g. a holder of 7 whose Names include the name
            // returns 7, otherwise 0.
            if (!IsFree() && PlacedItem.Item.Names.Contains(itemName))
            {
                return PlacedItem.Amount;
            }
            return 0;
        }

        public virtual void NotifyOnChange()
        {
            if (PlacedItem != ItemHolder.ItemHolderNull)
            {
                if (PlacedItem.Amount <= 0)
                {
                    PlacedItem = ItemHolder.ItemHolderNull;
                }
            }

            if (OnItemChange != null)
                OnItemChange();
        }

        public bool RemoveItems(int count, bool notify = true)
        {
            // A removal larger than the held amount fails as a whole and leaves the slot
            // unchanged.
            if (!IsFree() && PlacedItem.Amount >= count)
            {
                PlacedItem.Amount -= count;
                if (PlacedItem.Amount <= 0)
                {
                    PlacedItem = ItemHolder.ItemHolderNull;
                }

                if (notify)
                    NotifyOnChange();

                return true;
            }

            return false;
        }

        public bool RemoveItems(string itemName, int count, bool notify = true)
        {
            // Short-circuits so the count-only overload runs only after the name matches.
            return !IsFree() && PlacedItem.Item.Names.Contains(itemName) && RemoveItems(count, notify);
        }
    }
}
