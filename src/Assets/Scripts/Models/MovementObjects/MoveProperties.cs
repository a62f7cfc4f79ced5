/*
 * Carries one movement request for a moving object (target waypoint, start position and easing)
 * and estimates the time left to reach the target. For time-based waypoints the tween manager
 * computes the estimate from the start, target and current positions. For speed-based waypoints it
 * is the remaining distance divided by the speed.
 */
using DG.Tweening;
using UnityEngine;

namespace Models.MovementObjects
{
    public class MoveProperties
    {
        public WayPoint MoveToPoint { get; private set; }

        public MovingObject MovingObject { get; private set; }

        private Vector3 _startPosition;

        public Ease Ease { get; private set; }

        public MoveProperties(MovingObject movingObject)
        {
            MovingObject = movingObject;
        }

        public void SetData(WayPoint moveTo, Vector3 startPosition, Ease ease = Ease.InOutQuad)
        {
            MoveToPoint = moveTo;
            _startPosition = startPosition;
            Ease = ease;
        }

        public float GetRemainTime()
        {
            if (MoveToPoint.MovingType == WayPoint.MoveType.Time)
            {
                return Utility.TweenManager.GetTweenDuration(MoveToPoint.MoveValue, _startPosition, MoveToPoint.CachedTransform.position, MovingObject.CachedTransform.position);
            }
            // Speeds below 0.01 are treated as zero and report no remaining time, which keeps the
            // division away from near-zero values.
            if (MoveToPoint.MoveValue < 0.01f)
            {
                return 0;
            }
            // For example, 6 units from the target at speed 2 leaves 3 seconds.
            return (MovingObject.CachedTransform.position - MoveToPoint.CachedTransform.position).magnitude / MoveToPoint.MoveValue;
        }
    }
}
