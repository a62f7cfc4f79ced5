/*
 * Runs the final intro shot inside the aircraft by daylight and registers itself as the skippable
 * main event. Its coroutine drives a child ScriptedCameraController and the Animation component,
 * and it enables the skip button at 3 s. It flickers the fade at 8.5 s, then fades out and shows
 * full-screen text at 10.7 s. At 16.7 s it disables skipping and raises OnEventFinished.
 */
using System.Collections;
using Controllers.ScriptedScenes;
using Controllers.ScriptedScenesControllers;
using Controllers.ScriptedScenesControllers.CameraControllers;
using UI.UiHelpScripts;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace Controllers.ScriptedScenesControllers.IntroSceneEvents
{
    public class PlayerCameraInsideAircraftDayEvent : ScriptedSceneEvent
    {
        public Light DayLight;
        public AudioSource BrokenEnginesAudio;
        /// <summary>
        /// Kept so that SkipEvent can stop the running sequence; it is null before StartEvent,
        /// which makes a skip a no-op.
        /// </summary>
        private Coroutine _eventCoroutine;

        public override void StartEvent()
        {
            DayLight.enabled = true;
            _scritedEventsController.CurrentMainEvent = this;
            _eventCoroutine = StartCoroutine(EventCoroutine());
        }

        private IEnumerator EventCoroutine()
        {
            ScriptedCameraController cameraController = GetComponentInChildren<ScriptedCameraController>();
            
            BrokenEnginesAudio.Play();

            cameraController.TurnOn();
            cameraController.FadeIn(1);

            GetComponent<Animation>().Play("AirportIntroDayFlightPlayerCameraInsideAircraftAnimation");

            yield return new WaitForSeconds(3);
            _scritedEventsController.SkipWidget.EnableSkipButton();

            yield return new WaitForSeconds(5.5f);

            cameraController.FadeOut(0.2f);
            yield return new WaitForSeconds(0.2f);

            // FadeIn starts just as the 0.2 s fade-out reaches its end.
            cameraController.FadeIn(0.1f);
            yield return new WaitForSeconds(2);

            // Unlike the other camera events, this one does not turn the camera off at the end, so
            // the overlay stays up after this fade.
            cameraController.FadeOut(0.5f);

            FullScreenTextController textWidget = FindObjectOfType<FullScreenTextController>();
            textWidget.ShowText("OCEAN IS HOME", 2, 3, 1);

            yield return new WaitForSeconds(6);
            _scritedEventsController.SkipWidget.DisableSkipButton();

            OnEventFinished?.Invoke();
        }
        
        public override void SkipEvent()
        {
            if (_eventCoroutine != null)
            {
                StopCoroutine(_eventCoroutine);
                var cameraController = GetComponentInChildren<ScriptedCameraController>();
                cameraController.TurnOff();

                _scritedEventsController.SkipWidget.DisableSkipButton();

            }
        }
    }
}
