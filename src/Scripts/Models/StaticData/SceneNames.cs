namespace Models.StaticData
{
    // The game's scenes, named after the GameSceneNames constants that hold their scene names.
    public enum SceneNames
    {
        CORE_SCENE_NAME,
        MAIN_MENU_SCENE_NAME,
        MAIN_ISLAND_SCENE_NAME,
        PLAYER_BASE_ISLAND_SCENE_NAME,
        INTRO_SCENE_NAME,
        OIH_BUNKER_SCENE_NAME,
        PLAYER_BIG_ISLAND_SCENE_NAME
    }
}
