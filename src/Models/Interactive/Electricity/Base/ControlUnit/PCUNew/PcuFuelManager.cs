/*
 * Keeps the fuel tanks connected to one power control unit and totals their fuel cells and
 * capacity. Each change to the tank list and each attempt to take a cell ends in
 * RefreshFuelLevels. That method recomputes the totals and the fuel state, then has the unit
 * update its status and publish an event.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Models.Interactive.Electricity.Base.ControlUnit
{
    /// <summary>
    /// The fuel tanks connected to a power control unit and the fuel cells they hold
    /// </summary>
    public class PcuFuelManager
    {
        public DeviceFuelState FuelState { get; private set; }
        public int CurrentFuel { get; private set; }
        public int MaxFuel { get; private set; }

        private PowerControlUnitInteractive _mainUnit;
        private List<FuelTankInteractive> _connectedFuelTanks;

        public PcuFuelManager(PowerControlUnitInteractive parentControlUnit)
        {
            _mainUnit = parentControlUnit;
            _connectedFuelTanks = new List<FuelTankInteractive>();

            CurrentFuel = 0;
            MaxFuel = 0;
            FuelState = DeviceFuelState.OutOfFuel;
        }

        public void AddFuelTank(FuelTankInteractive fuelTank)
        {
            // A tank already in the list is refused with an error log, so its cells are never
            // counted twice.
            if (_connectedFuelTanks.Contains(fuelTank))
            {
                Debug.LogError("Fuel tank already connected to PCU");
                return;
            }

            _connectedFuelTanks.Add(fuelTank);
            RefreshFuelLevels();
        }

        public void RemoveFuelTank(FuelTankInteractive fuelTank)
        {
            if (!_connectedFuelTanks.Contains(fuelTank))
            {
                Debug.LogError("Fuel tank wasnt connected to PCU");
                return;
            }

            _connectedFuelTanks.Remove(fuelTank);
            RefreshFuelLevels();
        }

        /// <summary>
        /// Takes one fuel cell from the connected fuel tanks
        /// </summary>
        /// <returns>false when no tank has a fuel cell</returns>
        public bool RemoveFuelCell()
        {
            // Tanks are tried in connection order, so the first connected tank with cells is
            // drained first. For example, tanks holding 0 and 3 cells end with 0 and 2.
            foreach (var fuelTank in _connectedFuelTanks)
            {
                if (fuelTank.GetFuelCellsAmount() > 0 && fuelTank.TryToRemoveFuelCells(1))
                {
                    RefreshFuelLevels();
                    return true;
                }
            }

            // Totals are refreshed and the event is published even when no cell could be taken.
            RefreshFuelLevels();
            return false;
        }

        public void RefreshFuelLevels()
        {
            CurrentFuel = 0;
            MaxFuel = 0;

            foreach (var fuelTank in _connectedFuelTanks)
            {
                CurrentFuel += fuelTank.GetFuelCellsAmount();
                MaxFuel += fuelTank.MaxFuelAmount;
            }

            // The state depends only on the cell count: one cell in any tank gives HasFuel. No
            // tanks gives 0 and OutOfFuel.
            FuelState = CurrentFuel > 0 ? DeviceFuelState.HasFuel : DeviceFuelState.OutOfFuel;

            _mainUnit.UpdateFuelLevelStatus();
            _mainUnit.ModelViewEventLink.Publish("pcu_fuel_level_changed", null);
        }

        public void DisconnectAllDevices()
        {
            foreach (var fuelTank in _connectedFuelTanks)
            {
                fuelTank.EraseLinkToPcu();
            }

            // Unlike RemoveFuelTank, this does not refresh, so the totals and FuelState keep their
            // last values until RefreshFuelLevels runs.
            _connectedFuelTanks.Clear();
        }
    }
}
