/*
 * Flies a model along the world Z axis past its start point and fires events at fixed fractions of
 * the path. Init must run first, because it caches the transform and sets the constants: 6000
 * units at 200 units per second, so a pass lasts 30 seconds. StartFlight moves the object half the
 * distance back along Z, shows the model and sets InFlight. Update then advances it each frame,
 * plays the pass sound once at 35% and marks the drop point once at 50%. At the far end it hides
 * the model and puts the object back at its initial position.
 */
using UnityEngine;

namespace Controllers.World.Airplanes
{
    public class PassingAirplane : MonoBehaviour
    {
        public GameObject AirplaneModel;
        public AirplaneLightsControllerAdvanced LightsController;
        public bool InFlight { get; private set; }
        private GameManager _gameManager;
        private Transform _cachedTransform;
        private Vector3 _initPosition;
        private Vector3 _startFlightPosition;
        private float _flightDistance;
        private float _flightDistancePassed;
        private float _flightSpeed;
        private float _soundPlayDistancePart;
        private float _dropPointDistancePart;
        private bool _soundPlayPointPassed;
        private bool _dropPointPassed;
        public int MaxRewardLevel;

        private void Awake()
        {
            // The model stays hidden until StartFlight, whether or not it was active in the scene.
            if (AirplaneModel.activeSelf)
                AirplaneModel.SetActive(false);
        }

        public void Init(GameManager gameManager, bool isNight = true)
        {
            _gameManager = gameManager;
            _cachedTransform = transform;
            // The position at Init is the flight's midpoint; the path runs from 3000 units behind
            // it to 3000 units ahead on Z.
            _initPosition = _cachedTransform.position;
            _flightDistance = 6000;
            _flightSpeed = 200;
            _soundPlayDistancePart = 0.35f; // 35% от всего расстояния
            _dropPointDistancePart = 0.5f; // 50% от всего расстояния
        }

        /// <summary>
        /// Calling this during a flight restarts it from the beginning and re-arms both one-shot
        /// flags; MaxRewardLevel is only stored here.
        /// </summary>
        public void StartFlight(int maxRewardLevel = 0)
        {
            MaxRewardLevel = maxRewardLevel;
            _cachedTransform.position = new Vector3(_initPosition.x, _initPosition.y,
                _initPosition.z - _flightDistance / 2);
            _startFlightPosition = _cachedTransform.position;
            _flightDistancePassed = 0;
            _soundPlayPointPassed = false;
            _dropPointPassed = false;

            AirplaneModel.SetActive(true);
            InFlight = true;
        }

        private void Update()
        {
            if (InFlight)
            {
                var currentPosition = _cachedTransform.position;

                // logic for the airplane sound play
                var currentFlightDistancePart = _flightDistancePassed / _flightDistance;
                // Progress is measured before this frame's move, so the sound fires on the first
                // frame after 2100 units (about 10.5 seconds) have been covered. The flag keeps it
                // to one play per flight.
                if (currentFlightDistancePart >= _soundPlayDistancePart && !_soundPlayPointPassed)
                {
                    PlaySound();
                }
                // logic for the drop distance point
                if (currentFlightDistancePart >= _dropPointDistancePart && !_dropPointPassed)
                {
                    MakeDrop();
                }
                
                // The last step can overshoot the end point by one frame's offset; the next frame
                // then ends the flight.
                if (currentPosition.z < _initPosition.z + _flightDistance / 2)
                {
                    var currentFlightFrameOffset = _flightSpeed * Time.deltaTime;
                    _flightDistancePassed += currentFlightFrameOffset;
                    currentPosition.z += currentFlightFrameOffset;
                    _cachedTransform.position = currentPosition;
                }
                else
                {
                    AirplaneModel.SetActive(false);
                    InFlight = false;
                    _cachedTransform.position = _initPosition;
                }
            }
        }

        private void PlaySound()
        {
            _gameManager.SoundManager.PlayAtmosphereFx("airplane_pass");
            _soundPlayPointPassed = true;
        }

        private void MakeDrop()
        {
            _dropPointPassed = true;
        }
    }
}
