/*
 * Saves an object's position and rotation as two Vector3 values, written and read through
 * MyJsonHelper under "position" and "rotation".
 */
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;

namespace Assets.Scripts.Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes
{
    public class MainDataSaveModelComponent : ComponentOfSaveModel
    {
        public static string StringName = "main_data";

        public Vector3 Position;
        /// <summary>
        /// Rotation is kept as a Vector3 like Position, so both go through the same pair of helper
        /// calls.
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
            var jsonMainData = new JSONObject();
            MyJsonHelper.AddVector3(jsonMainData, Position, "position");
            MyJsonHelper.AddVector3(jsonMainData, Rotation, "rotation");
            return jsonMainData;
        }
    }
}
