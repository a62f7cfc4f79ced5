/*
 * Rights a tipped vehicle by setting its roll to zero, but only when its roll or its pitch is more
 * than 50 degrees either way.
 */
using UI.UiHelpScripts;
using UnityEngine;

namespace Controllers.World.Technics.TransportCustomization
{
    public class CarResetRotationController: MonoBehaviour
    {
        private Transform _cachedTransform;

        public void Initialize(Transform controlledTransform)
        {
            // If no transform is given, this object's own transform is used.
            if (controlledTransform != null)
            {
                _cachedTransform = controlledTransform;
            }
            else
            {
                _cachedTransform = transform;
            }
        }

        public bool Respawn()
        {
            if (NeedRespawn())
            {
                ResetRotation();
                return true;
            }

            return false;
        }

        private void ResetRotation()
        {
            // Only roll (z) is cleared, and pitch and heading are kept. A car tipped only on pitch
            // passes the check in Respawn but keeps its pitch.
            var eulerAngle = _cachedTransform.localEulerAngles;
            eulerAngle.z = 0;

            _cachedTransform.localEulerAngles = eulerAngle;
        }

        private bool NeedRespawn()
        {
            // Unity reports local euler angles in 0..360, so they are mapped to -180..180 first. A
            // roll of 300 is read as -60, which is past the limit and triggers the reset.
            var rightAngle = GameHelper.ClampToPlusMinus180Degrees(_cachedTransform.localEulerAngles.z);
            var frontAngle = GameHelper.ClampToPlusMinus180Degrees(_cachedTransform.localEulerAngles.x);

            if (rightAngle < -50 || rightAngle > 50 || frontAngle < -50 || frontAngle > 50)
                return true;

            return false;
        }
    }
}
