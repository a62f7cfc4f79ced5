using System.Collections.Generic;
using Assets.Scripts.Models.Interactive.Electricity.Base;
using Assets.Scripts.Models.Interactive.Electricity.Base.ControlUnit;
using UnityEngine;

namespace Assets.Scripts.Controllers.World.Technics
{
    public class ElectricityManager : MonoBehaviour
    {
        public static int EcuCounter;
        
        public static int SwitchCounter;
        
        public List<ElectricGeneratorInteractive>   Generators;
        
        public List<FuelTankInteractive>   FuelTanks;

        public Dictionary<string, ElectricalControlUnitInteractive> ControlUnits;
        
        public Dictionary<string, ElectricSwitchComponent> Switches;

        public List<ElectricConsumerComponent> Consumers;

        public void Initialize()
        {
            Generators = new List<ElectricGeneratorInteractive>();
            FuelTanks = new List<FuelTankInteractive>();
            ControlUnits = new Dictionary<string, ElectricalControlUnitInteractive>();
            Switches = new Dictionary<string, ElectricSwitchComponent>();
            Consumers = new List<ElectricConsumerComponent>();
        }

        public string GetIdForEcu()
        {
            while (ControlUnits.ContainsKey("PCU" + EcuCounter))
            {
                EcuCounter++;
            }

            return "PCU" + EcuCounter;
        }
        
        public string GetTempIdForSwitch()
        {
            while (Switches.ContainsKey("Switch" + SwitchCounter))
            {
                SwitchCounter++;
            }

            return "Switch" + SwitchCounter;
        }
        
        public ElectricalControlUnitInteractive GetEcuById(string ecuId)
        {
            return !ControlUnits.ContainsKey(ecuId) ? null : ControlUnits[ecuId];
        }
        
        public ElectricSwitchComponent GetSwitchById(string linedId)
        {
            return !Switches.ContainsKey(linedId) ? null : Switches[linedId];
        }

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
        }
    }
}
