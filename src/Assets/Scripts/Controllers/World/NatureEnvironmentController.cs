/*
 * Owns the world's sky-time and weather components and sets up every water volume found in the
 * scene. Initialize adds and initializes sky, then weather, then water, and only after that marks
 * the controller ready. ManualUpdate is driven from outside with its own delta time; it does
 * nothing until Initialize completes and then advances sky before weather on each tick.
 */
using Assets.Scripts.Controllers.World.Wheather;
using UnityEngine;

namespace Assets.Scripts.Controllers.World
{
    public class NatureEnvironmentController : MonoBehaviour
    {
        private GameManager _gameManager;
        private bool _initialized;
        public SkyTimeChangeController SkyTimeChangeController { get; private set; }
        public WeatherManager WeatherManager { get; private set; }

        public void Initialize()
        {
            _gameManager = GameManager.Instance;
            SkyTimeChangeController = gameObject.AddComponent<SkyTimeChangeController>();
            SkyTimeChangeController.Initialize();
            WeatherManager = gameObject.AddComponent<WeatherManager>();
            WeatherManager.Initialize();
            InitializeWater();
            _initialized = true;
        }

        private void InitializeWater()
        {
            // Only water volumes present when Initialize runs get set up here. Each receives
            // Initialize, then the water quality from the current graphics preset.
            WaterVolumeController[] waterControllers = FindObjectsOfType<WaterVolumeController>();
            int waterQuality = _gameManager.DataManager.ResourcesManager.SettingsManager.CurrentPreset.GraphicsSettings.WaterQuality;
            foreach (WaterVolumeController waterVolumeController in waterControllers)
            {
                waterVolumeController.Initialize();
                waterVolumeController.SetWaterQuality(waterQuality);
            }
        }

        public void ManualUpdate(float deltaTime)
        {
            if (!_initialized)
            {
                return;
            }

            SkyTimeChangeController.ManualUpdate(deltaTime);
            WeatherManager.ManualUpdate(deltaTime);
        }
    }
}
