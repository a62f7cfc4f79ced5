/*
 * Every CheckInterval seconds rebuilds DetectedTargetsList from Targets, keeping those within
 * ViewRadius of the eyes, inside the view cone and not hidden behind another collider. The list
 * holds the last check's result until the next one.
 */
using System.Collections.Generic;
using Controllers.Target;
using UnityEngine;

namespace Ai.Base
{
    /// <summary>
    /// Sight of an NPC: the targets inside the view radius and view angle that no obstacle hides.
    /// </summary>
    public class FieldOfView : MonoBehaviour
    {
        public float ViewRadius = 30f;
        [Range(0, 360)]
        public float ViewAngle = 120f;
        public float EyesHeight = 1.6f;
        public float CheckInterval = 0.2f;

        public List<ImTarget> Targets = new List<ImTarget>();
        public List<ImTarget> DetectedTargetsList = new List<ImTarget>();

        private float _checkTimer;

        private void Update()
        {
            // The timer starts at zero, so the first frame already checks; with 0.2 that is about
            // five checks a second.
            _checkTimer -= Time.deltaTime;
            if (_checkTimer <= 0f)
            {
                _checkTimer = CheckInterval;
                FindVisibleTargets();
            }
        }

        public void FindVisibleTargets()
        {
            DetectedTargetsList.Clear();
            if (Targets == null)
            {
                return;
            }

            foreach (ImTarget target in Targets)
            {
                if (target != null && CanSee(target))
                {
                    DetectedTargetsList.Add(target);
                }
            }
        }

        private bool CanSee(ImTarget target)
        {
            Vector3 eyes = transform.position + Vector3.up * EyesHeight;
            Vector3 toTarget = target.CachedTransform.position - eyes;
            float distance = toTarget.magnitude;
            if (distance > ViewRadius)
            {
                return false;
            }

            Vector3 flatDirection = new Vector3(toTarget.x, 0f, toTarget.z);
            // The angle is measured on the horizontal plane against half of ViewAngle: 120 allows
            // 60 degrees to either side. A target straight above or below skips this test.
            if (flatDirection.sqrMagnitude > 0f && Vector3.Angle(transform.forward, flatDirection) > ViewAngle / 2f)
            {
                return false;
            }

            RaycastHit hit;
            if (distance > 0f && Physics.Raycast(new Ray(eyes, toTarget / distance), out hit, distance))
            {
                // The first collider hit must be the target or one of its children; nothing hit
                // means the line is clear.
                return hit.transform == target.CachedTransform || hit.transform.IsChildOf(target.CachedTransform);
            }

            return true;
        }
    }
}
