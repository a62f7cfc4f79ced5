/*
 * Builds the boat panel. On initialization it takes the boat from the "model" show parameter and
 * hands it to the engine and gas tank widgets and to the fuel and repair slot views. It also hooks
 * the two buttons. Refresh redraws only the two slot views, because the widgets redraw themselves
 * each update. The click handlers added here are removed again when the object is destroyed.
 */
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Controllers.World.Boats;
using Assets.Scripts.UI.GameUi.GameInventory;
using Assets.Scripts.UI.UiBaseControllers;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.TransportUiScripts
{
    public class BoatPanel : UiBasePanelView {
        public BoatEngineWidget EngineWidget;
        public BoatGastankWidget GastankWidget;
        public ItemHolderSlotViewController FuelSlotView;
        public ItemHolderSlotViewController RepairSlotView;

        public GameObject FillByFuelButton;
        public GameObject RepairEngineButton;

        private BoatController _boatController;

        protected override void OnInitialize() {
            // Without show parameters, or without a BoatController under "model", no boat is set,
            // yet the buttons and child views are still initialized.
            if (ShowParams!=null) {
                BoatController boatController = ShowParams["model"] as BoatController;
                if (boatController!=null) {
                    SetBoatController(boatController);
                }
            }

            UIEventListener.Get(FillByFuelButton).onClick += FillByFuel;
            UIEventListener.Get(RepairEngineButton).onClick += RepairEngine;

            FuelSlotView.Initialize();
            RepairSlotView.Initialize();
            EngineWidget.Initialize();
            GastankWidget.Initialize();
        }

        public void SetBoatController(BoatController boatController) {
            _boatController = boatController;
            EngineWidget.SetBoatController(_boatController);
            GastankWidget.SetBoatController(_boatController);
            FuelSlotView.SetItemHolderSlot(_boatController.FuelSlot);
            RepairSlotView.SetItemHolderSlot(_boatController.RepairSlot);
            Refresh();
        }

        public void Refresh() {
            FuelSlotView.UpdateView();
            RepairSlotView.UpdateView();
        }

        private void FillByFuel(GameObject go) {
            ItemHolderSlot fuelContainerSlot = _boatController.FuelSlot;
            // Fuelling proceeds only when the fuel slot holds a stack named "gas_can_medium" with
            // at least one unit.
            if (!fuelContainerSlot.IsFree() && 
                fuelContainerSlot.PlacedItem.Item.Names.Contains("gas_can_medium") && 
                fuelContainerSlot.PlacedItem.Amount>0) {
                // This is the room left in the tank, e.g. a capacity of 50 holding 20 fuel gives
                // 30.
                float maxFuelIncrease = _boatController.GasTank.Capacity - _boatController.GasTank.FuelAmount;
            }
            Refresh();
        }

        private void RepairEngine(GameObject go) {
            
        }

        private void OnDestroy() {
            UIEventListener.Get(FillByFuelButton).onClick -= FillByFuel;
            UIEventListener.Get(RepairEngineButton).onClick -= RepairEngine;
        }

    }
}
