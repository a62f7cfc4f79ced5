/*
 * Creates empty save model instances from a type tag: either the string written in an envelope's
 * "type" field or a SaveModelType value. Callers then fill the instance with Deserialize. Both
 * overloads cover the same ten types and return a new instance per call. For anything else they
 * log an error and return null, so adding a model type means updating both overloads.
 */
using Models.SaveModels.NewSaveSystem.Electricity;
using Models.SaveModels.NewSaveSystem.StaticEnviroment;
using UnityEngine;

namespace Models.SaveModels.NewSaveSystem {
    public class SaveModelFactory {
        /// <summary>
        /// Matches exact, case-sensitive enum names as produced by SaveModelType.ToString(), which
        /// is what the models write; e.g. "Generator" yields ElectricGeneratorSaveModel, while
        /// "generator" falls through to the error and returns null.
        /// </summary>
        public BaseSceneSaveModel GetSaveModel(string type) {
            BaseSceneSaveModel resultModel = null;

            if (type == SaveModelType.ElectricalControlUnit.ToString()) {
                resultModel = new ElectricalControlUnitSaveModel();
            } else if (type == SaveModelType.ElectricConsumer.ToString()) {
                resultModel = new ElectricConsumerSaveModel();
            } else if (type == SaveModelType.ElectricSwitch.ToString()) {
                resultModel = new ElectricSwitchSaveModel();
            } else if (type == SaveModelType.FuelTank.ToString()) {
                resultModel = new FuelTankSaveModel();
            } else if (type == SaveModelType.Generator.ToString()) {
                resultModel = new ElectricGeneratorSaveModel();
            } else if (type == SaveModelType.SwitchableConsumer.ToString()) {
                resultModel = new ElectricSwitchableConsumerSaveModel();
            } else if (type == SaveModelType.DoorSaveModel.ToString()) {
                resultModel = new DoorSaveModel();
            } else if (type == SaveModelType.LootPointSaveModel.ToString()) {
                resultModel = new LootPointSaveModel();
            } else if (type == SaveModelType.RgbLampSaveModel.ToString()) {
                resultModel = new RgbLampSaveModel();
            } else if (type == SaveModelType.BunkerLootButtonSaveModel.ToString()) {
                resultModel = new BunkerLootButtonSaveModel();
            }
            else {
                Debug.LogError("Type of saveModel not founded");
            }

            return resultModel;
        }

        /// <summary>
        /// Same mapping for callers that already hold the enum value, so no string comparison is
        /// involved.
        /// </summary>
        public BaseSceneSaveModel GetSaveModel(SaveModelType type) {
            BaseSceneSaveModel resultModel = null;

            switch (type) {
                case SaveModelType.ElectricalControlUnit:
                    resultModel = new ElectricalControlUnitSaveModel();
                    break;
                case SaveModelType.ElectricConsumer:
                    resultModel = new ElectricConsumerSaveModel();
                    break;
                case SaveModelType.ElectricSwitch:
                    resultModel = new ElectricSwitchSaveModel();
                    break;
                case SaveModelType.FuelTank:
                    resultModel = new FuelTankSaveModel();
                    break;
                case SaveModelType.Generator:
                    resultModel = new ElectricGeneratorSaveModel();
                    break;
                case SaveModelType.SwitchableConsumer:
                    resultModel = new ElectricSwitchableConsumerSaveModel();
                    break;
                case SaveModelType.DoorSaveModel:
                    resultModel = new DoorSaveModel();
                    break;
                case SaveModelType.LootPointSaveModel:
                    resultModel = new LootPointSaveModel();
                    break;
                case SaveModelType.RgbLampSaveModel:
                    resultModel = new RgbLampSaveModel();
                    break;
                case SaveModelType.BunkerLootButtonSaveModel:
                    resultModel = new BunkerLootButtonSaveModel();
                    break;
                default:

                    Debug.LogError("Type of saveModel not founded");
                    break;
            }

            return resultModel;
        }
    }
}
