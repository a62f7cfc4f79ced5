/*
 * Save record for a custom object attached to a custom socket of a construction piece. It is
 * nested inside ConstructionObjectSaveModel and converted to and from JSON using the same keys in
 * both directions.
 */
using Assets.Scripts.Models.SaveModels.NewSaveSystem;
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;

namespace Assets.Scripts.Models.MapConstructions
{
    public class CustomConstructionObjectSaveModel: BaseComponentsSaveModel
    {
        public static string StringName = "custom_construction_object_save_model";
        
        public string Id;
        public string ParentId;
        /// <summary>
        /// Index into the owning piece's CustomPartsPlacers list; on load it selects the socket to
        /// attach to.
        /// </summary>
        public int ParentPlacerId;
        public float Hp;
        public Vector3 Position;
        public Vector3 Rotation;

        public CustomConstructionObjectSaveModel()
        {
            MainComponentType = StringName;
        }

        public CustomConstructionObjectSaveModel(JSONObject jsonObject)
            : base(jsonObject)
        {
            Id = jsonObject.GetField("Id").str;
            ParentId = jsonObject.GetField("ParentId").str;
            ParentPlacerId = (int)jsonObject.GetField("ParentPlacerId").n;
            // Hp is optional, and a record without the key loads with 0.
            Hp = jsonObject.HasField("Hp") ? jsonObject["Hp"].n : 0f;
            // The vector keys here are the lowercase "position" and "rotation", unlike the
            // capitalized keys in ConstructionObjectSaveModel; the reader and the writer must keep
            // the same spelling.
            Position = MyJsonHelper.GetVector3Field(jsonObject, "position");
            Rotation = MyJsonHelper.GetVector3Field(jsonObject, "rotation");
        }

        public override JSONObject GetSerializedJson()
        {
            JSONObject jsonObject = base.GetSerializedJson();
            jsonObject.AddField("Id", Id);
            jsonObject.AddField("ParentId", ParentId);
            jsonObject.AddField("ParentPlacerId", ParentPlacerId);
            jsonObject.AddField("Hp", Hp);
            MyJsonHelper.AddVector3(jsonObject, Position, "position");
            MyJsonHelper.AddVector3(jsonObject, Rotation, "rotation");
            return jsonObject;
        }
    }
}
