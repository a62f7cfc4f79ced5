/*
 * Plays the intro's in-aircraft camera sequence as the current main event, then starts a new game.
 * The coroutine runs the engine audio, camera fade-in and animation, then shows skip after 3 s. It
 * then plays a short fade flicker, shows the full-screen title and hides skip. Finally it invokes
 * OnEventFinished and starts a new game. Skipping stops the coroutine, turns the camera off, hides
 * skip and also starts a new game, but does not invoke OnEventFinished.
 */
using System.Collections;
using Controllers;
using Controllers.Characters.PlayerControllers;
using Controllers.ScriptedScenes;
using Controllers.ScriptedScenesControllers.CameraControllers;
using Network;
using UI.UiHelpScripts;
using UnityEngine;

/// <summary>
/// Скриптер, описывающий 2 ивент.
/// Играется когда поинт достигнут на уровне и начинает событие, которые отвечает логике его происходись. 
/// </summary>
public class PlayerCameraInsideAircraftDayEvent : Controllers.ScriptedScenesControllers.ScriptedSceneEvent
{
	

	public Light DayLight;
	 
	public AudioSource BrokenEnginesAudio;

	private Coroutine _eventCoroutine;

	public override void StartEvent()
	{
		DayLight.enabled = true;
		// Registering as CurrentMainEvent makes the controller's skip button and Space key route
		// to this event's SkipEvent.
		_scritedEventsController.CurrentMainEvent = this;
		_eventCoroutine = StartCoroutine(EventCoroutine());
	}

	private IEnumerator EventCoroutine()
	{
		var cameraController = GetComponentInChildren<ScriptedCameraController>();

		BrokenEnginesAudio.Play();
		cameraController.TurnOn();
		cameraController.FadeIn(1);
		GetComponent<Animation>().Play("AirportIntroDayFlightPlayerCameraInsideAircraftAnimation");

		yield return new WaitForSeconds(1 + 2.0f);
		_scritedEventsController.SkipWidget.EnableSkipButton();

		// The waits run one after another, so this point comes 8.5 s after start (3 s plus 5.5 s).
		yield return new WaitForSeconds(1 + 2.0f + 2.5f);
		cameraController.FadeOut(0.2f);
		yield return new WaitForSeconds(0.2f);
		cameraController.FadeIn(0.1f);

		yield return new WaitForSeconds(2f);
		cameraController.FadeOut(0.5f);

		FindObjectOfType<FullScreenTextController>().ShowText("OCEAN IS HOME", 2.0f, 3.0f, 1.0f);
		// The 6 s wait equals the sum of the three ShowText timing arguments (2 + 3 + 1).
		yield return new WaitForSeconds(1.0f + 2.0f + 3.0f);

		_scritedEventsController.SkipWidget.DisableSkipButton();

		if (OnEventFinished != null)
			OnEventFinished();

		FindObjectOfType<GameManager>().DataManager.SaveLoadManager.StartNewGame();
	}

	public override void SkipEvent()
	{
		// _eventCoroutine is set only by StartEvent, so skipping an event that never started does
		// nothing.
		if (_eventCoroutine != null)
		{
			StopCoroutine(_eventCoroutine);
	
			var cameraController = GetComponentInChildren<ScriptedCameraController>();

			cameraController.TurnOff();
			_scritedEventsController.SkipWidget.DisableSkipButton();

			FindObjectOfType<GameManager>().DataManager.SaveLoadManager.StartNewGame();
		}
		
	}
}
