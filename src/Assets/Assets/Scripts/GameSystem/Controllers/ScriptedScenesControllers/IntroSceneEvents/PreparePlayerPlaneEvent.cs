/*
 * Readies the aircraft for departure on a timer. The right door opens and the lights and engines
 * start at once. At 9 s SetRpmByPower gets 0.7f, at 14 s the right door closes, and at 16 s
 * SetRpmByPower gets 0.8f.
 */
using Controllers.World.Airplanes;
using UnityEngine;
using System.Collections;

// ReSharper disable once CheckNamespace
namespace Controllers.ScriptedScenesControllers.IntroSceneEvents
{
    public class PreparePlayerPlaneEvent : ScriptedSceneEvent
    {
        private JetAirplaneController _airplaneController;
        
        public override void StartEvent()
        {
            _airplaneController = GetComponent<JetAirplaneController>();

            StartCoroutine(PreparePlane());
        }
        

        private IEnumerator PreparePlane()
        {
            _airplaneController.RightDoorController.Open(0.001f);
            _airplaneController.LightController.TurnOnAllLights(true);
            _airplaneController.EnginesController.StartEngines();

            // These two waits together hold for 9 s.
            yield return new WaitForSeconds(1);
            yield return new WaitForSeconds(8);

            _airplaneController.EnginesController.SetRpmByPower(0.7f, 3);

            yield return new WaitForSeconds(5);

            _airplaneController.CloseRightDoor();
            yield return new WaitForSeconds(2);

            _airplaneController.EnginesController.SetRpmByPower(0.8f, 1);
            
        }
    }
}
