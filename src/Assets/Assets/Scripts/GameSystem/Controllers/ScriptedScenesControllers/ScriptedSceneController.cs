/*
 * Directs the intro scene. On Start it shows a skip panel, collects every ScriptedSceneEvent in
 * the scene into a map by EventId, and starts the opening events. Events then start one another
 * through StartEventById. Most camera events set themselves as CurrentMainEvent, and a skip click
 * or the Space key asks that event to skip.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using UI.UiHelpScripts;
using UnityEngine;
using System.Collections;

namespace Controllers.ScriptedScenesControllers
{
    public class ScriptedSceneController : MonoBehaviour
    {
        /// <summary>
        /// Keyed by EventId; with duplicate ids the last event found replaces the earlier one,
        /// though each is still initialized.
        /// </summary>
        private Dictionary<string, ScriptedSceneEvent> AllSceneEvents = new Dictionary<string, ScriptedSceneEvent>();

        public ScriptedSceneEvent CurrentMainEvent { get; set; }
        public SkipSceneSignController SkipWidget { get; set; }

        private void Start()
        {
            GameManager gm = FindObjectOfType<GameManager>();

            SkipWidget = gm.DisplayManager.ShowPanelView("SkipSign", null, true) as SkipSceneSignController;
            SkipWidget.OnSkipClicked += SkipCurrentMainEvent;

            FindAllEvents();
            StartAllEvents();

        }

        private void StartAllEvents()
        {
            StartCoroutine(SceneEventsPlayCoroutine());
        }

        private IEnumerator SceneEventsPlayCoroutine()
        {
            StartEventById("StartBackgroundJetPlaneTakeOff");
            StartEventById("InitializePlayerPlane");

            StartEventById("PlayerCameraInsideTerminalEvent");
            // The indexer throws if no event has this id, unlike StartEventById, which just
            // returns false.
            CurrentMainEvent = AllSceneEvents["PlayerCameraInsideTerminalEvent"];

            // do not wait for main event, cause scene must wait until event complete
            // like airport-board in intro scene
            StartEventById("DeparturesBoardIntroEvent");
            // airplanes events started from main event

            yield break;
        }

        private void FindAllEvents()
        {
            var allEvents = FindObjectsOfType<ScriptedSceneEvent>();

            foreach (var anEvent in allEvents)
            {
                AllSceneEvents[anEvent.EventId] = anEvent;
                // Events need this reference before they start, since they use it to reach the
                // skip widget and to start other events.
                AllSceneEvents[anEvent.EventId].Initialize(this);
            }
        }

        public bool StartEventById(string eventId)
        {
            if (AllSceneEvents.ContainsKey(eventId))
            {
                AllSceneEvents[eventId].StartEvent();
                return true;
            }
            return false;
        }

        public void SkipCurrentMainEvent()
        {
            // With no main event set, a skip does nothing.
            if (CurrentMainEvent != null)
            {
                CurrentMainEvent.SkipEvent();
            }
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Space))
            {
                SkipCurrentMainEvent();
            }
        }

        private void OnDestroy()
        {
            SkipWidget.Close();
        }
    }
}
