using System.Collections.Generic;
using UnityEngine;

namespace Models.GameSettings
{
    /// <summary>
    /// The player's settings, kept in PlayerPrefs: for now the interface language.
    /// </summary>
    public class SettingsManager
    {
        private const string LanguageKey = "settings_language";

        private readonly List<string> _languages = new List<string>
        {
            "English", "Russian", "Italian", "German", "French", "Spanish", "Portuguese", "Turkish", "Polish"
        };

        public void Initialize()
        {
            Localization.language = GetCurrentLanguage();
        }

        public string GetCurrentLanguage()
        {
            var language = PlayerPrefs.GetString(LanguageKey, "English");
            return _languages.Contains(language) ? language : "English";
        }

        public string SetAndReturnNextLanguage()
        {
            var index = _languages.IndexOf(GetCurrentLanguage());
            var language = _languages[(index + 1) % _languages.Count];

            PlayerPrefs.SetString(LanguageKey, language);
            PlayerPrefs.Save();
            Localization.language = language;

            return language;
        }
    }
}
