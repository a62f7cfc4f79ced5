/*
 * Keeps a single game clock: a day cycle of _fullCycleTime seconds mapped onto 24 hours, a
 * day-of-year counter, and the month data for that day. Each ManualUpdate advances the cycle.
 * Crossing the cycle length starts the next day and refreshes month name, month day and
 * temperatures, firing OnNewDayStartAction. Month data is refreshed only after Initialize ran with
 * world data loaded. On load, the saved day and cycle time are combined with the real seconds
 * since logout by AddRealTimeSeconds.
 */
using System;
using Controllers.MainManagers;
using Models;
using Models.GameWorldData;
using Models.SaveModels;
using UnityEngine;

namespace Controllers.World
{
    public class GameTimeController : MonoBehaviour
    {
        /// <summary>
        /// Set by the first instance in Awake; any later instance logs an error and destroys its
        /// game object.
        /// </summary>
        public static GameTimeController Instance { get; private set; }
        
        public Action OnNewDayStartAction;
        
        public int Hours { get; private set; }
        public int Minutes { get; private set; }
        public int MonthDay { get; private set; }
        public string MonthName { get; private set; }
        public float DayTemp { get; private set; }
        public float NightTemp { get; private set; }
        
        private MonthData _currentMonthData;
        private bool _initialized = false;
        
        /// <summary>
        /// Default values that InitializeDefaultSettings replaces with world data, except the cycle
        /// length, which stays at this value.
        /// </summary>
        private float _fullCycleTime = 1200; //20 minutes is full day. After this time new day starts
        private float _currentCycleTime = 530;
        private int _currentDay = 122;
        private int _daysInYear = 365;
        
        private void Awake()
        {
            if (Instance != null)
            {
                Debug.LogError("Attempt of creating secong Game Time Controller");
                Destroy(gameObject);
                return;
            }

            Instance = this;
        }

        public void Initialize()
        {
            // Without world data the defaults stay and _initialized stays false, so UpdateDayData
            // never fills month data.
            if (ModelsManager.ModelsData.GameWorldData != null)
            {
                InitializeDefaultSettings();

                _initialized = true;
            }
        }

        private void InitializeDefaultSettings()
        {
            _daysInYear = ModelsManager.ModelsData.GameWorldData.DaysInYear;
            _currentCycleTime = ModelsManager.ModelsData.GameWorldData.StartGameCycleTime;
            _currentDay = ModelsManager.ModelsData.GameWorldData.StartGameDay;
        }

        public void ManualUpdate(float deltaTime)
        {
            IncTime();
        }

        /// <summary>
        /// Adds frame time to the cycle and, past the cycle length, moves to the next day keeping
        /// the remainder. Hours and minutes come from the fraction: cycle 600 of 1200 gives 0.5, so
        /// 12 hours and 720 − 720 = 0 minutes.
        /// </summary>
        private void IncTime()
        {
            _currentCycleTime += Time.deltaTime;

            if (_currentCycleTime > _fullCycleTime)
            {
                _currentCycleTime -= _fullCycleTime;
                _currentDay++;

                // After the last day of the year the counter starts again from 0.
                if (_currentDay > _daysInYear)
                {
                    _currentDay = 0;
                }
                
                UpdateDayData();
            }

            float percent = _currentCycleTime / _fullCycleTime;
            Hours = Mathf.FloorToInt(percent * 24);
            Minutes = Mathf.FloorToInt(percent * 24 * 60) - Hours * 60;
        }

        /// <summary>
        /// Does nothing before Initialize succeeds. Finds the month whose inclusive StartDay to
        /// EndDay range holds the current day and copies its data; day 40 in a month starting at 32
        /// gives MonthDay 9. The new-day callback fires inside the match, so it does not fire when
        /// no month covers the day.
        /// </summary>
        private void UpdateDayData()
        {
            if (!_initialized)
            {
                return;
            }
            
            foreach (var monthData in ModelsManager.ModelsData.GameWorldData.MonthsData)
            {
                if (monthData.StartDay <= _currentDay && 
                    monthData.EndDay >= _currentDay)
                {
                    _currentMonthData = monthData;

                    MonthDay = _currentDay - _currentMonthData.StartDay + 1;
                    MonthName = monthData.Name;
                    DayTemp = monthData.DayTemp;
                    NightTemp = monthData.NightTemp;
                    
                    if (OnNewDayStartAction != null)
                    {
                        OnNewDayStartAction();
                    }
                }
            }
        }

        /// <summary>
        /// Fraction of the current day elapsed, from 0 to 1.
        /// </summary>
        public float GetDayNightCycleSmoothPercent()
        {
            return _currentCycleTime / _fullCycleTime;
        }

        public MonthData GetCurrentMonthData()
        {
            //Can be null if game settings doesn't have month data inside
            return _currentMonthData;
        }

        public float GetCurrentCycleTime()
        {
            return _currentCycleTime;
        }

        public float GetFullCycleTime()
        {
            return _fullCycleTime;
        }

        public int GetCurrentGameDay()
        {
            return _currentDay;
        }

        public void SetCurrentGameDay(int day)
        {
            _currentDay = day;
        }

        public void SetCurrentCycleTime(float time)
        {
            _currentCycleTime = time;
        }

        /// <summary>
        /// Reloads the start day and cycle time from world data, then refreshes the month data.
        /// </summary>
        public void SetNewGameSettings()
        {
            InitializeDefaultSettings();
            UpdateDayData();
        }

        /// <summary>
        /// Adds seconds as fractional days: the integer part becomes the day, wrapped by year
        /// length, and the fraction is scaled back to cycle seconds. Example: day 10, cycle 1000,
        /// 500 seconds and a 1200 cycle give 10 + 1500/1200 = 11.25, so day 11 and cycle 300.
        /// </summary>
        public void AddRealTimeSeconds(int seconds)
        {
            //Add game time interval BETWEEN game world real time 
            float combinedTime = _currentDay + (_currentCycleTime + seconds) / _fullCycleTime;
            
            _currentDay = Mathf.FloorToInt(combinedTime) % _daysInYear;
            _currentCycleTime = _fullCycleTime * (combinedTime % 1);
            
            UpdateDayData();
        }

        public void RestoreFromSaveModel(SaveModel worldSaveModel, int secondsSinceLogout)
        {
            // The saved day and cycle time are set first because AddRealTimeSeconds builds on
            // them.
            SetCurrentGameDay(worldSaveModel.PlayerSaveModel.CurrentGameDay);
            SetCurrentCycleTime(worldSaveModel.PlayerSaveModel.CurrentCycleTime);
            
            AddRealTimeSeconds(secondsSinceLogout);
        }
        
        //Need only for factory, each day very quickly let factory work
        public void AddGameHour(float hourCount)
        {
            // One game hour is a 24th of the cycle; 6 hours on a 1200 cycle adds 300 seconds, then
            // day and cycle are normalized as in AddRealTimeSeconds.
            _currentCycleTime += hourCount * _fullCycleTime / 24;

            float combinedTime = _currentDay + _currentCycleTime / _fullCycleTime;
            
            _currentDay = Mathf.FloorToInt(combinedTime) % _daysInYear;
            _currentCycleTime = _fullCycleTime * (combinedTime % 1);
            
            UpdateDayData();
        }
    }
}
