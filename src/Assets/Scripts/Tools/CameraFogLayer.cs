using UnityEngine;

namespace Tools
{
    /// <summary>
    /// Distance fog drawn by a camera: its colour and the distances where it starts and where it is full.
    /// </summary>
    public class CameraFogLayer : MonoBehaviour
    {
        public Color FogColor = Color.gray;
        public float FogStartDistance;
        public float FogEndDistance = 100f;
    }
}
