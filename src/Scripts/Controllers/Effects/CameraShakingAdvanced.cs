/*
 * Shakes a camera vertically by adding an animation curve's value to the camera's starting local Y
 * each frame. Awake records that starting position. Shake only raises the IsShaking flag. Update
 * then advances the time, samples the curve and moves the camera until the cycle ends. The cycle
 * restarts from zero when Looped is set.
 */
using UnityEngine;

/// <summary>
/// Расширенный контроллер встряски камеры (с настриваемой амплитудой, скоростью и временем встряски).
/// </summary>

namespace Controllers.Effects
{
    public class CameraShakingAdvanced : MonoBehaviour
    {
        public float ShakeTime = 1f;
        public float ShakeSpeed = 1f;
        public Camera ShakedCamera;
        public AnimationCurve Curve;
        public bool IsShaking;
        public bool Looped;

        private Vector3 _initialPos;
        private float _animationTime;
        
        private void Awake()
        {
            _initialPos = ShakedCamera.transform.localPosition;
        }

        void Update()
            //На вход подается график встряски Curve, скорость встряски ShakeSpeed и время ShakeTime.
        {
            if (IsShaking)
            {
                if (_animationTime < ShakeTime)
                {
                    // ShakeSpeed scales time: with ShakeTime 1 and ShakeSpeed 2, a cycle lasts
                    // half a second. The curve is sampled at the 0..1 fraction of the cycle.
                    _animationTime += Time.deltaTime*ShakeSpeed;
                    var newPosY = Curve.Evaluate(_animationTime/ShakeTime);
                    ShakedCamera.transform.localPosition = new Vector3(_initialPos.x, _initialPos.y + newPosY, _initialPos.z);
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
            //стартуем встряску
        {
            IsShaking = true;
        }
    }
}
