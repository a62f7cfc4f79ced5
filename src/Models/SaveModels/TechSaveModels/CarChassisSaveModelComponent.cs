/*
 * Saves the four wheel slots of a car chassis as one tagged component, each slot under a key equal
 * to its field name. Restoring rebuilds all four slot models from those keys.
 */
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.NewSaveSystem.StaticEnviroment;
using UnityEngine;

namespace Models.SaveModels.TechSaveModels
{
    public class CarChassisSaveModelComponent : ComponentOfSaveModel
    {
        public static string StringName = "car_chassis_data";
        public InventorySlotSaveModel WheelFrontRight;
        public InventorySlotSaveModel WheelFrontLeft;
        public InventorySlotSaveModel WheelRearRight;
        public InventorySlotSaveModel WheelRearLeft;

        public CarChassisSaveModelComponent()
        {
            ComponentType = StringName;
        }

        /// <summary>
        /// All four wheel fields must be set before serializing; each one writes its own slot JSON.
        /// </summary>
        public override JSONObject GetSerializedJson()
        {
            JSONObject json = new JSONObject();

            json.AddField("WheelFrontRight", WheelFrontRight.GetSerializedJson());
            json.AddField("WheelFrontLeft", WheelFrontLeft.GetSerializedJson());
            json.AddField("WheelRearRight", WheelRearRight.GetSerializedJson());
            json.AddField("WheelRearLeft", WheelRearLeft.GetSerializedJson());

            return json;
        }

        /// <summary>
        /// Each call replaces all four slot models with new instances built from the saved JSON.
        /// </summary>
        public override void RestoreFromJson(JSONObject componentJson)
        {
            WheelFrontRight = new InventorySlotSaveModel(componentJson["WheelFrontRight"]);
            WheelFrontLeft = new InventorySlotSaveModel(componentJson["WheelFrontLeft"]);
            WheelRearRight = new InventorySlotSaveModel(componentJson["WheelRearRight"]);
            WheelRearLeft = new InventorySlotSaveModel(componentJson["WheelRearLeft"]);
        }
    }
}
