/*
 * Saves an RGB lamp's colour as a single Color under color, written with MyJsonHelper.AddColor and
 * read back with GetColorField.
 */
using UnityEngine;
using Tools.WorkWithFiles;

namespace Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes
{
    public class RgbLampSaveModelComponent : ComponentOfSaveModel
    {
        public static string StringName = "electric_rgb_lamp_interactive_data";

        public RgbLampSaveModelComponent()
        {
            ComponentType = StringName;
        }

        public Color LampColor { get; set; }

        /// <summary>
        /// Unlike the id reads in the other components, no fallback value is passed here, so what a
        /// missing color yields is left to GetColorField.
        /// </summary>
        public override void RestoreFromJson(JSONObject componentJson)
        {
            LampColor = MyJsonHelper.GetColorField(componentJson, "color");
        }

        public override JSONObject GetSerializedJson()
        {
            JSONObject compJson = new JSONObject();
            MyJsonHelper.AddColor(compJson, LampColor, "color");
            return compJson;
        }
    }
}
