/*
 * Holds the settings for one waypoint in a chain linked through NextPoint: move mode and value,
 * delay, target rotation and completion action.
 */
using Assets.Scripts.Controllers;
using UnityEngine;

namespace Assets.Scripts.Models.MovementObjects
{
    public class WayPoint : MonoBehaviour
    {
        public MoveType MovingType;
        public float MoveValue;
        public WayPoint NextPoint;
        public WayPointController.WayPointCompleteAction CompleteAction;
        public float Delay;

        public Vector3 RotateTo;
        public float RotateTime = 1;

        /// <summary>
        /// Set in Awake, so it is null before Awake runs.
        /// </summary>
        public Transform CachedTransform { get; private set; }

        public void Awake()
        {
            CachedTransform = transform;
        }

        public enum MoveType
        {
            Speed,
            Time
        }
    }
}
