/*
 * Wraps one replaceable vehicle part: a single item slot, a name key and a wear rate. InitDefault
 * or SetModel creates the slot, and each of them hooks the slot's change event to OnStateChanged
 * so listeners hear when the part is swapped. RecalculateCondition lowers the held item's
 * condition by rate times speed. IsWorking reports whether an item is present with condition above
 * zero.
 */
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.FactoryManager;
using Assets.Scripts.Models.SaveModels;
using System;

namespace Assets.Scripts.Controllers.World.Technics.TransportCustomization
{
    public class TechPartController
    {
        public Action OnStateChanged;

        public ItemHolderSlot TechPartSlot { get; protected set; }

        public string LocalizedName { get; protected set; }
        private float _wearoutSpeed;

        public TechPartController(string localizedName, float wearoutSpeed)
        {
            LocalizedName = localizedName;
            _wearoutSpeed = wearoutSpeed;
        }

        public void InitDefault(ItemHolderSaveModel itemHolderSaveModel)
        {
            TechPartSlot = new ItemHolderSlot();
            TechPartSlot.SetItem(ItemHolderFactory.GetItem(itemHolderSaveModel), true);

            // The handler is attached after SetItem, so placing the default item does not raise
            // OnStateChanged.
            TechPartSlot.OnItemChange += OnStateChange;
        }

        public void SetModel(InventorySlotSaveModel saveModel)
        {
            TechPartSlot = new ItemHolderSlot(saveModel);
            TechPartSlot.OnItemChange += OnStateChange;
        }

        private void OnStateChange()
        {
            OnStateChanged?.Invoke();
        }

        public bool IsWorking()
        {
            return (TechPartSlot.PlacedItem != ItemHolder.ItemHolderNull && TechPartSlot.PlacedItem.Condition > 0);
        }

        public void RecalculateCondition(float speedValue)
        {
            if (TechPartSlot.PlacedItem != ItemHolder.ItemHolderNull)
            {
                // Condition is not clamped and can drop below zero; IsWorking treats any value at
                // or below zero as broken.
                TechPartSlot.PlacedItem.Condition -= _wearoutSpeed * speedValue;
            }
        }

        public void ClearOnDestroy()
        {
            // Detaches only from the slot currently held.
            TechPartSlot.OnItemChange -= OnStateChange;
        }
    }
}
