/*
 * Toggles a door between open and closed with legacy Animation clips. Player use toggles the door
 * unless it is set to remote-only, while Activate always toggles, so other objects can drive it.
 * The clip comes from the custom open or close name when one is set, otherwise from the left- or
 * right-sided default. The Animation component is fetched on the first toggle.
 */
using Controllers.Characters.PlayerControllers;
using Models.Interactive.Interfaces;

namespace Controllers.World.Technics
{
    using UnityEngine;
    
    public class EnvironmentRotatedDoor : MonoBehaviour, IBaseInteractive
    {
        /// <summary>
        /// When set, player Use does nothing, and only Activate moves the door.
        /// </summary>
        [SerializeField] private bool _openingFromRemoteControlOnly;

        [SerializeField] private bool _leftSided;
        
        /// <summary>
        /// If left empty, the side default is used. The same applies to the close clip.
        /// </summary>
        [SerializeField] private string _customOpenAnimation;
        
        [SerializeField] private string _customCloseAnimation;

        private Animation _animation;
        
        private bool _isOpened;

        private const string _openLeftSideAnimation = "OpenDoorLeftSide";

        private const string _openRightSideAnimation = "OpenDoorRightSide";

        private const string _closeLeftSideAnimation = "CloseDoorLeftSide";

        private const string _closeRightSideAnimation = "CloseDoorRightSide";

        public bool Use(PlayerViewController pvc = null)
        {
            if (!_openingFromRemoteControlOnly)
                ToggleState();

            // Returns true even when a remote-only door ignores the use.
            return true;
        }

        public void Activate()
        {
            ToggleState();
        }
        
        /// <summary>
        /// The flag flips as soon as the clip starts, not when it finishes, so the next toggle
        /// always plays the opposite clip.
        /// </summary>
        private void ToggleState()
        {
            if (_animation == null)
                _animation = GetComponent<Animation>();

            if (!_isOpened)
            {
                var openAnimation = _customOpenAnimation;
                if (string.IsNullOrEmpty(openAnimation))
                {
                    if (_leftSided)
                        openAnimation = _openLeftSideAnimation;
                    else
                        openAnimation = _openRightSideAnimation;
                }
                
                _animation.Play(openAnimation);
                _isOpened = true;
            }
            else
            {
                var closeAnimation = _customCloseAnimation;
                if (string.IsNullOrEmpty(closeAnimation))
                {
                    if (_leftSided)
                        closeAnimation = _closeLeftSideAnimation;
                    else
                        closeAnimation = _closeRightSideAnimation;
                }

                _animation.Play(closeAnimation);
                _isOpened = false;
            }
        }

        /// <summary>
        /// Always false, so the door never reports itself as busy.
        /// </summary>
        public bool IsUsing()
        {
            return false;
        }
    }
}
