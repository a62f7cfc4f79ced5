/*
 * Serves as the control unit of an electrical network. It keeps its switches in ConnectedSwitches
 * and in the electricity manager's shared Switches map, and passes generators and fuel tanks on to
 * a PowerEcuManager and a FuelEcuManager, whose figures it exposes read-only. Its State sets the
 * button colour and, for NotEnoughPower and Working, MainSwitch. A tap toggles the unit between
 * Working and NotEnoughPower after checking power; a long tap opens the ECU panel. Each frame the
 * fuel manager may move the unit between Working and NotEnoughFuel. Initialize or SetModel must
 * run before anything else, because both create the managers and register the unit under its Id.
 */
using System.Collections.Generic;
using System.Text;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Controllers.World.Technics;
using Assets.Scripts.Models.Interactive.Interfaces;
using Assets.Scripts.Models.SaveModels.NewSaveSystem;
using Assets.Scripts.Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes;
using Assets.Scripts.UI.GameUi.GameInventory;
using Assets.Scripts.Models.Items;
using UnityEngine;

namespace Assets.Scripts.Models.Interactive.Electricity.Base.ControlUnit
{
    public class ElectricalControlUnitInteractive : GameObjectIndependentComponent,
        IBaseInteractive,
        ILongTapInteractive
    {
        /// <summary>
        /// Changed through ChangeStateTo, which recolours the button on every real change.
        /// </summary>
        public EcuState State { get; private set; }
                
        /// <summary>
        /// These getters forward to the managers, so reading them before OnObjectCreated throws a
        /// NullReferenceException.
        /// </summary>
        public float MaxProducePower => _powerEcuManager.MaxProducePower;
        public float CurrentProducePower => _powerEcuManager.CurrentProducePower;
        public float CurrentPowerConsumption => _powerEcuManager.CurrentPowerConsumption;
        public float MaxPowerConsumption => _powerEcuManager.MaxPowerConsumption;

        public float MaxFuel => _fuelEcuManager.MaxFuel;
        public float CurrentFuel => _fuelEcuManager.CurrentFuel;
        public float MaxFuelConsumption { get => _fuelEcuManager.MaxFuelConsumption; }
        public float CurrentFuelConsumptionPerHour { get => _fuelEcuManager.CurrentFuelConsumptionPerHour; }
        public float CurrentFuelConsumptionPerSec { get => _fuelEcuManager.CurrentFuelConsumptionPerSec; }

        /// <summary>
        /// Key of this unit in the electricity manager's ControlUnits, and the prefix of the LineId
        /// of each switch this unit re-keys.
        /// </summary>
        public string Id;
        /// <summary>
        /// Keyed by switch LineId; OnObjectCreated replaces it with an empty map.
        /// </summary>
        public Dictionary<string, ElectricSwitchComponent> ConnectedSwitches;

        /// <summary>
        /// Set true on entering Working and false on entering NotEnoughPower; Use also sets it
        /// before validating power.
        /// </summary>
        public bool MainSwitch;
        public ItemBase Item;

        public MeshRenderer EcuMeshRenderer;

        private GameManager _gameManager;
        private ElectricityManager _electricityManager;
        private PowerEcuManager _powerEcuManager;
        private FuelEcuManager _fuelEcuManager;
        private StringBuilder _stringBuilder;

        private bool _isInitialized;
        /// <summary>
        /// Only ever increases, so suffixes freed by RemoveSwitch are not reused.
        /// </summary>
        private int _switchIdCounter;

        #region static

        /// <summary>
        /// Saves only the Id, the state and the current consumption; the managers and their figures
        /// are rebuilt at load.
        /// </summary>
        public override ComponentOfSaveModel GetModel()
        {
            var saveModel = new ElectricalControlUnitSaveModelComponent();

            saveModel.Id = Id;
            saveModel.State = (int) State;
            saveModel.CurrentPowerConsumption = CurrentPowerConsumption;

            return saveModel;
        }

        public override void SetModel(BaseComponentsSaveModel saveModel)
        {
            var model = saveModel.GetComponentByType(ElectricalControlUnitSaveModelComponent.StringName);

            // Anything that is not an ECU component leaves the unit uninitialized, so Update does
            // nothing.
            if (model is ElectricalControlUnitSaveModelComponent)
            {
                var ecuModel = model as ElectricalControlUnitSaveModelComponent;
                Item = FactoryManager.ItemBasePool.GetItem(saveModel.TemplateName);
                OnObjectCreated();
                Id = ecuModel.Id;
                var newState = (EcuState) ecuModel.State;
                // A saved None only sets the colour, because ChangeStateTo recolours only when the
                // state actually changes.
                if (newState == EcuState.None)
                {
                    SwitchButtonColor(State);
                }
                else
                {
                    ChangeStateTo(newState);
                }
                // Dictionary.Add throws if another unit is already registered under this Id.
                _electricityManager.ControlUnits.Add(Id, this);
                _isInitialized = true;
            }
        }

        #endregion

        public override void Initialize(TemplateBase item)
        {
            Item = item as ItemBase;
            OnObjectCreated();
            // Initialize draws a new Id from the manager, while SetModel reuses the saved Id.
            Id = _electricityManager.GetIdForEcu();
            SwitchButtonColor(State);
            _electricityManager.ControlUnits.Add(Id, this);
            _isInitialized = true;
        }

        /// <summary>
        /// Must run before anything touches the managers or ConnectedSwitches.
        /// </summary>
        private void OnObjectCreated()
        {
            _gameManager = GameManager.Instance;
            _electricityManager = _gameManager.DataManager.MainGameLogic.LevelManager.PlayerConstructionsManager.ElectricityManager;
            ConnectedSwitches = new Dictionary<string, ElectricSwitchComponent>();
            _powerEcuManager = new PowerEcuManager(this);
            _fuelEcuManager = new FuelEcuManager(this);
        }

        // ------ от монобеха ------
     
        private void Update()
        {
            if (_isInitialized)
            {
                // Drives fuel draw only after initialization, when the managers exist.
                _fuelEcuManager.ManualUpdate();
            }
        }

        //------------ от IBaseInteractive ------------

        public bool Use(PlayerViewController pvc = null)
        {
            switch (State)
            {
                // From either not-working state, production is first matched to consumption and
                // then validated. On success the unit goes to Working; on failure every generator
                // is turned off and the state stays as it was. A unit stuck in NotEnoughFuel can
                // be tapped to Working, and the fuel manager moves it back if no fuel cell is
                // available when it next checks.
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

                // Turning off passes through NotEnoughPower, which also clears MainSwitch, and
                // then stops every generator. A unit in None is not changed by a tap.
                case EcuState.Working:
                    MainSwitch = false;

                    ChangeStateTo(EcuState.NotEnoughPower);
                    _powerEcuManager.DisableAllGenerators();
                    break;                    
            }
            return true;
        }

        public void ByLongTapUse()
        {
            var player = _gameManager.DataManager.MainGameLogic.LevelManager.Player;

            player.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel.ShowWithParams(new Dictionary<string, object>()
            {
                {"custom_panel", "ECUPanel"},
                {"custom_view_data", ModelsManager.ModelsData.CustomPanelViews["ecu_panel"]},
                {"ecu", this}
            });
        }

        //------------ о текущего объекта------------

        public string GetSwitchIdForCurrentEcu()
        {
            // Looks for the first free suffix among this unit's switches only. Example: Id "E1"
            // with counter 0 and "E1_0" taken returns "1"; AddSwitch then adds the "E1_" prefix.
            while(ConnectedSwitches.ContainsKey($"{Id}_{_switchIdCounter}"))
            {
                _switchIdCounter++;
            }

            return _switchIdCounter.ToString();
        }

        public void AddSwitch(ElectricSwitchComponent newSwitch)
        {
            newSwitch.ParentEcu = this;
            newSwitch.OnSwitchStateChanged += OnSwitchStateChanged;
            newSwitch.OnLineConsumptionChanged += OnLineConsumptionChanged;
            // A switch still keyed under a LineId containing "Switch" is first dropped from the
            // shared map, so that it can be re-added under its new key.
            if (newSwitch.LineId.Contains("Switch") && _electricityManager.Switches.ContainsKey(newSwitch.LineId))
            {
                _electricityManager.Switches.Remove(newSwitch.LineId);
            }
            // The check is a substring match, so a LineId that already holds this Id keeps its
            // key.
            if (!newSwitch.LineId.Contains(Id))
            {
                newSwitch.LineId = Id + "_" + GetSwitchIdForCurrentEcu();
            }
            // Dictionary.Add throws if this LineId is already connected.
            ConnectedSwitches.Add(newSwitch.LineId, newSwitch);
            if (!_electricityManager.Switches.ContainsKey(newSwitch.LineId))
            {
                _electricityManager.Switches.Add(newSwitch.LineId, newSwitch);
            }
        }

        public void RemoveSwitch(ElectricSwitchComponent removableSwitch)
        {
            // Unsubscribing first means a removed switch no longer changes this unit's
            // consumption.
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

        public void ChangeStateTo(EcuState newState)
        {
            // Setting the current state again does nothing; only NotEnoughPower and Working touch
            // MainSwitch, and NotEnoughFuel leaves it unchanged.
            if(State != newState)
            {
                State = newState;
                switch (newState)
                {
                    case EcuState.NotEnoughPower:
                        MainSwitch = false;
                        break;

                    case EcuState.Working:
                        MainSwitch = true;
                        break;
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
        #region private

        private void SwitchButtonColor(EcuState state)
        {
            switch (state)
            {
                case EcuState.None:
                    // Renderer.material gives this renderer its own material instance, so the
                    // colour does not spread to other objects that share the material.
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
            }
        }

        private void OnSwitchStateChanged(ElectricSwitchComponent changedSwitch)
        {
            // Adds or removes the switch's whole consumption, with the switch's new state acting
            // as the add/remove flag.
            _powerEcuManager.RefreshCurrentPowerConsumption(
                        changedSwitch, 
                        changedSwitch.CurrentPowerConsumption, 
                        changedSwitch.State, 
                        true);            
        }

        private void OnLineConsumptionChanged(ElectricSwitchComponent changedSwitch, float powerConsumptionDelta, bool toAdd)
        {
            // Changes on a switch that is off are ignored here; its full consumption is counted by
            // OnSwitchStateChanged when it turns on.
            if (changedSwitch.State)
            {
                _powerEcuManager.RefreshCurrentPowerConsumption(changedSwitch, powerConsumptionDelta, toAdd, false);
            }
        }

        #endregion

        // ------ от монобеха ------
        private void OnDestroy()
        {
            // Unregisters the unit, so that the electricity manager no longer lists it.
            if(_electricityManager.ControlUnits.ContainsKey(Id))
            {
                 _electricityManager.ControlUnits.Remove(Id);
            }
        }
    }
}
