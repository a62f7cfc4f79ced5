/*
 * Saves a vehicle body's repair and paint slots, its condition value and its colour as one tagged
 * component, and restores them from the same keys.
 */
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.NewSaveSystem.StaticEnviroment;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Models.SaveModels.TechSaveModels
{
    public class VehicleBodySaveModelComponent : ComponentOfSaveModel
    {
        public static string StringName = "vehicle_body_data";
        public InventorySlotSaveModel RepairSlotSaveModel;
        public InventorySlotSaveModel PaintSlotSaveModel;
        public float Condition;
        public Color BodyColor;

        public VehicleBodySaveModelComponent()
        {
            ComponentType = StringName;
        }

        public override JSONObject GetSerializedJson()
        {
            JSONObject json = new JSONObject();
            
            // Both slot fields must be set before serializing.
            json.AddField("RepairSlot", RepairSlotSaveModel.GetSerializedJson());
            json.AddField("PaintSlot", PaintSlotSaveModel.GetSerializedJson());
            json.AddField("Condition", Condition);
            MyJsonHelper.AddColor(json, BodyColor, "BodyColor");
            
            return json;
        }

        public override void RestoreFromJson(JSONObject componentJson)
        {
            RepairSlotSaveModel =
                new InventorySlotSaveModel(componentJson["RepairSlot"]);
            // Condition is read as the JSON node's float value, so the "Condition" field must be
            // present.
            Condition = componentJson["Condition"].n;
            // PaintSlot is optional on read: a save without it gets a slot built from an empty
            // JSON object. RepairSlot is read unconditionally.
            PaintSlotSaveModel = new InventorySlotSaveModel(
                !componentJson.HasField("PaintSlot") ? new JSONObject() : componentJson["PaintSlot"]);
            BodyColor = MyJsonHelper.GetColorField(componentJson,"BodyColor");
        }
    }
}
