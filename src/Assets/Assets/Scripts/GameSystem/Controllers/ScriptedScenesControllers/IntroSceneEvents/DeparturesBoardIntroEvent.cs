/*
 * Changes the departures board during the intro on a fixed timer, with no skip path. The check-in
 * sign is hidden at 16 s, then the fake plate sign blinks twice for 0.3 s each, at 17 s and at
 * 18.3 s.
 */
using System.Collections;
using Controllers.ScriptedScenesControllers;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace Controllers.ScriptedScenesControllers.IntroSceneEvents
{
    public class DeparturesBoardIntroEvent : ScriptedSceneEvent
    {
        public GameObject CheckinSign;
        public GameObject FakePlateSign;

        public override void StartEvent()
        {
            StartCoroutine(EventCoroutine());
        }

        private IEnumerator EventCoroutine()
        {
            yield return new WaitForSeconds(16);
            CheckinSign.SetActive(false);
            yield return new WaitForSeconds(1);

            FakePlateSign.SetActive(true);
            yield return new WaitForSeconds(0.3f);
            FakePlateSign.SetActive(false);
            yield return new WaitForSeconds(1);

            FakePlateSign.SetActive(true);
            yield return new WaitForSeconds(0.3f);
            FakePlateSign.SetActive(false);
        }
    }
}
