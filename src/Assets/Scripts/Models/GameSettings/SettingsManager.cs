/*
 * Keeps the interface language and the settings preset in PlayerPrefs. CurrentPreset is built on
 * first access from the default entry of ModelsData.GameSettingsPresets, merged with the saved
 * JSON. After that the same object is changed in place and written back by SaveSettings.
 * Initialize pushes the stored language into Localization, and ApplySettingsInGameLevel pushes the
 * sound and auto-aim values into the running level.
 */
using System.Collections.Generic;
using Controllers;
using Controllers.MainManagers.ModelsManager;
using UnityEngine;

namespace Models.GameSettings
{
    /// <summary>
    /// The player's settings, kept in PlayerPrefs: the interface language and the settings preset (graphics, sound, controls).
    /// </summary>
    public class SettingsManager
    {
        private const string LanguageKey = "settings_language";
        private const string PresetKey = "settings_preset";
        private const string DefaultPresetName = "default";

        /// <summary>
        /// The order of this list is the order SetAndReturnNextLanguage cycles through.
        /// </summary>
        private readonly List<string> _languages = new List<string>
        {
            "English", "Russian", "Italian", "German", "French", "Spanish", "Portuguese", "Turkish", "Polish"
        };

        private GameSettingsPreset _currentPreset;

        /// <summary>
        /// The settings in use: the default preset of the GameSettingsPresets reference with the player's saved changes.
        /// </summary>
        public GameSettingsPreset CurrentPreset
        {
            get
            {
                if (_currentPreset == null)
                {
                    GameSettingsPreset defaultPreset;
                    // The reference default is serialized and read into a new object, so changes
                    // to CurrentPreset never alter the reference entry. Without a default entry,
                    // an empty object leaves only the built-in defaults.
                    var defaults = ModelsData.GameSettingsPresets.TryGetValue(DefaultPresetName, out defaultPreset)
                        ? defaultPreset.ToJson()
                        : new JSONObject(JSONObject.Type.OBJECT);
                    _currentPreset = new GameSettingsPreset(defaults, PlayerPrefs.GetString(PresetKey, string.Empty));
                }

                return _currentPreset;
            }
        }

        public void Initialize()
        {
            Localization.language = GetCurrentLanguage();
        }

        public string GetCurrentLanguage()
        {
            var language = PlayerPrefs.GetString(LanguageKey, "English");
            // A stored name that is not in the list, such as one from a removed language, falls
            // back to English.
            return _languages.Contains(language) ? language : "English";
        }

        public string SetAndReturnNextLanguage()
        {
            var index = _languages.IndexOf(GetCurrentLanguage());
            // The index wraps around: from Polish (index 8), (8 + 1) % 9 = 0 gives English.
            var language = _languages[(index + 1) % _languages.Count];

            PlayerPrefs.SetString(LanguageKey, language);
            PlayerPrefs.Save();
            Localization.language = language;

            return language;
        }

        /// <summary>
        /// Changes to CurrentPreset live only in memory until this writes them as JSON.
        /// </summary>
        public void SaveSettings()
        {
            PlayerPrefs.SetString(PresetKey, CurrentPreset.ToJson().ToString());
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Applies the settings that act at once: music and sound volumes, and the level's player's auto-aim.
        /// </summary>
        public void ApplySettingsInGameLevel()
        {
            var soundManager = SoundManager.Instance;
            if (soundManager != null)
            {
                // Muting sets volume 0, otherwise full volume 1; there is no level in between.
                soundManager.SetCommonMusicVolume(CurrentPreset.MuteMusic ? 0f : 1f);
                soundManager.SetCommonFxVolume(CurrentPreset.MuteSounds ? 0f : 1f);
            }

            // Only the player is checked here; the chain leading to it is expected to exist.
            var player = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;
            if (player != null)
            {
                player.PlayerEquipmentController.AutoAimEnabled = CurrentPreset.AutoAimEnabled;
            }
        }
    }
}
