/*
 * Sets up a level's environment. It borrows the game clock from the global world controller and
 * adds the ambient sound manager. It adds the sky and weather controller only when the level data
 * has SkyboxAndWeather content. After Initialize, Update passes each frame's delta to both. At the
 * start of each game day it may queue a rain event.
 */
using UnityEngine;
using Controllers.World.Wheather;
using Controllers.ZoneSystem.ZoneApi;
using Controllers.GameScenesManagement;

namespace Controllers.World
{
    public class WorldEnvironmentController : MonoBehaviour
    {
        public NatureEnvironmentController NatureEnvironmentController { get; private set; }
        public GameTimeController GameTimeController { get; private set; }
        public WorldAmbientSoundsManager AmbientSoundManager { get; private set; }

        private bool _initialized;

        public void Initialize(GameSceneData levelData)
        {
            // the game clock belongs to the global world, which ticks it
            GameTimeController = GameManager.Instance.DataManager.MainGameLogic.GlobalWorldController.GameTimeController;
            // Removed again in OnDestroy, so the clock does not keep calling this handler after
            // this object is destroyed.
            GameTimeController.OnNewDayStartAction += OnNewDayStart;

            // Created after GameTimeController is set, because the sound manager's zone check
            // reads GameTimeController from the level's environment controller.
            AmbientSoundManager = gameObject.AddComponent<WorldAmbientSoundsManager>();
            AmbientSoundManager.Initialize();

            if (levelData.GetLevelContent(LevelContentType.SkyboxAndWeather) != null)
            {
                NatureEnvironmentController = gameObject.AddComponent<NatureEnvironmentController>();
                NatureEnvironmentController.Initialize();
            }

            _initialized = true;
        }

        private void Update()
        {
            if (!_initialized)
                return;

            // Manual Updates
            var deltaTime = Time.deltaTime;
            AmbientSoundManager.ManualUpdate(deltaTime);

            // Null when the level has no SkyboxAndWeather content.
            if (NatureEnvironmentController != null)
                NatureEnvironmentController.ManualUpdate(deltaTime);
        }

        private void OnNewDayStart()
        {
            if (NatureEnvironmentController == null)
                return;

            var monthData = GameTimeController.GetCurrentMonthData();
            // The roll runs from 0 to 100, so RainChance acts as a percent: 25 gives rain on about
            // one day in four.
            if (Random.Range(0f, 100f) < monthData.RainChance && NatureEnvironmentController.WeatherManager != null)
            {
                var rainEvent = new NormalRainWeatherEvent();
                // Integer Random.Range excludes its upper bound, so the three integers fall in
                // 30–59, 120–239 and 30–59. The float falls in 0.1–0.6.
                rainEvent.Initialize(Random.Range(0.1f, 0.6f), Random.Range(30, 60), Random.Range(120, 240), Random.Range(30, 60));
                NatureEnvironmentController.WeatherManager.AddWeatherEvent(rainEvent);
            }
        }

        private void OnDestroy()
        {
            if (GameTimeController != null)
                GameTimeController.OnNewDayStartAction -= OnNewDayStart;
        }
    }
}
