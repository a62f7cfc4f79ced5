/*
 * Holds a registry of the level's electric network. Generators, fuel tanks and consumers are kept
 * in lists. Control units are kept by id and switches by line id. Initialize publishes the static
 * Instance and creates empty collections, so it has to run before any add, remove, lookup or id
 * call. The id helpers probe a static counter until they reach a key that is free. RestoreLinks
 * re-links every registered piece, and only then asks each control unit to reload its saved state,
 * so that units find their links already in place.
 */
using System.Collections.Generic;
using Models.Interactive.Electricity.Base;
using Models.Interactive.Electricity.Base.ControlUnit;
using UnityEngine;

namespace Controllers.World.Technics
{
    public class ElectricityManager : MonoBehaviour
    {
        /// <summary>
        /// The manager of the current level (set in Initialize)
        /// </summary>
        public static ElectricityManager Instance { get; private set; }

        /// <summary>
        /// Static and never reset by Initialize, so numbering carries on across levels. It is only
        /// advanced past keys that are taken. Example: with PCU0 and PCU1 registered and the
        /// counter at 0, the next id is "PCU2".
        /// </summary>
        public static int EcuCounter;
        
        public static int SwitchCounter;
        
        public List<ElectricGeneratorInteractive>   Generators;
        
        public List<FuelTankInteractive>   FuelTanks;

        public Dictionary<string, PowerControlUnitInteractive> ControlUnits;
        
        public Dictionary<string, ElectricSwitchComponent> Switches;

        public List<ElectricConsumerComponent> Consumers;

        public void Initialize()
        {
            Instance = this;
            Generators = new List<ElectricGeneratorInteractive>();
            FuelTanks = new List<FuelTankInteractive>();
            ControlUnits = new Dictionary<string, PowerControlUnitInteractive>();
            Switches = new Dictionary<string, ElectricSwitchComponent>();
            Consumers = new List<ElectricConsumerComponent>();
        }

        /// <summary>
        /// Finds the first free "PCU" + n at or above the counter. The id is not reserved. Two
        /// calls with no AddPowerControlUnit between them return the same id.
        /// </summary>
        public string GetIdForEcu()
        {
            while (ControlUnits.ContainsKey("PCU" + EcuCounter))
            {
                EcuCounter++;
            }

            return "PCU" + EcuCounter;
        }
        
        /// <summary>
        /// Same probing as GetIdForEcu, but over the switch keys with the "Switch" prefix. The id
        /// stays unreserved until a switch with that line id is added.
        /// </summary>
        public string GetTempIdForSwitch()
        {
            while (Switches.ContainsKey("Switch" + SwitchCounter))
            {
                SwitchCounter++;
            }

            return "Switch" + SwitchCounter;
        }
        
        /// <summary>
        /// Returns null for an unknown id instead of throwing, so callers must check the result.
        /// </summary>
        public PowerControlUnitInteractive GetEcuById(string ecuId)
        {
            return !ControlUnits.ContainsKey(ecuId) ? null : ControlUnits[ecuId];
        }
        
        public ElectricSwitchComponent GetSwitchById(string linedId)
        {
            return !Switches.ContainsKey(linedId) ? null : Switches[linedId];
        }

        /// <summary>
        /// Links are restored in a fixed order: generators, fuel tanks, switches, consumers, and
        /// control units last. The control units are iterated over a copied list, so a reload that
        /// adds or removes units does not modify the dictionary while it is being enumerated.
        /// </summary>
        public void RestoreLinks()
        {
            foreach (var generator in Generators)
            {
                generator.RestoreLink();
            }
            
            foreach (var fuelTank in FuelTanks)
            {
                fuelTank.RestoreLink();
            }

            foreach (var switchComponent in Switches)
            {
                switchComponent.Value.RestoreLink();
            }

            foreach (var electricConsumerComponent in Consumers)
            {
                electricConsumerComponent.RestoreLink();
            }

            // all control units are loaded and linked: they take back the state they were saved in
            foreach (var powerControlUnit in new List<PowerControlUnitInteractive>(ControlUnits.Values))
            {
                powerControlUnit.ReloadSavedGameState();
            }
        }

        #region Power control units

        /// <summary>
        /// Alias of GetIdForEcu, so it shares the same counter and the same non-reserving
        /// behaviour.
        /// </summary>
        public string GetUniqueIdForPcu()
        {
            return GetIdForEcu();
        }

        public PowerControlUnitInteractive GetPcuById(string pcuId)
        {
            return GetEcuById(pcuId);
        }

        /// <summary>
        /// Returns a copy, so callers can change it without touching the registry.
        /// </summary>
        public List<string> GetAllPcuIds()
        {
            return new List<string>(ControlUnits.Keys);
        }

        public void AddPowerControlUnit(PowerControlUnitInteractive pcu)
        {
            // Indexer assignment replaces any unit already stored under the same Id instead of
            // throwing.
            ControlUnits[pcu.Id] = pcu;
        }

        public void RemovePowerControlUnit(PowerControlUnitInteractive pcu)
        {
            // Removing an id that is not present does nothing.
            ControlUnits.Remove(pcu.Id);
        }

        #endregion

        #region Parts of the network

        public string GetUniqueIdForSwitch()
        {
            return GetTempIdForSwitch();
        }

        public List<string> GetAllSwitchIds()
        {
            return new List<string>(Switches.Keys);
        }

        public void AddPowerSwitch(ElectricSwitchComponent electricSwitch)
        {
            // Switches are keyed by LineId. A second switch with the same line id replaces the
            // first.
            Switches[electricSwitch.LineId] = electricSwitch;
        }

        public void RemovePowerSwitch(ElectricSwitchComponent electricSwitch)
        {
            Switches.Remove(electricSwitch.LineId);
        }

        /// <summary>
        /// The Contains check keeps each generator listed once. It is a linear scan over the list.
        /// </summary>
        public void AddGenerator(ElectricGeneratorInteractive generator)
        {
            if (!Generators.Contains(generator))
            {
                Generators.Add(generator);
            }
        }

        /// <summary>
        /// Does nothing if the generator is not registered.
        /// </summary>
        public void RemoveGenerator(ElectricGeneratorInteractive generator)
        {
            Generators.Remove(generator);
        }

        public void AddFuelTank(FuelTankInteractive fuelTank)
        {
            // Skips duplicates, the same way AddGenerator does.
            if (!FuelTanks.Contains(fuelTank))
            {
                FuelTanks.Add(fuelTank);
            }
        }

        public void RemoveFuelTank(FuelTankInteractive fuelTank)
        {
            FuelTanks.Remove(fuelTank);
        }

        public void AddPowerConsumer(ElectricConsumerComponent consumer)
        {
            // Skips duplicates, so a consumer's link is restored only once by RestoreLinks.
            if (!Consumers.Contains(consumer))
            {
                Consumers.Add(consumer);
            }
        }

        public void RemovePowerConsumer(ElectricConsumerComponent consumer)
        {
            Consumers.Remove(consumer);
        }

        #endregion
    }
}
