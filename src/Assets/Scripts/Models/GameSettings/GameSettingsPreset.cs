/*
 * Builds a settings object in three layers. First come built-in defaults: medium graphics,
 * sensitivity 1 and every flag false. Then come the fields found in the reference JSON, then those
 * in the player's saved JSON. Each Read keeps the current value when a field is absent, so each
 * layer overrides only the fields it names. ToJson writes every field, so its output can be passed
 * back in as savedSettings.
 */
using Tools.WorkWithFiles;

namespace Models.GameSettings
{
    /// <summary>
    /// A set of game settings: read from an entry of the GameSettingsPresets reference, then from the player's saved
    /// settings (a JSON string) when there are any.
    /// </summary>
    public class GameSettingsPreset
    {
        public GameSettingsPreset(JSONObject json, string savedSettings)
        {
            // GraphicsSettings must exist before Read runs, since Read only merges values into it.
            GraphicsSettings = new GraphicsSettings();
            GraphicsSettings.SetPreset(GraphicsPresets.Medium);
            ControlSensivity = 1f;

            Read(json);
            // A null or empty saved string skips the player layer, leaving the reference values.
            if (!string.IsNullOrEmpty(savedSettings))
            {
                Read(new JSONObject(savedSettings));
            }
        }

        public float ControlSensivity { get; set; }
        public bool MuteMusic { get; set; }
        public bool MuteSounds { get; set; }
        public bool DisableVibrate { get; set; }
        public bool UseGroundplacedRigidbody { get; set; }
        public bool AutoAimEnabled { get; set; }
        public GraphicsSettings GraphicsSettings { get; private set; }

        private void Read(JSONObject json)
        {
            ControlSensivity = json.GetFloatField("ControlSensivity", ControlSensivity);
            MuteMusic = MyJsonHelper.GetBoolField(json, "MuteMusic", MuteMusic);
            MuteSounds = MyJsonHelper.GetBoolField(json, "MuteSounds", MuteSounds);
            DisableVibrate = MyJsonHelper.GetBoolField(json, "DisableVibrate", DisableVibrate);
            UseGroundplacedRigidbody = MyJsonHelper.GetBoolField(json, "UseGroundplacedRigidbody", UseGroundplacedRigidbody);
            AutoAimEnabled = MyJsonHelper.GetBoolField(json, "AutoAimEnabled", AutoAimEnabled);
            // Without this field, the graphics keep the values set so far. With it,
            // GraphicsSettings.Read applies any named preset first and then the single values.
            if (json.HasField("GraphicsSettings"))
            {
                GraphicsSettings.Read(json["GraphicsSettings"]);
            }
        }

        /// <summary>
        /// Every field is written, including defaults, so reading this JSON back gives the same
        /// values.
        /// </summary>
        public JSONObject ToJson()
        {
            var json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("ControlSensivity", ControlSensivity);
            json.AddField("MuteMusic", MuteMusic);
            json.AddField("MuteSounds", MuteSounds);
            json.AddField("DisableVibrate", DisableVibrate);
            json.AddField("UseGroundplacedRigidbody", UseGroundplacedRigidbody);
            json.AddField("AutoAimEnabled", AutoAimEnabled);
            json.AddField("GraphicsSettings", GraphicsSettings.ToJson());
            return json;
        }
    }
}
