/*
 * Keeps a list of the ImTarget objects whose colliders are inside this object's trigger. It raises
 * OnTargetsListChanged with true when a target is added and false when one is removed. A target is
 * found with GetComponentInParent, so a collider on any child of the target counts for it.
 * RemoveNullObjects drops entries whose Unity objects have been destroyed, because those compare
 * equal to null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Controllers.Target
{
    /// <summary>
    /// A trigger zone (e.g. a turret's range) that keeps the targets inside it and tells when one enters or leaves.
    /// </summary>
    public class TargetFinder : MonoBehaviour
    {
        public Action<ImTarget, bool> OnTargetsListChanged;

        public List<ImTarget> AvailableTargets { get; private set; } = new List<ImTarget>();

        public void RemoveNullObjects()
        {
            AvailableTargets.RemoveAll(target => target == null);
        }

        private void OnTriggerEnter(Collider other)
        {
            ImTarget target = other.GetComponentInParent<ImTarget>();
            // The Contains check keeps a single entry per target, even when several of its
            // colliders enter the trigger.
            if (target != null && !AvailableTargets.Contains(target))
            {
                AvailableTargets.Add(target);
                if (OnTargetsListChanged != null)
                {
                    OnTargetsListChanged(target, true);
                }
            }
        }

        private void OnTriggerExit(Collider other)
        {
            ImTarget target = other.GetComponentInParent<ImTarget>();
            // Remove returns false for a target that was never listed, so the event fires only for
            // targets that did enter.
            if (target != null && AvailableTargets.Remove(target))
            {
                if (OnTargetsListChanged != null)
                {
                    OnTargetsListChanged(target, false);
                }
            }
        }
    }
}
