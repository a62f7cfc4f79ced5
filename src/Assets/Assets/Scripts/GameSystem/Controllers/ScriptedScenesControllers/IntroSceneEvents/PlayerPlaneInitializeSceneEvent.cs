/*
 * Puts the player's plane in its starting state: the chassis goes down at once and the lights are
 * set through TurnOnAllLights(false). The coroutine ends without waiting, so both steps run within
 * StartEvent.
 */
using Controllers.World.Airplanes;
using UnityEngine;
using System.Collections;

// ReSharper disable once CheckNamespace
namespace Controllers.ScriptedScenesControllers.IntroSceneEvents
{
    public class PlayerPlaneInitializeSceneEvent : ScriptedSceneEvent
    {
        private JetAirplaneController _airplaneController;

        public override void StartEvent()
        {
            _airplaneController = GetComponent<JetAirplaneController>();

            StartCoroutine(TestPlane());
        }

        private IEnumerator TestPlane()
        {
            _airplaneController.ChassisInstantDown();
            _airplaneController.LightController.TurnOnAllLights(false);

            yield break;
        }
    }
}
