/*
 * Saves and restores one transport's shared state (id, name, scene, position, rotation) as JSON,
 * with a hook for vehicle-specific data. Saving writes the common fields plus a TypeSaveModel tag
 * that the subclass supplies. Loading is a two-step order: CreateModelFromSaveType reads that tag
 * to build the matching subclass, then SetSaveModel fills the fields and hands the nested
 * CustomSaveModel object to the subclass. An unrecognised tag yields null, so callers must check
 * the result before calling SetSaveModel.
 */
using Tools.WorkWithFiles;
using UnityEngine;

namespace Models.SaveModels.Transport
{
    public abstract class GlobalTransportSaveModel
    {
        public string TransportId;
        public string TransportName;
        public string CurrentScene;
        public Vector3 Position;
        public Vector3 Rotation;

        protected abstract JSONObject GetCustomSaveModel();

        protected abstract void RestoreCustomSaveModel(JSONObject saveData);

        protected abstract string GetSaveModelType();

        public static GlobalTransportSaveModel CreateModelFromSaveType(JSONObject json)
        {
           // A missing tag matches no known type, so the call falls through to the null result.
           return CreateModelFromSaveType(MyJsonHelper.GetStringField(json, "TypeSaveModel", string.Empty));
        }

        public static GlobalTransportSaveModel CreateModelFromSaveType(string type)
        {
            if (type == GlobalBoatSaveModel.Type)
            {
                return new GlobalBoatSaveModel();
            }
            if (type == GlobalCarSaveModel.Type)
            {
                return new GlobalCarSaveModel();
            }

            return null;
        }

        public void SetSaveModel(JSONObject json)
        {
            TransportId = MyJsonHelper.GetStringField(json, "TransportId", string.Empty);
            TransportName = MyJsonHelper.GetStringField(json, "TransportName", string.Empty);
            CurrentScene = MyJsonHelper.GetStringField(json, "CurrentScene", string.Empty);
            Position = MyJsonHelper.GetVector3Field(json, "Position");
            Rotation = MyJsonHelper.GetVector3Field(json, "Rotation");
            // The nested object is restored only when it is present and not a JSON null, so a
            // record saved without custom data leaves the subclass's custom model as it was.
            if (json.HasField("CustomSaveModel") && !json["CustomSaveModel"].IsNull)
            { 
                RestoreCustomSaveModel(json["CustomSaveModel"]);
            }
        }

        public JSONObject GetSerializedJson()
        {
            var jsonObj = new JSONObject();
            jsonObj.AddField("TransportId", TransportId);
            jsonObj.AddField("TransportName", TransportName);
            // CreateModelFromSaveType reads this tag when the JSON is loaded back.
            jsonObj.AddField("TypeSaveModel", GetSaveModelType());
            jsonObj.AddField("CurrentScene", CurrentScene);
            MyJsonHelper.AddVector3(jsonObj, Position, "Position");
            MyJsonHelper.AddVector3(jsonObj, Rotation, "Rotation");
            jsonObj.AddField("CustomSaveModel", GetCustomSaveModel());
            return jsonObj;
        }
    }
}
