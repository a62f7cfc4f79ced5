/*
 * Preview for a custom object that counts the non-trigger custom objects overlapping its trigger.
 * It allows installation only while that count is zero.
 */
using Controllers;
using UnityEngine;

namespace Models.MapConstructions
{
    public class ConstructionCustomTemplate : MonoBehaviour
    {
        public bool CanInstall;
        private int _counter;

        private void Start()
        {
            CanInstall = true;
            _counter = 0;
        }
        private void OnTriggerEnter(Collider other)
        {
            // Other triggers are ignored on both enter and exit, so each counted enter has a
            // matching exit.
            if(other.isTrigger)
            {
                return;
            }
            var customConstructionObject = other.GetComponent<ConstructionCustomObject>();
            if (customConstructionObject != null)
            {
                _counter++;
                CanInstall = false;
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (other.isTrigger)
            {
                return;
            }
            var customConstructionObject = other.GetComponent<ConstructionCustomObject>();
            if (customConstructionObject != null)
            {
                _counter--;
                if (_counter == 0)
                {
                    CanInstall = true;
                }
            }
        }
    }
}
