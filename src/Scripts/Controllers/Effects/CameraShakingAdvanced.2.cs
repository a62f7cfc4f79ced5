/*
 * Bobs a camera up and down by sampling an animation curve over normalized time while IsShaking is
 * set. Shake starts one pass; with Looped set, the timer restarts and the pass repeats until
 * IsShaking is cleared.
 */
using UnityEngine;

namespace Assets.Scripts.Controllers.Effects
{
    public class CameraShakingAdvanced : MonoBehaviour
    {
        public Camera ShakedCamera;
        public AnimationCurve Curve;
        public bool IsShaking;
        public bool Looped;

        public float ShakeTime = 1;
        public float ShakeSpeed = 1;

        private Vector3 _initialPos;

        private float _animationTime;

        private void Awake()
        {
            // Curve values are offsets added to this starting Y; X and Z stay fixed.
            _initialPos = ShakedCamera.transform.localPosition;
        }

        private void Update()
        {
            if (IsShaking)
            {
                if (_animationTime < ShakeTime)
                {
                    // ShakeSpeed scales time: with ShakeTime 1 and a speed of 2, a pass completes
                    // in half a second.
                    _animationTime += Time.deltaTime * ShakeSpeed;
                    float value = Curve.Evaluate(_animationTime / ShakeTime);
                    ShakedCamera.transform.localPosition = new Vector3(_initialPos.x, _initialPos.y + value, _initialPos.z);
                }
                else
                {
                    if (!Looped)
                    {
                        IsShaking = false;
                    }
                    _animationTime = 0;
                }
            }
        }

        public void Shake()
        {
            IsShaking = true;
        }
    }
}
