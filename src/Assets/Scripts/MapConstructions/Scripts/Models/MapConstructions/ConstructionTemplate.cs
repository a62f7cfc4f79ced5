/*
 * Positions a preview object on a chosen construction placer and lets the player turn it in
 * quarter steps around the vertical axis. SetCurrentPlacer snaps position and yaw to the placer
 * plus the current step. DoLocalRotate advances the step and skips angles whose flags are off.
 * ResetRotation returns the step to zero without touching the transform, so the new step shows
 * only after the next SetCurrentPlacer or DoLocalRotate.
 */
using UnityEngine;

namespace Models.MapConstructions
{
    public class ConstructionTemplate : MonoBehaviour
    {
        public Transform CachedTransform { get; private set; }
        public bool Allow90 = true;
        public bool Allow180 = true;
        public bool Allow270 = true;
        public bool UseRootObjectRotation;
        /// <summary>
        /// Quarter-turn step from 0 to 3; the yaw offset is the step times 90 degrees.
        /// </summary>
        private int _currentLocalRotationIndex;
        private ConstructionPartPlacer _currentPlacer;

        private void Awake()
        {
            CachedTransform = transform;
        }

        public bool SetCurrentPlacer(ConstructionPartPlacer placer)
        {
            _currentPlacer = placer;
            if (_currentPlacer != null)
            {
                CachedTransform.position = placer.transform.position;
                // Yaw comes either from the placer itself or from the construction that owns it,
                // then the current step is added. For example, step 2 on a placer at 30 degrees
                // gives 30 + 180 = 210.
                var eulerAngles = !UseRootObjectRotation ? placer.transform.eulerAngles : placer.MainObject.transform.eulerAngles;
                eulerAngles.y = eulerAngles.y + _currentLocalRotationIndex * 90f;
                CachedTransform.eulerAngles = eulerAngles;
                return true;
            }
            return false;
        }

        public void DoLocalRotate()
        {
            if (_currentPlacer != null && _currentPlacer.FreezeRotation)
            {
                return;
            }
            // Advances at least once and keeps going until it reaches an allowed step. Step 0 is
            // always allowed, so the loop ends even when all three flags are false, landing back
            // on 0.
            do
            {
                _currentLocalRotationIndex++;
                if (_currentLocalRotationIndex > 3)
                {
                    _currentLocalRotationIndex = 0;
                }
            }
            while (!CanStayInCurrentState());
            var eulerAngles = CachedTransform.eulerAngles;
            // Unlike SetCurrentPlacer, this always uses the placer's own yaw and ignores
            // UseRootObjectRotation. It uses 0 when no placer is set.
            eulerAngles.y = (_currentPlacer == null ? 0f : _currentPlacer.transform.eulerAngles.y) + _currentLocalRotationIndex * 90f;
            CachedTransform.eulerAngles = eulerAngles;
        }

        public void ResetRotation()
        {
            _currentLocalRotationIndex = 0;
        }

        private bool CanStayInCurrentState()
        {
            switch (_currentLocalRotationIndex)
            {
                case 0:
                    return true;
                case 1:
                    return Allow90;
                case 2:
                    return Allow180;
                case 3:
                    return Allow270;
                default:
                    return true;
            }
        }
    }
}
