/*
 * Creates and starts the references, the asset paths component and the settings in a fixed order;
 * both properties stay null until Initialize has run.
 */
using Controllers.MainManagers.GameReferences;
using Models.GameSettings;

namespace Controllers.MainManagers
{
    /// <summary>
    /// Loads the game references (JSON) and the prefab paths, and keeps the player's settings.
    /// </summary>
    public class ResourcesManager
    {
        public ReferencesManager ReferencesManager { get; private set; }
        public SettingsManager SettingsManager { get; private set; }

        public void Initialize(GameManager gameManager)
        {
            ReferencesManager = new ReferencesManager();
            ReferencesManager.Initialize(gameManager);
            ReferencesManager.LoadReferencesDevMode();

            // The asset component is added to the GameManager's object and is handed the
            // references only after LoadReferencesDevMode has filled them, so these calls keep
            // this order.
            var assetResourcesManager = gameManager.gameObject.AddComponent<AssetResourcesManager>();
            assetResourcesManager.Initialize(ReferencesManager);

            SettingsManager = new SettingsManager();
            SettingsManager.Initialize();
        }
    }
}
