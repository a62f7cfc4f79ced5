/*
 * Stores the map place name and the local position and rotation last passed to
 * UpdateLocalPositoin. It moves nothing itself; it only exposes these values for reading.
 */
using UnityEngine;

namespace Controllers.Map
{
    public class MapPlayerController : MonoBehaviour
    {
        public string MapPlaceName { get; private set; }
        public Vector3 LocalPosition { get; private set; }
        public Vector3 LocalRotation { get; private set; }

        public void UpdateLocalPositoin(string mapPlaceName, Vector3 localPosition, Vector3 localRotation)
        {
            MapPlaceName = mapPlaceName;
            LocalPosition = localPosition;
            LocalRotation = localRotation;
        }
    }
}
