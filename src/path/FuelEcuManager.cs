/*
 * Tracks an electrical control unit's fuel: the connected tanks, their total and maximum fuel, and
 * the consumption of the unit's generators. The parent unit calls ManualUpdate. For each second of
 * accumulated time it either draws one fuel cell from the first tank able to give one, or burns
 * down the cell it already drew. A failed draw moves the parent from Working to NotEnoughFuel, and
 * a later successful draw moves it back. Changes to tanks and generators keep the running totals
 * current through the Refresh methods.
 */
using Controllers;
using UnityEngine;
using System.Collections.Generic;

namespace Models.Interactive.Electricity.Base.ControlUnit
{
    public class FuelEcuManager
    {
        private float _getFuelTimer;
        /// <summary>
        /// Holds the part of the drawn fuel cell that is still left. For example, with a per-second
        /// rate of 0.25, a fresh cell of 1 reaches 0 after four ticks, and the next tick draws
        /// another cell.
        /// </summary>
        private float _currentFuelInEcu;
        private float _currentFuelConsumptionPerHour;

        public ElectricalControlUnitInteractive ParentEcu { get; private set; }
        public List<FuelTankInteractive> ConnectedFuelTanks { get; private set; }

        public float MaxFuel { get; private set; }
        public float CurrentFuel { get; private set; }
        public float MaxFuelConsumption { get; private set; }

        public float CurrentFuelConsumptionPerHour
        {
            get { return _currentFuelConsumptionPerHour; }
            private set
            {
                _currentFuelConsumptionPerHour = value;
                // Derived on every set, so 7200 per hour gives 2 per second.
                CurrentFuelConsumptionPerSec = _currentFuelConsumptionPerHour / 3600f;
            }
        }

        public float CurrentFuelConsumptionPerSec { get; private set; }

        public FuelEcuManager(ElectricalControlUnitInteractive parentControlUnit)
        {
            ParentEcu = parentControlUnit;
            ConnectedFuelTanks = new List<FuelTankInteractive>();

            var initialValue = 0f;
            CurrentFuelConsumptionPerHour = initialValue;
            MaxFuelConsumption = initialValue;
            CurrentFuel = initialValue;
            MaxFuel = initialValue;
        }

        /// <summary>
        /// Метод, периодически вызываемый из родительсткого ЕСУ
        /// </summary>
        public void ManualUpdate()
        {
            // Units in any other state do not advance the timer.
            if (ParentEcu.State != EcuState.Working && ParentEcu.State != EcuState.NotEnoughFuel)
                return;

            _getFuelTimer += Time.deltaTime;

            if (_getFuelTimer >= 1f)
            {
                // The timer resets to zero instead of subtracting one second, so any time past the
                // second is dropped.
                _getFuelTimer = 0f;
                if (_currentFuelInEcu <= 0)
                {
                    if (RemoveFuelCell())
                    {
                        if (ParentEcu.State == EcuState.NotEnoughFuel)
                        {
                            ParentEcu.ChangeStateTo(EcuState.Working);
                        }
                        // Adding one, instead of setting the value to one, carries any overshoot
                        // below zero into the new cell.
                        _currentFuelInEcu++;
                    }
                    else
                    {
                        if (ParentEcu.State == EcuState.Working)
                        {
                            ParentEcu.ChangeStateTo(EcuState.NotEnoughFuel);
                        }
                    }
                }
                else
                {
                    // Subtracts the parent unit's per-second consumption, not this manager's own
                    // CurrentFuelConsumptionPerSec.
                    _currentFuelInEcu -= ParentEcu.CurrentFuelConsumptionPerSec;
                }
            }
        }

        /// <summary>
        /// Removes one fuel cell from connected fuel tanks
        /// </summary>
        /// <returns>Returns false in case of fail</returns>
        public bool RemoveFuelCell()
        {
            // Tanks are tried in connection order and at most one cell is taken. CurrentFuel is
            // recounted from all tanks whether a cell was found or not.
            foreach (var fuelTank in ConnectedFuelTanks)
            {
                if (fuelTank.TryGetFuelCells(1))
                {
                    RefreshCurrentFuelLevel();
                    return true;
                }
            }

            RefreshCurrentFuelLevel();
            return false;
        }

        public void AddFuelTank(FuelTankInteractive newFuelTank)
        {
            // Duplicates are ignored, so each tank's values are counted once.
            if (ConnectedFuelTanks.Contains(newFuelTank)) return;
            RefreshMaxFuelLevel(newFuelTank, true);
            ConnectedFuelTanks.Add(newFuelTank);
        }

        public void RemoveFuelTank(FuelTankInteractive removableFuelTank)
        {
            if (!ConnectedFuelTanks.Contains(removableFuelTank)) return;
            RefreshMaxFuelLevel(removableFuelTank, false);
            ConnectedFuelTanks.Remove(removableFuelTank);
        }

        /// <summary>
        /// Adjusts the totals by the tank's values at this moment. CurrentFuel counts fuel cells,
        /// while MaxFuel adds the tank's max fuel amount.
        /// </summary>
        public void RefreshMaxFuelLevel(FuelTankInteractive fuelTank, bool toAdd)
        {
            if (toAdd)
            {
                MaxFuel += fuelTank.MaxFuelAmount;
                CurrentFuel += fuelTank.CurrentFuelCellsAmount;
            }
            else
            {
                MaxFuel -= fuelTank.MaxFuelAmount;
                CurrentFuel -= fuelTank.CurrentFuelCellsAmount;
            }
        }

        public void RefreshCurrentFuelLevel()
        {
            CurrentFuel = 0f;
            foreach (var fuelTank in ConnectedFuelTanks)
            {
                CurrentFuel += fuelTank.CurrentFuelCellsAmount;
            }
        }

        public void RefreshMaxFuelConsumtion(ElectricGeneratorInteractive generator, bool toAdd)
        {
            if (toAdd)
            {
                MaxFuelConsumption += generator.FuelConsumption;
            }
            else
            {
                MaxFuelConsumption -= generator.FuelConsumption;
            }
        }

        public void RefreshCurrentFuelConsumption(ElectricGeneratorInteractive generator)
        {
            // The direction depends on the generator's current IsWorking, so this must be called
            // exactly once per change of that state to keep the sum right.
            if (generator.IsWorking)
            {
                CurrentFuelConsumptionPerHour += generator.FuelConsumption;
            }
            else
            {
                CurrentFuelConsumptionPerHour -= generator.FuelConsumption;
            }
        }
    }
}
