/*
 * Plays the main intro shot from inside the player's aircraft and registers itself as the
 * skippable main event. On start it triggers the takeoff event by id, turns on and fades in its
 * child camera, and plays the camera animation. Skipping becomes possible at 3 s, the fade-out
 * starts at 60 s and the camera is off at 63 s. Both finishing and skipping start
 * PlayerCameraInsideAircraftDayEvent.
 */
using System.Collections;
using Controllers.ScriptedScenesControllers;
using Controllers.ScriptedScenesControllers.CameraControllers;
using UnityEngine;

namespace Controllers.ScriptedScenesControllers.IntroSceneEvents
{
    public class PlayerCameraInsideAircraftEvent : ScriptedSceneEvent
    {
        private Coroutine _eventCoroutine;

        public override void StartEvent()
        {
            _scritedEventsController.CurrentMainEvent = this;
            _eventCoroutine = StartCoroutine(EventCoroutine());
        }

        private IEnumerator EventCoroutine()
        {
            _scritedEventsController.StartEventById("StartTakeoffPlayerPlaneEvent");
            ScriptedCameraController cameraController = GetComponentInChildren<ScriptedCameraController>();

            cameraController.TurnOn();
            cameraController.FadeIn(1);

            GetComponent<Animation>().Play("AirportIntroPlayerCameraInsideAircraftAnimation");

            yield return new WaitForSeconds(3);
            _scritedEventsController.SkipWidget.EnableSkipButton();

            yield return new WaitForSeconds(57);

            cameraController.FadeOut(2);

            // Waits past the 2 s fade before turning the camera off.
            yield return new WaitForSeconds(3);
            cameraController.TurnOff();

            _scritedEventsController.SkipWidget.DisableSkipButton();

            OnEventFinished?.Invoke();
            _scritedEventsController.StartEventById("PlayerCameraInsideAircraftDayEvent");
        }

        public override void SkipEvent()
        {
            if (_eventCoroutine != null)
            {
                // The camera is turned off here because the coroutine that would have done it is
                // stopped.
                StopCoroutine(_eventCoroutine);
                var cameraController = GetComponentInChildren<ScriptedCameraController>();
                cameraController.TurnOff();

                _scritedEventsController.SkipWidget.DisableSkipButton();
                _scritedEventsController.StartEventById("PlayerCameraInsideAircraftDayEvent");
            }
        }
    }
}
