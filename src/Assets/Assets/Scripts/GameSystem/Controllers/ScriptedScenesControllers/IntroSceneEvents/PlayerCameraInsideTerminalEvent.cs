/*
 * Opens the intro's main sequence with a camera inside the terminal. It turns on and fades in its
 * child camera, plays the camera animation and allows skipping from 3 s. It fades out at 27 s,
 * turns the camera off at 30 s and then starts PlayerCameraOutsideTerminalEvent. Skipping stops
 * the sequence early and goes straight to that next event.
 */
using System.Collections;
using Controllers.ScriptedScenesControllers;
using Controllers.ScriptedScenesControllers.CameraControllers;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace Controllers.ScriptedScenesControllers.IntroSceneEvents
{
    public class PlayerCameraInsideTerminalEvent : ScriptedSceneEvent
    {
        private Coroutine _eventCoroutine;

        /// <summary>
        /// Unlike the other camera events, this one does not set CurrentMainEvent, so it can be
        /// skipped only if the controller assigns it.
        /// </summary>
        public override void StartEvent()
        {
            _eventCoroutine = StartCoroutine(EventCoroutine());
        }
       
        private IEnumerator EventCoroutine()
        {
            ScriptedCameraController cameraController = GetComponentInChildren<ScriptedCameraController>();

            cameraController.TurnOn();
            cameraController.FadeIn(1);

            GetComponent<Animation>().Play("AirportIntroInsidePlayerCameraAnimation");
            yield return new WaitForSeconds(3);
            _scritedEventsController.SkipWidget.EnableSkipButton();
            yield return new WaitForSeconds(24);

            cameraController.FadeOut(2);

            yield return new WaitForSeconds(3);
            cameraController.TurnOff();

            _scritedEventsController.SkipWidget.DisableSkipButton();
            _scritedEventsController.StartEventById("PlayerCameraOutsideTerminalEvent");
        }

        public override void SkipEvent()
        {
            if (_eventCoroutine != null)
            {
                StopCoroutine(_eventCoroutine);
                var cameraController = GetComponentInChildren<ScriptedCameraController>();
                cameraController.TurnOff();

                _scritedEventsController.SkipWidget.DisableSkipButton();
                _scritedEventsController.StartEventById("PlayerCameraOutsideTerminalEvent");

            }
        }
    }
}
