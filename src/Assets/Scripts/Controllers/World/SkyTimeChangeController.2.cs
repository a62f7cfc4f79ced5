/*
 * Drives a TOD_Sky from the game clock: Initialize looks up the world environment controller and
 * the sky in the scene, then each ManualUpdate turns the day-night cycle fraction into an hour of
 * the day.
 */
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Controllers.MainManagers.Boot_Strap;
using Assets.Scripts.Controllers.Sound;
using Assets.Scripts.Models.Base;
using UnityEngine;

namespace Assets.Scripts.Controllers.World
{
	public class SkyTimeChangeController : MonoBehaviour
	{
		#region Fields

		public TOD_Sky SkyController;
		public GameObject SkyboxCamera;

		private WorldEnvironmentController _worldEnvironmentController;

		private float _cyclePercentSmooth;

		private const float HOURS_IN_ONE_DAY = 24f;

		#endregion

		#region Implementation

		public void Initialize()
		{
			_worldEnvironmentController = GameManager.Instance.DataManager.MainGameLogic.LevelManager.WorldEnvironmentController;

			InitializeSkyController();
		}

		private void InitializeSkyController()
		{
			// Replaces any inspector-assigned sky; if the scene has none, SkyController becomes
			// null and ManualUpdate does nothing.
			SkyController = FindObjectOfType<TOD_Sky>();
			if (SkyController != null)
			{
				var cam = SkyController.gameObject.GetComponentInChildren<Camera>();
				if (cam != null)
				{
					SkyboxCamera = cam.gameObject;
				}
			}
		}

		public void ManualUpdate(float deltaTime)
		{
			if (_worldEnvironmentController != null && SkyController != null)
			{
				_cyclePercentSmooth = _worldEnvironmentController.GameTimeController.GetDayNightCycleSmoothPercent();

				// Example: a cycle fraction of 0.5 gives hour 12, and 0.75 gives hour 18.
				SkyController.Cycle.Hour = _cyclePercentSmooth * HOURS_IN_ONE_DAY;
			}
		}

		#endregion
	}
}
