/*
 * Holds a vehicle's gasoline as a stack of "gasoline_cell" items in one FuelSlot and hands out one
 * cell per RemoveFuel call. Capacity is the cell item's MaxInSlot, read once in the constructor.
 * FuelSlot exists only after InitDefaults or SetModel, so the amount and fill queries need one of
 * them to run first.
 */
using Controllers.InventoryData;
using static Models.FactoryManager;
using Models.Items;
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.TechSaveModels;
using Models.Transport;

namespace Controllers.World.Technics.TransportCustomization
{
    public class GasTankController 
    {
        public bool IsInitialized { get; private set; }
        /// <summary>
        /// Replaced in the constructor by the cell item's MaxInSlot.
        /// </summary>
        private float _capacity = 60;
        public ItemHolderSlot FuelSlot { get; private set; }

        public GasTankController()
        {
            RefreshCapacity();
        }

        public void InitDefaults(TransportDefaultInitData defaultData)
        {
            FuelSlot = new ItemHolderSlot(null);
            // A null defaultData leaves the tank empty but still marks it initialized.
            if (defaultData != null)
            {
                FuelSlot.SetItem(ItemHolderFactory.GetItem(defaultData.GasTankContainerItemHolderSaveModel));
            }

            IsInitialized = true;
        }

        public float GetFillPercent()
        {
            int fuelAmount = GetFuelAmount();
            // The integer count divided by the float capacity gives a fraction: 15 cells with a
            // capacity of 60 gives 0.25.
            return fuelAmount / _capacity;
        }

        public bool RemoveFuel()
        {
            if (HasFuel())
            {
                // Removes one item from the slot, after HasFuel has confirmed that the slot holds
                // cells.
                FuelSlot.RemoveItems(1);
                return true;
            }

            return false;
        }

        public bool HasFuel()
        {
            return GetFuelAmount() > 0;
        }

        public int GetFuelAmount()
        {
            return FuelSlot.HasItemAmount("gasoline_cell");
        }

        public int GetFuelCapacity()
        {
            return (int) _capacity;
        }

        private void RefreshCapacity()
        {
            ItemBase item = ItemBasePool.GetItem("gasoline_cell");
            _capacity = item.BaseProperties.MaxInSlot;
        }

        public GasTankSaveModel GetModel()
        {
            var model = new GasTankSaveModel();
            model.GasolineSlotSaveModel = FuelSlot.GetModel();
            return model;
        }

        public void SetModel(BaseComponentsSaveModel saveModelComponents)
        {
            var data = saveModelComponents.GetComponentByType(GasTankSaveModel.StringName);

            if (data != null)
            {
                var tank = data as GasTankSaveModel;
                FuelSlot = new ItemHolderSlot(tank.GasolineSlotSaveModel);
                IsInitialized = true;
            }
            else
            {
                // With no saved tank the slot is empty and IsInitialized keeps its value.
                FuelSlot = new ItemHolderSlot(null);
            }
        }
    }
}
