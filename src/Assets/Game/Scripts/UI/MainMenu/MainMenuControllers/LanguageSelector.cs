/*
 * Shows the flag of the current language and steps to the next language on each click. Initialize
 * must run before any click, because it stores the GameManager and fills the language-to-sprite
 * map that both lookups use.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;

namespace Assets.Scripts.UI.MainMenuControllers
{
    public class LanguageSelector : UnityEngine.MonoBehaviour
    {
        public UISprite FlagSprite;
        
        private GameManager _gameManager;
        private Dictionary<string, string> _langToFlag;


        public void Initialize(GameManager gameManager)
        {
            _gameManager = gameManager;
            InitializeSprites();
            GetLanguageFromSettings();
        }

        private void GetLanguageFromSettings()
        {
            // The indexer throws KeyNotFoundException for any language name outside the nine
            // entries filled in below.
            FlagSprite.spriteName = _langToFlag[_gameManager.DataManager.SettingsManager.GetCurrentLanguage()];
        }

        /// <summary>
        /// NGUI sends OnClick to the clicked object; the settings manager advances the language and
        /// returns its name for the flag lookup.
        /// </summary>
        private void OnClick()
        {
            string name = _gameManager.DataManager.SettingsManager.SetNextLanguage();
            FlagSprite.spriteName = _langToFlag[name];
        }

        private void InitializeSprites()
        {
            _langToFlag = new Dictionary<string, string>();

            _langToFlag["English"] = "Flag_UsEng";
            _langToFlag["Russian"] = "Flag_Russia";
            _langToFlag["Italian"] = "Flag_Italy";
            _langToFlag["German"] = "Flag_Germany";
            _langToFlag["French"] = "Flag_France";
            _langToFlag["Spanish"] = "Flag_Spain";
            _langToFlag["Portuguese"] = "Flag_Portugal";
            _langToFlag["Turkish"] = "Flag_Turkey";
            _langToFlag["Polish"] = "Flag_Poland";
        }
    }
}
