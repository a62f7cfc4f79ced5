/*
 * Keeps the switches wired to one power control unit and the sum of their consumption. Adding a
 * switch powers it to match the unit's work state. Changes to the set of lines go through
 * OnLineConsumptionChanged, which recomputes the sum. Once the unit's saved connections are
 * loaded, it also has the unit recheck its working state, update its status and publish an event.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Models.Interactive.Electricity.Base.ControlUnit
{
    /// <summary>
    /// The lines (switches) connected to a power control unit and the power they consume
    /// </summary>
    public class PcuConsumptionManager
    {
        public float CurrentPowerConsumption { get; private set; }

        private PowerControlUnitInteractive _mainUnit;
        private List<ElectricSwitchComponent> _connectedSwitches;

        public PcuConsumptionManager(PowerControlUnitInteractive parentControlUnit)
        {
            _mainUnit = parentControlUnit;
            _connectedSwitches = new List<ElectricSwitchComponent>();

            CurrentPowerConsumption = 0;
        }

        public bool AddSwitch(ElectricSwitchComponent newSwitch)
        {
            // A duplicate is refused with an error log and false, so each switch counts at most
            // once in the sum.
            if (_connectedSwitches.Contains(newSwitch))
            {
                Debug.LogError("Switch already connected to PCU");
                return false;
            }

            _connectedSwitches.Add(newSwitch);

            // A new switch starts powered only when the unit is Working. In any other state it is
            // turned off.
            if (_mainUnit.WorkState == DeviceWorkState.Working)
                newSwitch.PowerOn();
            else
                newSwitch.PowerOff();

            OnLineConsumptionChanged();
            return true;
        }

        public void RemoveSwitch(ElectricSwitchComponent removableSwitch)
        {
            if (!_connectedSwitches.Contains(removableSwitch))
            {
                Debug.LogError("Switch wasnt connected to PCU");
                return;
            }

            _connectedSwitches.Remove(removableSwitch);
            // The removed line is powered off, so it no longer draws power once it has left the
            // unit.
            removableSwitch.PowerOff();

            OnLineConsumptionChanged();
        }

        /// <summary>
        /// Gives power to all connected lines
        /// </summary>
        public void PowerOn()
        {
            foreach (var connectedSwitch in _connectedSwitches)
            {
                connectedSwitch.PowerOn();
            }

            // Only the sum is refreshed here. Unlike OnLineConsumptionChanged, this does not
            // notify the unit.
            RefreshCurrentPowerConsumption();
        }

        /// <summary>
        /// Cuts power of all connected lines
        /// </summary>
        public void PowerOff()
        {
            foreach (var connectedSwitch in _connectedSwitches)
            {
                connectedSwitch.PowerOff();
            }

            RefreshCurrentPowerConsumption();
        }

        public void RefreshCurrentPowerConsumption()
        {
            CurrentPowerConsumption = 0;

            foreach (var connectedSwitch in _connectedSwitches)
            {
                CurrentPowerConsumption += connectedSwitch.CurrentPowerConsumption;
            }
        }

        /// <summary>
        /// Called by a switch when the consumption of its line changed
        /// </summary>
        public void OnLineConsumptionChanged()
        {
            RefreshCurrentPowerConsumption();

            // While saved connections are still loading, only the sum is kept current. The unit's
            // state check, status update and event wait until loading is done.
            if (!_mainUnit.SavedConnectionsLoaded)
                return;

            _mainUnit.GetPowerData().CheckWorkingState();

            _mainUnit.UpdatePowerConsumptionStatus();
            _mainUnit.ModelViewEventLink.Publish("pcu_power_consumption_changed", null);
        }

        public void DisconnectAllDevices()
        {
            foreach (var connectedSwitch in _connectedSwitches)
            {
                connectedSwitch.PowerOff();
                connectedSwitch.EraseLinkToPcu();
            }

            // The sum is zeroed directly, and the unit is not notified.
            _connectedSwitches.Clear();
            CurrentPowerConsumption = 0;
        }
    }
}
