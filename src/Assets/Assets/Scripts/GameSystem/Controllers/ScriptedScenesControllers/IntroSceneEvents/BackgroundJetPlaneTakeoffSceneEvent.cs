/*
 * Plays a background jet's takeoff. The takeoff animation starts and the chassis drops at once,
 * lights and engines follow at 1 s, engine power is raised at 3 s and the chassis is retracted at
 * 20 s.
 */
using Controllers.ScriptedScenesControllers;
using Controllers.ScriptedScenesControllers.CameraControllers;
using Controllers.World.Airplanes;
using UnityEngine;
using System.Collections;

namespace Controllers.ScriptedScenesControllers.IntroSceneEvents
{
	public class BackgroundJetPlaneTakeoffSceneEvent : ScriptedSceneEvent 
	{
        private JetAirplaneController _airplaneController;
        public override void StartEvent()
	    {
	        _airplaneController = GetComponent<JetAirplaneController>();

	        StartCoroutine(TestPlane());
	    }

	    private IEnumerator TestPlane()
	    {
            GetComponent<Animation>().Play("TestTakeOff");

            _airplaneController.ChassisInstantDown();

            yield return new WaitForSeconds(1);
            _airplaneController.LightController.TurnOnAllLights(true);
            _airplaneController.EnginesController.StartEngines();
	        yield return new WaitForSeconds(2);
            
	        _airplaneController.EnginesController.SetRpmByPower(0.8f, 4);

	        // This wait ends 17 s after the power change, which is 20 s from the start.
	        yield return new WaitForSeconds(17);
            _airplaneController.ChassisUp();

        }
	}
}
