/*
 * Derives a level temperature offset from the terrain height under the global player, recomputed
 * on every GetCurrentTemperature call.
 */
namespace Controllers.World.Temperature
{
    using Map;
    using UnityEngine;
    public class LevelTemperatureController
    {
        private float _timer;
        private float _searchTimeout = 1;
        private int _currentTemperature;
        public float DegreeDeltaPerUnit = -0.05f;
        private GlobalPlayerController _playerModel;
        
        public LevelTemperatureController()
        {
            _playerModel=GameManager.Instance.DataManager.MainGameLogic.GlobalWorldController.PlayerController;
        }

        public int GetCurrentTemperature()
        {
            UpdateTemperature();
            return _currentTemperature;
        }

        private void UpdateTemperature()
        {
            float sampleHeight = Terrain.activeTerrain.SampleHeight(_playerModel.LocalPosition);
            // A height of 42 times -0.05 gives -2.1, which rounds to -2, so higher ground is
            // colder.
            _currentTemperature=Mathf.RoundToInt(sampleHeight*DegreeDeltaPerUnit);
        }
    }
}
