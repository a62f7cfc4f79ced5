/*
 * Applies a short recoil to the view through the kickback values of the player movement
 * controller, which Initialize must supply. Each kickback tweens both values from the current
 * rotations toward a random offset with an elastic ease. Each tween's kill callback sets its
 * kickback back to zero, so cancelling leaves no offset.
 */
using Controllers.Characters.PlayerControllers;
using DG.Tweening;
using UnityEngine;

namespace Controllers.Effects
{
    public class CameraShaking : MonoBehaviour
    {
        private Vector3 _shakedVector;
        private PlayerMovementController _pmc;
        private Tweener _verticalKickbackTweener;
        private Tweener _horizontalKickbackTweener;

        public void Initialize(PlayerMovementController pmc)
        {
            _pmc = pmc;
        }

        public void Dokickback(float time = 0.2f)
        {
            // The vertical offset is 0 to 0.5, so it only adds to the rotation. The horizontal
            // offset ranges ±0.3 either way.
            var finalVerticalRotation = _pmc.RotationVertical + Random.Range(0f, 0.5f);
            var finalHorizontalRotation = _pmc.RotationHorizontal + Random.Range(-0.3f, 0.3f);

            _verticalKickbackTweener = DOTween.To(() => _pmc.RotationVertical, (value) => _pmc.KickbackVertical = value, finalVerticalRotation, time)
                .SetEase(Ease.OutElastic)
                .OnKill(() => _pmc.KickbackVertical = 0);
            _horizontalKickbackTweener = DOTween.To(() => _pmc.RotationHorizontal, (value) => _pmc.KickbackHorizontal = value, finalHorizontalRotation, time)
                .SetEase(Ease.OutElastic)
                .OnKill(() => _pmc.KickbackHorizontal = 0);
        }

        public void CancelKickback()
        {
            _verticalKickbackTweener.Kill();
            _horizontalKickbackTweener.Kill();
        }
    }
}
