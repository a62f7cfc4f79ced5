/*
 * Readies the aircraft this component sits on. Lights come on and the engines start at once, then
 * after 3 s SetRpmByPower(0.5f, 1) is called; the event has no skip handling.
 */
using Controllers.World.Airplanes;
using UnityEngine;
using System.Collections;

// ReSharper disable once CheckNamespace
namespace Controllers.ScriptedScenesControllers.IntroSceneEvents
{
    public class PreparePlayerDayPlaneEvent : ScriptedSceneEvent
    {
        private JetAirplaneController _airplaneController;

        public override void StartEvent()
        {
            _airplaneController = GetComponent<JetAirplaneController>();

            StartCoroutine(PreparePlane());
        }


        private IEnumerator PreparePlane()
        {
            _airplaneController.LightController.TurnOnAllLights(true);
            _airplaneController.EnginesController.StartEngines();

            yield return new WaitForSeconds(3);

            _airplaneController.EnginesController.SetRpmByPower(0.5f, 1);

        }
    }
}
