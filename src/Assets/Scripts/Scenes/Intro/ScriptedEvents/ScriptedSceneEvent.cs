/*
 * Base class for intro scene events. The scene controller passes itself in through Initialize,
 * then calls StartEvent and SkipEvent, which do nothing unless overridden.
 */
using System;
using UnityEngine;

public class ScriptedSceneEvent : MonoBehaviour
{
	public string EventId;

	/// <summary>
	/// Оповещаем контроллер про окончание исполняемого основного ивента. 
	/// </summary>
	public Action OnEventFinished;
	protected ScriptedSceneController _scritedEventsController;

	public void Initialize(ScriptedSceneController scriptedSceneController)
	{
		_scritedEventsController = scriptedSceneController;
	}

	public virtual void StartEvent()
	{
	}

	public virtual void SkipEvent()
	{
	}
}
