/*
 * Matches generator output to the power draw of a parent control unit and meters the fuel that the
 * running generators burn. Adding or removing a generator recomputes power and fuel totals through
 * RefreshAllStats, which then either flags an overload and stops the unit, or starts and stops
 * generators in list order to cover demand. Every single generator start or stop immediately
 * recomputes CurrentProducingPower, so the balancing loops always compare against the live total.
 * ManualUpdate, driven by the caller each frame, spends buffered fuel once per second and draws
 * one more unit from the parent when the buffer is empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Models.Interactive.Electricity.Base.ControlUnit
{
    public class PcuPowerManager
    {
        public DeviceFuelState FuelState { get; private set; }
        public DevicePowerLoadState LoadState { get; private set; }
        public float MaxProducingPower { get; private set; }
        public float CurrentProducingPower { get; private set; }
        public float MaxFuelConsumption { get; private set; }
        public float CurrentFuelConsumptionPerHour { get; private set; }
        public float CurrentFuelConsumptionPerSec { get; private set; }

        private PowerControlUnitInteractive _mainUnit;
        private List<ElectricGeneratorInteractive> _connectedGenerators;

        /// <summary>
        /// A new manager has no generators, so both power totals start at zero, the fuel state
        /// starts as OutOfFuel and the load state starts as EnoughPower.
        /// </summary>
        public PcuPowerManager(PowerControlUnitInteractive parentControlUnit)
        {
            _mainUnit = parentControlUnit;
            _connectedGenerators = new List<ElectricGeneratorInteractive>();
            
            MaxProducingPower = 0;
            CurrentProducingPower = 0;
            FuelState = DeviceFuelState.OutOfFuel;
            LoadState = DevicePowerLoadState.EnoughPower;
        }

        /// <summary>
        /// Powers on the consumer side before balancing, so OptimizeProducePower reads the
        /// consumption after power-on.
        /// </summary>
        public void StartWork()
        {
            _mainUnit.GetConsumptionData().PowerOn();
            OptimizeProducePower();
        }

        public void StopWork()
        {
            _mainUnit.GetConsumptionData().PowerOff();
            StopAllGenerators();
        }
        
        /// <summary>
        /// A duplicate is logged and ignored, so each generator appears in the list at most once.
        /// </summary>
        public void AddGenerator(ElectricGeneratorInteractive gasGenerator)
        {
            if (_connectedGenerators.Contains(gasGenerator))
            {
                Debug.LogError("Generator already connected to PCU");
                return;
            }
            
            _connectedGenerators.Add(gasGenerator);
            RefreshAllStats();
        }
        
        public void RemoveGenerator(ElectricGeneratorInteractive gasGenerator)
        {
            if (!_connectedGenerators.Contains(gasGenerator))
            {
                Debug.LogError("Generator wasnt connected to PCU");
                return;
            }

            _connectedGenerators.Remove(gasGenerator);
            RefreshAllStats();
        }
        
        /// <summary>
        /// Does nothing until the parent reports its saved connections as loaded. The totals are
        /// computed before CheckWorkingState, because that check reads MaxProducingPower and the
        /// balancing it may trigger reads CurrentProducingPower.
        /// </summary>
        public void RefreshAllStats()
        {
            if (!_mainUnit.SavedConnectionsLoaded)
                return;

            RefreshMaxProducePower();
            RefreshCurrentProducePower();

            RefreshMaxFuelConsumption();
            RefreshCurrentFuelConsumption();

            CheckWorkingState();
        }

        /// <summary>
        /// Sums every connected generator whatever its work state, so this is the capacity if all
        /// of them ran, not the current output.
        /// </summary>
        public void RefreshMaxProducePower()
        {
            MaxProducingPower = 0;
            
            foreach (var generator in _connectedGenerators)
            {
                MaxProducingPower += generator.Power;
            }
            
            _mainUnit.UpdatePowerConsumptionStatus();
            _mainUnit.ModelViewEventLink.Publish("pcu_power_consumption_changed", null);
        }
        
        private void RefreshCurrentProducePower()
        {
            CurrentProducingPower = 0;
            
            foreach (var generator in _connectedGenerators)
            {
                if (generator.WorkState == DeviceWorkState.Working)
                {
                    CurrentProducingPower += generator.Power;
                }
            }
        }
        
        /// <summary>
        /// Overload is judged against full capacity, not current output. For example, generators of
        /// 3 and 2 with a draw of 6 give 5 &lt; 6, so the load state becomes LineOverload and a
        /// working unit is stopped. With a draw of 5 or less, the load state becomes EnoughPower
        /// and a working unit is rebalanced.
        /// </summary>
        public void CheckWorkingState()
        {
            PcuConsumptionManager consumptionData = _mainUnit.GetConsumptionData();
            
            if (MaxProducingPower < consumptionData.CurrentPowerConsumption)
            {
                LoadState = DevicePowerLoadState.LineOverload;
                
                if (_mainUnit.WorkState == DeviceWorkState.Working)
                {
                    _mainUnit.StopWork();
                }
            }
            else
            {
                LoadState = DevicePowerLoadState.EnoughPower;
                
                if (_mainUnit.WorkState == DeviceWorkState.Working)
                {
                    OptimizeProducePower();
                }
            }
        }
        
        /// <summary>
        /// When consumption equals production exactly, no branch runs and the generators are left
        /// as they are.
        /// </summary>
        public void OptimizeProducePower()
        {
            float current = _mainUnit.GetConsumptionData().CurrentPowerConsumption;
            
            if (current <= 0) //no consumers
            {
                StopAllGenerators();
            }
            else if (current < CurrentProducingPower) //current consumption less then current line powering 
            {
                TryToReducePowerProducing(current);
            }
            else if (current > CurrentProducingPower) //current consumption hight then current line powering
            {
                TryToIncreasePowerProducing(current);
            }
        }
        
        /// <summary>
        /// Goes through the list in order and stops a working generator only if the remaining
        /// output still covers the draw. For example, with working generators 3, 2 and 4 (total 9)
        /// and a draw of 5, generator 3 stops because 6 &gt;= 5, generator 2 stays because 4 &lt;
        /// 5, and generator 4 stays because 2 &lt; 5, which ends at 6.
        /// </summary>
        private void TryToReducePowerProducing(float powerConsumption)
        {
            foreach (var generator in _connectedGenerators)
            {
                if (generator.WorkState != DeviceWorkState.Working)
                    continue;
                
                if (powerConsumption <= CurrentProducingPower - generator.Power)
                {
                    StopGenerator(generator);
                }
                else
                    continue;
            }
        }
        
        /// <summary>
        /// Starts stopped generators in list order until output exceeds or equals the draw, then
        /// returns. For example, with stopped generators 3, 2 and 4 and a draw of 4, generator 3
        /// starts (total 3) and generator 2 starts (total 5). Generator 4 is never reached.
        /// Generators in any state other than Stopped are skipped.
        /// </summary>
        private void TryToIncreasePowerProducing(float powerConsumption)
        {
            foreach (var generator in _connectedGenerators)
            {
                if (powerConsumption > CurrentProducingPower)
                {
                    if (generator.WorkState == DeviceWorkState.Stopped)
                        StartGenerator(generator);
                }
                else
                    return;
            }
        }
        
        /// <summary>
        /// Walks the list from last to first and stops each generator that is working.
        /// </summary>
        private void StopAllGenerators()
        {
            for(int i = _connectedGenerators.Count - 1; i >= 0; i--)
            {
                if(_connectedGenerators[i].WorkState == DeviceWorkState.Working)
                    StopGenerator(_connectedGenerators[i]);
            }
        }
        
        /// <summary>
        /// Refreshing both totals after each start is what lets the balancing loops see the new
        /// output on their next comparison.
        /// </summary>
        private void StartGenerator(ElectricGeneratorInteractive generator)
        {
            generator.StartGenerator();
            RefreshCurrentFuelConsumption();
            RefreshCurrentProducePower();
        }
        
        private void StopGenerator(ElectricGeneratorInteractive generator)
        {
            generator.StopGenerator();
            RefreshCurrentFuelConsumption();
            RefreshCurrentProducePower();
        }

        /// <summary>
        /// Reports HasFuel if the buffer still holds fuel. Otherwise it tries to pull one unit from
        /// the parent, and reports OutOfFuel only when that pull fails.
        /// </summary>
        public void RefreshFuelState()
        {
            if (_currentFuelInEcu > 0)
            {
                FuelState = DeviceFuelState.HasFuel;
            }
            else if (_mainUnit.GetMoreFuel())
            {
                _currentFuelInEcu++;
                FuelState = DeviceFuelState.HasFuel;
            }
            else
            {
                FuelState = DeviceFuelState.OutOfFuel;
            }
            
            _mainUnit.UpdateFuelLevelStatus();
            _mainUnit.ModelViewEventLink.Publish("pcu_fuel_level_changed", null);
        }
        
        /// <summary>
        /// Seconds accumulated toward the next once-per-second fuel tick.
        /// </summary>
        private float _getFuelTimer;
        /// <summary>
        /// Buffered fuel: each successful GetMoreFuel adds one unit, and each tick subtracts the
        /// per-second consumption.
        /// </summary>
        private float _currentFuelInEcu;
        
        public void ManualUpdate()
        {
            if(_mainUnit.WorkState == DeviceWorkState.Working)
            {
                _getFuelTimer += Time.deltaTime;
                
                // The timer is reset to zero rather than reduced by one, so any time past a full
                // second is dropped.
                if (_getFuelTimer >= 1)
                {
                    _getFuelTimer = 0;
                    
                    if(_currentFuelInEcu > 0)
                        _currentFuelInEcu -= CurrentFuelConsumptionPerSec;
                    else if(!_mainUnit.GetMoreFuel())
                    {
                        FuelState = DeviceFuelState.OutOfFuel;
                        _mainUnit.StopWork();

                        _mainUnit.UpdateFuelLevelStatus();
                        _mainUnit.ModelViewEventLink.Publish("pcu_fuel_level_changed", null);
                    }
                    else
                        _currentFuelInEcu++;
                }
            }
        }
        
        /// <summary>
        /// Like the maximum power, this sums every connected generator whether it is running or
        /// not.
        /// </summary>
        private void RefreshMaxFuelConsumption()
        {
            MaxFuelConsumption = 0;
            
            foreach (var generator in _connectedGenerators)
            {
                MaxFuelConsumption += generator.FuelConsumption;
            }
            
            _mainUnit.UpdateFuelConsumptionStatus();
            _mainUnit.ModelViewEventLink.Publish("pcu_fuel_consumption_changed", null);
        }

        private void RefreshCurrentFuelConsumption()
        {
            CurrentFuelConsumptionPerHour = 0;
            
            foreach (var generator in _connectedGenerators)
            {
                if (generator.WorkState == DeviceWorkState.Working)
                {
                    CurrentFuelConsumptionPerHour += generator.FuelConsumption;
                }
            }
            
            // FuelConsumption is treated as an hourly rate. For example, 1.8 per hour becomes
            // 0.0005 per second, which ManualUpdate subtracts once each second.
            CurrentFuelConsumptionPerSec = CurrentFuelConsumptionPerHour / 3600;
            
            _mainUnit.UpdateFuelConsumptionStatus();
            _mainUnit.ModelViewEventLink.Publish("pcu_fuel_consumption_changed", null);
        }

        /// <summary>
        /// Calls StopGenerator on each generator directly instead of going through the private
        /// helper, so the power and fuel totals are not recalculated here and keep their earlier
        /// values after the list is cleared.
        /// </summary>
        public void DisconnectAllDevices()
        {
            foreach (var generator in _connectedGenerators)
            {
                generator.StopGenerator();
                generator.EraseLinkToPcu();
            }
            
            _connectedGenerators.Clear();
        }
    }
    
}
