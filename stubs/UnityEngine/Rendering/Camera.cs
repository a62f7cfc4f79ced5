// Stand-in for the Unity engine (UnityEngine): Camera. A holder of the camera's settings; nothing is drawn.
// Rays are computed from the camera's transform and field of view.
namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Depth = 3,
        Nothing = 4
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        /// <summary>
        /// This is left at 0, a value that no member here names. A new camera in Unity clears to
        /// the skybox instead.
        /// </summary>
        public CameraClearFlags clearFlags;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);

        public static Camera main
        {
            get
            {
                Camera[] cameras = FindObjectsOfType<Camera>();
                if (cameras == null)
                {
                    return null;
                }
                foreach (Camera camera in cameras)
                {
                    if (camera != null && camera.isActiveAndEnabled && camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public Ray ViewportPointToRay(Vector3 position)
        {
            float aspect = Aspect();
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * tan * aspect, (position.y - 0.5f) * 2f * tan, 1f);
            Vector3 direction = transform.rotation * local;
            return new Ray(transform.position + direction * nearClipPlane, direction);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float width = Screen.width > 0 ? Screen.width : 1f;
            float height = Screen.height > 0 ? Screen.height : 1f;
            return ViewportPointToRay(new Vector3(position.x / width, position.y / height, position.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float depth = Mathf.Abs(local.z) > 1e-6f ? local.z : 1e-6f;
            float x = (local.x / (depth * tan * Aspect()) * 0.5f + 0.5f) * Screen.width;
            float y = (local.y / (depth * tan) * 0.5f + 0.5f) * Screen.height;
            return new Vector3(x, y, local.z);
        }

        private static float Aspect()
        {
            return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;
        }
    }
}
