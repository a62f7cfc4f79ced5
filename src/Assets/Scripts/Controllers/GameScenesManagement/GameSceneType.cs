/*
 * Scene kinds; after loading, anything but GameLevel opens the global map.
 */
namespace Controllers.GameScenesManagement
{
    public enum GameSceneType
    {
        Core,
        GameLevel,
        GlobalWorld
    }
}
