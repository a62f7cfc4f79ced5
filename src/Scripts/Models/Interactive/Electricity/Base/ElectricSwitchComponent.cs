/*
 * Sits between a power control unit and a set of electric consumers, and decides whether those
 * consumers run. The unit side sets PowerState through PowerOn and PowerOff. The player side flips
 * ActivityState through Switch or SetActivityState. Consumers are set Working only when the switch
 * both has power and is on. After most such changes, the summed draw of working consumers is
 * recomputed and the parent unit is notified. Each switch is registered with ElectricityManager
 * under a LineId, and after loading, RestoreLink reattaches it to the unit whose id was saved.
 */
using Controllers.MainManagers.ModelViewEvent;
using Controllers.World.Technics;
using Models.Interactive.Electricity.Base.ControlUnit;
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Models.Interactive.Electricity.Base
{
    public class ElectricSwitchComponent : GameObjectIndependentComponent
    {
        /// <summary>
        /// Created in OnObjectCreated, so it stays null until Initialize or SetModel runs; state
        /// changes are published on it as "switch_state_changed".
        /// </summary>
        public ModelViewEventLink ModelViewEventLink;
        public string LineId { get; private set; }
        /// <summary>
        /// Sum of Consumption over connected consumers in the Working state, rebuilt from scratch
        /// by UpdateLineConsumption.
        /// </summary>
        public float CurrentPowerConsumption { get; private set; }
        //All consumers must get power state from attached switch
        public DeviceActivityState ActivityState { get; private set; }
        public DevicePowerState PowerState { get; private set; }

        PowerControlUnitInteractive _parentPcu;
        ElectricityManager _electricityManager;
        List<ElectricConsumerComponent> _connectedConsumers = new List<ElectricConsumerComponent>();
        /// <summary>
        /// Unit id read in SetModel and kept so the unit lookup can be done later in RestoreLink
        /// rather than during SetModel.
        /// </summary>
        string _parentIdFromModel;

        public override ComponentOfSaveModel GetModel()
        {
            var model = new ElectricSwitchSaveModelComponent();

            model.LineId = this.LineId;
            model.State = ActivityState == DeviceActivityState.OnState;
            // An unlinked switch is saved with "none", whereas GetParentPcuId reports string.Empty
            // for the same case.
            model.EcuId = _parentPcu != null ? _parentPcu.Id : "none";

            return model;
        }


        public override void SetModel(BaseComponentsSaveModel saveModel)
        {
            var data = saveModel.GetComponentByType(ElectricSwitchSaveModelComponent.StringName);

            if (data != null)
            {
                var _switchDataModel = data as ElectricSwitchSaveModelComponent;

                // Must run before the manager is used below, because it is what fetches
                // ElectricityManager.Instance.
                OnObjectCreated();
                LineId = _switchDataModel.LineId;

                // A saved id already taken by another switch is replaced with a fresh unique one,
                // so the switch is not registered under a duplicate id.
                if (_electricityManager.GetSwitchById(LineId) != null)
                {
                    LineId = _electricityManager.GetUniqueIdForSwitch();
                }

                // Rechecked so registration only happens if the id is now free; otherwise the
                // switch stays unregistered and an error is logged.
                if (_electricityManager.GetSwitchById(LineId) == null)
                {
                    _parentIdFromModel = _switchDataModel.EcuId;
                    ActivityState = _switchDataModel.State ?
                        DeviceActivityState.OnState : DeviceActivityState.OffState;

                    _electricityManager.AddPowerSwitch(this);
                }
                else
                {
                    Debug.LogError("Switch with this ID already exists: " + LineId);
                }
            }
        }

        public override void Initialize(TemplateBase item)
        {
            // A newly placed switch gets a fresh id from the manager instead of a saved one and is
            // registered immediately.
            OnObjectCreated();
            LineId = _electricityManager.GetUniqueIdForSwitch();
            _electricityManager.AddPowerSwitch(this);
        }

        void OnObjectCreated()
        {
            _electricityManager = ElectricityManager.Instance;
            ModelViewEventLink = new ModelViewEventLink();
        }

        public void RestoreLink()
        {
            // When the saved id resolves to no unit, SetNewPcu just detaches the switch, so it
            // stays unlinked.
            SetPcu(_parentIdFromModel);
        }

        public void EraseLinkToPcu()
        {
            // Drops the reference without calling RemoveSwitch on the unit, unlike
            // DisconnectFromCurrentPcu.
            _parentPcu = null;
        }

        public void PowerOn()
        {
            // The power state is published before the on/off check, so listeners see power changes
            // even while the switch is off.
            PowerState = DevicePowerState.HasPower;
            ModelViewEventLink.Publish("switch_state_changed", PowerState);

            // A switched-off switch already has its consumers stopped, so only the power state
            // changes here.
            if (ActivityState == DeviceActivityState.OffState)
                return;

            SetConsumersState(DeviceWorkState.Working);
            UpdateLineConsumption();
        }

        public void PowerOff()
        {
            PowerState = DevicePowerState.NoPower;
            ModelViewEventLink.Publish("switch_state_changed", PowerState);

            if (ActivityState == DeviceActivityState.OffState)
                return;

            SetConsumersState(DeviceWorkState.Stopped);
        }

        /// <summary>
        /// Example: HasPower with OffState gives Stopped, NoPower with OnState gives Stopped; only
        /// HasPower with OnState gives Working.
        /// </summary>
        DeviceWorkState GetConsumerWorkState()
        {
            if (PowerState == DevicePowerState.NoPower || ActivityState == DeviceActivityState.OffState)
            {
                return DeviceWorkState.Stopped;
            }
            return DeviceWorkState.Working;
        }

        public void AddConsumer(ElectricConsumerComponent consumer)
        {
            // Duplicates are ignored; a newly added consumer immediately takes the switch's
            // current work state, then the line total is recomputed.
            if(!_connectedConsumers.Contains(consumer))
            {
                _connectedConsumers.Add(consumer);
                consumer.SetWorkState(GetConsumerWorkState());
                
                UpdateLineConsumption();
            }
        }

        public void RemoveConsumer(ElectricConsumerComponent consumer)
        {
            if (_connectedConsumers.Contains(consumer))
            {
                _connectedConsumers.Remove(consumer);
                // A detached consumer is stopped whatever the switch state is.
                consumer.SetWorkState(DeviceWorkState.Stopped);
                
                UpdateLineConsumption();
            }
        }

        public void Switch()
        {
            // Turning off stops consumers regardless of power; turning on starts them only if the
            // unit currently supplies power.
            if (ActivityState == DeviceActivityState.OnState)
            {
                ActivityState = DeviceActivityState.OffState;
                SetConsumersState(DeviceWorkState.Stopped);
            }
            else
            {
                ActivityState = DeviceActivityState.OnState;
                if (PowerState == DevicePowerState.HasPower)
                {
                    SetConsumersState(DeviceWorkState.Working);
                }
            }
            UpdateLineConsumption();
            // The published value is PowerState, not the new ActivityState.
            ModelViewEventLink.Publish("switch_state_changed", PowerState);
        }

        private void SetConsumersState(DeviceWorkState workState)
        {
            foreach (var consumer in _connectedConsumers)
            {
                consumer.SetWorkState(workState);
            }
        }

        public void SetActivityState(DeviceActivityState actState)
        {
            // Does nothing when already in the requested state; otherwise it delegates to Switch,
            // so consumers, consumption and the event are all handled there.
            if (ActivityState == actState)
                return;

            Switch();
        }

        void NotifyPcuOnChange()
        {
            if(_parentPcu != null)
            {
                // With no parent unit the consumption change goes unreported.
                _parentPcu.GetConsumptionData().OnLineConsumptionChanged();
            }
        }

        public string GetParentPcuId()
        {
            if (_parentPcu != null) return _parentPcu.Id;
            return string.Empty;
        }

        public void SetPcu(string pcuId)
        {
            SetNewPcu(_electricityManager.GetPcuById(pcuId));
        }

        void SetNewPcu(PowerControlUnitInteractive newPcu)
        {
            if (newPcu == null)
            {
                DisconnectFromCurrentPcu();
                return;
            }

            // Reassigning the same unit is skipped, so it is not removed and re-added.
            if (newPcu == _parentPcu)
                return;

            // The old unit drops this switch before the new one adds it, so the switch is listed
            // under at most one unit through this path.
            DisconnectFromCurrentPcu();

            _parentPcu = newPcu;
            _parentPcu.AddSwitch(this);
        }

        void DisconnectFromCurrentPcu()
        {
            if (_parentPcu != null)
            {
                _parentPcu.RemoveSwitch(this);
                _parentPcu = null;
            }
        }

        void UpdateLineConsumption()
        {
            // Example: consumers drawing 60 and 40, both Working, give 100; if the 40 one is
            // Stopped the total is 60.
            CurrentPowerConsumption = 0;
            foreach (var consumer in _connectedConsumers)
            {
                if(consumer.WorkState == DeviceWorkState.Working)
                {
                    CurrentPowerConsumption += consumer.Consumption;
                }
            }
            NotifyPcuOnChange();
        }

        public override void OnManualDestroy()
        {
            // Detaches from the unit first, then stops and unlinks each consumer, then unregisters
            // from the manager; the consumer list itself is not cleared.
            DisconnectFromCurrentPcu();
            SetConsumersState(DeviceWorkState.Stopped);
            foreach (var consumer in _connectedConsumers)
            {
                consumer.EraseLinkToSwitch();
            }
            _electricityManager.RemovePowerSwitch(this);
        }
    }
}
