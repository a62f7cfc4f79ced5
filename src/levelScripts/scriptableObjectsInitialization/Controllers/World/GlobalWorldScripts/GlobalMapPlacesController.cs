/*
 * Builds a lookup from scene key to GlobalMapPlace for every scene marked Static in the loaded
 * scenes data, once at construction, and answers lookups by scene name.
 */
using System.Collections.Generic;
using Controllers.GameScenesManagement;
using Controllers.Map;
using Controllers.MainManagers;
using UnityEngine;

namespace Controllers.World.GlobalWorldScripts
{
    public class GlobalMapPlacesController
    {
        /// <summary>
        /// Filled only by the constructor; keys are the scene-data keys, which
        /// GetMapPlaceBySceneName treats as scene names.
        /// </summary>
        public Dictionary<string, GlobalMapPlace> GlobalMapPlaces = new Dictionary<string, GlobalMapPlace>();

        #region MyRegion

        public GlobalMapPlacesController()
        {
            CrateStaticMapPlaceObjects();
        }

        #endregion

        #region MyRegion

        private void CrateStaticMapPlaceObjects()
        {
            foreach (var modelData in ModelsManager.ModelsData.ScenesData)
            {
                GameSceneData gameSceneData = modelData.Value;
                if (gameSceneData.SceneMapType == SceneMapType.Static)
                {
                    // A key already present is logged and skipped, so the first place created for
                    // that key is kept.
                    if (GlobalMapPlaces.ContainsKey(modelData.Key))
                    {
                        Debug.LogError("Already have this map place");
                        continue;
                    }
                    GlobalMapPlace globalMapPlace = new GlobalMapPlace(gameSceneData);
                    GlobalMapPlaces.Add(modelData.Key, globalMapPlace);

                }
            }
        }

        /// <summary>
        /// Returns null for unknown or non-static scenes instead of throwing, so callers must check
        /// the result.
        /// </summary>
        public GlobalMapPlace GetMapPlaceBySceneName(string sceneName)
        {
            if (GlobalMapPlaces.ContainsKey(sceneName))
            {
                return GlobalMapPlaces[sceneName];
            }
            return null;

        }

        #endregion


    }
}
