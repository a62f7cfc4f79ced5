/*
 * Translates SceneNames enum values into the scene name strings kept as constants in
 * GameSceneNames. The lookup is static, so callers need no instance.
 */
using Assets.Scripts.Controllers;

namespace Assets.Scripts.Models.StaticData
{
    public class GameSceneNames
    {
        public SceneNames NamesEnum;
        #region Scenes

        public const string CORE_SCENE_NAME = "";
        public const string MAIN_MENU_SCENE_NAME = "MainMenuSceneNew";
        public const string MAIN_ISLAND_SCENE_NAME = "MainIsland";
        public const string PLAYER_BASE_ISLAND_SCENE_NAME = "PlayerBaseIsland";
        public const string INTRO_SCENE_NAME = "GameIntroScene";
        public const string OIH_BUNKER_SCENE_NAME = "OihBunkerScene";

        #endregion

        /// <summary>
        /// Each case returns the constant of the same name. An enum value with no case falls to
        /// default and yields string.Empty, so a new SceneNames member also needs its own constant
        /// and case here.
        /// </summary>
        public static string GetSceneName(SceneNames names)
        {
            switch (names)
            {
                case SceneNames.CORE_SCENE_NAME:
                    return CORE_SCENE_NAME;
                case SceneNames.MAIN_MENU_SCENE_NAME:
                    return MAIN_MENU_SCENE_NAME;
                case SceneNames.MAIN_ISLAND_SCENE_NAME:
                    return MAIN_ISLAND_SCENE_NAME;
                case SceneNames.PLAYER_BASE_ISLAND_SCENE_NAME:
                    return PLAYER_BASE_ISLAND_SCENE_NAME;
                case SceneNames.INTRO_SCENE_NAME:
                    return INTRO_SCENE_NAME;
                case SceneNames.OIH_BUNKER_SCENE_NAME:
                    return OIH_BUNKER_SCENE_NAME;
                default:
                    return string.Empty;
            }
        }
    }
}
