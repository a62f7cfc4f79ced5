/*
 * Animates one rotating part between two angles on a single local axis. Open and Close each stop
 * any running animation before starting a new coroutine, so only one coroutine writes the rotation
 * at a time. The coroutine moves from one configured angle to the other over the given time. Each
 * frame it writes only the chosen Euler component and keeps the other two.
 */
using System.Collections;
using UnityEngine;

namespace Controllers.World.Airplanes
{
    public class MovingPartController : MonoBehaviour
    {
        /// <summary>
        /// Selects which local Euler component OpenCloseCoroutine overwrites; if it matches none of
        /// X, Y or Z, the angles are written back unchanged.
        /// </summary>
        public MoveOnAxis RotationAxis;
        public float OpenedAngle;
        public float ClosedAngle;
        private Transform _cachedTransform;
        private Coroutine _openCloseCoroutine;

        private void Awake()
        {
            _cachedTransform = transform;
        }

        public void Open(float openingTime)
        {
            CloseCurrentCoroutine();
            _openCloseCoroutine = StartCoroutine(OpenCloseCoroutine(openingTime, true));
        }

        public void Close(float openingTime)
        {
            CloseCurrentCoroutine();
            _openCloseCoroutine = StartCoroutine(OpenCloseCoroutine(openingTime, false));
        }

        private void CloseCurrentCoroutine()
        {
            if (_openCloseCoroutine != null)
            {
                StopCoroutine(_openCloseCoroutine);
                _openCloseCoroutine = null;
            }
        }

        /// <summary>
        /// Each run starts from the configured end angle (ClosedAngle when opening, OpenedAngle
        /// when closing), not from the part's current angle. With openingTime zero or negative the
        /// loop never runs and the part is not moved.
        /// </summary>
        private IEnumerator OpenCloseCoroutine(float openingTime, bool isOpening)
        {
            var currentTime = 0f;
            while (currentTime < openingTime)
            {
                currentTime += Time.deltaTime;
                // Clamping makes this the final pass: the fraction becomes exactly 1, so the
                // target angle is written and the while condition then fails. For example,
                // openingTime 0.5 with 0.52 accumulated becomes 0.5.
                if (currentTime > openingTime)
                {
                    currentTime = openingTime;
                }

                var currentAngle = 0f;
                if (isOpening)
                {
                    currentAngle = Mathf.Lerp(ClosedAngle, OpenedAngle, currentTime / openingTime);
                }
                else
                {
                    currentAngle = Mathf.Lerp(OpenedAngle, ClosedAngle, currentTime / openingTime);
                }

                var currentEulerAngles = _cachedTransform.localEulerAngles;
                if (RotationAxis == MoveOnAxis.X)
                {
                    currentEulerAngles.x = currentAngle;
                }
                else if (RotationAxis == MoveOnAxis.Y)
                {
                    currentEulerAngles.y = currentAngle;
                }
                else if (RotationAxis == MoveOnAxis.Z)
                {
                    currentEulerAngles.z = currentAngle;
                }
                
                _cachedTransform.localEulerAngles = currentEulerAngles;
                yield return new WaitForEndOfFrame();
            }
        }
    }
}
