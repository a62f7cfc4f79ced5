/*
 * The kinds of content of a level, from skybox and weather to map bounds.
 */
namespace Controllers.GameScenesManagement
{
    public enum LevelContentType
    {
        SkyboxAndWeather,
        Terrain,
        AmbientSoundType,
        GroundPlacedItems,
        Constructions,
        Transport,
        PrePlacedBuilding,
        MapBounds,
        Enviroment
    }
}
