/*
 * Tracks fuel for one control unit: the capacity and fuel cells of its tanks, and the hourly draw
 * of its running generators. The unit calls ManualUpdate every frame, and it does work once per
 * second while the unit is Working or NotEnoughFuel. When the internal buffer is empty, it takes
 * one cell from the first tank that can give one and sets the unit to Working; if no tank can, it
 * sets NotEnoughFuel. Otherwise it takes one second's consumption from the buffer. The totals are
 * updated in steps by the add, remove and refresh methods, and CurrentFuel is recounted from the
 * tanks whenever a cell is requested.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Models.Interactive.Electricity.Base.ControlUnit
{
    public class FuelEcuManager
    {
        public List<FuelTankInteractive> ConnectedFuelTanks { get; private set; }

        public float MaxFuel { get; private set; }
        public float CurrentFuel { get; private set; }
        public float MaxFuelConsumption { get; private set; }
        public float CurrentFuelConsumptionPerHour
        {
            get {
                return _currentFuelConsumptionPerHour;
            }
            private set
            {
                _currentFuelConsumptionPerHour = value;
                // Keeps the per-second value in step with the hourly one: 36 per hour gives 0.01
                // per second.
                CurrentFuelConsumptionPerSec = value / 3600;
            }
        }
        public float CurrentFuelConsumptionPerSec { get; private set; }

        public ElectricalControlUnitInteractive ParentEcu { get; private set; }

        /// <summary>
        /// Reset to 0 rather than reduced by 1, so the fraction past each whole second is dropped.
        /// </summary>
        private float _getFuelTimer;
        /// <summary>
        /// Fuel left from the last cell taken; each cell adds exactly 1.
        /// </summary>
        private float _currentFuelInEcu;
        private float _currentFuelConsumptionPerHour;

        public FuelEcuManager(ElectricalControlUnitInteractive parentControlUnit)
        {
            ParentEcu = parentControlUnit;
            ConnectedFuelTanks = new List<FuelTankInteractive>();
            // The chained assignment goes through the setter, so the per-second value starts at 0
            // as well.
            MaxFuel = CurrentFuel = MaxFuelConsumption = CurrentFuelConsumptionPerHour = 0;
        }

        public void ManualUpdate()
        {
            if (ParentEcu.State == EcuState.Working || ParentEcu.State == EcuState.NotEnoughFuel)
            {
                _getFuelTimer += Time.deltaTime;

                if (_getFuelTimer >= 1)
                {
                    _getFuelTimer = 0;

                    if (_currentFuelInEcu <= 0)
                    {
                        // A cell is requested only once the buffer has run out. At 0.01 per
                        // second, one cell lasts about 100 ticks.
                        if (RemoveFuelCell())
                        {
                            if (ParentEcu.State == EcuState.NotEnoughFuel)
                            {
                                ParentEcu.ChangeStateTo(EcuState.Working);
                            }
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
                        // Reads this manager's own per-second value back through the parent's
                        // forwarding property.
                        _currentFuelInEcu -= ParentEcu.CurrentFuelConsumptionPerSec;
                    }
                }
            }            
        }

        public bool RemoveFuelCell()
        {
            // Tanks are tried in the order they were connected.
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
            if (!ConnectedFuelTanks.Contains(newFuelTank))
            {
                RefreshMaxFuelLevel(newFuelTank, true);
                ConnectedFuelTanks.Add(newFuelTank);
            }            
        }

        public void RemoveFuelTank(FuelTankInteractive removableFuelTank)
        {
            if (ConnectedFuelTanks.Contains(removableFuelTank))
            {
                RefreshMaxFuelLevel(removableFuelTank, false);
                ConnectedFuelTanks.Remove(removableFuelTank);
            }
        }

        // -------------------------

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
            // Recounts from scratch, which corrects any drift in CurrentFuel after cells were
            // taken.
            CurrentFuel = 0;
            foreach(var fuelTank in ConnectedFuelTanks)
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
            // Must be called exactly once for each on/off change of a generator, because each call
            // adds or subtracts its full draw.
            if(generator.IsWorking)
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
