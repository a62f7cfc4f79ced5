/*
 * Holds the scene data and scene bounds rectangle given to a map place through SetData, so that
 * other map code can read them from the place object.
 */
using System.Diagnostics.CodeAnalysis;
using Controllers.GameScenesManagement;
using UI.UiHelpScripts;
using UnityEngine;

namespace Controllers.Map
{
    public class MapPlaceObject : MonoBehaviour
    {
        public GameSceneData PlaceData { get; set; }
        public Rect SceneBounds { get; set; }
        public void SetData(GameSceneData sceneData, Rect sceneBounds)
        {
            PlaceData = sceneData;
            SceneBounds = sceneBounds;
        }
    }
}
