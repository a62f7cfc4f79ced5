/*
 * Save record for a construction piece: template name, id, parent link, hp, transform and the
 * records of its attached custom objects. The JSON constructor and GetSerializedJson use the same
 * keys. Custom objects are nested as a JSON array of their own records.
 */
using System.Collections.Generic;
using Models.SaveModels.NewSaveSystem;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Models.MapConstructions
{
    public class ConstructionObjectSaveModel : BaseComponentsSaveModel
    {
        public static string StringName = "construction_object_save_model";
        public string Id;
        public string BaseItemName;
        public string ParentId;
        public int ParentPlacerId;
        public float Hp;
        public Vector3 Position;
        public Vector3 Rotation;
        public List<CustomConstructionObjectSaveModel> CustomObjects;

        public ConstructionObjectSaveModel()
        {
            MainComponentType = StringName;
        }
        public ConstructionObjectSaveModel(JSONObject jsonObject) : base(jsonObject)
        {
            // All keys except Hp and CustomObjects are read without a presence check. Hp defaults
            // to 0.
            BaseItemName = jsonObject["BaseItemName"].str;
            Id = jsonObject["Id"].str;
            ParentId = jsonObject["ParentId"].str;
            ParentPlacerId = (int)jsonObject["ParentPlacerId"].n;
            Hp = jsonObject.HasField("Hp") ? jsonObject["Hp"].n : 0;
            // Vector keys are capitalized here, unlike the lowercase keys in custom object
            // records.
            Position = Tools.WorkWithFiles.MyJsonHelper.GetVector3Field(jsonObject, "Position");
            Rotation = Tools.WorkWithFiles.MyJsonHelper.GetVector3Field(jsonObject, "Rotation");
            // The list is created before filling, so a record loaded without CustomObjects gets an
            // empty list rather than null.
            CustomObjects = new List<CustomConstructionObjectSaveModel>();
            if(jsonObject.HasField("CustomObjects"))
            {
                foreach(var customJson in jsonObject.GetField("CustomObjects").list)
                {
                    CustomObjects.Add(new CustomConstructionObjectSaveModel(customJson));
                }
            }
        }

        public override JSONObject GetSerializedJson()
        {
            JSONObject model = base.GetSerializedJson();
            model.AddField("BaseItemName", BaseItemName);
            model.AddField("Id", Id);
            model.AddField("ParentId", ParentId);
            model.AddField("ParentPlacerId", ParentPlacerId);
            model.AddField("Hp", Hp);
            model.AddVector3(Position, "Position");
            model.AddVector3(Rotation, "Rotation");

            // An empty list still writes an empty array, which reloads as an empty list.
            JSONObject customObjectsJson = new JSONObject(JSONObject.Type.ARRAY);
            foreach (CustomConstructionObjectSaveModel customObject in CustomObjects)
            {
                customObjectsJson.Add(customObject.GetSerializedJson());
            }
            model.AddField("CustomObjects", customObjectsJson);
            return model;
        }
    }
}
