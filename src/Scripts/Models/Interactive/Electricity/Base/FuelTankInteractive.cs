/*
 * Models a fuel tank that holds gasoline cells in one item slot, is registered with the
 * ElectricityManager and can be linked to one power control unit (PCU). Both setup paths,
 * Initialize for a new object and SetModel for a loaded one, create the slot, read the tank
 * capacity from the "gasoline_cell" item and register the tank with the manager. SetModel also
 * keeps the saved PCU id, which RestoreLink later turns into a live link. Linking works on both
 * sides: connecting adds this tank to the PCU, disconnecting removes it, and slot changes are
 * passed to the linked PCU so it refreshes its fuel levels.
 */
using Controllers.InventoryData;
using Controllers.MainManagers;
using Controllers.World.Base;
using Controllers.World.Technics;
using Models.Interactive.Electricity.Base.ControlUnit;
using Models.Interactive.Interfaces;
using Models.Items;
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes;
using System.Collections.Generic;
using Controllers.Characters.PlayerControllers;

namespace Models.Interactive.Electricity.Base
{
    public class FuelTankInteractive : GameObjectIndependentComponent, IBaseInteractive
    {
        /// <summary>
        /// Holds the gasoline cells; GetModel writes its state to the save and SetModel rebuilds it
        /// from there.
        /// </summary>
        public ItemHolderSlot SourceGasolineCellSlot { get; private set; }
        /// <summary>
        /// Copied from the gasoline_cell item's MaxInSlot, so it stays 0 when that item is not in
        /// the pool.
        /// </summary>
        public int MaxFuelAmount { get; private set; }
        ElectricityManager _electricityManager;
        PowerControlUnitInteractive _parentPcu;
        /// <summary>
        /// PCU id read from the save; it stays unused until RestoreLink passes it to SetPcu.
        /// </summary>
        string _parentIdFromModel;

        public override ComponentOfSaveModel GetModel()
        {
            var model = new FuelTankSaveModelComponent();

            // Writes "none" when no PCU is linked, and the PCU id otherwise.
            model.EcuId = _parentPcu != null ? _parentPcu.Id : "none";
            model.FuelCellSlot = SourceGasolineCellSlot.GetModel();

            return model;
        }

        public override void SetModel(BaseComponentsSaveModel saveModel)
        {
            // When the save has no fuel tank component, nothing is set up: the slot, the manager
            // reference and the registration all stay unset.
            var data = saveModel.GetComponentByType(FuelTankSaveModelComponent.StringName);
            if (data != null)
            {
                FuelTankSaveModelComponent fuelTankData = data as FuelTankSaveModelComponent;
                
                // The slot is built before OnObjectCreated, so that method's null check keeps the
                // loaded slot and does not replace it with an empty one.
                SourceGasolineCellSlot = new ItemHolderSlot(fuelTankData.FuelCellSlot);
                OnObjectCreated();
                SetTemplate();

                _parentIdFromModel = fuelTankData.EcuId;

                _electricityManager.AddFuelTank(this);
            }
        }

        public override void Initialize(TemplateBase item)
        {
            // Here the slot is still null, so OnObjectCreated creates an empty one.
            OnObjectCreated();
            SetTemplate();

            _electricityManager.AddFuelTank(this);
        }

        void OnObjectCreated()
        {
            // The manager reference has to be cached before AddFuelTank or any SetPcu call uses
            // it.
            _electricityManager = ElectricityManager.Instance;
            if (SourceGasolineCellSlot == null)
            {
                SourceGasolineCellSlot = new ItemHolderSlot(null);
            }
        }

        void SetTemplate()
        {
            ItemBase itemBase = FactoryManager.ItemBasePool.GetItem("gasoline_cell");
            if (itemBase != null)
            {
                MaxFuelAmount = itemBase.BaseProperties.MaxInSlot;
            }
        }

        public void RestoreLink()
        {
            SetPcu(_parentIdFromModel);
        }

        public void EraseLinkToPcu()
        {
            // Clears only this side of the link and does not call RemoveFuelTank on the PCU,
            // unlike DisconnectFromCurrentPcu.
            _parentPcu = null;
        }

        public bool Use(PlayerViewController pvc = null)
        {
            // Without a player nothing is shown, but the call still reports success.
            if (pvc != null)
            {
                var uiPanel = pvc.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel;

                Dictionary<string, object> customArgs = new Dictionary<string, object>();
                customArgs.Add("custom_panel", "FuelTankPanel");
                customArgs.Add("model", this);
                customArgs.Add("custom_view_data", ModelsManager.ModelsData.CustomPanelViews["fuel_tank_view"]);

                uiPanel.ShowWithParams(customArgs);
            }
            return true;
        }

        public int GetFuelCellsAmount()
        {
            // An empty slot holds the ItemHolderNull sentinel, so the check compares against that.
            if(SourceGasolineCellSlot.PlacedItem != ItemHolder.ItemHolderNull)
            {
                return SourceGasolineCellSlot.PlacedItem.Amount;
            }
            return 0;
        }

        public bool TryToRemoveFuelCells(int amountToRemove = 1)
        {
            return SourceGasolineCellSlot.RemoveItems(amountToRemove, true);
        }

        public string GetParentPcuId()
        {
            if (_parentPcu != null) return _parentPcu.Id;
            // Gives an empty string when unlinked, while the save model uses "none" for the same
            // case.
            return string.Empty;
        }

        public void SetPcu(string pcuId)
        {
            // The manager looks the id up, and a null result goes to the private overload, which
            // disconnects.
            SetPcu(_electricityManager.GetPcuById(pcuId));
        }

        public void OnFuelSlotChanged()
        {
            if (_parentPcu != null)
            {
                _parentPcu.RefreshFuelLevels();
            }
        }

        /// <summary>
        /// Linking the same PCU again does nothing, which avoids a remove and re-add; a null PCU
        /// means disconnect.
        /// </summary>
        void SetPcu(PowerControlUnitInteractive newPcu)
        {
            if (newPcu != null)
            {
                if (newPcu == _parentPcu)
                    return;

                ConnectToNewPcu(newPcu);
            }
            else
            {
                DisconnectFromCurrentPcu();
            }
        }

        void DisconnectFromCurrentPcu()
        {
            if (_parentPcu != null)
            {
                // The tank is removed from the PCU before the reference is cleared, so the PCU is
                // not left holding it.
                _parentPcu.RemoveFuelTank(this);
                _parentPcu = null;
            }
        }

        void ConnectToNewPcu(PowerControlUnitInteractive newPcu)
        {
            // Detaches from the previous PCU first, so from this side the tank is in at most one
            // PCU's list at a time.
            DisconnectFromCurrentPcu();

            _parentPcu = newPcu;
            _parentPcu.AddFuelTank(this);
        }

        public override void OnManualDestroy()
        {
            // Teardown undoes both registrations: first the PCU link, then the manager entry.
            DisconnectFromCurrentPcu();

            _electricityManager.RemoveFuelTank(this);
        }
    }
}
