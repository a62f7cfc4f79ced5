/*
 * Lets a player carry a ground-placed object. Grab attaches it to the player's carry point and
 * makes its rigidbody kinematic, and Place returns it to its former parent and hands it back to
 * physics.
 */
using Controllers.Characters.PlayerControllers;
using Models.Interactive.Interfaces;
using UnityEngine;

namespace Models.Interactive
{
    public class SimpleMoveable : GroundPlacedBase, IMoveable
    {
        public bool LockMoving;
        
        protected Transform _oldParentTransform;
        protected bool _isGrabbed;

        protected override bool IsRigidbodyLocked()
        {
            // While the object is carried, the base class is told that the rigidbody is locked.
            return _isGrabbed;
        }

        public bool Grab(PlayerViewController player)
        {
            // Objects marked LockMoving refuse to be picked up.
            if (LockMoving)
            {
                return false;
            }
            
            // The previous parent is stored so that Place can restore it.
            _oldParentTransform = transform.parent;
            transform.parent = player.WorldInteractionController.CarryObjectPoint.transform;
            transform.localPosition = Vector3.zero;
            // The object snaps to the carry point with no offset or rotation of its own.
            transform.localRotation = Quaternion.identity;

            if (_cachedRigidbody != null)
            {
                _cachedRigidbody.isKinematic = true;
            }

            _isGrabbed = true;

            return true;
        }

        public bool Place()
        {
            transform.parent = _oldParentTransform;

            if (_cachedRigidbody != null)
            {
                _cachedRigidbody.isKinematic = false;
            }

            _isGrabbed = false;

            return true;
        }
    }
}
