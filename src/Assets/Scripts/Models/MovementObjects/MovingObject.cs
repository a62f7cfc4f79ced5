/*
 * Moves its object between waypoints through a waypoint controller. Init must run first: it stores
 * the controller, creates the single reused move request, and caches the transform and rigidbody.
 * MoveTo fills that request from the current position and hands it to the controller, and
 * StartMoving resends the last request. StopMoving clears running tweens, and SetArriveWayPoint
 * forwards arrivals to any subscriber.
 */
using System;
using Controllers;
using Controllers.World.Base;
using DG.Tweening;
using Tools.WorkWithFiles;
using UI.UiHelpScripts;
using UnityEngine;

namespace Models.MovementObjects
{
    public class MovingObject : MonoBehaviour
    {
        public Ease EasingFunc;
        public WayPoint[] LinkedWayPoints;
        public Action<WayPoint> OnArriveWayPoint;

        public Transform CachedTransform { get; private set; }

        public Rigidbody CachedRigidbody { get; private set; }

        private WayPointController _wayPointController;

        private MoveProperties _moveProperties;

        public virtual void Init(WayPointController wayPointController)
        {
            _wayPointController = wayPointController;
            _moveProperties = new MoveProperties(this);

            // An easing left at the enum default in the inspector is replaced by DOTween's global
            // default ease.
            if (EasingFunc == default(Ease))
            {
                EasingFunc = DOTween.defaultEaseType;
            }

            CachedTransform = transform;
            CachedRigidbody = GetComponent<Rigidbody>();
        }

        public void MoveTo(WayPoint wayPoint)
        {
            _moveProperties.SetData(wayPoint, CachedTransform.position, EasingFunc);
            _wayPointController.MoveTo(_moveProperties);
        }

        public void StartMoving()
        {
            // Nothing is sent until a first MoveTo has set a target.
            if (_moveProperties.MoveToPoint != null)
            {
                _wayPointController.MoveTo(_moveProperties);
            }
        }

        public void StopMoving()
        {
            Utility.TweenManager.ClearTweens(CachedTransform);
            // The rigidbody is optional, so its tweens are cleared only when one was found in
            // Init.
            if (CachedRigidbody != null)
            {
                Utility.TweenManager.ClearTweens(CachedRigidbody);
            }
        }

        public void SetArriveWayPoint(WayPoint wayPoint)
        {
            if (OnArriveWayPoint != null)
            {
                OnArriveWayPoint(wayPoint);
            }
        }
    }
}
