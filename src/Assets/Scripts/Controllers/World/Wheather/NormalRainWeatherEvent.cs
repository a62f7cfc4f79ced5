/*
 * A rain weather event that scales particle emission, rain sound volume, cloud appearance and sun
 * or moon light by the power from the base class. Near full strength, it also fires lightning
 * flashes followed by thunder. StartEvent turns on emission and the rain object, captures the
 * current light intensity to work out the dimmed rain level, and starts the looped rain sound
 * silent. StopEvent turns these off again. Flash coroutines run on NatureEnvironmentController,
 * because this class is not a MonoBehaviour.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Controllers.World.Wheather
{
    public class NormalRainWeatherEvent : BaseWeatherEvent
    {
        /// <summary>
        /// This is the emission multiplier at full power. At power 0.5 it becomes 12.5.
        /// </summary>
        private readonly int _rateOverTimeMultiplier = 25;
        
        protected const float RainCloudsBrightness = 0.4f;
        protected const float RainCloudsCoverage = 0.9f;
        protected const float RainCloudsOpacity = 1;
        protected const float RainCloudsSize = 6;

        private float _startLightIntens;
        /// <summary>
        /// The first lightning comes 5 seconds after the event reaches near-full strength.
        /// </summary>
        private float _flashTimer = 5f;
        private float _rainLightIntens;
        
        private Coroutine _flashCoroutine;

        protected override void UpdateStateData(float power)
        {
            base.UpdateStateData(power);

            var emission = RainParticleSystem.emission;
            emission.rateOverTimeMultiplier = _rateOverTimeMultiplier * power;

            // Below 0.99 the event is ramping or fading. At power 0.5 the clouds blend to
            // brightness 0.7, coverage 0.5, opacity 0.6 and size 4.5. Lightning is only scheduled
            // in the near-full branch.
            if (power < 0.99f)
            {
                SkyController.Clouds.Brightness = Mathf.Lerp(DefaultCloudsBrightness, RainCloudsBrightness, power);
                SkyController.Clouds.Coverage = Mathf.Lerp(DefaultCloudsCoverage , RainCloudsCoverage, power);
                SkyController.Clouds.Opacity = Mathf.Lerp(DefaultCloudsOpacity, RainCloudsOpacity, power);
                SkyController.Clouds.Size = Mathf.Lerp(DefaultCloudsSize, RainCloudsSize, power);
                GameManager.SoundManager.SetAtmosphereVolume("rain_looped", power);
    
                                
                // Only the light source currently in use is dimmed. The other is reset to its
                // WeatherManager base value.
                if (SkyController.IsDay)
                {
                    SkyController.Day.LightIntensity = Mathf.Lerp(WorldEnvironmentController.NatureEnvironmentController.WeatherManager.DayLightIntens, _rainLightIntens, power);
                    SkyController.Night.LightIntensity = WorldEnvironmentController.NatureEnvironmentController.WeatherManager.NightLightIntens;
                }
                else
                {
                    SkyController.Night.LightIntensity = Mathf.Lerp(WorldEnvironmentController.NatureEnvironmentController.WeatherManager.NightLightIntens,
                        _rainLightIntens, power);
                    SkyController.Day.LightIntensity = WorldEnvironmentController.NatureEnvironmentController.WeatherManager.DayLightIntens;
                }
                
                //start end cancel the lightnings
                if (_flashCoroutine != null)
                {
                    // A flash still running when power drops below 0.99 is cancelled.
                    WorldEnvironmentController.NatureEnvironmentController.StopCoroutine(_flashCoroutine);
                }
            }
            else
            {
                SkyController.Clouds.Brightness = Mathf.Lerp(DefaultCloudsBrightness, RainCloudsBrightness, power);
                SkyController.Clouds.Coverage = Mathf.Lerp(DefaultCloudsCoverage , RainCloudsCoverage, power);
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
                
                //start lightning coroutines
                _flashTimer -= Time.deltaTime;
                if (_flashTimer < 0)
                {
                    _flashCoroutine = WorldEnvironmentController.NatureEnvironmentController.StartCoroutine(LightFlash());
                    _flashTimer = Random.Range(10f, 30f);
                }
            }
        }
        

        protected override void StartEvent()
        {
            base.StartEvent();
            
            var emission = RainParticleSystem.emission;
            emission.enabled = true;

            RainObject.SetActive(true);
            
            // The night intensity is captured instead at night. With a captured value of 1.2, the
            // rain light level is 0.48.
            _startLightIntens = SkyController.Day.LightIntensity;
            if (SkyController.IsNight)
            {
                _startLightIntens = SkyController.Night.LightIntensity;
            }

            _rainLightIntens = _startLightIntens * RainCloudsBrightness;
            
            // The sound starts at zero volume, and the update then sets its volume to the current
            // power.
            GameManager.SoundManager.PlayAtmoshere("rain_looped", 0f, 0f, true);
        }

        protected override void StopEvent()
        {
            base.StopEvent();
            
            var emission = RainParticleSystem.emission;
            emission.enabled = false;
            
            RainObject.SetActive(false);
            
            GameManager.SoundManager.StopAtmosphere("rain_looped", 0f);
        }
        
        private IEnumerator LightFlash()
        {
            var currentTime = 0f;
            const float flashTime = 0.2f;

            // These values are saved so they can be restored after the flash.
            var inputIntensity = SkyController.Day.LightIntensity;
            var cloudsBrightness = SkyController.Clouds.Brightness;
            
            // Over 0.2 s, intensity and cloud brightness climb from about 0.4 to about 1.9, then
            // fall back over the same time. The values are based on the rain cloud constant, not
            // on the current ones.
            while (currentTime < flashTime)
            {
                currentTime += Time.deltaTime;
                
                yield return new WaitForEndOfFrame();
                
                SkyController.Day.LightIntensity = RainCloudsBrightness + 1.5f * currentTime / flashTime;
                SkyController.Clouds.Brightness = RainCloudsBrightness + 1.5f * currentTime / flashTime;
            }
            
            while (currentTime > 0)
            {
                currentTime -= Time.deltaTime;
                
                yield return new WaitForEndOfFrame();
                
                SkyController.Day.LightIntensity = RainCloudsBrightness + 1.5f * currentTime / flashTime;
                SkyController.Clouds.Brightness = RainCloudsBrightness + 1.5f * currentTime / flashTime;
            }

            SkyController.Day.LightIntensity = inputIntensity;
            SkyController.Clouds.Brightness = cloudsBrightness;
            
            //decide what sound will played
            var soundName = Random.Range(0, 100) <= 50
                ? "thunder_near"
                : "thunder_far";

            // After the flash, the coroutine waits 0.6 s before playing thunder. Random.Range(0,
            // 100) with integers returns 0 to 99, so "thunder_near" is chosen for 51 of the 100
            // values.
            yield return new WaitForSeconds(.6f);
            
            GameManager.SoundManager.PlayAtmosphereFx(soundName, 0f, 1f, false);
        }
    }
}
