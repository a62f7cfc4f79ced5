/*
 * Plays the player aircraft's takeoff animation on this GameObject. The coroutine ends without
 * waiting, so the animation starts within StartEvent and nothing else is done.
 */
using Controllers.World.Airplanes;
using UnityEngine;
using System.Collections;

namespace Controllers.ScriptedScenesControllers.IntroSceneEvents
{
	public class StartTakeoffPlayerPlaneEvent : ScriptedSceneEvent 
	{
        private JetAirplaneController _airplaneController;

        public override void StartEvent()
        {
            _airplaneController = GetComponent<JetAirplaneController>();


            StartCoroutine(StartPlaneTakeoff());
        }

        private IEnumerator StartPlaneTakeoff()
        {
            GetComponent<Animation>().Play("AirportIntroPlayerAircraftAnimation");

            yield break;

        }
    }

}
