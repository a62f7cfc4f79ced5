using System.Collections;
using System.Collections.Generic;
using Controllers;
using Network;
using UI.UiHelpScripts;
using UnityEngine;

public class ScriptedSceneController : MonoBehaviour
{
	/// <summary>
	///     Список всех существующих событий, ожидающих своего воспроизведения.
	/// </summary>
	private readonly Dictionary<string, ScriptedSceneEvent> AllSceneEvents =
		new Dictionary<string, ScriptedSceneEvent>();

	public ScriptedSceneEvent CurrentMainEvent { get; set; }

	public SkipSceneSignController SkipWidget { get; set; }

	private void Start()
	{
		// Нашли на сцене кнопку для скипа.
		// И осуществляем подписку на клик по ней. 
		SkipWidget = FindObjectOfType<SkipSceneSignController>();
		SkipWidget.OnSkipClicked += SkipCurrentMainEvent;

		FindAllEvents();
		StartAllEvents();
	}

	/// <summary>
	///     Последовательно запускает все объявленные на сцене события: 
	/// </summary>
	private void StartAllEvents()
	{
		StartCoroutine(SceneEventsPlayCoroutine());
	}

	/// <summary>
	///     Очередь воспроизведения событий(каталог на сцене)
	/// </summary>
	private IEnumerator SceneEventsPlayCoroutine()
	{
		StartEventById("StartBackgroundJetPlaneTakeOff");
		StartEventById("InitializePlayerPlane");
		StartEventById("PlayerCameraInsideTerminalEvent");

		CurrentMainEvent = AllSceneEvents["PlayerCameraInsideTerminalEvent"];

		StartEventById("DeparturesBoardIntroEvent");

		yield break;
	}

	/// <summary>
	///     Ищет все события, существующие в сцене и пихает их в список событий.
	/// </summary>
	private void FindAllEvents()
	{
		var sceneEvents = FindObjectsOfType<ScriptedSceneEvent>();

		foreach (var sceneEvent in sceneEvents)
		{
			AllSceneEvents[sceneEvent.EventId] = sceneEvent;
			AllSceneEvents[sceneEvent.EventId].Initialize(this);
		}
	}

	/// <summary>
	///     Самый простой но наверняка неудобный путь вызвать событие, иметь указатель прямо на этот объект.
	/// </summary>
	/// <param name="eventId">Id события, прописанное в префабе</param>
	/// <returns>Успешно ли найдено событие?</returns>
	public bool StartEventById(string eventId)
	{
		if (AllSceneEvents.ContainsKey(eventId))
		{
			AllSceneEvents[eventId].StartEvent();
			return true;
		}

		return false;
	}

	/// <summary>
	///     Получает сигнал от кнопки скипа и пропускает текущее основное событие.
	/// </summary>
	public void SkipCurrentMainEvent()
	{
		if (CurrentMainEvent != null)
			CurrentMainEvent.SkipEvent();
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Space))
			SkipCurrentMainEvent();
	}
}
