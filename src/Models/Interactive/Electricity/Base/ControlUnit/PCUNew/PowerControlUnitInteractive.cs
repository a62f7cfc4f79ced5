/*
 * Runs a power control unit that ties generators, fuel tanks and switched consumer lines together,
 * handing the work to three helper managers built in OnObjectCreated: one for power, one for fuel
 * and one for consumption. A new unit gets a fresh Id from ElectricityManager in Initialize. A
 * loaded unit takes its Id in SetModel, registers, and waits for ReloadSavedGameState, which
 * refreshes the managers and restarts work if the save recorded it running. Starting is refused
 * when fuel is out or the lines need more power than the generators give. Work state changes are
 * published through ModelViewEventLink and shown as material colours on EcuMeshRenderer.
 */
using System.Collections.Generic;
using Controllers;
using Controllers.Characters.PlayerControllers;
using Controllers.MainManagers;
using Controllers.MainManagers.ModelViewEvent;
using Controllers.World.Technics;
using Models.Interactive.Interfaces;
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes;
using UI.GameUi.HUD;
using UI.UiHelpScripts;
using UnityEngine;

namespace Models.Interactive.Electricity.Base.ControlUnit
{
    /// <summary>
    /// A short tap toggles work on or off, and a long tap opens the control panel.
    /// </summary>
    public class PowerControlUnitInteractive : GameObjectIndependentComponent, IBaseInteractive, ILongTapInteractive
    {
        /// <summary>
        /// False from SetModel until ReloadSavedGameState runs; a unit created through Initialize
        /// gets true at once, since it has no saved links to wait for.
        /// </summary>
        public bool SavedConnectionsLoaded { get; private set; }
        public DeviceWorkState WorkState { get; private set; }

        /// <summary>
        /// Renderer whose materials named PCUMainSwitchIndicator, PCUFuelTanksFuelIndicator,
        /// PCUFuelIndicator and PCUPowerIndicator are recoloured as status lights.
        /// </summary>
        public MeshRenderer EcuMeshRenderer;
        public string Id { get; private set; }

        /// <summary>
        /// All three managers are created with this unit and stay null until OnObjectCreated runs.
        /// </summary>
        private PcuPowerManager _pcuPower;
        private PcuFuelManager _pcuFuel;
        private PcuConsumptionManager _pcuConsumption;
        
        public ModelViewEventLink ModelViewEventLink { get; private set; }
        
        private ElectricityManager _electricityManager;
        private PlayerUiController _playerUi;
        
        /// <summary>
        /// Set in SetModel when the saved State is above zero, and read in ReloadSavedGameState to
        /// restart work.
        /// </summary>
        private bool _workingOnSavedGame;
        /// <summary>
        /// Gates Update so ManualUpdate is never called on the power manager before it exists.
        /// </summary>
        private bool _isInitialized;
        
        /// <summary>
        /// Maps internal status keys to localization keys; GetStatusText returns the key, not
        /// translated text.
        /// </summary>
        private static readonly Dictionary<string, string> _stateLocalizationDictionary = new Dictionary<string, string>
        {
            { "stopped", "ui-ecu_state_none" },
            { "no_power", "ui-ecu_state_not_enough_power" },
            { "no_fuel", "ui-ecu_state_not_enough_fuel" },
            { "working", "ui-ecu_state_working" }
        };
        
        /// <summary>
        /// Stores the Id, WorkState cast to int and the current power consumption.
        /// </summary>
        public override ComponentOfSaveModel GetModel()
        {
            ElectricalControlUnitSaveModelComponent saveModel = new ElectricalControlUnitSaveModelComponent();
            
            saveModel.Id = Id;
            saveModel.State = (int) WorkState;
            saveModel.CurrentPowerConsumption = _pcuConsumption.CurrentPowerConsumption;
            
            return saveModel;
        }
        
        /// <summary>
        /// If the save holds no control unit component, nothing is set up and the unit stays
        /// uninitialized.
        /// </summary>
        public override void SetModel(BaseComponentsSaveModel saveModel)
        {
            SavedConnectionsLoaded = false;
            ComponentOfSaveModel componentOfSaveModel = saveModel.GetComponentByType(ElectricalControlUnitSaveModelComponent.StringName);
            
            if (componentOfSaveModel is ElectricalControlUnitSaveModelComponent)
            {
                ElectricalControlUnitSaveModelComponent electricalControlUnitData =
                    componentOfSaveModel as ElectricalControlUnitSaveModelComponent;
                
                OnObjectCreated();
                
                Id = electricalControlUnitData.Id;
                // Keeps Ids unique: if another loaded unit already holds the saved Id, this unit
                // gets a fresh Id instead.
                if(_electricityManager.GetPcuById(Id) != null)
                    Id = _electricityManager.GetUniqueIdForPcu();
                
                _electricityManager.AddPowerControlUnit(this);
                // Only the flag is set here; StartWork is deferred to ReloadSavedGameState,
                // because starting needs refreshed fuel and consumption data.
                if(electricalControlUnitData.State > 0)
                    _workingOnSavedGame = true;
                
                _isInitialized = true;
            }
        }
        
        /// <summary>
        /// Конструктор для нового пульта
        /// </summary>
        /// <param name="item"></param>
        public override void Initialize(TemplateBase item)
        {
            OnObjectCreated();

            Id = _electricityManager.GetUniqueIdForPcu();
            _electricityManager.AddPowerControlUnit(this);
            
            _isInitialized = true;
            SavedConnectionsLoaded = true;
            
            UpdateStateButtonColor();
        }

        /// <summary>
        /// Setup shared by both creation paths; it must run before any manager or the player UI is
        /// used.
        /// </summary>
        private void OnObjectCreated()
        {
            _electricityManager = ElectricityManager.Instance;
            
            _pcuConsumption = new PcuConsumptionManager(this);
            _pcuPower = new PcuPowerManager(this);
            _pcuFuel = new PcuFuelManager(this);
            
            // Caches the player UI for the notifications that StartWork shows.
            _playerUi = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player.PlayerUiController;

            ModelViewEventLink = new ModelViewEventLink();
        }
        
        /// <summary>
        /// Вызывается из контроллера системы электросетей, когда все пульты загружены из сейва
        /// </summary>
        public void ReloadSavedGameState()
        {
            SavedConnectionsLoaded = true;
            RefreshSavedConnectionsData();
            
            UpdateStateButtonColor();
            
            if(_workingOnSavedGame)
                StartWork();
        }
        
        /// <summary>
        /// Brings the three managers up to date with the restored links; fuel levels are refreshed
        /// before the power manager reads the fuel state. ReloadSavedGameState runs this before
        /// StartWork so the fuel and overload checks see current figures.
        /// </summary>
        private void RefreshSavedConnectionsData()
        {
            _pcuFuel.RefreshFuelLevels();
            _pcuPower.RefreshFuelState();
            _pcuPower.RefreshAllStats();
            _pcuConsumption.OnLineConsumptionChanged();
            _pcuConsumption.PowerOff();
        }
        
        public PcuPowerManager GetPowerData()
        {
            return _pcuPower;
        }

        public PcuConsumptionManager GetConsumptionData()
        {
            return _pcuConsumption;
        }

        public PcuFuelManager GetFuelData()
        {
            return _pcuFuel;
        }
        
        /// <summary>
        /// Forwards Unity's per-frame Update to the power manager once setup is done.
        /// </summary>
        private void Update()
        {
            if(_isInitialized)
                _pcuPower.ManualUpdate();
        }

        /// <summary>
        /// Returns the fuel manager's result for removing a fuel cell.
        /// </summary>
        public bool GetMoreFuel()
        {
            return _pcuFuel.RemoveFuelCell();
        }

        public void RefreshFuelLevels()
        {
            _pcuFuel.RefreshFuelLevels();
        }

        /// <summary>
        /// Any tap toggles the unit, and the interaction is always reported as handled.
        /// </summary>
        public bool Use(PlayerViewController pvc = null)
        {
            TogglePcuState();
           return true;
        }
        
        /// <summary>
        /// Checks fuel first, then capacity. Example: with MaxProducingPower 10 and consumption 12,
        /// the overload notice shows and nothing starts. With both at 10 the unit starts, since
        /// only a strictly smaller capacity is refused.
        /// </summary>
        public void StartWork()
        {
            // The fuel state is refreshed first so the check does not read a stale value.
            _pcuPower.RefreshFuelState();
            if(_pcuPower.FuelState == DeviceFuelState.OutOfFuel)
            {
                _playerUi.ShowNotification(Localization.Get("ui-ecu_error_out_of_fuel"), 2);
                return;
            }

            _pcuPower.RefreshMaxProducePower();
            _pcuConsumption.RefreshCurrentPowerConsumption();
            
            if(_pcuPower.MaxProducingPower < _pcuConsumption.CurrentPowerConsumption)
            {
                _playerUi.ShowNotification(Localization.Get("ui-ecu_error_line_overload"), 2);
                return;
            }
            
            _pcuPower.StartWork();
            
            WorkState = DeviceWorkState.Working;
            // Views subscribed to pcu_state_changed receive the new state.
            ModelViewEventLink.Publish("pcu_state_changed", WorkState);
            
            UpdateStateButtonColor();
        }
        
        public void StopWork()
        {
            // Stopping has no checks and always succeeds.
            _pcuPower.StopWork();

            WorkState = DeviceWorkState.Stopped;
            ModelViewEventLink.Publish("pcu_state_changed", WorkState);
            
            UpdateStateButtonColor();
        }
        
        /// <summary>
        /// A state other than Stopped or Working is left unchanged.
        /// </summary>
        private void TogglePcuState()
        {
            if(WorkState == DeviceWorkState.Stopped)
                StartWork();
            else if(WorkState == DeviceWorkState.Working)
                StopWork();
            
            UpdateStateButtonColor();
        }

        public void ByLongTapUse()
        {
            ShowPcuPanel();
        }

        /// <summary>
        /// Opens the ECUPanel dialog and passes this unit under the ecu key so the panel can read
        /// it.
        /// </summary>
        private void ShowPcuPanel()
        {
            Dictionary<string, object> modelsList = new Dictionary<string, object>()
            {
                { "custom_panel", "ECUPanel" },
                { "custom_view_data", ModelsManager.ModelsData.CustomPanelViews["ecu_panel"] },
                { "ecu", this }
            };

            DisplayManager.Instance.ShowDialogView("ECUPanel", modelsList);
        }

        #region Redirect consumers requests

        /// <summary>
        /// Switch, generator and fuel-tank calls pass straight to the matching manager; AddSwitch
        /// returns the consumption manager's answer.
        /// </summary>
        public bool AddSwitch(ElectricSwitchComponent newSwitch)
        {
            return _pcuConsumption.AddSwitch(newSwitch);
        }

        public void RemoveSwitch(ElectricSwitchComponent removableSwitch)
        {
            _pcuConsumption.RemoveSwitch(removableSwitch);
        }

        public void AddGenerator(ElectricGeneratorInteractive newGenerator)
        {
            _pcuPower.AddGenerator(newGenerator);
        }

        public void RemoveGenerator(ElectricGeneratorInteractive removableGenerator)
        {
            _pcuPower.RemoveGenerator(removableGenerator);
        }

        public void AddFuelTank(FuelTankInteractive newFuelTank)
        {
            _pcuFuel.AddFuelTank(newFuelTank);
        }
        
        public void RemoveFuelTank(FuelTankInteractive removableFuelTank)
        {
            _pcuFuel.RemoveFuelTank(removableFuelTank);
        }

        #endregion

        private void UpdateStateButtonColor()
        {
            Material stateButtonMaterial = GameHelper.GetMaterialByName(EcuMeshRenderer, "PCUMainSwitchIndicator");
            stateButtonMaterial.color = GetStatusColor();
        }
        
        /// <summary>
        /// Colours are checked in priority order. Yellow needs both fuel states out, then line
        /// overload gives red, working gives green, stopped gives gray, and anything else gives
        /// cyan. Example: a working unit on an overloaded line shows red, not green.
        /// </summary>
        public Color GetStatusColor()
        {
            if (_pcuFuel.FuelState == DeviceFuelState.OutOfFuel &&
                _pcuPower.FuelState == DeviceFuelState.OutOfFuel)
                return Color.yellow;
            if (_pcuPower.LoadState == DevicePowerLoadState.LineOverload)
                return Color.red;
            if (WorkState == DeviceWorkState.Working)
                return Color.green;
            if (WorkState == DeviceWorkState.Stopped)
                return Color.gray;

            return Color.cyan;
        }

        /// <summary>
        /// Red when the fuel manager reports exactly zero fuel, green otherwise; a missing material
        /// is skipped.
        /// </summary>
        public void UpdateFuelLevelStatus()
        {
            Material fuelStatusMaterial = GameHelper.GetMaterialByName(EcuMeshRenderer, "PCUFuelTanksFuelIndicator");
            if(fuelStatusMaterial != null)
                fuelStatusMaterial.color = _pcuFuel.CurrentFuel == 0 ? Color.red : Color.green;
        }

        public void UpdateFuelConsumptionStatus()
        {
            Material fuelStatusMaterial = GameHelper.GetMaterialByName(EcuMeshRenderer, "PCUFuelIndicator");
            if(fuelStatusMaterial != null)
                fuelStatusMaterial.color = _pcuPower.FuelState == DeviceFuelState.OutOfFuel ? Color.red : Color.green;
        }

        /// <summary>
        /// Red when consumption strictly exceeds MaxProducingPower, the same rule StartWork uses to
        /// refuse starting.
        /// </summary>
        public void UpdatePowerConsumptionStatus()
        {
            Material powerStatusMaterial = GameHelper.GetMaterialByName(EcuMeshRenderer, "PCUPowerIndicator");
            if(powerStatusMaterial != null)
                powerStatusMaterial.color = _pcuConsumption.CurrentPowerConsumption > _pcuPower.MaxProducingPower ? Color.red : Color.green;
        }

        /// <summary>
        /// Uses the same priority as GetStatusColor. Both fuel states out gives no_fuel, overload
        /// gives no_power, and an unknown state falls back to stopped.
        /// </summary>
        public string GetStatusText()
        {
            if (_pcuFuel.FuelState == DeviceFuelState.OutOfFuel &&
                _pcuPower.FuelState == DeviceFuelState.OutOfFuel)
                return _stateLocalizationDictionary["no_fuel"];
            if (_pcuPower.LoadState == DevicePowerLoadState.LineOverload)
                return _stateLocalizationDictionary["no_power"];
            if (WorkState == DeviceWorkState.Working)
                return _stateLocalizationDictionary["working"];
            if (WorkState == DeviceWorkState.Stopped)
                return _stateLocalizationDictionary["stopped"];

            return _stateLocalizationDictionary["stopped"];
        }

        /// <summary>
        /// Unlinks every device through the three managers, then removes the unit from
        /// ElectricityManager.
        /// </summary>
        public override void OnManualDestroy()
        {
            _pcuPower.DisconnectAllDevices();
            _pcuFuel.DisconnectAllDevices();
            _pcuConsumption.DisconnectAllDevices();
            
            _electricityManager.RemovePowerControlUnit(this);
        }
    }
}
