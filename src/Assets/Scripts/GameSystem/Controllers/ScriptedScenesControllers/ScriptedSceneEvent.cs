/*
 * Base for timed scene events. ScriptedSceneController finds them, keys them by EventId, hands
 * itself over through Initialize, then calls StartEvent or SkipEvent, which do nothing here.
 */
using System;
using UnityEngine;

namespace Controllers.ScriptedScenesControllers
{
	public class ScriptedSceneEvent : MonoBehaviour
    {

        ///////////////////////////////////////
        //Safe Getting Set Properties
        public string EventId;
        public Action OnEventFinished;

        protected ScriptedSceneController _scritedEventsController;

        public void Initialize(ScriptedSceneController scriptedSceneController)
        {
            _scritedEventsController = scriptedSceneController;
        }

        public virtual void StartEvent() { }
        public virtual void SkipEvent() { }

    }
}
