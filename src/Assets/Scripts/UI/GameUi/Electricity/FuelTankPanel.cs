/*
 * Panel for a fuel tank passed in ShowParams under "model". It binds an item slot view to the
 * tank's gasoline source slot and lets the player choose the PCU the tank feeds. Slot changes
 * refresh the view and notify the tank through OnFuelSlotChanged. OnHide removes that slot
 * subscription and clears the chooser's subscribers.
 */
using Assets.resources.Prefabs.UI.Widgets.ChooseWidget;
using Controllers.World.Technics;
using Models.Interactive.Electricity.Base;
using UI.GameUi.GameInventory;
using UI.UiBaseControllers;
using UI.UiHelpScripts;
using UnityEngine;

namespace UI.GameUi.Electricity
{
    public class FuelTankPanel : UiBasePanelView
    {
        [SerializeField] private ItemHolderSlotViewController _sourceSlotView;
        [SerializeField] private ChooseWidgetController _chooseEcuWidget;
        private FuelTankInteractive _fuelTank;

        protected override void OnInitialize( )
        {
            _chooseEcuWidget.Initialize();
            _chooseEcuWidget.OnChoose += OnChooseHandler;
            _sourceSlotView.Initialize();

            // Only a FuelTankInteractive under "model" binds the panel; any other value leaves the
            // list and slot unset.
            if (ShowParams != null)
            {
                var fuelTank = ShowParams["model"] as FuelTankInteractive;

                if (fuelTank != null)
                {
                    _fuelTank = fuelTank;
                    
                    RefreshList();
                    // The list is filled first so the tank's current PCU id can be found among the
                    // items.
                    _chooseEcuWidget.ChooseAlreadySelectedItem(_fuelTank.GetParentPcuId());
                    SetInventories();
                    _sourceSlotView.UpdateView();
                }
            }
        }

        public void SetInventories()
        {
            _sourceSlotView.SetItemHolderSlot( _fuelTank.SourceGasolineCellSlot );
            // Each call adds one more subscription; OnHide removes one.
            _sourceSlotView.ItemHolderSlot.OnItemChange += OnSourceSlotChanged;
        }

        public void OnSourceSlotChanged( )
        {
            _sourceSlotView.UpdateView();
            // The view is refreshed before the tank is notified of the slot change.
            _fuelTank.OnFuelSlotChanged( );
        }

        private void OnChooseHandler(string selectedItem)
        {
            _fuelTank.SetPcu(selectedItem);
        }

        private void RefreshList()
        {
            _chooseEcuWidget.SetItems( ElectricityManager.Instance.GetAllPcuIds() );
        }

        protected override void OnHide()
        {
            if ( _sourceSlotView != null )
            {
                // The null check covers the view, not the slot it holds.
                _sourceSlotView.ItemHolderSlot.OnItemChange -= OnSourceSlotChanged;
            }
            // Assigning null removes every subscriber of the chooser, not only this panel's
            // handler.
            _chooseEcuWidget.OnChoose = null;
        }
    }
}
