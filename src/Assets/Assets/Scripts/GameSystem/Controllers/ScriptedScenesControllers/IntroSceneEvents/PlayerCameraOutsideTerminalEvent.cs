/*
 * Runs the intro shot outside the terminal as the skippable main event. At start it fires the two
 * plane-preparation events by id, then turns on, fades in and animates its child camera. Skipping
 * is enabled at 3 s, the fade-out starts at 36 s and the camera is off at 37 s. It then starts the
 * takeoff and inside-aircraft events and raises OnEventFinished; a skip starts the same two
 * events.
 */
using System.Collections;
using Controllers.ScriptedScenesControllers;
using Controllers.ScriptedScenesControllers.CameraControllers;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace Controllers.ScriptedScenesControllers.IntroSceneEvents
{
    public class PlayerCameraOutsideTerminalEvent : ScriptedSceneEvent
    {
        private Coroutine _eventCoroutine;

        public override void StartEvent()
        {
            _scritedEventsController.CurrentMainEvent = this;
            _eventCoroutine = StartCoroutine(EventCoroutine());
        }

        private IEnumerator EventCoroutine()
        {
            
            // The planes are prepared at the start of this shot, so their timed steps run while it
            // plays.
            _scritedEventsController.StartEventById("PreparePlayerPlaneEvent");
            _scritedEventsController.StartEventById("PreparePlayerDayPlaneEvent");
            ScriptedCameraController cameraController = GetComponentInChildren<ScriptedCameraController>();

            cameraController.TurnOn();
            cameraController.FadeIn(1);

            GetComponent<Animation>().Play("AirportIntroOutsidePlayerCameraAnimation");

            yield return new WaitForSeconds(3);
            _scritedEventsController.SkipWidget.EnableSkipButton();

            yield return new WaitForSeconds(33);

            cameraController.FadeOut(1);

            // Waits exactly the 1 s fade time before turning the camera off.
            yield return new WaitForSeconds(1);
            cameraController.TurnOff();

            _scritedEventsController.SkipWidget.DisableSkipButton();
            _scritedEventsController.StartEventById("StartTakeoffPlayerPlaneEvent");
            _scritedEventsController.StartEventById("PlayerCameraInsideAircraftEvent");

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
                _scritedEventsController.StartEventById("StartTakeoffPlayerPlaneEvent");
                _scritedEventsController.StartEventById("PlayerCameraInsideAircraftEvent");
            }
        }
    }
}
