/*
 * Links a scene to its place on the global map, keeping the scene's map bounds and turning
 * positions inside the scene into map positions.
 */
using Controllers.GameScenesManagement;
using UnityEngine;

namespace Controllers.Map
{
    public class GlobalMapPlace
    {
        public GlobalMapPlace(GameSceneData sceneData)
        {
            PlaceData = sceneData;
            SceneBounds = (Rect)sceneData.GetLevelContent(LevelContentType.MapBounds);
        }

        public GameSceneData PlaceData { get; set; }
        public Rect SceneBounds { get; set; }

        public Vector3 LocalToGlobalPosition(Vector3 localPosition)
        {
            Vector2 offset = PlaceData.PositionOnMap;
            // Local coordinates are divided by 1000 and then shifted by the scene's map offset,
            // whose 2D y becomes world z. For example, local (2000, 0, 500) with offset (3, 4)
            // gives (5, 0, 4.5).
            return localPosition / 1000 + new Vector3(offset.x, 0, offset.y);
        }
    }
}
