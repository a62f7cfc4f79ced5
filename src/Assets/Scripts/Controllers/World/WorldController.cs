/*
 * Builds and drives the world's subsystems on one GameObject. Init adds a game-time component and,
 * unless limited to game time, also adds sky, weather and ambient sound components, each
 * initialized with the shared GameManager. Update then advances the created components every frame
 * with the same delta time, in a fixed order, once Init has run.
 */
using Assets.Scripts.Controllers.World.Wheather;
using UnityEngine;

namespace Assets.Scripts.Controllers.World
{
	public class WorldController : MonoBehaviour
	{
		private GameManager _gameManager;

		public SkyTimeChangeController SkyTimeChangeController { get; private set; }

		public WeatherManager WeatherManager { get; private set; }

		public GameTimeController GameTimeController { get; private set; }

		public WorldAmbientSoundsManager AmbientSoundManager { get; private set; }

		private bool _initialized;

		/// <summary>
		/// When true, only GameTimeController is created, and the sky, weather and sound properties
		/// stay null.
		/// </summary>
		private bool _onlyGameTime;

		public void Init(GameManager gameManager, bool onlyGameTimeController = false)
		{
			_gameManager = gameManager;
			_onlyGameTime = onlyGameTimeController;

			if (onlyGameTimeController)
			{
				GameTimeController = gameObject.AddComponent<GameTimeController>();
				GameTimeController.Initialize(_gameManager);
			}
			else
			{
				GameTimeController = gameObject.AddComponent<GameTimeController>();
				GameTimeController.Initialize(_gameManager);

				SkyTimeChangeController = gameObject.AddComponent<SkyTimeChangeController>();
				SkyTimeChangeController.Init(_gameManager);

				WeatherManager = gameObject.AddComponent<WeatherManager>();
				WeatherManager.Init(_gameManager);

				AmbientSoundManager = gameObject.AddComponent<WorldAmbientSoundsManager>();
				AmbientSoundManager.Initialize(_gameManager);
			}

			// Set last, so Update skips frames until every component has been added and
			// initialized.
			_initialized = true;
		}

		private void Update()
		{
			if (!_initialized)
			{
				return;
			}

			var deltaTime = Time.deltaTime;

			if (_onlyGameTime)
			{
				GameTimeController.ManualUpdate(deltaTime);
			}
			else
			{
				GameTimeController.ManualUpdate(deltaTime);
				SkyTimeChangeController.ManualUpdate(deltaTime);
				WeatherManager.ManualUpdate(deltaTime);
				AmbientSoundManager.ManualUpdate(deltaTime);
			}
		}

		/// <summary>
		/// Callers can check this before using the sky, weather or sound properties, which are null
		/// in game-time-only mode.
		/// </summary>
		public bool IsOnlyTimeGameController()
		{
			return _onlyGameTime;
		}
	}
}
