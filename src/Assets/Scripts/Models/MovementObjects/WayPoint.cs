/*
 * Waypoint settings read by moving objects: whether MoveValue is a speed or a duration, the next
 * point, a completion action, a delay and a rotation target.
 */
using Controllers;
using DG.Tweening;
using UnityEngine;

namespace Models.MovementObjects
{
    public class WayPoint : MonoBehaviour
    {
        public enum MoveType
        {
            Speed,
            Time
        }

        public MoveType MovingType;
        public float MoveValue;
        public WayPoint NextPoint;
        public WayPointController.WayPointCompleteAction CompleteAction;
        public float Delay;

        public Vector3 RotateTo;              
        public float RotateTime = 1f;


        public Transform CachedTransform { get; private set; }

        public void Awake()
        {
            // CachedTransform stays null until Awake runs.
            CachedTransform = transform;
        }
    }
}
