/*
 * Interactive door that switches between open and closed on each use by playing one of two clips
 * on the object's Animation component.
 */
using Controllers.Characters.PlayerControllers;
using Models.Interactive.Interfaces;
using UnityEngine;

namespace Controllers.World.Technics
{
    public class RotatedDoor: MonoBehaviour, IBaseInteractive
    {
        private Animation _animation;
        /// <summary>
        /// Starts false, so the first use plays the opening clip and each later use plays the other
        /// clip.
        /// </summary>
        private bool _isOpened;

        public bool Use(PlayerViewController pvc = null)
        {
            // The Animation component is looked up on first use instead of at start, then reused.
            if (_animation == null)
            {
                _animation = GetComponent<Animation>();
            }

            if (!_isOpened)
            {
                _animation.Play("Door_Open");
                _isOpened = true;
            }
            else
            {
                _animation.Play("Door_Close");
                _isOpened = false;
            }

            return true;
        }

        public bool IsUsing()
        {
            return false;
        }
    }
}
