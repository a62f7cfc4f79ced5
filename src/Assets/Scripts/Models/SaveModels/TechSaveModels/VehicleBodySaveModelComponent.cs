/*
 * Save component for a vehicle body: repair and paint inventory slots, a condition value and the
 * body colour, tagged vehicle_body_data through ComponentType and restored from the keys
 * GetSerializedJson writes.
 */
using Assets.Scripts.Models.SaveModels.NewSaveSystem;
using Assets.Scripts.Tools.WorkWithFiles;
using DevionGames.InventorySystem;
using UnityEngine;

namespace Assets.Scripts.Models.SaveModels.TechSaveModels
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
            json.AddField("RepairSlot", RepairSlotSaveModel.GetSerializedJson());
            json.AddField("PaintSlot", PaintSlotSaveModel.GetSerializedJson());
            json.AddField("Condition", Condition);
            // The colour goes through the AddColor and GetColorField helpers, so the two must
            // agree on its layout.
            json.AddColor(BodyColor, "BodyColor");
            return json;
        }

        public override void RestoreFromJson(JSONObject componentJson)
        {
            RepairSlotSaveModel = new InventorySlotSaveModel(componentJson["RepairSlot"]);
            Condition = componentJson["Condition"].n;
            // Data without a PaintSlot key still gets a slot model built from an empty object, so
            // serializing after restore has a non-null paint slot; RepairSlot is read without such
            // a fallback.
            PaintSlotSaveModel = new InventorySlotSaveModel(!componentJson.HasField("PaintSlot") ? new JSONObject() : componentJson["PaintSlot"]);
            BodyColor = componentJson.GetColorField("BodyColor");
        }


    }
}
