/*
 * Base save data shared by spawn-zone placers: the placed object's name, whether the placer is
 * empty, and its position. Subclasses call the base constructor and base serializer, then add
 * their own fields.
 */
using Tools.WorkWithFiles;
using UnityEngine;

namespace Models.SaveModels.SpawnZone
{
    public class PlacerBaseSaveModel
    {
        public string ObjectName;
        public bool PlacerEmpty;
        public Vector3 Position;

        public PlacerBaseSaveModel(JSONObject saveData = null)
        {
            if (saveData != null)
            {
                ObjectName = MyJsonHelper.GetStringField(saveData, "ObjectName");
                // The flag is stored under the key "IsEmpty", while the field is named
                // PlacerEmpty.
                PlacerEmpty = MyJsonHelper.GetBoolField(saveData, "IsEmpty");
                Position = MyJsonHelper.GetVector3Field(saveData, "Position");
            }
        }

        public virtual JSONObject GetSerializedJson()
        {
            JSONObject json = new JSONObject();
            json.AddField("ObjectName", ObjectName);
            json.AddField("IsEmpty", PlacerEmpty);
            MyJsonHelper.AddVector3(json, Position, "Position");
            return json;
        }
    }
}
