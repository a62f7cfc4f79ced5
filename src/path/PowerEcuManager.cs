/*
 * Tracks the electric supply and demand of one control unit and starts or stops its generators to
 * match demand. AddGenerator and RemoveGenerator attach or detach generators and keep
 * MaxProducePower, CurrentProducePower and the parent unit's fuel figures in step. Switch changes
 * arrive through RefreshCurrentPowerConsumption, and the new total drives
 * OnPowerConsumptionChanged, which checks capacity, sets the parent's state and calls
 * OptimizeProducePower. The running totals stay correct only if every start and stop goes through
 * EnableGenerator or DisableGenerator, which adjust them by each generator's Power.
 */
using System.Collections.Generic;

namespace Models.Interactive.Electricity.Base.ControlUnit
{
    public class PowerEcuManager
    {
        public ElectricalControlUnitInteractive ParentEcu { get; private set; }
        public List<ElectricGeneratorInteractive> ConnectedGenerators { get; private set; }

        public float MaxProducePower { get; private set; }
        public float CurrentProducePower { get; private set; }
        public float CurrentPowerConsumption { get; private set; }

        /// <summary>
        /// Computed on each read by summing the draw of every switch on the parent unit, unlike
        /// CurrentPowerConsumption, which is a running total kept by
        /// RefreshCurrentPowerConsumption.
        /// </summary>
        public float MaxPowerConsumption
        {
            get
            {
                var result = 0f;

                foreach (var connectedEsi in ParentEcu.ConnectedSwitches)
                {
                    result += connectedEsi.Value.CurrentPowerConsumption;
                }

                return result;
            }
        }

        public PowerEcuManager(ElectricalControlUnitInteractive parentControlUnit)
        {
            ParentEcu = parentControlUnit;

            var initialValue = 0f;
            CurrentPowerConsumption = initialValue;
            CurrentProducePower = initialValue;
            MaxProducePower = initialValue;

            ConnectedGenerators = new List<ElectricGeneratorInteractive>();
        }
        
        public void AddGenerator(ElectricGeneratorInteractive newGenerator)
        {
            // Capacity is added before the working checks so the NotEnoughPower test in
            // RefreshMaxProducePower sees the new total; a generator that is already running also
            // adds to current output and fuel use.
            RefreshMaxProducePower(newGenerator, true);

            if (newGenerator.IsWorking)
            {
                RefreshCurrentProducePower(newGenerator);
            }

            ParentEcu.RefreshMaxFuelConsumtion(newGenerator, true);

            if (newGenerator.IsWorking)
            {
                ParentEcu.RefreshCurrentFuelConsumption(newGenerator);
            }

            AddGeneratorToLists(newGenerator);
        }

        /// <summary>
        /// Отключает установленный генератор и производит перерасчет максимальной допустимой нагрузки
        /// </summary>
        /// <param name="removableGenerator">Генератор на отключение</param>
        public void RemoveGenerator(ElectricGeneratorInteractive removableGenerator)
        {
            // A running generator is stopped while it is still in ConnectedGenerators, because
            // DisableGenerator ignores generators missing from the list.
            if (removableGenerator.IsWorking)
            {
                DisableGenerator(removableGenerator);
            }

            RefreshMaxProducePower(removableGenerator, false);
            ParentEcu.RefreshMaxFuelConsumtion(removableGenerator, false);
            RemoveGeneratorFromLists(removableGenerator);
        }

        private void AddGeneratorToLists(ElectricGeneratorInteractive newGenerator)
        {
            ConnectedGenerators.Add(newGenerator);

            if (newGenerator.IsWorking)
            {
                // Sorts ascending by Power, so OptimizeProducePower tries smaller generators
                // first. The difference is truncated to int, so powers differing by less than 1
                // compare as equal.
                ConnectedGenerators.Sort((first, second) => (int) (first.Power - second.Power));
            }
        }

        private void RemoveGeneratorFromLists(ElectricGeneratorInteractive removableGenerator)
        {
            ConnectedGenerators.Remove(removableGenerator);
        }

        /// <summary>
        /// Уменьшает или увеличивает MaxProducePower
        /// </summary>
        /// <param name="generator">Текущий обрабатываемый генератор</param>
        /// <param name="toAdd">Добавить к общей мощности/удалить</param>
        private void RefreshMaxProducePower(ElectricGeneratorInteractive generator, bool toAdd)
        {
            if (toAdd)
            {
                MaxProducePower += generator.Power;
            }
            else
            {
                MaxProducePower -= generator.Power;
            }

            // Capacity of zero or less, for example after removing the last generator, forces
            // NotEnoughPower; a positive total leaves the state unchanged here.
            if (MaxProducePower <= 0f)
            {
                ParentEcu.ChangeStateTo(EcuState.NotEnoughPower);
            }
        }

        /// <summary>
        /// Уменьшает или увеличивает CurrentProducePower
        /// </summary>
        /// <param name="generator">Текущий обрабатываемый генератор</param>
        private void RefreshCurrentProducePower(ElectricGeneratorInteractive generator)
        {
            // The direction comes from the generator's state after the start or stop: a generator
            // of Power 10 that was just started adds 10, and one just stopped subtracts 10.
            if (generator.IsWorking)
            {
                CurrentProducePower += generator.Power;
            }
            else
            {
                CurrentProducePower -= generator.Power;
            }

            // While the parent's MainSwitch is true the state is left alone; otherwise a unit in
            // NotEnoughPower returns to Working as soon as any output exists.
            if (ParentEcu.MainSwitch) return;
            if (ParentEcu.State == EcuState.NotEnoughPower && CurrentProducePower > 0)
            {
                ParentEcu.ChangeStateTo(EcuState.Working);
            }
        }

        /// <summary>
        /// Уменьшает или увеличивает CurrentPowerConsumption
        /// </summary>
        public void RefreshCurrentPowerConsumption(ElectricSwitchComponent changedSwitch, float consumptionDelta,
            bool toAdd, bool switchStateChanged)
        {
            // When a switch was turned on or off, its whole draw is added or removed; otherwise
            // only consumptionDelta is applied. Example: turning off a switch drawing 5 lowers the
            // total by 5, and the same switch rising from 5 to 7 passes delta 2 with toAdd true.
            if (switchStateChanged)
            {
                if (toAdd)
                {
                    CurrentPowerConsumption += changedSwitch.CurrentPowerConsumption;
                }
                else
                {
                    CurrentPowerConsumption -= changedSwitch.CurrentPowerConsumption;
                }
            }
            else
            {
                if (toAdd)
                {
                    CurrentPowerConsumption += consumptionDelta;
                }
                else
                {
                    CurrentPowerConsumption -= consumptionDelta;
                }
            }

            OnPowerConsumptionChanged(CurrentPowerConsumption);
        }

        public void OptimizeProducePower(float powerConsumption)
        {
            // Zero or negative demand stops every generator; demand at or above output starts idle
            // generators in list order until output covers it; lower demand stops running
            // generators while the rest still cover it.
            if (powerConsumption <= 0)
            {
                DisableAllGenerators();
            }
            else if (powerConsumption >= CurrentProducePower)
            {
                foreach (var generator in ConnectedGenerators)
                {
                    if (!generator.IsWorking)
                    {
                        EnableGenerator(generator);
                        if (powerConsumption <= CurrentProducePower)
                        {
                            break;
                        }
                    }
                }
            }
            else
            {
                foreach (var generator in ConnectedGenerators)
                {
                    if (!generator.IsWorking)
                    {
                        continue;
                    }

                    var generatorPower = generator.Power;

                    // Keeps a generator whose removal would drop output to or below demand.
                    // Example: generators of 10 and 20 give output 30 with demand 15; stopping the
                    // 10 leaves 20, above 15, so it stops; with output now 20, stopping the 20
                    // would leave 0, so it stays.
                    if (powerConsumption >= CurrentProducePower - generatorPower)
                    {
                        continue;
                    }

                    DisableGenerator(generator);
                }
            }
        }

        public void DisableAllGenerators()
        {
            for (var i = ConnectedGenerators.Count - 1; i >= 0; i--)
            {
                // Each stop goes through DisableGenerator, so output and fuel totals fall with
                // every generator stopped.
                if (ConnectedGenerators[i].IsWorking)
                {
                    DisableGenerator(ConnectedGenerators[i]);
                }
            }
        }

        /// <summary>
        /// Запускает генератор и перерасчитывает CurrentProducePower
        /// </summary>
        /// <param name="generator">Генератор на включение</param>
        private void EnableGenerator(ElectricGeneratorInteractive generator)
        {
            if (ConnectedGenerators.Contains(generator))
            {
                // The start comes before the refresh calls, which read IsWorking to choose between
                // adding and subtracting.
                generator.StartGenerator();
                ParentEcu.RefreshCurrentFuelConsumption(generator);
                RefreshCurrentProducePower(generator);
            }
        }

        /// <summary>
        /// Выключает генератор и перерасчитывает CurrentProducePower
        /// </summary>
        /// <param name="generator">Генератор на выключение</param>
        private void DisableGenerator(ElectricGeneratorInteractive generator)
        {
            if (ConnectedGenerators.Contains(generator))
            {
                // Stopping first lets RefreshCurrentProducePower subtract this generator's Power.
                generator.StopGenerator();
                ParentEcu.RefreshCurrentFuelConsumption(generator);
                RefreshCurrentProducePower(generator);
            }
        }

        public bool ValidatePower(float powerConsumption)
        {
            // Compares demand with the capacity of all attached generators, running or not;
            // capacity 30 accepts 30 and rejects 31.
            return powerConsumption <= MaxProducePower;
        }

        private void OnPowerConsumptionChanged(float powerConsumption)
        {
            // Demand within capacity rebalances generators and sets Working unless the unit is out
            // of fuel; demand above capacity sets NotEnoughPower without touching generators; zero
            // or negative demand sets None and then stops every generator.
            if (powerConsumption > 0)
            {
                if (ValidatePower(powerConsumption))
                {
                    OptimizeProducePower(powerConsumption);
                    if (ParentEcu.State != EcuState.NotEnoughFuel)
                    {
                        ParentEcu.ChangeStateTo(EcuState.Working);
                    }
                }
                else
                {
                    ParentEcu.ChangeStateTo(EcuState.NotEnoughPower);
                }

            }
            else
            {
                ParentEcu.ChangeStateTo(EcuState.None);
                OptimizeProducePower(powerConsumption);
            }
        }
    }
}
