/*
 * Toggles a garage door between open and closed by playing the "OpenDoor" and "CloseDoor" Animator
 * states on layer 0. An _isOpened flag tracks which way the next use goes, and the "garage_door"
 * sound plays when a player controller is supplied. Start marks the door as one-time-use and
 * caches the Animator, so Use relies on Start having run.
 */
using Controllers.Characters.PlayerControllers;
using Controllers.MainManagers;
using Models.Interactive.Interfaces;
using UnityEngine;

namespace Controllers.World.Technics
{
    public class GarageDoorController : MonoBehaviour, IBaseInteractive
    {
        private Animator _animator;

        public bool OneTimeUse { get; set; }
        
        private bool _isOpened;

        private void Start()
        {
            OneTimeUse = true;
            _animator = GetComponent<Animator>();
        }

        public bool Use(PlayerViewController pvc = null)
        {
            // The state of the clip currently playing is read first, so the opposite clip can
            // start from the mirrored point.
            var currentAnimatorClip = _animator.GetCurrentAnimatorStateInfo(0);
            if (!_isOpened)
            {
                // A clip still under way (normalized time at most 1) is reversed mid-motion.
                // Example: a close that is 30% done starts the open at 0.7. A finished clip makes
                // the new one start from 0.
                if (currentAnimatorClip.normalizedTime <= 1)
                {
                    _animator.Play("OpenDoor", 0, 1f - currentAnimatorClip.normalizedTime);
                }
                else
                {
                    _animator.Play("OpenDoor", 0, 0);
                }
                // The sound only plays when a player controller is passed in.
                if(pvc != null) pvc.GameManager.SoundManager.PlayGameFx("garage_door");
                _isOpened = true;
            }
            else
            {
                // Same mirroring as the opening branch, applied to the close clip.
                if (currentAnimatorClip.normalizedTime <= 1)
                {
                    _animator.Play("CloseDoor", 0, 1f - currentAnimatorClip.normalizedTime);
                }
                else
                {
                    _animator.Play("CloseDoor", 0, 0);
                }
                if(pvc != null) pvc.GameManager.SoundManager.PlayGameFx("garage_door");
                _isOpened = false;
            }

            // Always reports success, whichever way the door moved.
            return true;
        }
    }
}
