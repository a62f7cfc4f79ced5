/*
 * Counts the non-trigger colliders carrying a ConstructionCustomObject that overlap this trigger
 * volume, and keeps CanInstall false while that count is above zero, so a placement can be checked
 * before installing.
 */
using UnityEngine;

namespace Assets.Scripts.Models.MapConstructions
{
    public class ConstructionCustomTemplate : MonoBehaviour
    {
        public bool CanInstall;

        private int _counter;

        void Start()
        {
            CanInstall = true;
            _counter = 0;
        }

        private void OnTriggerEnter(Collider other)
        {
            // Trigger colliders are ignored on both enter and exit, so they never change the
            // count.
            if (other.isTrigger) return;

            var constructionPart = other.GetComponent<ConstructionCustomObject>();
            if (constructionPart != null)
            {
                _counter++;
                CanInstall = false;
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (other.isTrigger) return;

            var constructionPart = other.GetComponent<ConstructionCustomObject>();
            if (constructionPart != null)
            {
                _counter--;
                // Only the last overlapping part leaving re-enables installing; with two parts
                // inside, the first exit leaves the count at 1 and CanInstall false.
                if (_counter == 0)
                    CanInstall = true;
            }
        }
    }
}
