/*
 * Sets up screen effects for the player camera. Initialize hands the game manager to the blur
 * controller. When the scene has a sun, it also initializes the sun and points the camera's sun
 * shafts at it. Damage effects run as a coroutine whose handle is kept so that a new hit or
 * StopDamageEffect can cancel the running one.
 */
using System.Collections;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.World;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace Assets.Scripts.Controllers.Effects
{
    public class ScreenEffectsController : MonoBehaviour
    {
        public BlurEffectController BlurEffect;

        public bool BloodAnimationPlayed { get; set; }

        private GameManager _gameManager;
        private SunShafts _sunShaftsController;

        private Coroutine _bloodAnimationCoroutine;

        public void Initialize(PlayerCameraFxController cameraFxController)
        {
            _gameManager = GameManager.Instance;
            BlurEffect.Initialize(_gameManager);

            RealSunPlaceController sun = FindObjectOfType<RealSunPlaceController>();
            // Both the sun and the SunShafts component are optional; when either is missing, the
            // sun-shaft link is skipped.
            if (sun != null)
            {
                sun.Initialize(_gameManager);
                _sunShaftsController = cameraFxController.PlayerCamera.GetComponent<SunShafts>();
                if (_sunShaftsController != null)
                {
                    _sunShaftsController.sunTransform = sun.transform;
                }
            }
        }

        public void ShowDamageEffect()
        {
            // A running animation is cancelled only while BloodAnimationPlayed is true, and the
            // flag is reset before the animation restarts.
            if (BloodAnimationPlayed && _bloodAnimationCoroutine != null)
            {
                BloodAnimationPlayed = false;
                StopCoroutine(_bloodAnimationCoroutine);
            }
            _bloodAnimationCoroutine = StartCoroutine(ShowDamageEffectAnimation());
        }

        public void StopDamageEffect()
        {
            if (BloodAnimationPlayed && _bloodAnimationCoroutine != null)
            {
                BloodAnimationPlayed = false;
                StopCoroutine(_bloodAnimationCoroutine);
            }
        }

        private IEnumerator ShowDamageEffectAnimation()
        {
            yield break;
        }
    }
}
