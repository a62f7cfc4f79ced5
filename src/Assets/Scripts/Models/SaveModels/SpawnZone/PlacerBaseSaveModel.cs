/*
 * Base save data for one spawn placer: object name, whether it is empty, and its position.
 * Subclasses call the base constructor and extend the object returned by the virtual
 * GetSerializedJson with their own keys.
 */
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;

namespace Assets.Scripts.Models.SaveModels.SpawnZone
{
    public class PlacerBaseSaveModel
    {
        public string ObjectName;
        /// <summary>
        /// Stored under the JSON key IsEmpty.
        /// </summary>
        public bool PlacerEmpty;
        public Vector3 Position;

        public PlacerBaseSaveModel(JSONObject saveData = null)
        {
            if (saveData != null)
            {
                ObjectName = saveData.GetStringField("ObjectName");
                PlacerEmpty = saveData.GetBoolField("IsEmpty");
                Position = saveData.GetVector3Field("Position");
            }
        }

        public virtual JSONObject GetSerializedJson()
        {
            JSONObject jsonObject = new JSONObject();
            jsonObject.AddField("ObjectName", ObjectName);
            jsonObject.AddField("IsEmpty", PlacerEmpty);
            jsonObject.AddVector3(Position, "Position");
            return jsonObject;
        }
    }
}
