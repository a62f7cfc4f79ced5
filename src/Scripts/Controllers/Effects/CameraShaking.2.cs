/*
 * While _shake is set, each frame steps a counter by 0.1 and writes the curve value at counter
 * times speed into the camera's local Z rotation. Shake starts this, and once the counter reaches
 * 1 the effect stops, or it restarts if Looped is set.
 */
using UnityEngine;

namespace Assets.Scripts.Controllers.Effects
{
    public class CameraShaking : MonoBehaviour
    {
        public Camera ShakedCamera;
        public AnimationCurve Curve;

        public bool _shake;
        public bool Looped;

        private float x, val;

        [Range(0.0f, 2.0f)]
        public float speed = 1.0f;

        private void Update()
        {
            if (_shake)
            {
                if (x >= 1)
                {
                    if (!Looped)
                    {
                        _shake = false;
                    }
                    else
                    {
                        x = 0;
                    }
                }
                // The step is per frame, not per second, so one pass takes about ten frames at any
                // frame rate.
                x += 0.1f;
                val = Curve.Evaluate(x * speed);
                Vector3 e = ShakedCamera.transform.localEulerAngles;
                ShakedCamera.transform.localEulerAngles = new Vector3(e.x, e.y, val);
            }
            else
            {
                // While idle, the counter is held at zero, so the next Shake starts from the
                // beginning of the curve.
                x = 0;
            }
        }

        public void Shake()
        {
            _shake = true;
        }
    }
}
