/*
 * Base for a weather event that ramps up, holds and fades out over a span of in-game day time.
 * Initialize must run first. It looks up the sky, rain particles and rain object through the game
 * manager, converts the three phase lengths from minutes to fractions of a day, and works out the
 * end time. ManualUpdate takes the current day-time value, starts the event once, passes a power
 * from 0 to 1 to UpdateStateData while inside the span, and stops the event once after it.
 * Subclasses override the three virtual hooks.
 */
using UnityEngine;

namespace Assets.Scripts.Controllers.World.Wheather
{
    public class BaseWeatherEvent
    {
        public WeatherStatus Status;
        
        protected GameObject RainObject;

        protected ParticleSystem RainParticleSystem;

        protected GameManager GameManager;
        
        protected WorldEnvironmentController WorldEnvironmentController;
        
        protected TOD_Sky SkyController;
        
        protected float StartDayTime;
        protected float EndDayTime;
        
        protected float StartTime;
        protected float ProcessTime;
        protected float EndTime;

        /// <summary>
        /// These are the clear-sky cloud values that rain events blend away from.
        /// </summary>
        protected const float DefaultCloudsBrightness = 1f;
        protected const float DefaultCloudsCoverage = 0.1f;
        protected const float DefaultCloudsOpacity = 0.2f;
        protected const float DefaultCloudsSize = 3;
        
        
        public void Initialize(float startDayTimeValue, int startInGameMinutes, int processInGameMinutes,
            int endInGameMinutes)
        {
            GameManager = GameManager.Instance;

            WorldEnvironmentController = GameManager.DataManager.MainGameLogic.LevelManager.WorldEnvironmentController;

            SkyController = WorldEnvironmentController.NatureEnvironmentController.WeatherManager.SkyController;

            RainParticleSystem = WorldEnvironmentController.NatureEnvironmentController.WeatherManager.RainParticleSystem;

            RainObject = WorldEnvironmentController.NatureEnvironmentController.WeatherManager.RainObject;

            StartDayTime = startDayTimeValue;

            // A day has 1440 minutes. A 60-minute ramp becomes about 0.0417 of a day.
            StartTime = startInGameMinutes / 1440f;
            ProcessTime = processInGameMinutes / 1440f;
            EndTime = endInGameMinutes / 1440f;

            // Example: a start of 0.5 with phases of 60, 120 and 60 minutes gives an EndDayTime of
            // about 0.6667.
            EndDayTime = StartDayTime + StartTime + ProcessTime + EndTime;

            Status = WeatherStatus.None;
        }

        public virtual void ManualUpdate(float dayTimeValue)
        {
            // Before the start time nothing happens, and Status stays None.
            if (dayTimeValue < StartDayTime)
            {
                return;
            }
            
            if (dayTimeValue > EndDayTime)
            {
                // StopEvent runs once. After that, Status stays Stopped and later calls only
                // return.
                if (Status != WeatherStatus.Stopped)
                {
                    StopEvent();
                }
                return;
            }

            // StartEvent sets Status to Starting, so this branch runs only on the first update
            // inside the span.
            if (Status == WeatherStatus.None)
            {
                StartEvent();
            }
            
            var power = GetPower(dayTimeValue);
            UpdateStateData(power);
        }

        protected float GetPower(float dayTimeValue)
        {
            // Using the example above, day 0.52 gives about 0.48 during the ramp. Day 0.6 is in
            // the hold phase and gives 1. Day 0.65 is 0.025 into the fade and gives 1 −
            // 0.025/0.0417 = 0.4.
            var localTime = dayTimeValue - StartDayTime;
            if (localTime < StartTime)
            {
                return localTime / StartTime;
            }
            if (localTime < StartTime + ProcessTime)
            {
                return 1;
            }
            return 1 - ((localTime - (StartTime + ProcessTime)) / EndTime);
        }

        protected virtual void UpdateStateData(float power)
        {
        }

        protected virtual void StartEvent()
        {
            Status = WeatherStatus.Starting;
        }

        protected virtual void StopEvent()
        {
            Status = WeatherStatus.Stopped;
        }
    }
}
