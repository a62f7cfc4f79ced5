/*
 * Launches the passing airplane on a timer. Init sets up the airplane and a period of two full
 * game-time cycles, and Update counts time only after Init. Each time the count reaches the
 * period, the airplane starts again with its last reward level.
 */
using UnityEngine;

namespace Controllers.World.Airplanes
{
    public class PassingAirplaneManager : MonoBehaviour
    {
        public PassingAirplane AirplaneModel;
        private float _updateTimer;
        private float _timeToDrop;
        private GameManager _gameManager;
        private bool _initialized;

        public void Init(GameManager gameManager)
        {
            _gameManager = gameManager;
            AirplaneModel.Init(_gameManager);
            _timeToDrop = GameTimeController.Instance.GetFullCycleTime() * 2;
            _initialized = true;
        }

        private void Update()
        {
            if (_initialized)
            {
                _updateTimer += Time.deltaTime;
                if (_updateTimer >= _timeToDrop)
                {
                    ActivateAirplane(AirplaneModel.MaxRewardLevel);
                }
            }
        }

        /// <summary>
        /// Can also be called directly; it resets the timer, so the next automatic launch comes a
        /// full period later.
        /// </summary>
        public void ActivateAirplane(int maxRewardLevel = 0)
        {
            AirplaneModel.StartFlight(maxRewardLevel);
            _updateTimer = 0;
        }
    }
}
