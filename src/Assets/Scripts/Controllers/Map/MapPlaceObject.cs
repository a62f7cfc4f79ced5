using System.Diagnostics.CodeAnalysis;
using Assets.Scripts.Controllers.GameScenesManagement;
using Assets.Scripts.UI.UiHelpScripts;
using UnityEngine;

namespace Assets.Scripts.Controllers.Map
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
