/*
 * Stores an object's position and rotation as two Vector3 values under position and rotation. It
 * uses the MyJsonHelper pair AddVector3 and GetVector3Field, so saving and restoring share one
 * layout.
 */
using UnityEngine;
using Tools.WorkWithFiles;

namespace Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes
{
    public class MainDataSaveModelComponent : ComponentOfSaveModel
    {
        public static string StringName = "main_data";

        public Vector3 Position;
        /// <summary>
        /// Rotation is kept as a Vector3, not a Quaternion, so only three components are written
        /// for it.
        /// </summary>
        public Vector3 Rotation;    
        
        public MainDataSaveModelComponent()
        {
            ComponentType = StringName;
        }
        
        public override void RestoreFromJson(JSONObject componentJson)
        {
            Position = MyJsonHelper.GetVector3Field(componentJson, "position");
            Rotation = MyJsonHelper.GetVector3Field(componentJson, "rotation");
        }

        public override JSONObject GetSerializedJson()
        {
            JSONObject compJson = new JSONObject();
            MyJsonHelper.AddVector3(compJson, Position, "position");
            MyJsonHelper.AddVector3(compJson, Rotation, "rotation");
            return compJson;
        }
    }
}
