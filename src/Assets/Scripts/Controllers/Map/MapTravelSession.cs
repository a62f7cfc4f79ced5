/*
 * Tracks one transport travelling across the global map to a map place. StartTravel, or the
 * constructor given a save model, starts a DOTween move and sets the remaining travel time to the
 * straight-line distance divided by 2 seconds. ManualUpdate must then be called with frame deltas;
 * when the remaining time runs out, the session turns inactive and calls OnTravelFinished on the
 * world controller. GetSaveModel records enough to resume the trip later.
 */
using System;
using Assets.Scripts.Controllers.World;
using Assets.Scripts.Controllers.World.Map.GlobalMap;
using Assets.Scripts.Models.SaveModels;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Controllers.Map
{
    public partial class MapTravelSession
    {
        public MapPlaceObject EndPlace;
        public Vector3 StartPosition;
        public Vector3 EndPosition;
        public DateTime StartTime;

        public MapTransportController Transport;
        public bool PlayerInside;
        public bool IsActive { get; private set; }

        private GlobalWorldController _worldController;
        private double _timeInWay;

        public MapTravelSession(GlobalWorldController globalWorldController, MapTravelSaveModel saveModel = null)
        {
            _worldController = globalWorldController;
            if (saveModel != null)
            {
                EndPlace = _worldController.GlobalMapController.GetMapPlaceByName(saveModel.ToPlaceName);
                StartTime = saveModel.StartTime;
                Transport = _worldController.GlobalMapController.GetTransportById(saveModel.TransportId);
                PlayerInside = saveModel.PlayerInside;
                StartPosition = saveModel.StartPosition;
                EndPosition = saveModel.EndPosition;
                // The trip is resumed from the stored endpoints: UpdateTravelState uses the
                // wall-clock time since StartTime to place the transport and cut the remaining
                // time, and the tween then covers what is left.
                _timeInWay = (this.EndPosition - StartPosition).magnitude / 2;
                UpdateTravelState();
                Transport.transform.DOMove(EndPosition, (float) _timeInWay);
                IsActive = true;
            }
        }

        public void StartTravel(MapPlaceObject to, MapTransportController transport, bool withPlayer)
        {
            Transport = transport;
            EndPlace = to;
            StartTime = DateTime.Now;
            PlayerInside = withPlayer;

            // Clearing CurrentScene puts the transport on the global map, so its own save model
            // stores world coordinates.
            Transport.CurrentScene = null;

            StartPosition = transport.CachedTransform.position;
            var enterPoint = GetMapPlaceEnterPoint(EndPlace, StartPosition);
            EndPosition = new Vector3(enterPoint.x, EndPlace.transform.position.y, enterPoint.y);
            // Travel speed is 2 units per second; for example, a 100-unit trip lasts 50 seconds.
            _timeInWay = (EndPosition - StartPosition).magnitude / 2;
            Transport.CachedTransform.DOMove(EndPosition, (float) _timeInWay);
            
            IsActive = true;
        }

        public void ManualUpdate(float delta)
        {
            if (!IsActive)
            {
                return;
            }
            _timeInWay -= delta;
            if (_timeInWay <= 0)
            {
                // IsActive is cleared before the callback, so later ManualUpdate calls return
                // early and OnTravelFinished fires once.
                IsActive = false;
                _worldController.OnTravelFinished(this);
            }
        }

        public MapTravelSaveModel GetSaveModel()
        {
            return new MapTravelSaveModel
            {
                TransportId = Transport.TransportId,
                ToPlaceName = EndPlace.PlaceData.SceneName,
                StartTime = StartTime,
                PlayerInside = PlayerInside,
                StartPosition = StartPosition,
                EndPosition = EndPosition
            };
        }
        
        private void UpdateTravelState()
        {
            var diff = DateTime.Now.Subtract(StartTime).TotalSeconds;
            // For example, with 50 seconds of travel and 20 seconds elapsed, i is 0.4, the
            // transport sits 40% along the path and 30 seconds remain. With 70 seconds elapsed, i
            // caps at 1 and the remaining time clamps to 0.
            var i = Mathf.Min(1f, (float) (diff / _timeInWay));
            Transport.CachedTransform.position = Vector3.Lerp(StartPosition, EndPosition, i);
            _timeInWay -= diff;
            if (_timeInWay <= 0)
            {
                _timeInWay = 0;
            }
        }

        /// <summary>
        /// Finds where the line from the start toward the place's centre meets the place's
        /// footprint, treated as a square whose side is the BoxCollider's size.x. The left, right,
        /// top and bottom edges are tried in that order, and the first hit is returned.
        /// </summary>
        private Vector2 GetMapPlaceEnterPoint(MapPlaceObject placeObject, Vector3 fromPosition)
        {
            var placePosition = placeObject.transform.position;
            var col = placeObject.GetComponent<BoxCollider>();
            float halfW;
            var i = col.size;
            halfW = i.x / 2;

            var a = new Vector3(fromPosition.x, 0f, fromPosition.z);
            var d = new Vector3(placePosition.x, 0f, placePosition.z);

            Vector2 cross;
            if (GetCrossVectors(a, d, new Vector3(placePosition.x - halfW, 0f, placePosition.z + halfW),
                new Vector3(placePosition.x - halfW, 0f, placePosition.z - halfW), out cross))
            {
                return cross;
            }

            if (GetCrossVectors(a, d, new Vector3(placePosition.x + halfW, 0f, placePosition.z + halfW),
                new Vector3(placePosition.x + halfW, 0f, placePosition.z - halfW), out cross))
            {
                return cross;
            }
            if (GetCrossVectors(a, d, new Vector3(placePosition.x - halfW, 0f, placePosition.z + halfW),
                new Vector3(placePosition.x + halfW, 0f, placePosition.z + halfW), out cross))
            {
                return cross;
            }
            if (GetCrossVectors(a, d, new Vector3(placePosition.x - halfW, 0f, placePosition.z - halfW),
                new Vector3(placePosition.x + halfW, 0f, placePosition.z - halfW), out cross))
            {
                return cross;
            }

            return d;
        }
    }
}
