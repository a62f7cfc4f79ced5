/*
 * Saves a vehicle that exists across scenes: its template, spawn tag, current scene, position and
 * rotation. These are layered on the component data the base class reads and writes first.
 */
using Models.SaveModels.NewSaveSystem;
using Models.Transport;
using Controllers.MainManagers;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Models.SaveModels.Transport
{
    public class GlobalVehicleSaveModel : BaseComponentsSaveModel
    {
        public static string StringName = "global_vehicle_save_model";
        public VehicleTemplate VehicleTemplate;
        public string SpawnTag;
        public string CurrentScene;
        public Vector3 Position;
        public Vector3 Rotation;

        /// <summary>
        /// Only sets the main component type; the other fields stay unset until the caller fills
        /// them.
        /// </summary>
        public GlobalVehicleSaveModel()
        {
            MainComponentType = StringName;
        }

        public GlobalVehicleSaveModel(JSONObject jsonObject) : base(jsonObject)
        {
            // A save without a template name falls back to "pickup". The name, whether read or
            // defaulted, is then looked up in the transport templates, so it has to be a key
            // there, and the serialized VehicleTemplate.Name must match such a key too.
            var vehicleName = MyJsonHelper.GetStringField(jsonObject, "VehicleTemplateName", "pickup");
            VehicleTemplate = ModelsManager.ModelsData.Transports[vehicleName];
            SpawnTag = MyJsonHelper.GetStringField(jsonObject, "SpawnTag", string.Empty);
            CurrentScene = MyJsonHelper.GetStringField(jsonObject, "CurrentScene", string.Empty);
            // Position and rotation use lowercase keys, unlike the other fields; GetSerializedJson
            // writes the same keys.
            Position = MyJsonHelper.GetVector3Field(jsonObject, "position");
            Rotation = MyJsonHelper.GetVector3Field(jsonObject, "rotation");
        }
    
        public override JSONObject GetSerializedJson()
        {
            JSONObject json = base.GetSerializedJson();
            
            json.AddField("VehicleTemplateName", VehicleTemplate.Name);
            json.AddField("SpawnTag", SpawnTag);
            json.AddField("CurrentScene", CurrentScene);
            MyJsonHelper.AddVector3(json, Position, "position");
            MyJsonHelper.AddVector3(json, Rotation, "rotation");
            
            return json;
        }
    }
}
