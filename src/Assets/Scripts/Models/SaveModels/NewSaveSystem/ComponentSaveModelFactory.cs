/*
 * Turns a component type name read from save data into a new, empty save-model object of the
 * matching type. CreateComponent compares the name against each type's public static StringName in
 * a fixed order and returns on the first match, so if two types ever shared a name the earlier
 * check would win. The constructors of the component types shown copy their StringName into
 * ComponentType, so a returned object already carries the name it was created from. The caller
 * then fills its fields, as those types do in RestoreFromJson.
 */
using UnityEngine;
using Models.SaveModels.BoatsSaveModels;
using Models.SaveModels.NewSaveSystem.BaseBuilding;
using Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes;
using Models.SaveModels.NewSaveSystem.StaticEnviroment;
using Models.SaveModels.TechSaveModels;

namespace Models.SaveModels.NewSaveSystem
{
    public class ComponentSaveModelFactory : MonoBehaviour
    {
        /// <summary>
        /// String equality here is ordinal and case-sensitive, so "Main_Data" does not match
        /// "main_data". The StringName fields are static but not readonly, so changing one at run
        /// time changes what this method accepts.
        /// </summary>
        public static ComponentOfSaveModel CreateComponent(string componentName)
        {
            if (componentName == MainDataSaveModelComponent.StringName)
                return new MainDataSaveModelComponent();
            if (componentName == ElectricConsumerSaveModelComponent.StringName)
                return new ElectricConsumerSaveModelComponent();
            if (componentName == ElectricGeneratorSaveModelComponent.StringName)
                return new ElectricGeneratorSaveModelComponent();
            if (componentName == FuelTankSaveModelComponent.StringName)
                return new FuelTankSaveModelComponent();
            if (componentName == RgbLampSaveModelComponent.StringName)
                return new RgbLampSaveModelComponent();
            if (componentName == ElectricSwitchSaveModelComponent.StringName)
                return new ElectricSwitchSaveModelComponent();
            if (componentName == ElectricalControlUnitSaveModelComponent.StringName)
                return new ElectricalControlUnitSaveModelComponent();
            if (componentName == ElectricSwitchInteractiveSaveModelComponent.StringName)
                return new ElectricSwitchInteractiveSaveModelComponent();
            if (componentName == ElectricHomeLampInteractiveSaveModelComponent.StringName)
                return new ElectricHomeLampInteractiveSaveModelComponent();
            if (componentName == MarketSaveModelComponent.StringName)
                return new MarketSaveModelComponent();
            if (componentName == RadioTowerSaveModelComponent.StringName)
                return new RadioTowerSaveModelComponent();
            if (componentName == OilRefinerySaveModelComponent.StringName)
                return new OilRefinerySaveModelComponent();
            if (componentName == FarmAnimalBuildingCustomSaveModel.StringName)
                return new FarmAnimalBuildingCustomSaveModel();
            if (componentName == BoatEngineSaveModel.StringName)
                return new BoatEngineSaveModel();
            if (componentName == GasEngineSaveModelComponent.StringName)
                return new GasEngineSaveModelComponent();
            if (componentName == GasTankSaveModel.StringName)
                return new GasTankSaveModel();
            if (componentName == VehicleBodySaveModelComponent.StringName)
                return new VehicleBodySaveModelComponent();
            if (componentName == CarChassisSaveModelComponent.StringName)
                return new CarChassisSaveModelComponent();
            if (componentName == ItemsStorageSaveModelComponent.StringName)
                return new ItemsStorageSaveModelComponent();
            if (componentName == ConversionSaveModelComponent.StringName)
                return new ConversionSaveModelComponent();
            if (componentName == TurretSaveModelComponent.StringName)
	            return new TurretSaveModelComponent();
            if(componentName == LootPointSaveModel.StringName)
                return new LootPointSaveModel();
            if (componentName ==  DoghouseSaveModelComponent.StringName)
                return new DoghouseSaveModelComponent();
            if (componentName ==  StaticLootPointSaveModel.StringName)
                return new StaticLootPointSaveModel();
            
            // A name that matches none of the checks yields null, so callers must check the result
            // before calling methods on it. A new component type is only recognised once a branch
            // is added above.
            return null;
        }
    }
}
