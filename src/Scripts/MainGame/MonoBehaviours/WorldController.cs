/*
 * Runs a day-night clock that maps 1200 real seconds onto 24 game hours. The current hour, minute,
 * temperature and light level are all derived from it. Update advances the cycle time, and other
 * code can read or set that time directly.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldController : MonoBehaviour {
	private readonly List<int> _dailyTemperatures = new List<int>
	{
		8, 7, 6, 6, 5, 5,       //  0....6
		6, 10, 13, 17, 20, 23,  //  6...12
		26, 28, 27, 26, 26, 25, // 12...18
		24, 22, 19, 16, 14, 10  // 18...24	
	};

	private readonly List<float> _dailyLightIntensity = new List<float>
	{
		0f, 0f, 0f, 0f, 0.3f, 0.5f,	//  0....6
		0.6f, 1.2f, 1.4f, 1.6f, 1.6f, 1.6f,	//  6...12
		1.6f, 1.6f, 1.6f, 1.6f, 1.5f, 1.4f,	// 12...18
		1.3f, 0.8f, 0.6f, 0.4f, 0.3f, 0.2f	// 18...24	
	};

	public int Hours { get; private set; }
	public int Minutes { get; private set; }

	private float _currentMinuteInc = 0f;

	float _fullCycleTime = 1200f; //20 mins of a real life
	/// <summary>
	/// Starting at 400 of 1200 seconds is one third of the day, so the clock begins at 08:00, when
	/// the table temperature is 13.
	/// </summary>
	float _currentCycleTime = 400f;

	//View
	void Update() {
		IncTime();
	}

	public float GetCurrentTemp() {
		return _dailyTemperatures[Hours]; 
	}

	public float GetCurrentLightIntencity() {
		// Light blends from this hour's value to the next hour's, wrapping from 23 to 0. Example:
		// a cycle time of 425 gives 08:30, so the result is the midpoint of 1.4 and 1.6, which is
		// 1.5.
		return Mathf.Lerp(_dailyLightIntensity[Hours], _dailyLightIntensity[Hours < 23 ? Hours + 1 : 0], Minutes / 60f);
	}

	public float GetDayNightCycleSmoothPercent()
	{
		return _currentCycleTime / _fullCycleTime;
	}

	//Methods
	void IncTime()
	{
		_currentCycleTime += Time.deltaTime;

		if(_currentCycleTime > _fullCycleTime)
		{
			_currentCycleTime -= _fullCycleTime;
		}

		float ratio = _currentCycleTime / _fullCycleTime;

		Hours = Mathf.FloorToInt(ratio * 24);
		Minutes = Mathf.FloorToInt(ratio * 24 * 60) - Hours * 60;
	}

	public float GetCurrentCycleTime()
	{
		return _currentCycleTime;
	}

	public void SetCurrentCycleTime(float time)
	{
		// Hours and Minutes are recomputed only on the next Update.
		_currentCycleTime = time;
	}
	public float GetFullCycleTime()
	{
		return _fullCycleTime;
	}
}
