/*
 * Drives the generator panel. It takes the generator from the "model" show parameter, writes its
 * power and fuel consumption into labels once, fills the ECU chooser with the manager's control
 * unit ids and preselects the current parent ECU. A choice in the widget moves the generator to
 * the chosen ECU, and "None" detaches it from its present one.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.World.Technics;
using Assets.Scripts.Models.Interactive.Electricity.Base;
using Assets.Scripts.Models.Interactive.Electricity.Base.ControlUnit;
using Assets.Scripts.UI.UiBaseControllers;
using Assets.resources.Prefabs.UI.Widgets.ChooseWidget;
using UnityEngine;


namespace Assets.Scripts.UI.GameUi.Electricity
{
    public class GeneratorPanel : UiBasePanelView
    {
        [SerializeField]
        private UILabel _powerAmount;
        [SerializeField]
        private UILabel _fuelConsumptionAmount;
        
        [SerializeField]
        private ChooseWidgetController _chooseEcuWidget;

        private ElectricityManager _manager;
        private ElectricGeneratorInteractive _generator;


        protected override void OnInitialize()
        {
            _chooseEcuWidget.Initialize();
            _chooseEcuWidget.OnChoose += OnChooseHandler;

            // If the key is absent or holds another type, the labels and list are left untouched
            // and _manager stays null.
            if (ShowParams.ContainsKey("model") )
            {
                _generator = ShowParams["model"] as ElectricGeneratorInteractive;
                if (_generator != null)
                {
                    _manager = _generator.ElectricityManager;
                    RefreshList();
                    // Labels are set only here, so later changes to Power or FuelConsumption are
                    // not shown while the panel is open.
                    _powerAmount.text = _generator.Power.ToString();
                    _fuelConsumptionAmount.text = _generator.FuelConsumption.ToString();
                    
                    if (_generator.ParentEcu != null)
                    {
                        _chooseEcuWidget.ChooseItemForce(_generator.ParentEcu.Id);
                    }
                }
            }

        }

        private void OnChooseHandler(bool reselect, string selectedItem)
        {
            // A reselect leaves the generator's ECU unchanged.
            if(reselect) return;
            
            if (selectedItem == "None")
            {
                _generator.ParentEcu.RemoveGenerator(_generator);
                return;
            }
            
            // An id the manager cannot resolve is ignored.
            var ecu = _manager.GetEcuById(selectedItem);
            if (ecu != null)
            {
                _generator.OnEcuChanged(ecu);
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
            _chooseEcuWidget.OnChoose = null;
        }
    }
}
