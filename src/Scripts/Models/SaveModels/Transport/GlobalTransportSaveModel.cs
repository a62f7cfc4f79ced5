/*
 * Base save record for a transport: id, name, scene, position and rotation, plus a
 * subclass-specific payload under "CustomSaveModel". Subclasses supply that payload, restore it
 * and name their type tag. To load, CreateModelFromSaveType picks the subclass from
 * "TypeSaveModel", and SetSaveModel then fills it. GetSerializedJson writes the same tag, so the
 * saved JSON recreates the same subclass.
 */
using System;
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;

namespace Assets.Scripts.Models.SaveModels.Transport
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
            var type = json.GetStringField("TypeSaveModel");
            return CreateModelFromSaveType(type);
        }

        /// <summary>
        /// Only the boat and car type strings are recognized. Any other value returns null, so
        /// callers must check for null before calling SetSaveModel.
        /// </summary>
        public static GlobalTransportSaveModel CreateModelFromSaveType(String type)
        {
            if (type == GlobalBoatSaveModel.Type)
                return new GlobalBoatSaveModel();
            if (type == GlobalCarSaveModel.Type)
                return new GlobalCarSaveModel();
            return null;
        }

        public void SetSaveModel(JSONObject json)
        {
            TransportId = json.GetStringField("TransportId");
            TransportName = json.GetStringField("TransportName");
            CurrentScene = json.GetStringField("CurrentScene");
            Position = json.GetVector3Field("Position");
            Rotation = json.GetVector3Field("Rotation");

            // The custom payload is restored only when the field exists and is not JSON null.
            // Saves without it still load the base fields.
            if (json.HasField("CustomSaveModel"))
                if (!json["CustomSaveModel"].IsNull)
                {
                    RestoreCustomSaveModel(json["CustomSaveModel"]);
                }
        }

        public JSONObject GetSerializedJson()
        {
            JSONObject serializeModel = new JSONObject();
            serializeModel.AddField("TransportId", TransportId);
            serializeModel.AddField("TransportName", TransportName);
            serializeModel.AddField("TypeSaveModel", GetSaveModelType());
            serializeModel.AddField("CurrentScene", CurrentScene);
            serializeModel.AddVector3(Position, "Position");
            serializeModel.AddVector3(Rotation, "Rotation");

            serializeModel.AddField("CustomSaveModel", GetCustomSaveModel());

            return serializeModel;
        }
    }
}
