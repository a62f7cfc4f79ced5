/*
 * Shows a flag sprite for the current game language and moves to the next language on each click.
 * OnInitialize hooks the click on Root, caches the settings manager, builds the language-to-flag
 * table and then sets the first flag. The table has to exist before any lookup, because both the
 * first flag and every click index it by the language name that the settings manager returns.
 */
namespace UI.MainMenuUi.MainMenuOthers
{
    using Models.GameSettings;
    using System.Collections.Generic;
    using UI.GameUi.HUD;
    using UnityEngine;

    public class LanguageSelector : UiBaseWidget
    {
        [SerializeField]
        private UISprite _flagSprite;

        private Dictionary<string, string> _langToFlag;
        private SettingsManager _settingsManager;

        protected override void OnInitialize()
        {
            UIEventListener.Get(Root).onClick += OnWidgetClicked;

            _settingsManager = GameManager.DataManager.ResourcesManager.SettingsManager;

            InitializeSprites();
            GetLanguageFromSettings();
        }

        private void GetLanguageFromSettings()
        {
            // This is an indexer lookup, so a language name outside the nine keys throws
            // KeyNotFoundException.
            _flagSprite.spriteName = _langToFlag[_settingsManager.GetCurrentLanguage()];
        }

        private void OnWidgetClicked(GameObject go)
        {
            // The next language comes from the settings manager, and this widget only maps the
            // returned name to a flag sprite.
            string newLanguage = _settingsManager.SetAndReturnNextLanguage();

            _flagSprite.spriteName = _langToFlag[newLanguage];
        }

        private void InitializeSprites()
        {
            _langToFlag = new Dictionary<string, string>();

            _langToFlag["English"]  = "Flag_UsEng";
            _langToFlag["Russian"] = "Flag_Russia";
            _langToFlag["Italian"] = "Flag_Italy";
            _langToFlag["German"]  = "Flag_Germany";
            _langToFlag["French"] = "Flag_France";
            _langToFlag["Spanish"] = "Flag_Spain";
            _langToFlag["Portuguese"] = "Flag_Portugal";
            _langToFlag["Turkish"] = "Flag_Turkey";
            _langToFlag["Polish"] = "Flag_Poland";
        }
    }
}
