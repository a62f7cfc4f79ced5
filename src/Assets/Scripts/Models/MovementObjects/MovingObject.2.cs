/*
 * Base component for objects driven between waypoints. Init must run first: it stores the
 * WayPointController, creates the reusable MoveProperties and caches the transform and rigidbody.
 * MoveTo records a target that starts from the current position and hands it to the controller.
 * StartMoving resumes the last target, StopMoving clears tweens on the transform and rigidbody,
 * and SetArriveWayPoint forwards each arrival to OnArriveWayPoint.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Utility;
using DG.Tweening;
using System;
using UnityEngine;

namespace Assets.Scripts.Models.MovementObjects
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
            // An unset ease falls back to the default ease type set globally in DOTween.
            if (EasingFunc == Ease.Unset)
            {
                EasingFunc = DOTween.defaultEaseType;
            }
            CachedTransform = transform;
            CachedRigidbody = GetComponent<Rigidbody>();
        }

        public void MoveTo(WayPoint wayPoint)
        {
            _moveProperties.SetData(wayPoint, CachedTransform.position, EasingFunc);
            _wayPointController.MoveTo(_moveProperties, 0f);
        }

        public void StartMoving()
        {
            // Does nothing until MoveTo has set a target at least once.
            if (_moveProperties.MoveToPoint != null)
            {
                _wayPointController.MoveTo(_moveProperties, 0f);
            }
        }

        public void StopMoving()
        {
            TweenManager.ClearTweens(CachedTransform);
            if (CachedRigidbody != null)
            {
                TweenManager.ClearTweens(CachedRigidbody);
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
