/*
 * Binds a fuel tank to its panel. On initialization it reads the tank from the "model" show
 * parameter, fills the ECU chooser with the manager's control unit ids, preselects the tank's
 * current parent ECU and attaches the source gasoline slot view. Choosing an id in the widget
 * moves the tank to that ECU, and choosing "None" detaches it from its current one. The slot's
 * item-change event drives Refresh, and OnDestroy removes that handler and clears the widget
 * callback.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Controllers.World.Technics;
using Assets.Scripts.Models.Interactive.Electricity.Base;
using Assets.Scripts.Models.Interactive.Electricity.Base.ControlUnit;
using Assets.Scripts.UI.GameUi.GameInventory;
using Assets.Scripts.UI.UiBaseControllers;
using Assets.resources.Prefabs.UI.Widgets.ChooseWidget;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.Electricity
{
    public class FuelTankPanel : UiBasePanelView
    {
        [SerializeField] private ItemHolderSlotViewController _sourceSlotView;
        
        [SerializeField] private ChooseWidgetController _chooseEcuWidget;
        
        private ElectricityManager _manager;
        private FuelTankInteractive _fuelTank;

        protected override void OnInitialize()
        {
            _chooseEcuWidget.Initialize();
            _chooseEcuWidget.OnChoose += OnChooseHandler;
            
            _sourceSlotView.Initialize();

            // Without a FuelTankInteractive under "model", the widgets are initialized but left
            // empty and no fields are set.
            if (ShowParams != null)
            {
                var fuelTank = ShowParams["model"] as FuelTankInteractive;
                if (fuelTank != null)
                {
                    this._fuelTank = fuelTank;
                    _manager = fuelTank.ElectricityManager;
                    
                    // The list is filled before the parent id is force-chosen, so that id is
                    // already among the widget's items.
                    RefreshList();
                    if (_fuelTank.ParentEcu != null)
                    {
                        _chooseEcuWidget.ChooseItemForce(_fuelTank.ParentEcu.Id);
                    }
                    
                    SetInventories();

                    Refresh();
                }
            }
        }

        public void SetInventories()
        {
            _sourceSlotView.SetItemHolderSlot(_fuelTank.SourceGasolineCellSlot);

            // Keeps the slot view current whenever the tank's slot contents change; OnDestroy
            // removes this same handler.
            _sourceSlotView.ItemHolderSlot.OnItemChange += Refresh;
        }
        

        public void Refresh()
        {
            _sourceSlotView.UpdateView();
        }

        private void OnChooseHandler(bool reselect, string selectedItem)
        {
            // When the widget reports a reselect, the tank is left as it is.
            if(reselect) return;
            
            if (selectedItem == "None")
            {
                _fuelTank.ParentEcu.RemoveFuelTank(_fuelTank);
                return;
            }
            
            // Ids that the manager does not resolve are ignored.
            var ecu = _manager.GetEcuById(selectedItem);
            if (ecu != null)
            {
                _fuelTank.OnEcuChanged(ecu);
            }
        }

        private void RefreshList()
        {
            List<string> men = new List<string>();

            foreach (var ecu in _manager.ControlUnits)
            {
                men.Add(ecu.Key);
            }

            _chooseEcuWidget.SetItems(men);
        }

        private void OnDestroy()
        {
            _sourceSlotView.ItemHolderSlot.OnItemChange -= Refresh;
            _chooseEcuWidget.OnChoose = null;
        }
    }
    
}
