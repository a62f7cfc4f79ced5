/*
 * Graphics options that start from a preset and can then be changed one by one. SetPreset
 * overwrites every value from the preset. Read applies a saved preset first and then any saved
 * single values on top, so a custom change survives a save and load. ToJson writes the preset name
 * as text plus every value, which is the shape Read expects.
 */
using System;
using Tools.WorkWithFiles;

namespace Models.GameSettings
{
    /// <summary>
    /// Graphics part of the settings: a preset sets the values, which the options dialog can then change one by one.
    /// </summary>
    public class GraphicsSettings
    {
        public GraphicsPresets PresetType { get; private set; }
        public int ShadowsQuality { get; set; }
        public float DrawDistance { get; set; }
        public float GrassAmount { get; set; }
        public int WaterQuality { get; set; }
        public bool ShowHitParticles { get; set; }
        public bool UseHighQualityExplosions { get; set; }

        public void SetPreset(GraphicsPresets preset)
        {
            PresetType = preset;
            // The enum value is the quality level: Low 0, Medium 1, High 2, Ultra 3.
            ShadowsQuality = (int)preset;
            // Low gives 0, Medium 0.5, High and Ultra 1.
            DrawDistance = preset == GraphicsPresets.Low ? 0f : preset == GraphicsPresets.Medium ? 0.5f : 1f;
            // Low gives 0, Medium 0.25, High 0.5, Ultra 1.
            GrassAmount = preset == GraphicsPresets.Low ? 0f : preset == GraphicsPresets.Medium ? 0.25f : preset == GraphicsPresets.High ? 0.5f : 1f;
            WaterQuality = (int)preset;
            ShowHitParticles = preset != GraphicsPresets.Low;
            UseHighQualityExplosions = preset == GraphicsPresets.High || preset == GraphicsPresets.Ultra;
        }

        public void Read(JSONObject json)
        {
            if (json.HasField("PresetType"))
            {
                // Enum.Parse is case-sensitive and throws ArgumentException for a name that is not
                // in GraphicsPresets, such as "medium".
                SetPreset((GraphicsPresets)Enum.Parse(typeof(GraphicsPresets), json.GetStringField("PresetType")));
            }

            // These reads come after SetPreset so saved values win over the preset's. PresetType
            // still names the preset even when the values differ from it.
            ShadowsQuality = json.GetIntField("ShadowsQuality", ShadowsQuality);
            DrawDistance = json.GetFloatField("DrawDistance", DrawDistance);
            GrassAmount = json.GetFloatField("GrassAmount", GrassAmount);
            WaterQuality = json.GetIntField("WaterQuality", WaterQuality);
            ShowHitParticles = MyJsonHelper.GetBoolField(json, "ShowHitParticles", ShowHitParticles);
            UseHighQualityExplosions = MyJsonHelper.GetBoolField(json, "UseHighQualityExplosions", UseHighQualityExplosions);
        }

        public JSONObject ToJson()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("PresetType", PresetType.ToString());
            json.AddField("ShadowsQuality", ShadowsQuality);
            json.AddField("DrawDistance", DrawDistance);
            json.AddField("GrassAmount", GrassAmount);
            json.AddField("WaterQuality", WaterQuality);
            json.AddField("ShowHitParticles", ShowHitParticles);
            json.AddField("UseHighQualityExplosions", UseHighQualityExplosions);
            return json;
        }
    }
}
