/*
 * Save form of an object placed on the ground: template name, hit points, position, rotation and
 * optional inventories, layered on the common component save fields.
 */
using Controllers.World.Base;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Models.SaveModels
{
    public class GroundItemSaveModel : NewSaveSystem.BaseComponentsSaveModel
    {
        public static string StringName = "ground_placed_object_save_model";
        public float Hp;
        public Vector3 Position;
        public Vector3 Rotation;
        public InventoryBaseListSaveModel InventoryList;

        public GroundItemSaveModel()
        {
            MainComponentType = StringName;
        }

        public GroundItemSaveModel(JSONObject jsonObject) : base(jsonObject)
        {
            // Replaces the template name read by the base constructor with "BaseItemName", the
            // field this class writes.
            TemplateName = jsonObject["BaseItemName"].str;
            // "Hp" must be present in the JSON.
            Hp = jsonObject["Hp"].n;
            Position = MyJsonHelper.GetVector3Field(jsonObject, "Position");
            Rotation = MyJsonHelper.GetVector3Field(jsonObject, "Rotation");
            // The inventory is optional: if it is absent or JSON null, InventoryList stays null.
            if (jsonObject.HasField("InventoryList") && !jsonObject["InventoryList"].IsNull)
            {
                InventoryList = new InventoryBaseListSaveModel(jsonObject["InventoryList"]);
            }
        }

        public override JSONObject GetSerializedJson()
        {
            var thisSaveModelJson = base.GetSerializedJson();
            // Written alongside the base "template_name", so both keys carry the same value.
            thisSaveModelJson.AddField("BaseItemName", TemplateName);
            thisSaveModelJson.AddField("Hp", Hp);
            MyJsonHelper.AddVector3(thisSaveModelJson, Position, "Position");
            MyJsonHelper.AddVector3(thisSaveModelJson, Rotation, "Rotation");
            // Skipped when null, matching the optional read above.
            if (InventoryList != null)
            {
                thisSaveModelJson.AddField("InventoryList", InventoryList.GetSerializedJson());
            }

            return thisSaveModelJson;
        }
    }
}
