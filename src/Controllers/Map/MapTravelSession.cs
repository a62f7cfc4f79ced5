/*
 * Tracks one transport's trip across the global map to a destination place. StartTravel aims at
 * the point where the line from the transport to the destination's center crosses the
 * destination's square border. It sets the duration to distance divided by two, so the speed is
 * two units per second, and tweens the transport there with DOTween. ManualUpdate counts that
 * duration down and clears IsActive at zero. A session built from a save model recomputes the
 * duration from the stored endpoints, then subtracts the wall-clock time elapsed since StartTime.
 */
using System;
using Controllers.Mechanics;
using Controllers.World.GlobalWorldScripts;
using Controllers.World.GlobalWorldScripts.GlobalEntities;
using Models.SaveModels;
using DG.Tweening;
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
        public MapTransportController Transport;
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
                // Same duration formula as StartTravel, so a reloaded trip gets the same total
                // before elapsed time is taken off.
                _timeInWay = (EndPosition - StartPosition).magnitude / 2;
                UpdateTravelState();
                IsActive = true;
            }
        }

        public bool IsActive { get; private set; }

        public void StartTravel(MapPlaceObject to, MapTransportController transport, bool withPlayer)
        {
            Transport = transport;
            EndPlace = _worldController.GlobalMapPlaceManager.GetMapPlaceBySceneName(to.PlaceData.SceneName);
            StartTime = DateTime.Now;
            PlayerInside = withPlayer;

            Transport.CurrentScene = null;

            StartPosition = transport.CachedTransform.position;
            var enterPoint = GetMapPlaceEnterPoint(to, StartPosition);
            // The enter point holds (x, z) in a Vector2, so its y component becomes z here, while
            // the height comes from the destination's transform.
            EndPosition = new Vector3(enterPoint.x, to.transform.position.y, enterPoint.y);
            // For example, a destination 20 units away gives 10 seconds, which is also the tween
            // duration.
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

            // delta is in seconds, matching the units of _timeInWay.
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
            // With a 10 s trip started 4 s ago, 6 s remain; if 15 s have passed, the value is
            // clamped to zero and the first ManualUpdate ends the session.
            _timeInWay -= delta;
            if (_timeInWay <= 0)
            {
                _timeInWay = 0;
            }
        }

        private Vector2 GetMapPlaceEnterPoint(MapPlaceObject placeObject, Vector3 fromPosition)
        {
            var placePosition = placeObject.transform.position;
            var col = placeObject.GetComponent<BoxCollider>();
            float halfW;
            var size = col.size;
            // The destination is treated as a square of side size.x centered on its transform
            // position on the XZ plane, whatever the collider's z size.
            halfW = size.x / 2;

            var a = new Vector3(fromPosition.x, 0f, fromPosition.z);
            var d = new Vector3(placePosition.x, 0f, placePosition.z);

            Vector2 cross;
            // Edges are tried left, right, top, then bottom, and the first crossing wins; from a
            // start outside the square the segment to the center crosses one edge, so the order
            // only matters at corners.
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

        // The point (x, z) where the segment a-b crosses the segment c-d on the map plane; false when they do not cross.
        private bool GetCrossVectors(Vector3 a, Vector3 b, Vector3 c, Vector3 d, out Vector2 cross)
        {
            cross = Vector2.zero;
            // This is the 2D cross product of the two direction vectors; near zero means the
            // segments are parallel and have no single crossing point.
            float denominator = (b.x - a.x) * (d.z - c.z) - (b.z - a.z) * (d.x - c.x);
            if (Mathf.Approximately(denominator, 0f))
            {
                return false;
            }

            float t = ((c.x - a.x) * (d.z - c.z) - (c.z - a.z) * (d.x - c.x)) / denominator;
            float u = ((c.x - a.x) * (b.z - a.z) - (c.z - a.z) * (b.x - a.x)) / denominator;
            // t is the position along a-b and u the position along c-d; both must lie in [0, 1]
            // for the crossing to be on both segments. For a=(0,0), b=(10,0), c=(5,-1), d=(5,1):
            // denominator 20, t 0.5, u 0.5, giving (5,0).
            if (t < 0f || t > 1f || u < 0f || u > 1f)
            {
                return false;
            }

            cross = new Vector2(a.x + t * (b.x - a.x), a.z + t * (b.z - a.z));
            return true;
        }
    }
}
