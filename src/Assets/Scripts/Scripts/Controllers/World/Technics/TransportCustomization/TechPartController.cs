/*
 * Represents one wearable vehicle part held in an ItemHolderSlot, whose item condition drops with
 * driving. InitDefault or SetModel creates the slot and subscribes to its item changes, which are
 * relayed through OnStateChanged. ClearOnDestroy removes that subscription.
 */
using System;
using Controllers.InventoryData;
using Controllers.World.Base;
using static Models.FactoryManager;
using Models.SaveModels;

namespace Controllers.World.Technics.TransportCustomization
{
    public class TechPartController
    {
        public ItemHolderSlot TechPartSlot { get; protected set; }
        public string LocalizedName { get; protected set; }
        public Action OnStateChanged;
        /// <summary>
        /// Condition lost per kph per second of driving.
        /// </summary>
        private float _wearoutSpeed;

        public TechPartController(string localizedName, float wearoutSpeed)
        {
            LocalizedName = localizedName;
            _wearoutSpeed = wearoutSpeed;
        }

        public void InitDefault(ItemHolderSaveModel itemHolderSaveModel)
        {
            TechPartSlot = new ItemHolderSlot(null);
            TechPartSlot.SetItem(ItemHolderFactory.GetItem(itemHolderSaveModel));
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
            // An empty slot and a condition of zero or below both count as not working.
            return TechPartSlot.PlacedItem != ItemHolder.ItemHolderNull && TechPartSlot.PlacedItem.Condition > 0;
        }

        public void RecalculateCondition(float speedKph, float deltaTime)
        {
            if (TechPartSlot.PlacedItem != ItemHolder.ItemHolderNull)
            {
                // No lower bound: with a rate of 0.005, 60 kph and a 1 second tick, condition 0.2
                // becomes -0.1, which IsWorking treats as broken.
                TechPartSlot.PlacedItem.Condition -= _wearoutSpeed * speedKph * deltaTime;
            }
        }

        public void ClearOnDestroy()
        {
            TechPartSlot.OnItemChange -= OnStateChange;
        }
    }
}
