/*
 * Turns a dashboard needle about its local Y axis to show a value from 0 to 1 within a configured
 * sweep of degrees; Initialize must run before SetValue.
 */
using UnityEngine;

namespace Controllers.World.Technics.TransportCustomization
{
    public class TechDashboardArrowController : MonoBehaviour
    {
        private Transform _cachedTransform;
        private float _zeroAngle;
        private float _rotationZoneInDegrees;

        public void Initialize(float zeroAngle, float rotationZoneInDegrees)
        {
            _cachedTransform = transform;
            _zeroAngle = zeroAngle;
            _rotationZoneInDegrees = rotationZoneInDegrees;
        }

        public void SetValue(float posValue)
        {
            posValue = Mathf.Clamp(posValue, 0, 1);
            Vector3 rotation = _cachedTransform.localEulerAngles;
            // Only Y changes: with zeroAngle -120 and a 240 degree zone, a value of 0.5 points to
            // 0 degrees and a value of 1 to 120.
            rotation.y = _zeroAngle + _rotationZoneInDegrees * posValue;
            _cachedTransform.localEulerAngles = rotation;
        }
    }
}
