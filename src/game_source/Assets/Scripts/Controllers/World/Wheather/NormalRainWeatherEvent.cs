/*
 * A rain weather event. StartEvent turns on the rain particles, records the current light level
 * and starts the looped rain sound. UpdateStateData takes a power from 0 to 1 and blends the
 * particle rate, cloud settings, rain volume and the active light between their defaults and their
 * rain values. At a power of 0.99 or more, a timer also launches lightning flashes, each a
 * coroutine hosted on NatureEnvironmentController. Below that power, any running flash is stopped.
 * StopEvent turns the particles, rain object and sound off again.
 */
using System.Collections;
using UnityEngine;

namespace Controllers.World.Wheather
{
    public class NormalRainWeatherEvent : BaseWeatherEvent
    {
        /// <summary>
        /// These are the cloud values reached at full power. Brightness also scales the rain light
        /// and is the base of the lightning ramp.
        /// </summary>
        protected const float RainCloudsBrightness = .4f;
        protected const float RainCloudsCoverage = .9f;
        protected const float RainCloudsOpacity = 1f;
        protected const float RainCloudsSize = 6;

        /// <summary>
        /// At power 0.5, the emission rate multiplier becomes 12.5.
        /// </summary>
        private readonly int _rateOverTimeMultiplier = 25;

        /// <summary>
        /// The timer counts down only while power is at least 0.99. The first flash therefore comes
        /// 5 s into full rain.
        /// </summary>
        private float _flashTimer = 5f;
        
        private float _startLightIntens;
        private float _rainLightIntens;

        private Coroutine _flashCoroutine;

        protected override void UpdateStateData(float power)
        {
            base.UpdateStateData(power);
            
            ParticleSystem.EmissionModule module = RainParticleSystem.emission;
            module.rateOverTimeMultiplier = _rateOverTimeMultiplier * power;
            
            if (power < 0.99f)
            {
                // Mathf.Lerp clamps power, so at power 0.5 coverage sits halfway between the
                // default and 0.9.
                SkyController.Clouds.Brightness = Mathf.Lerp(DefaultCloudsBrightness, RainCloudsBrightness, power);
                SkyController.Clouds.Coverage = Mathf.Lerp(DefaultCloudsCoverage, RainCloudsCoverage, power);
                SkyController.Clouds.Opacity = Mathf.Lerp(DefaultCloudsOpacity, RainCloudsOpacity, power);
                SkyController.Clouds.Size = Mathf.Lerp(DefaultCloudsSize, RainCloudsSize, power);

                GameManager.SoundManager.SetAtmosphereVolume("rain_looped", power);
                
                if (SkyController.IsDay)
                {
                    // Only the current light is dimmed. The other light is reset to the weather
                    // manager's normal value, so a dimmed value does not carry across a day/night
                    // change.
                    SkyController.Day.LightIntensity = Mathf.Lerp(WorldEnvironmentController.NatureEnvironmentController.WeatherManager.DayLightIntens, _rainLightIntens, power);
                    SkyController.Night.LightIntensity = WorldEnvironmentController.NatureEnvironmentController.WeatherManager.NightLightIntens;
                }
                else
                {
                    SkyController.Night.LightIntensity = Mathf.Lerp(WorldEnvironmentController.NatureEnvironmentController.WeatherManager.NightLightIntens, _rainLightIntens, power);
                    SkyController.Day.LightIntensity = WorldEnvironmentController.NatureEnvironmentController.WeatherManager.DayLightIntens;
                }

                if (_flashCoroutine != null)
                {
                    // A flash stopped partway leaves its light and brightness in place. These
                    // lerps write both values again on every call.
                    WorldEnvironmentController.NatureEnvironmentController.StopCoroutine(_flashCoroutine);
                }
            }
            else
            {
                SkyController.Clouds.Brightness = Mathf.Lerp(DefaultCloudsBrightness, RainCloudsBrightness, power);
                SkyController.Clouds.Coverage = Mathf.Lerp(DefaultCloudsCoverage, RainCloudsCoverage, power);
                SkyController.Clouds.Opacity = Mathf.Lerp(DefaultCloudsOpacity, RainCloudsOpacity, power);
                SkyController.Clouds.Size = Mathf.Lerp(DefaultCloudsSize, RainCloudsSize, power);

                       
                GameManager.SoundManager.SetAtmosphereVolume("rain_looped", power);
                
                if (SkyController.IsDay)
                {
                    SkyController.Day.LightIntensity = Mathf.Lerp(WorldEnvironmentController.NatureEnvironmentController.WeatherManager.DayLightIntens, _rainLightIntens, power);
                    SkyController.Night.LightIntensity = WorldEnvironmentController.NatureEnvironmentController.WeatherManager.NightLightIntens;
                }
                else
                {
                    SkyController.Night.LightIntensity = Mathf.Lerp(WorldEnvironmentController.NatureEnvironmentController.WeatherManager.NightLightIntens, _rainLightIntens, power);
                    SkyController.Day.LightIntensity = WorldEnvironmentController.NatureEnvironmentController.WeatherManager.DayLightIntens;
                }
                
                // The timer uses Time.deltaTime rather than a passed-in delta.
                _flashTimer -= Time.deltaTime;

                if (_flashTimer < 0f)
                {
                    _flashCoroutine = WorldEnvironmentController.NatureEnvironmentController.StartCoroutine(LightFlash());
                    // The next flash comes 10 to 30 seconds later.
                    _flashTimer = Random.Range(10f, 30f);   
                }
            }
        }

        private IEnumerator LightFlash()
        {
            float currentTime = 0f;
            // The flash lasts as many seconds as the value of DefaultCloudsOpacity. Light and
            // brightness climb from 0.4 to 1.9, so halfway up they read 1.15.
            float flashTime = DefaultCloudsOpacity;
            // The values before the flash are saved so the end of the ramp can restore them.
            float inputIntensity = SkyController.Day.LightIntensity;
            float cloudsBrightness = SkyController.Clouds.Brightness;
            while (currentTime < flashTime)
            {
                currentTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
                SkyController.Day.LightIntensity = RainCloudsBrightness + (1.5f * (currentTime / flashTime));
                SkyController.Clouds.Brightness = RainCloudsBrightness + (1.5f * (currentTime / flashTime));
            }

            // The ramp back down mirrors the climb. Its last step can end slightly below 0.4
            // before the restore.
            while (currentTime > 0f)
            {
                currentTime -= Time.deltaTime;
                yield return new WaitForEndOfFrame();
                SkyController.Day.LightIntensity = RainCloudsBrightness + (1.5f * (currentTime / flashTime)); 
                SkyController.Clouds.Brightness = RainCloudsBrightness + (1.5f * (currentTime / flashTime));
            }
            
            // Only the day light is touched, even at night.
            SkyController.Day.LightIntensity = inputIntensity;
            SkyController.Clouds.Brightness = cloudsBrightness;
            
            // The integer Random.Range excludes 100, so 51 of the 100 values choose the near
            // thunder. The sound plays 0.6 s after the flash ends.
            string soundName = Random.Range(0, 100) <= 50 ? "thunder_near" : "thunder_far";
            yield return new WaitForSeconds(0.6f);
            GameManager.SoundManager.PlayAtmosphereFx(soundName);
        }

        protected override void StartEvent()
        {
            base.StartEvent();
            ParticleSystem.EmissionModule module = RainParticleSystem.emission;
            module.enabled = true;
            RainObject.SetActive(true);
            _startLightIntens = SkyController.Day.LightIntensity;
            // At night the night light sets the base. Rain light is 40% of it, so 1.2 becomes
            // 0.48.
            if (SkyController.IsNight)
            {
                _startLightIntens = SkyController.Night.LightIntensity;    
            }
            
            _rainLightIntens = _startLightIntens * RainCloudsBrightness;
         
            // The looped sound starts here, and UpdateStateData then sets its volume to the
            // current power.
            GameManager.SoundManager.PlayAtmoshere("rain_looped", 0f, 0f, true);
        }

        protected override void StopEvent()
        {
            base.StopEvent();
            ParticleSystem.EmissionModule module = RainParticleSystem.emission;
            // The flash coroutine and timer are left as they are.
            module.enabled = false;
            RainObject.SetActive(false);
            GameManager.SoundManager.StopAtmosphere("rain_looped", 0f);
        }
    }
}
