using System;
using UnityEngine;

namespace Utility
{
    /// <summary>
    /// Top-down camera over a map: it stays inside its bounds, looks at points, and reports taps on the screen.
    /// </summary>
    public class ControlTopDownCameraByTouch : MonoBehaviour
    {
        // Min and max of the camera position on each axis.
        public float[] BoundsX = { -100f, 100f };
        public float[] BoundsY = { 10f, 100f };
        public float[] BoundsZ = { -100f, 100f };

        public Camera Camera;

        public Action<Vector2> OnTapAction;

        private void Update()
        {
            if (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Ended && OnTapAction != null)
            {
                OnTapAction(Input.GetTouch(0).position);
            }
        }

        public bool RaycastFromPosition(Vector2 screenPosition, out RaycastHit hitInfo)
        {
            var camera = Camera != null ? Camera : GetComponent<Camera>();
            if (camera == null)
            {
                hitInfo = new RaycastHit();
                return false;
            }

            return Physics.Raycast(camera.ScreenPointToRay(screenPosition), out hitInfo);
        }

        public void LookAtPoint(Vector3 point)
        {
            var position = transform.position;
            position.x = Mathf.Clamp(point.x, BoundsX[0], BoundsX[1]);
            position.z = Mathf.Clamp(point.z, BoundsZ[0], BoundsZ[1]);
            position.y = Mathf.Clamp(position.y, BoundsY[0], BoundsY[1]);
            transform.position = position;
        }
    }
}
