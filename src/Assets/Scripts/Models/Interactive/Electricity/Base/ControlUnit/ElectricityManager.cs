/*
 * An electrical control unit ties player-built switches, generators and fuel tanks into one
 * powered network. It registers itself under an id with the level's ElectricityManager. Power and
 * fuel figures are delegated to a PowerEcuManager and a FuelEcuManager, created in OnObjectCreated
 * by either Initialize (new placement) or SetModel (loading). Switch events update power
 * consumption. Use toggles the unit on and off by asking the power manager to match generation to
 * consumption. State drives both MainSwitch and the unit's mesh colour.
 */
using System;
using System.Collections.Generic;
using Controllers;
using Controllers.Characters.PlayerControllers;
using Controllers.World.Technics;
using Models.Interactive.Electricity.Base.ControlUnit;
using Models.Interactive.Interfaces;
using Models.Items;
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes;
using UnityEngine;

namespace Models.Interactive.Electricity.Base.ControlUnit
{
    public class ElectricalControlUnitInteractive : GameObjectIndependentComponent, IBaseInteractive, ILongTapInteractive
    {
        public String Id;
        /// <summary>
        /// Changed only through ChangeStateTo, which also sets MainSwitch and the colour.
        /// </summary>
        public EcuState State { get; private set; }
        /// <summary>
        /// Keyed by switch line id, in the form "{Id}_{number}" once AddSwitch has run.
        /// </summary>
        public Dictionary<String, ElectricSwitchComponent> ConnectedSwitches;
        public bool MainSwitch;

        /// <summary>
        /// These read-only figures forward to the power and fuel managers, so they are valid only
        /// after OnObjectCreated.
        /// </summary>
        public float MaxProducePower { get { return _powerEcuManager.MaxProducePower; } }
        public float CurrentProducePower { get { return _powerEcuManager.CurrentProducePower; } }
        public float CurrentPowerConsumption { get { return _powerEcuManager.CurrentPowerConsumption; } }
        public float MaxPowerConsumption { get { return _powerEcuManager.MaxPowerConsumption; } }
        public float MaxFuel { get { return _fuelEcuManager.MaxFuel; } }
        public float CurrentFuel { get { return _fuelEcuManager.CurrentFuel; } }
        public float MaxFuelConsumption { get { return _fuelEcuManager.MaxFuelConsumption; } }
        public float CurrentFuelConsumptionPerHour { get { return _fuelEcuManager.CurrentFuelConsumptionPerHour; } }
        public float CurrentFuelConsumptionPerSec { get { return _fuelEcuManager.CurrentFuelConsumptionPerSec; } }

        public ItemBase Item;
        public MeshRenderer EcuMeshRenderer;

        private GameManager _gameManager;
        private ElectricityManager _electricityManager;
        private PowerEcuManager _powerEcuManager;
        private FuelEcuManager _fuelEcuManager;

        private System.Text.StringBuilder _stringBuilder;

        private bool _isInitialized;
        /// <summary>
        /// Only ever grows, so numbers handed out for switch ids are never reused.
        /// </summary>
        private int _switchIdCounter;

        /// <summary>
        /// Saves the id, the state as an int and the current power consumption.
        /// </summary>
        public override ComponentOfSaveModel GetModel()
        {
            ElectricalControlUnitSaveModelComponent saveModel = new ElectricalControlUnitSaveModelComponent();
            saveModel.Id = Id;
            saveModel.State = (int) State;
            saveModel.CurrentPowerConsumption = CurrentPowerConsumption;
            return saveModel;
        }

        /// <summary>
        /// Runs only when the save holds a control unit component. The item is resolved from the
        /// template name and the managers are created before the id is restored. A saved None state
        /// just paints the current State's colour; any other state goes through ChangeStateTo.
        /// Registration uses Dictionary.Add, so a duplicate id throws.
        /// </summary>
        public override void SetModel(BaseComponentsSaveModel saveModel)
        {
            ComponentOfSaveModel wiresComponentModel = saveModel.GetComponentByType(ElectricalControlUnitSaveModelComponent.StringName);
            if (wiresComponentModel is ElectricalControlUnitSaveModelComponent)
            {
                ElectricalControlUnitSaveModelComponent componentSaveModel = wiresComponentModel as ElectricalControlUnitSaveModelComponent;
                Item = FactoryManager.ItemBasePool.GetItem(saveModel.TemplateName);
                OnObjectCreated();
                Id = componentSaveModel.Id;
                EcuState state = (EcuState)componentSaveModel.State;
                if (state == EcuState.None)
                {
                    SwitchButtonColor(State);
                }
                else
                {
                    ChangeStateTo(state);
                }

                _electricityManager.ControlUnits.Add(Id, this);
                _isInitialized = true;
            }
        }

        /// <summary>
        /// A new unit takes a fresh id from the ElectricityManager, shows its starting colour and
        /// registers under that id.
        /// </summary>
        public override void Initialize(TemplateBase item)
        {
            Item = item as ItemBase;
            OnObjectCreated();
            Id = _electricityManager.GetIdForEcu();
            SwitchButtonColor(State);
            _electricityManager.ControlUnits.Add(Id, this);
            _isInitialized = true;
        }

        private void OnObjectCreated()
        {
            _gameManager = GameManager.Instance;
            _electricityManager = _gameManager.DataManager.MainGameLogic.LevelManager.PlayerConstructionsManager.ElectricityManager;
            ConnectedSwitches = new Dictionary<string, ElectricSwitchComponent>();

            _powerEcuManager = new PowerEcuManager(this);
            _fuelEcuManager = new FuelEcuManager(this);
        }

        /// <summary>
        /// The fuel manager is ticked every frame only after Initialize or SetModel has finished.
        /// </summary>
        private void Update()
        {
            if (_isInitialized)
            {
                _fuelEcuManager.ManualUpdate();
            }
        }

        /// <summary>
        /// Call when player use switch
        /// </summary>
        /// <param name="pvc">Player view controller</param>
        public bool Use(PlayerViewController pvc = null)
        {
            // From Working, the unit turns off: the state drops to NotEnoughPower and all
            // generators stop. From a NotEnoughFuel or NotEnoughPower state, generator output is
            // first tuned to the current consumption. If validation then passes, the unit starts
            // Working; if not, all generators are stopped again. Other states do nothing. The
            // method always returns true.
            switch (State)
            {
                case EcuState.Working:
                    MainSwitch = false;
                    ChangeStateTo(EcuState.NotEnoughPower);
                    _powerEcuManager.DisableAllGenerators();
                    break;
                case EcuState.NotEnoughFuel:
                case EcuState.NotEnoughPower:
                    MainSwitch = true;
                    _powerEcuManager.OptimizeProducePower(CurrentPowerConsumption);
                    if (_powerEcuManager.ValidatePower(CurrentPowerConsumption))
                    {
                        ChangeStateTo(EcuState.Working);
                    }
                    else
                    {
                        _powerEcuManager.DisableAllGenerators();
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// ECU long tap call this method
        /// </summary>
        public void ByLongTapUse()
        {
            // Opens the player's inventory panel as the ECU panel and passes in this unit, so the
            // panel can read its figures.
            PlayerViewController pvc = _gameManager.DataManager.MainGameLogic.LevelManager.Player;
            var panel = pvc.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel;
            var injectedValues = new Dictionary<string, object>();
            injectedValues.Add("custom_panel", "ECUPanel");
            injectedValues.Add("custom_view_data", Controllers.MainManagers.ModelsManager.ModelsData.CustomPanelViews["ecu_panel"]);
            injectedValues.Add("ecu", this);
            panel.ShowWithParams(injectedValues);
        }

        /// <summary>
        /// Get connection Id for switch
        /// </summary>
        /// <returns>Generated connection Id string</returns>
        public String GetSwitchIdForCurrentEcu()
        {
            // Finds the lowest counter value at or above the current one whose key is not in use.
            // Example: with Id "e1", keys "e1_0" and "e1_1" taken and the counter at 0, it returns
            // "2". Only the number is returned, and the counter is not advanced past it, so
            // calling twice without adding a switch returns the same value.
            while (ConnectedSwitches.ContainsKey(Id + "_" + _switchIdCounter))
            {
                _switchIdCounter++;
            }
            return _switchIdCounter.ToString();
        }

        public void AddSwitch(ElectricSwitchComponent newSwitch)
        {
            // Subscribes before anything else, so the switch reports to this unit even while its
            // line id changes.
            newSwitch.ParentEcu = this;
            newSwitch.OnSwitchStateChanged += OnSwitchStateChanged;
            newSwitch.OnLineConsumptionChanged += OnLineConsumptionChanged;

            // A switch still under a global id containing "Switch" is taken off the global
            // registry, so it can be registered again under its new id below.
            if (newSwitch.LineId.Contains("Switch") && _electricityManager.Switches.ContainsKey(newSwitch.LineId))
            {
                _electricityManager.Switches.Remove(newSwitch.LineId);
            }

            // Switches whose line id does not already contain this unit's id get a fresh
            // "{Id}_{number}" id. Loaded switches keep their saved id.
            if (!newSwitch.LineId.Contains(Id))
            {
                newSwitch.LineId = Id + "_" + GetSwitchIdForCurrentEcu();
            }

            // Dictionary.Add throws if this line id is already connected to this unit.
            ConnectedSwitches.Add(newSwitch.LineId, newSwitch);

            if (!_electricityManager.Switches.ContainsKey(newSwitch.LineId))
            {
                _electricityManager.Switches.Add(newSwitch.LineId, newSwitch);
            }
        }

        /// <summary>
        /// Unsubscribes and removes the switch from both registries. A switch that is missing from
        /// either one is simply skipped.
        /// </summary>
        public void RemoveSwitch(ElectricSwitchComponent removableSwitch)
        {
            removableSwitch.OnSwitchStateChanged -= OnSwitchStateChanged;
            removableSwitch.OnLineConsumptionChanged -= OnLineConsumptionChanged;

            if (ConnectedSwitches.ContainsKey(removableSwitch.LineId))
            {
                ConnectedSwitches.Remove(removableSwitch.LineId);
            }

            if (_electricityManager.Switches.ContainsKey(removableSwitch.LineId))
            {
                _electricityManager.Switches.Remove(removableSwitch.LineId);
            }
        }

        public void AddGenerator(ElectricGeneratorInteractive newGenerator)
        {
            _powerEcuManager.AddGenerator(newGenerator);
        }

        public void RemoveGenerator(ElectricGeneratorInteractive removableGenerator)
        {
            _powerEcuManager.RemoveGenerator(removableGenerator);
        }

        public void AddFuelTank(FuelTankInteractive newFuelTank)
        {
            _fuelEcuManager.AddFuelTank(newFuelTank);
        }

        public void RemoveFuelTank(FuelTankInteractive removableFuelTank)
        {
            _fuelEcuManager.RemoveFuelTank(removableFuelTank);
        }

        /// <summary>
        /// Repeat calls with the current state change nothing. NotEnoughPower forces MainSwitch off
        /// and Working forces it on; the other states leave it as it is.
        /// </summary>
        public void ChangeStateTo(EcuState newState)
        {
            if (State != newState)
            {
                State = newState;

                if (newState == EcuState.NotEnoughPower)
                {
                    MainSwitch = false;
                }

                if (newState == EcuState.Working)
                {
                    MainSwitch = true;
                }

                SwitchButtonColor(State);
            }
        }

        public void RefreshMaxFuelConsumtion(ElectricGeneratorInteractive generator, bool toAdd)
        {
            _fuelEcuManager.RefreshMaxFuelConsumtion(generator, toAdd);
        }

        public void RefreshCurrentFuelConsumption(ElectricGeneratorInteractive generator)
        {
            _fuelEcuManager.RefreshCurrentFuelConsumption(generator);
        }

        /// <summary>
        /// None is grey, NotEnoughFuel yellow, NotEnoughPower red and Working green; other values
        /// keep the current colour.
        /// </summary>
        private void SwitchButtonColor(EcuState state)
        {
            switch (state)
            {
                case EcuState.None:
                    EcuMeshRenderer.material.color = Color.gray;
                    break;
                case EcuState.NotEnoughFuel:
                    EcuMeshRenderer.material.color = Color.yellow;
                    break;
                case EcuState.NotEnoughPower:
                    EcuMeshRenderer.material.color = Color.red;
                    break;
                case EcuState.Working:
                    EcuMeshRenderer.material.color = Color.green;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Turning a switch on adds its whole line consumption and turning it off subtracts it,
        /// because the switch's State is passed as the add flag.
        /// </summary>
        private void OnSwitchStateChanged(ElectricSwitchComponent changedSwitch)
        {
            _powerEcuManager.RefreshCurrentPowerConsumption(changedSwitch, changedSwitch.CurrentPowerConsumption, changedSwitch.State, true);
        }

        /// <summary>
        /// Changes in consumption on a line count only while its switch is on; an off line already
        /// contributes nothing.
        /// </summary>
        private void OnLineConsumptionChanged(ElectricSwitchComponent changedSwitch, float powerConsumptionDelta, bool toAdd)
        {
            if(changedSwitch.State)
            {
                _powerEcuManager.RefreshCurrentPowerConsumption(changedSwitch, powerConsumptionDelta, toAdd, false);
            }
        }

        /// <summary>
        /// Unregisters the unit so the ElectricityManager no longer lists it.
        /// </summary>
        private void OnDestroy()
        {
            if (_electricityManager.ControlUnits.ContainsKey(Id))
            {
                _electricityManager.ControlUnits.Remove(Id);
            }
        }
    }
}
