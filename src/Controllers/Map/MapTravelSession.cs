using System;
using Controllers.Mechanics;
using Controllers.World.GlobalWorldScripts;
using Controllers.World.GlobalWorldScripts.GlobalEntities;
using Models.SaveModels;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Controllers.Map
{
    public class MapTravelSession
    {
        private GlobalWorldController _worldController;
        public GlobalMapPlace EndPlace;
        public Vector3 StartPosition;
        public Vector3 EndPosition;
        public DateTime StartTime;
        public GlobalTransportManager Transport;
        public bool PlayerInside;

        private double _timeInWay;

        public MapTravelSession(GlobalWorldController globalWorldController, MapTravelSaveModel saveModel = null)
        {
            _worldController = globalWorldController;

            if (saveModel != null)
            {
                EndPlace = _worldController.GlobalMapPlaceManager.GetMapPlaceBySceneName(saveModel.ToPlaceName);
                StartTime = saveModel.StartTime;
                PlayerInside = saveModel.PlayerInside;
                StartPosition = saveModel.StartPosition;
                EndPosition = saveModel.EndPosition;
                _timeInWay = 0;
                UpdateTravelState();
                IsActive = true;
            }
        }

        public bool IsActive { get; private set; }

        public void ManualUpdate(float delta)
        {
            if (!IsActive)
            {
                return;
            }

            _timeInWay -= delta;

            if (_timeInWay <= 0)
            {
                IsActive = false;
            }
        }

        public MapTravelSaveModel GetSaveModel()
        {
            MapTravelSaveModel saveModel = new MapTravelSaveModel();

            saveModel.ToPlaceName = EndPlace.PlaceData.SceneName;
            saveModel.StartTime = StartTime;
            saveModel.PlayerInside = PlayerInside;
            saveModel.StartPosition = StartPosition;
            saveModel.EndPosition = EndPosition;

            return saveModel;
        }

        //пересчитываем состояние транспорта, при его загрузке (если время пути было пройдено, пока игра была выключена)
        private void UpdateTravelState()
        {
            double delta = DateTime.Now.Subtract(StartTime).TotalSeconds;
            float progress = Mathf.Min(1, (float) (delta / _timeInWay));
            _timeInWay -= delta;
            if (_timeInWay <= 0)
            {
                _timeInWay = 0;
            }
        }
    }
}
