/*
 * Switches a scripted camera, its audio listener and a fade overlay on and off, and animates the
 * overlay material's _TransparencyLevel over a given time. Each fade call starts a new coroutine
 * on this component, and nothing stops an earlier one that is still running.
 */
using UnityEngine;
using System.Collections;

namespace Controllers.ScriptedScenesControllers.CameraControllers
{
	public class ScriptedCameraController : MonoBehaviour 
	{
        public Camera CameraObject;
        public AudioListener CameraAudioListener;
        public GameObject CameraFadeObject;
        private Material _fadeMaterial;

        private void Awake()
        {
            // Reading .material gives this renderer its own material instance, so fades do not
            // change other objects that share the material.
            _fadeMaterial = CameraFadeObject.GetComponent<Renderer>().material;
        }

        public void TurnOn()
        {
            CameraFadeObject.SetActive(true);
            CameraObject.enabled = true;
            CameraAudioListener.enabled = true;

        }

        public void TurnOff()
        {
            CameraFadeObject.SetActive(false);
            CameraObject.enabled = false;
            CameraAudioListener.enabled = false;
        }


        public void FadeIn(float fadeTime)
        {
            StartCoroutine(FadeInCoroutine(fadeTime));
        }

        public void FadeOut(float fadeTime)
        { 
            StartCoroutine(FadeOutCoroutine(fadeTime));
        }


        private IEnumerator FadeInCoroutine(float fadeTime)
        {
            float fadeTimeRemaining = fadeTime;
            // A fadeTime of zero skips the loop and sets the end value at once.
            while (fadeTimeRemaining > 0)
            {
                fadeTimeRemaining -= Time.deltaTime;
                yield return new WaitForEndOfFrame();

                // The value falls from near 1 to 0. With fadeTime 1 and 0.25 s passed, t is 0.75
                // and so is the value; Lerp clamps t, so an overshoot past zero gives 0.
                float alpha = Mathf.Lerp(0f, 1f, fadeTimeRemaining / fadeTime);
                _fadeMaterial.SetFloat("_TransparencyLevel",  alpha);
            }

            _fadeMaterial.SetFloat("_TransparencyLevel", 0);
            CameraFadeObject.SetActive(false);
        }

        private IEnumerator FadeOutCoroutine(float fadeTime)
        {
            CameraFadeObject.SetActive(true);
            float fadeTimeRemaining = fadeTime;
            while (fadeTimeRemaining > 0)
            {
                fadeTimeRemaining -= Time.deltaTime;
                yield return new WaitForEndOfFrame();

                // The value rises from near 0 to 1. With fadeTime 2 and 1.5 s passed, t is 0.25
                // and the value is 0.75; the overlay stays active afterwards.
                float alpha = Mathf.Lerp(1f, 0f, fadeTimeRemaining / fadeTime);
                _fadeMaterial.SetFloat("_TransparencyLevel", alpha);
            }
            _fadeMaterial.SetFloat("_TransparencyLevel", 1);
        }

    }
}
