/*
 * Keeps one Google Play saved-games controller in a static field, so every instance of this
 * component shares it. It is created and initialized with the game manager on the first Initialize
 * call. A warning dialog can be shown through the game manager's display manager.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Controllers
{
    public class CloudSaveController : MonoBehaviour
    {
        private static GooglePlaySavedGamesController _googleCloudSaveSystem;
        private GameManager _gameManager;

        public void Initialize(GameManager gameManager)
        {
            _gameManager = gameManager;

            // Later Initialize calls on any instance only refresh the game manager field and reuse
            // the existing saved-games controller.
            if (_googleCloudSaveSystem == null)
            {
                _googleCloudSaveSystem = new GooglePlaySavedGamesController();
                _googleCloudSaveSystem.Initialize(_gameManager);
            }
        }

        public void LoadGame()
        {
        }

        public void Save()
        {
        }

        private void OnLevelSaved(bool success)
        {
            var dialogInfo = new Dictionary<string, object>
            {
                {"text", "ui-cloud_save_successful"},
                {"title", "ui-warning"}
            };

            _gameManager.DisplayManager.ShowDialogView("WarningDialog", dialogInfo);
        }
    }
}
