/*
 * Owns the sky controller, the rain effect and at most one active weather event. Initialize finds
 * the sky controller; if there is none, the manager does nothing, because ManualUpdate returns
 * early. Otherwise Initialize records day and night light intensities, spawns the rain object
 * hidden, and resets the cloud settings. Each ManualUpdate copies the sky fog colour to the player
 * camera, advances the current event with the smooth day-night percentage, and keeps the rain
 * centred above the player.
 */
using Controllers.MainManagers;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Controllers.World.Wheather
{
    public class WeatherManager : MonoBehaviour
    {
        public TOD_Sky SkyController { get; private set; }

        public GameObject RainObject { get; private set; }

        public ParticleSystem RainParticleSystem { get; private set; }

        public float DayLightIntens;
        public float NightLightIntens;
        
        private MainGameLogic _mainGameLogic;

        private Transform _rainPlace;

        private BaseWeatherEvent _currentEvent;

        public void Initialize()
        {
            _mainGameLogic = GameManager.Instance.DataManager.MainGameLogic;
            
            SkyController = _mainGameLogic.LevelManager.WorldEnvironmentController.NatureEnvironmentController.SkyTimeChangeController.SkyController;

            if (SkyController == null)
            {
                return;
            }

            // These are copied from the sky's day and night settings before any event changes
            // them.
            DayLightIntens = SkyController.Day.LightIntensity;
            NightLightIntens = SkyController.Night.LightIntensity;
            
            RainObject = AssetResourcesManager.InstantiateFromReference("Rain", gameObject);
            _rainPlace = RainObject.transform;
            RainParticleSystem = RainObject.GetComponentInChildren<ParticleSystem>();

            SkyController.Clouds.Brightness = 1f;
            SkyController.Clouds.Coverage = 0.1f;
            SkyController.Clouds.Opacity = 0.2f;
            SkyController.Clouds.Size = 3f;
            
            // Rain starts hidden. Only this object's active state is set here; events receive
            // RainObject through their own Initialize.
            _rainPlace.gameObject.SetActive(false);
            LensFlare flare = SkyController.gameObject.GetComponentInChildren<LensFlare>();
            if (flare != null)
            {
                flare.enabled = true;
            }
            
        }
        
        public void ManualUpdate(float deltaTime)
        {
            if (SkyController == null)
            {
                return;
            }

            _mainGameLogic.LevelManager.Player.PlayerCameraFxController.SetFogColor(SkyController.FogColor);

            if (_currentEvent != null)
            {
                // A Stopped event is cleared on the next call, so it gets no further updates. Once
                // _currentEvent is null, the next AddWeatherEvent can take its place.
                if (_currentEvent.Status == WeatherStatus.Stopped)
                {
                    _currentEvent = null;
                }
                else
                {
                    _currentEvent.ManualUpdate(GameTimeController.Instance.GetDayNightCycleSmoothPercent());
                }
            }
            
           Vector3 playerPosition = _mainGameLogic.LevelManager.Player.CachedTransform.position;
            // The rain object follows the player 15 units overhead, so its particles fall around
            // the player wherever they move.
            playerPosition.y += 15f;
            _rainPlace.position = playerPosition;
        }

        /// <summary>
        /// Any current event is replaced outright, and the replaced event gets no StopEvent call
        /// from here.
        /// </summary>
        public void AddWeatherEvent(BaseWeatherEvent weatherEvent)
        {
            _currentEvent = weatherEvent;
        }

        private void OnDestroy()
        {
            // Stops the looped rain atmosphere sound and destroys the rain object along with this
            // manager.
            SoundManager.Instance.StopAtmosphere("rain_looped", 0f);
            Destroy(RainObject);
            StopAllCoroutines();
        }
    }
}
