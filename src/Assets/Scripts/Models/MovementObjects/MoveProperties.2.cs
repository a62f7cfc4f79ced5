/*
 * Holds one movement request for a MovingObject, namely the target WayPoint, the start position
 * and the easing, and estimates how long the rest of the move will take.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Utility;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Models.MovementObjects
{
    public class MoveProperties
    {
        public WayPoint MoveToPoint { get; private set; }
        public MovingObject MovingObject { get; private set; }
        public Ease Ease { get; private set; }

        private Vector3 _startPosition;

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
            // Time-type waypoints hand TweenManager the total duration with the start, target and
            // current positions. Speed-type waypoints divide the remaining distance by MoveValue:
            // 6 units at speed 2 gives 3 seconds.
            if (MoveToPoint.MovingType == WayPoint.MoveType.Time)
            {
                return
                    TweenManager.GetTweenDuration(MoveToPoint.MoveValue, _startPosition,
                        MoveToPoint.CachedTransform.position, MovingObject.CachedTransform.position);
            }
            else
            {
                // A speed below 0.01 reports no remaining time instead of dividing by a near-zero
                // value.
                if (MoveToPoint.MoveValue < 0.01f)
                    return 0.0f;
                return (MovingObject.CachedTransform.position - MoveToPoint.CachedTransform.position).magnitude / MoveToPoint.MoveValue;
            }
        }
    }
}
