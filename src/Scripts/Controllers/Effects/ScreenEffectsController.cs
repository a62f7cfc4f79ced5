/*
 * Sets up the player camera's screen effects and starts or stops the damage animation. Initialize
 * gets the GameManager singleton and passes it to the blur effect. If the scene has a
 * RealSunPlaceController, Initialize sets it up too and points the camera's SunShafts effect at
 * the sun's transform. ShowDamageEffect and StopDamageEffect share one coroutine handle, so a new
 * damage effect can stop the one already running.
 */
using System.Collections;
using Controllers.Characters.PlayerControllers;
using UnityEngine;
using Controllers.World;
using UnityStandardAssets.ImageEffects;

namespace Controllers.Effects
{
    public class ScreenEffectsController : MonoBehaviour
    {
        public BlurEffectController BlurEffect;
        public ParticleSystem BulletTracer;

        public bool BloodAnimationPlayed { get; set; }

        private GameManager _gameManager;
        private SunShafts _sunShaftsController;
        private Coroutine _bloodAnimationCoroutine;

        public void Initialize(PlayerCameraFxController cameraFxController)
        {
            _gameManager = GameManager.Instance;
            BlurEffect.Initialize(_gameManager);

            var sun = FindObjectOfType<RealSunPlaceController>();
            if (sun != null)
            {
                sun.Initialize(_gameManager);

                // The sun is linked only when both the sun object and a SunShafts component on the
                // camera exist. Otherwise this step is skipped.
                _sunShaftsController = cameraFxController.PlayerCamera.GetComponent<SunShafts>();
                if (_sunShaftsController != null)
                {
                    _sunShaftsController.sunTransform = sun.transform;
                }
            }
        }

        public void ShowDamageEffect()
        {            
            // A running animation is stopped only while BloodAnimationPlayed is true. That flag
            // has a public setter, and this class only ever clears it.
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
