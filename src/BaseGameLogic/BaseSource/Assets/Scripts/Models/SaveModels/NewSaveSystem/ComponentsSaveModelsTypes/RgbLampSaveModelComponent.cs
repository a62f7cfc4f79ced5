/*
 * Saves an RGB lamp's colour under the "color" key, writing it with MyJsonHelper.AddColor and
 * reading it back with GetColorField.
 */
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;

namespace Assets.Scripts.Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes
{
    public class RgbLampSaveModelComponent : ComponentOfSaveModel
    {
        public static string StringName = "electric_rgb_lamp_interactive_data";

        public RgbLampSaveModelComponent()
        {
            ComponentType = StringName;
        }
        
        /// <summary>
        /// Color is a struct, so a new record holds all-zero channels until restore or the caller
        /// sets it.
        /// </summary>
        public Color LampColor { get; set; }
        
        public override void RestoreFromJson(JSONObject componentJson)
        {
            LampColor = MyJsonHelper.GetColorField(componentJson, "color");
        }

        public override JSONObject GetSerializedJson()
        {
            var jsonRgb = new JSONObject();
            MyJsonHelper.AddColor(jsonRgb,LampColor,"color");
            return jsonRgb;
        }
    }
}
