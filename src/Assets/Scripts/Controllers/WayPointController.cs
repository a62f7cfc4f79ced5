/*
 * Moves a MovingObject toward a WayPoint with a TweenManager move tween over the time
 * MoveProperties gives, and adds a rotation tween when the point asks for one. When the move tween
 * completes, the object is told which point it reached. If that point's CompleteAction is
 * MoveToNextPoint and it has a NextPoint, a coroutine on this component waits the point's Delay
 * and then asks the object to move to the next point. Points linked this way make the object
 * travel on from leg to leg.
 */
using System.Collections;
using Models.MovementObjects;
using UnityEngine;
using Utility;

namespace Controllers
{
    /// <summary>
    /// Moves the moving objects of the level (platforms, door leaves, elevators) from way point to way point
    /// </summary>
    public class WayPointController : MonoBehaviour
    {
        /// <summary>
        /// What a moving object does when it has reached a way point
        /// </summary>
        public enum WayPointCompleteAction
        {
            Stop,
            MoveToNextPoint
        }

        public void MoveTo(MoveProperties moveProperties)
        {
            MovingObject movingObject = moveProperties.MovingObject;
            WayPoint wayPoint = moveProperties.MoveToPoint;

            movingObject.StopMoving();

            TweenManager.DoMove(movingObject.CachedTransform, wayPoint.CachedTransform.position, moveProperties.GetRemainTime(),
                () => OnWayPointReached(movingObject, wayPoint), moveProperties.Ease);

            // A zero RotateTo means no rotation, so a point whose target angle really is Euler (0,
            // 0, 0) gets no rotate tween.
            if (wayPoint.RotateTo != Vector3.zero)
            {
                TweenManager.DoRotate(movingObject.CachedTransform, Quaternion.Euler(wayPoint.RotateTo), wayPoint.RotateTime);
            }
        }

        private void OnWayPointReached(MovingObject movingObject, WayPoint wayPoint)
        {
            movingObject.SetArriveWayPoint(wayPoint);

            if (wayPoint.CompleteAction == WayPointCompleteAction.MoveToNextPoint && wayPoint.NextPoint != null)
            {
                // The coroutine runs on this controller, so it stops if the controller is disabled
                // or destroyed during the delay.
                StartCoroutine(MoveToNextPoint(movingObject, wayPoint));
            }
        }

        private IEnumerator MoveToNextPoint(MovingObject movingObject, WayPoint wayPoint)
        {
            // A zero or negative Delay moves on in the same frame the point is reached.
            if (wayPoint.Delay > 0)
            {
                yield return new WaitForSeconds(wayPoint.Delay);
            }

            // The object may be destroyed during the delay, and Unity's null comparison then stops
            // the next move.
            if (movingObject != null)
            {
                movingObject.MoveTo(wayPoint.NextPoint);
            }
        }
    }
}
