/*
 * Computes the game temperature as a day/night value from GameTimeController plus a level value,
 * which applies only in the local level state. ManualUpdate takes the elapsed time and recomputes
 * every 3 seconds; GetCurrentTemperature returns the last result.
 */
namespace Controllers.World.Temperature
{
  using Controllers.MainManagers;
  using UnityEngine;
public class GameTemperatureController
{
    private GameManager _gameManager;
    private GameTimeController _gameTimeController;
    private int _currentTemperature;
    private int _calendarTemperature;
    private int _islandTemperature;

    private float _timer;
    private float _updateTimeout=3;

    public GameTemperatureController(GameTimeController gameTimeController)
    {
        _gameManager = GameManager.Instance;
        _gameTimeController = gameTimeController;
    }

    public int GetCurrentTemperature()
    {
        return _currentTemperature;
    }

    public void ManualUpdate(float delta)
    {
        // The timer starts at 0, so the first call recomputes at once; after that, it recomputes
        // once per 3 seconds of accumulated delta.
        if (_timer >= 0)
        {
            _timer -= delta;
            if (_timer <= 0)
            {
                UpdateTemperature();
                _timer = _updateTimeout;
            }
        }
    }

    private void UpdateTemperature()
    {
        _calendarTemperature = GetCalendarTemperature();
        _islandTemperature = GetIslandTemperature();
        _currentTemperature= _calendarTemperature + _islandTemperature;
    }

    private int GetIslandTemperature()
    {
        if (_gameManager.DataManager.MainGameLogic.GetCurrentGameState() ==
            GameState.GameLogicLocalLevelState)
        {
            return _gameManager.DataManager.MainGameLogic.LevelManager.WorldEnvironmentController
                .NatureEnvironmentController.LevelTemperatureController.GetCurrentTemperature();
        }
        else
        {
            return 0;
        }
    }
    
    private int GetCalendarTemperature()
    {
        // A cycle percent of 0.5 gives 0 (DayTemp), and 0 or 1 gives 1 (NightTemp). With DayTemp
        // 20, NightTemp 5 and a percent of 0.25, the lerp gives 12.5, which is truncated to 12.
        float deltaDayNight = Mathf.Abs((_gameTimeController.GetDayNightCycleSmoothPercent() - 0.5f) * 2);
        return (int)Mathf.Lerp(_gameTimeController.DayTemp, _gameTimeController.NightTemp, deltaDayNight);
    }
}
}
