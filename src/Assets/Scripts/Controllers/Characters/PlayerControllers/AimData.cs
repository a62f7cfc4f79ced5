/*
 * Holds the current auto-aim target and, each frame, keeps or drops it by its angle and distance
 * from the camera pivot.
 */
using Controllers.World;
using Controllers.World.Base;
using UnityEngine;

namespace Controllers.Characters.PlayerControllers
{
    /// <summary>
    /// стркутура, описывающая текущую цель и угол к ней
    /// </summary>
    public class AimData
    {
        public Target.ImTarget Target;
        public float AngleToTarget;
        public Vector3 FromPlayerToTargetVector;
        /// <summary>
        /// Latches once the target has come within CancelAimAngle; until then, only distance or
        /// death drops the target.
        /// </summary>
        private bool _wasInAim;

        /// <summary>
        /// Does nothing without a target. A dead target is cleared through Reset. So is one farther
        /// than AutoAimSqrDistance, which is a squared value, and so is a latched target whose
        /// angle from the camera's forward exceeds CancelAimAngle.
        /// </summary>
        public void Update(PlayerViewController player, PlayerAutoAimController aimController)
        {
            if (Target != null)
            {
                if (Target.IsAlive())
                {
                    FromPlayerToTargetVector = Target.CachedTransform.position -
                                               player.PlayerMovementController.CameraPivot.position;
                    AngleToTarget = Vector3.Angle(player.PlayerMovementController.CameraPivot.forward,
                        FromPlayerToTargetVector);
                    if (AngleToTarget < aimController.CancelAimAngle)
                    {
                        _wasInAim = true;
                    }

                    if ((_wasInAim && AngleToTarget > aimController.CancelAimAngle) ||
                        FromPlayerToTargetVector.sqrMagnitude > aimController.AutoAimSqrDistance)
                    {
                        Reset();
                    }
                }
                else
                {
                    Reset();
                }
            }
        }

        /// <summary>
        /// Clears the target and the latch, so the next target must come within the angle before
        /// the angle can release it.
        /// </summary>
        public void Reset()
        {
            _wasInAim = false;
            Target = null;
            AngleToTarget = 0;
            FromPlayerToTargetVector = Vector3.zero;
        }
    }
}
