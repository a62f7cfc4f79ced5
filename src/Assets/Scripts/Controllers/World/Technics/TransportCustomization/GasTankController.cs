/*
 * Tracks fuel in two stores: GasLevel, which burns in fractions as the car moves, and a slot of
 * "gasoline_cell" items that tops GasLevel up by one unit whenever it drops below zero. The car's
 * per-frame RecalculateCondition drives the burn, HasGas gates driving, and the approximate-level
 * methods read only the slot. InitDefaults or RestoreFromModel must run before any other call,
 * since both create GasolineSlot.
 */
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Models.FactoryManager;
using Assets.Scripts.Models.SaveModels.NewSaveSystem;
using Assets.Scripts.Models.SaveModels.TechSaveModels;
using Assets.Scripts.Models.Transport;

namespace Assets.Scripts.Controllers.World.Technics.TransportCustomization
{
    public class GasTankController
    {
        
        public ItemHolderSlot GasolineSlot { get; protected set; }

        public float GasLevel { get; private set; }

        /// <summary>
        /// This is the slot amount that reads as a full gauge in GetApproxGasLevelCondition.
        /// </summary>
        private float _capacity = 60f;
        public void InitDefaults(TransportDefaultInitData defaultData)
        {
            GasolineSlot = new ItemHolderSlot();
            GasolineSlot.SetItem(ItemHolderFactory.GetItem(defaultData.GasTankContainerItemHolderSaveModel), true);
        }
        
        public void RecalculateCondition(float speedValue)
        {
            // Nothing burns once GasLevel is spent and no cells remain.
            if (GasLevel <= 0 && !HasGasolineInSlot())
                return;
            
            // Example: a SpeedValue of 1.2 burns 0.48; from a GasLevel of 0.3 that leaves -0.18,
            // and Refill then uses one cell to reach 0.82.
            var toReduce = speedValue/2.5f;
            GasLevel -= toReduce;

            if (GasLevel < 0)
            {
                Refill();
            }
        }

        public bool HasGas()
        {
            // It reports no gas only when GasLevel is at or below 0.1 and no cells remain, so any
            // remaining cell keeps the car drivable.
            if (GasLevel <= 0.1f && !HasGasolineInSlot())
            {
                return false;
            }

            return true;
        }

        public float GetApproxGasLevelCondition()
        {
            
            if (HasGasolineInSlot())
            {
                // Example: 30 cells give 0.5, and 90 cells give 1 after the cap.
                var perc = GasolineSlot.PlacedItem.Amount/_capacity;

                if (perc > 1)
                    perc = 1;

                return perc;
            }

            return 0;
        }

        public float GetApproxGasLevel()
        {
            
            if (HasGasolineInSlot())
            {
                return GasolineSlot.PlacedItem.Amount;
            }

            return 0;
        }

        private void Refill()
        {
            if (!HasGasolineInSlot())
                return;
            GasolineSlot.RemoveItems(1, true);
            // One cell adds exactly one unit, however far below zero GasLevel went.
            GasLevel += 1;
        }

        private bool HasGasolineInSlot()
        {
            // The slot counts only if it is occupied, its item's names include "gasoline_cell" and
            // its amount is positive.
            return !GasolineSlot.IsFree() && GasolineSlot.PlacedItem.Item.Names.Contains("gasoline_cell") && GasolineSlot.PlacedItem.Amount > 0;
        }

        public ComponentOfSaveModel GetModel()
        {
            var model = new GasTankSaveModelComponent();
            model.GasolineSlotSaveModel = GasolineSlot.GetModel();
            model.GasAmountInside = GasLevel;
            return model;
        }

        public void RestoreFromModel(BaseComponentsSaveModel saveModel)
        {
            var component = saveModel.GetComponentByType(GasTankSaveModelComponent.StringName);
            if (component != null)
            {
                var model = component as GasTankSaveModelComponent;

                GasolineSlot = new ItemHolderSlot(model.GasolineSlotSaveModel);
                GasLevel = model.GasAmountInside;
            }
            else
            {
                // Without a saved component the slot starts empty and GasLevel keeps its current
                // value.
                GasolineSlot = new ItemHolderSlot();
            }
        }
    }
}
