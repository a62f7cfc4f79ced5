/*
 * Maps each SceneNames enum value to the scene name string held in the constant of the same name,
 * so callers can go from an enum value to a scene name.
 */
using UnityEngine;

namespace Models.StaticData
{
    public class GameSceneNames
    {
        public SceneNames NamesEnum;

        public const string CORE_SCENE_NAME = "";
        public const string MAIN_MENU_SCENE_NAME = "MainMenuSceneNew";
        public const string MAIN_ISLAND_SCENE_NAME = "MainIsland";
        public const string PLAYER_BASE_ISLAND_SCENE_NAME = "PlayerBaseIsland";
        public const string INTRO_SCENE_NAME = "GameIntroScene";
        public const string OIH_BUNKER_SCENE_NAME = "OihBunkerScene";
        public const string PLAYER_BIG_ISLAND_SCENE_NAME = "PlayerBigIsland";

        /// <summary>
        /// Each listed enum case returns its matching constant. The core case and any unlisted
        /// value both return string.Empty, so an empty result cannot tell an unknown value apart
        /// from the core scene.
        /// </summary>
        public static string GetSceneName(SceneNames names)
        {
            switch (names)
            {
                case SceneNames.CORE_SCENE_NAME:
                    return string.Empty;
                case SceneNames.MAIN_MENU_SCENE_NAME:
                    return GameSceneNames.MAIN_MENU_SCENE_NAME;
                case SceneNames.MAIN_ISLAND_SCENE_NAME:
                    return GameSceneNames.MAIN_ISLAND_SCENE_NAME;
                case SceneNames.PLAYER_BASE_ISLAND_SCENE_NAME:
                    return GameSceneNames.PLAYER_BASE_ISLAND_SCENE_NAME;
                case SceneNames.INTRO_SCENE_NAME:
                    return GameSceneNames.INTRO_SCENE_NAME;
                case SceneNames.OIH_BUNKER_SCENE_NAME:
                    return GameSceneNames.OIH_BUNKER_SCENE_NAME;
                case SceneNames.PLAYER_BIG_ISLAND_SCENE_NAME:
                    return GameSceneNames.PLAYER_BIG_ISLAND_SCENE_NAME;
                default:
                    return string.Empty;
            }
        }
    }
}
