/*
 * Maps a component type string read from a save to a fresh, empty component record, which
 * BaseComponentsSaveModel then fills from that entry's body. Each branch compares the name with
 * one class's static StringName and returns a new instance on the first match. An unmatched name
 * returns null, which the caller logs and skips. A new component type only loads once a branch for
 * its StringName is added here. Because the checks run top to bottom, two classes sharing one
 * StringName would always resolve to the earlier branch.
 */
using Assets.Scripts.Models.SaveModels.NewSaveSystem.BaseBuilding;
using Assets.Scripts.Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes;
using Assets.Scripts.Models.SaveModels.NewSaveSystem.StaticEnviroment;
using Assets.Scripts.Models.SaveModels.TechSaveModels;
using UnityEngine;

namespace Assets.Scripts.Models.SaveModels.NewSaveSystem
{
    public class ComponentSaveModelFactory : MonoBehaviour {
        /// <summary>
        /// Matching is plain string equality, so it is case-sensitive and needs the exact text
        /// stored in ComponentType, which each shown component sets to its StringName in its
        /// constructor. The method is static and uses no instance state.
        /// </summary>
        public static ComponentOfSaveModel CreateComponent(string componentName) {
            if (componentName == MainDataSaveModelComponent.StringName) {
                return new MainDataSaveModelComponent();
            }

            #region Electric System

            if (componentName == ElectricConsumerSaveModelComponent.StringName) {
                return new ElectricConsumerSaveModelComponent();
            }

            if (componentName == ElectricGeneratorSaveModelComponent.StringName) {
                return new ElectricGeneratorSaveModelComponent();
            }

            if (componentName == FuelTankSaveModelComponent.StringName) {
                return new FuelTankSaveModelComponent();
            }

            if (componentName == RgbLampSaveModelComponent.StringName) {
                return new RgbLampSaveModelComponent();
            }

            if (componentName == ElectricSwitchSaveModelComponent.StringName) {
                return new ElectricSwitchSaveModelComponent();
            }

            if (componentName == ElectricalControlUnitSaveModelComponent.StringName) {
                return new ElectricalControlUnitSaveModelComponent();
            }

            #endregion

            if (componentName == ItemsStorageSaveModelComponent.StringName) {
                return new ItemsStorageSaveModelComponent();
            }

            #region Techs

            if (componentName == GasEngineSaveModelComponent.StringName) {
                return new GasEngineSaveModelComponent();
            }

            if (componentName == CarChassisSaveModelComponent.StringName) {
                return new CarChassisSaveModelComponent();
            }

            if (componentName == GasTankSaveModelComponent.StringName) {
                return new GasTankSaveModelComponent();
            }

            if (componentName == VehicleBodySaveModelComponent.StringName) {
                return new VehicleBodySaveModelComponent();
            }
            #endregion
            
            if (componentName == ElectricSwitchInteractiveSaveModelComponent.StringName) {
                return new ElectricSwitchInteractiveSaveModelComponent();
            }

            if (componentName == ElectricHomeLampInteractiveSaveModelComponent.StringName) {
                return new ElectricHomeLampInteractiveSaveModelComponent();
            }

            if (componentName == MarketSaveModelComponent.StringName) {
                return new MarketSaveModelComponent();
            }

            if (componentName == ConversionSaveModelComponent.StringName) {
                return new ConversionSaveModelComponent();
            }

            if (componentName == RadioTowerSaveModelComponent.StringName) {
                return new RadioTowerSaveModelComponent();
            }

            if (componentName == OilRefinerySaveModelComponent.StringName) {
                return new OilRefinerySaveModelComponent();
            }

            if (componentName == FarmAnimalBuildingCustomSaveModel.StringName)
            {
                return new FarmAnimalBuildingCustomSaveModel();
            }

            if (componentName == TurretSaveModelComponent.StringName) {
                return new TurretSaveModelComponent();
            }

            // Returning null instead of throwing lets one unrecognised entry be dropped while the
            // rest of the object still loads.
            return null;
        }
    }
}
