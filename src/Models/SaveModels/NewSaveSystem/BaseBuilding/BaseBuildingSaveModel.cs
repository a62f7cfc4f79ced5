/*
 * Save form of a placed base building: position, rotation, remaining resources per name and build
 * state, added on top of the common component save fields.
 */
using System.Collections.Generic;
using Controllers.World.BaseBuildings;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Models.SaveModels
{
    public class BaseBuildingSaveModel :NewSaveSystem.BaseComponentsSaveModel
    {
        public static string StringName = "base_building_save_model";
        public Vector3 Position;
        public Vector3 Rotation;
        /// <summary>
        /// Written as the enum member's name and read back through BaseBuilding.CastDictionary.
        /// </summary>
        public BaseBuilding.BaseBuildingState State;
        public Dictionary<string, int> ResourcesRemains;

        public BaseBuildingSaveModel()
        {
            // Sets the type that is written as "main_component_type".
            MainComponentType = StringName;
        }

        public BaseBuildingSaveModel(JSONObject jsonObject) : base(jsonObject)
        {
            Position = MyJsonHelper.GetVector3Field(jsonObject, "position");
            Rotation = MyJsonHelper.GetVector3Field(jsonObject, "rotation");
            ResourcesRemains = MyJsonHelper.GetDictStringInt(jsonObject, "resources_remains");
            // The state string must be a key in BaseBuilding.CastDictionary, or the lookup throws.
            State = BaseBuilding.CastDictionary[jsonObject["base_building_state"].str];
        }

        public override JSONObject GetSerializedJson()
        {
            var baseJson = base.GetSerializedJson();
            MyJsonHelper.AddVector3(baseJson, Position, "position");
            MyJsonHelper.AddVector3(baseJson, Rotation, "rotation");
            // Uses the same "resources_remains" key that GetDictStringInt reads on load.
            MyJsonHelper.AddDictionaryStringInt(baseJson, ResourcesRemains, "resources_remains");
            // Saved as the enum member's name; loading maps that text back through CastDictionary.
            baseJson.AddField("base_building_state", State.ToString());
            return baseJson;
        }
    }
}
