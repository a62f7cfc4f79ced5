/*
 * Save record for one ConstructionObject, converted to and from JSON. The parameterless
 * constructor tags new records with StringName as their MainComponentType. The JSON constructor
 * lets the base class read the shared fields and then reads this type's keys, which
 * GetSerializedJson writes back under the same names. Attached custom objects are nested as an
 * array of their own save models.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Models.SaveModels.NewSaveSystem;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.MapConstructions
{
    public class ConstructionObjectSaveModel:BaseComponentsSaveModel
    {
        public static string StringName="construction_object_save_model";

        public string Id;
        public string BaseItemName;
        /// <summary>
        /// Empty for a root piece; otherwise the Id of the piece it hangs from, with ParentPlacerId
        /// naming the socket on that piece.
        /// </summary>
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

        public ConstructionObjectSaveModel(JSONObject jsonObject):base(jsonObject)
        {
            BaseItemName = jsonObject["BaseItemName"].str;
            Id = jsonObject["Id"].str;
            ParentId = jsonObject["ParentId"].str;
            ParentPlacerId =(int) jsonObject["ParentPlacerId"].n;
            // Hp is optional, and a record without the key loads with 0.
            Hp = jsonObject.HasField("Hp") ? jsonObject["Hp"].n : 0f;
            Position = MyJsonHelper.GetVector3Field(jsonObject, "Position");
            Rotation = MyJsonHelper.GetVector3Field(jsonObject, "Rotation");
            CustomObjects = new List<CustomConstructionObjectSaveModel>();
            // A missing CustomObjects key leaves an empty list rather than null, so saving the
            // record again writes an empty array.
            if (jsonObject.HasField("CustomObjects"))
            {
                foreach (var jСustomObject in jsonObject.GetField("CustomObjects").list)
                {
                    CustomObjects.Add(new CustomConstructionObjectSaveModel(jСustomObject));
                }
            }
        }

        public override JSONObject GetSerializedJson()
        {
            JSONObject jsonObject = base.GetSerializedJson();
            jsonObject.AddField("BaseItemName",BaseItemName);
            jsonObject.AddField("Id", Id);
            jsonObject.AddField("ParentId", ParentId);
            jsonObject.AddField("ParentPlacerId",ParentPlacerId);
            jsonObject.AddField("Hp", Hp);
            MyJsonHelper.AddVector3(jsonObject,Position, "Position");
            MyJsonHelper.AddVector3(jsonObject,Rotation, "Rotation");

            JSONObject customObjects = new JSONObject(JSONObject.Type.ARRAY);
            foreach (CustomConstructionObjectSaveModel customObject in CustomObjects)
            {
                customObjects.Add(customObject.GetSerializedJson());
            }
            jsonObject.AddField("CustomObjects", customObjects);
            return jsonObject;
        }
    }
}
