/*
 * Save record for one custom object: id, parent construction id, index of the parent's custom
 * placer, hp, position and rotation. It is nested inside its parent's ConstructionObjectSaveModel
 * and read back by ConstructionObject.PlaceCustomObjects.
 */
using Models.SaveModels.NewSaveSystem;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Models.MapConstructions
{
    public class CustomConstructionObjectSaveModel : BaseComponentsSaveModel
    {
        public static string StringName = "custom_construction_object_save_model";
        public string Id;
        public string ParentId;
        public int ParentPlacerId;
        public float Hp;
        public Vector3 Position;
        public Vector3 Rotation;

        public CustomConstructionObjectSaveModel()
        {
            MainComponentType = StringName;
        }
        public CustomConstructionObjectSaveModel(JSONObject jsonObject) : base(jsonObject)
        {
            Id = jsonObject.GetField("Id").str;
            ParentId = jsonObject.GetField("ParentId").str;
            ParentPlacerId = (int)jsonObject.GetField("ParentPlacerId").n;
            // Hp is optional and defaults to 0. Id, ParentId and ParentPlacerId are read without a
            // presence check.
            Hp = jsonObject.HasField("Hp") ? jsonObject["Hp"].n : 0;
            // Vector keys are lowercase here, while ConstructionObjectSaveModel uses capitalized
            // Position and Rotation.
            Position = Tools.WorkWithFiles.MyJsonHelper.GetVector3Field(jsonObject, "position");
            Rotation = Tools.WorkWithFiles.MyJsonHelper.GetVector3Field(jsonObject, "rotation");
        }
        public override JSONObject GetSerializedJson()
        {
            JSONObject model = base.GetSerializedJson();
            model.AddField("Id", Id);
            model.AddField("ParentId", ParentId);
            model.AddField("ParentPlacerId", ParentPlacerId);
            model.AddField("Hp", Hp);
            model.AddVector3(Position, "position");
            model.AddVector3(Rotation, "rotation");
            return model;
        }
    }
}
