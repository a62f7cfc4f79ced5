/*
 * Labels for the main game logic's states, from initialization to a level or the map.
 */
namespace Controllers.MainManagers
{
    public enum GameState
    {
        GameLogicInitializationState,
        GameLogicLoadingSceneState,
        GameLogicOnLevelLoadState,
        GameLogicRestoreLevelFromSaveState,
        GameLogicLocalLevelState,
        GameLogicGlobalMapState
    }
}
