/*
 * Sliding door that opens while a player is inside its trigger volume and closes when they leave,
 * by setting the Animator's IsOpen flag.
 */
using UnityEngine;

namespace Controllers.World.Technics
{
    
    [RequireComponent(typeof(Animator))]
    [RequireComponent(typeof(BoxCollider))]
    [RequireComponent(typeof(Rigidbody))]
    public class SlideDoorController : MonoBehaviour
    {
        private Animator _animator;

        /// <summary>
        /// RequireComponent guarantees an Animator on this object to cache here.
        /// </summary>
        private void Start()
        {
            _animator = GetComponent<Animator>();
        }

        private void OnTriggerEnter(Collider other)
        {
            // The check is by name only: any object whose name contains "Player" opens the door,
            // and no other check is made.
            if (other.gameObject.name.Contains("Player"))
            {
                _animator.SetBool("IsOpen", true);
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (other.gameObject.name.Contains("Player"))
            {
                _animator.SetBool("IsOpen", false);
            }
        }
    }
}
