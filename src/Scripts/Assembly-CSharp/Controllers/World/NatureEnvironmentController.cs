/*
 * Sets up and drives the level's sky, weather, temperature and water. Initialize adds the sky and
 * weather controllers as components on this object, creates the temperature controller as a plain
 * object, and prepares every WaterVolumeController in the scene at the quality of the current
 * graphics preset. ManualUpdate ticks only sky and weather, sky first, and does nothing until
 * Initialize has finished.
 */
using Controllers.World.Temperature;
using Controllers.World.Water;
using Controllers.World.Wheather;
using UnityEngine;

namespace Controllers.World
{
    public class NatureEnvironmentController : MonoBehaviour
    {
        private GameManager _gameManager;
        private bool _initialized;

        public SkyTimeChangeController SkyTimeChangeController { get; private set; }
        public WeatherManager WeatherManager { get; private set; }
        public LevelTemperatureController LevelTemperatureController { get; private set; }

        public void Initialize()
        {
            _gameManager = GameManager.Instance;
            SkyTimeChangeController = gameObject.AddComponent<SkyTimeChangeController>();
            SkyTimeChangeController.Initialize();
            WeatherManager = gameObject.AddComponent<WeatherManager>();
            WeatherManager.Initialize();
            LevelTemperatureController = new LevelTemperatureController();

            InitializeWater();

            _initialized = true;
        }

        private void InitializeWater()
        {
            // Searches the whole scene once at initialization, so water volumes created later are
            // not prepared here.
            Water.WaterVolumeController[] waterVolumes = FindObjectsOfType<Water.WaterVolumeController>();
            int waterQuality = _gameManager.DataManager.ResourcesManager.SettingsManager.CurrentPreset.GraphicsSettings.WaterQuality;
            foreach (Water.WaterVolumeController waterVolume in waterVolumes)
            {
                waterVolume.Initialize();
                // Each volume is initialized before its quality is set.
                waterVolume.SetWaterQuality(waterQuality);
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
