/*
 * MonoBehaviour hub for the global map layer: Initialize builds the player, entity, map-place and
 * travel controllers plus time and temperature, and only after it runs does Update tick them each
 * frame. LoadWorldState either seeds a new game or restores from a save, then loads the player's
 * scene; GetSaveModel gathers player place and entity data back. Showing the map, travel mode and
 * entering a place go through GlobalMapView and MainGameLogic scene loading. Bag markers are
 * removed through a queue drained at the end of each Update.
 */
using System.Collections.Generic;
using UnityEngine;
using Controllers.GameScenesManagement;
using Controllers.GlobalMapViewScripts;
using Controllers.Map;
using Controllers.MainManagers;
using Controllers.World.Temperature;
using Models.SaveModels;


namespace Controllers.World.GlobalWorldScripts
{
    public class GlobalWorldController : MonoBehaviour
    {
        public GameTimeController GameTimeController { get; private set; }

        public GameTemperatureController GameTemperatureController { get; private set; }
        public GlobalPlayerController PlayerController { get; private set; }

        public GlobalEntityManager EntityManager { get; private set; }

        public GlobalMapPlacesController GlobalMapPlaceManager { get; private set; }

        public GlobalTravelManager GlobalTravelManager { get; private set; }

        public GlobalMapView GlobalMapView { get; private set; }

        // The global map of the level that is loaded (found by the level manager with the level's scene).
        public GlobalMapController GlobalMapController
        {
            get { return _gameManager.DataManager.MainGameLogic.LevelManager.GlobalMapController; }
        }

        /// <summary>
        /// Bag ids queued by AddBagIdToRemoveQueue; Update removes their markers and then empties
        /// the list.
        /// </summary>
        private List<string> _bagsToDestory = new List<string>();
        private MainGameLogic _gameLogicManager;
        private GameManager _gameManager;
        private bool _initialized;

        #region MyRegion

        public void Initialize()
        {
            _gameManager = GameManager.Instance;
            PlayerController = new GlobalPlayerController(this);
            EntityManager = new GlobalEntityManager(this);
            GlobalMapPlaceManager = new GlobalMapPlacesController();
            GlobalTravelManager = new GlobalTravelManager(this);
            // Time must exist before GameTemperatureController, which is built from it on the next
            // line.
            InitializeGameTimeController();
            GameTemperatureController = new GameTemperatureController(GameTimeController);
            _gameLogicManager = _gameManager.DataManager.MainGameLogic;
            // Finds the GlobalMapView already present in the scene and initializes it.
            GlobalMapView = FindObjectOfType<GlobalMapView>();
            GlobalMapView.Initialize();
            // Set last so Update does nothing until every controller above exists.
            _initialized = true;
        }

        private void InitializeGameTimeController()
        {
            GameTimeController = gameObject.AddComponent<GameTimeController>();
            GameTimeController.Initialize();
        }

        #endregion

        #region Loading and Saving

        public void LoadWorldState(SaveModel worldSaveModel)
        {
            // An empty save starts a new game with default time, player data and transport;
            // otherwise the player is restored first, because the time difference since last login
            // comes from its stats.
            if (worldSaveModel.IsEmpty)
            {
                GameTimeController.SetNewGameSettings();
                PlayerController.SetNewGameData();
                EntityManager.CreateDefaultEntities();

            }
            else
            {
                PlayerController.DataSerializationController.RestoreDataFromSaveModel(worldSaveModel);
                EntityManager.RestoreFromSaveData(worldSaveModel.GlobalWorldSaveModel);
                // Elapsed offline time cut to whole seconds, e.g. 90.7 s becomes 90, for the time
                // controller.
                int timeDiff = (int)PlayerController.PlayerStatsController.TimeDiffSinceLastLogin.TotalSeconds;
                GameTimeController.RestoreFromSaveModel(worldSaveModel, timeDiff);
            }
            // Runs in both branches, so the scene loads only after world state is set.
            _gameLogicManager.LoadCurrentPlayerScene();
        }

        public GlobalWorldSaveModel GetSaveModel()
        {
            var model = new GlobalWorldSaveModel();
            // Player scene, position and rotation are saved only while the player is on a map
            // place; entity data is always added.
            if (PlayerController.CurrentPlaceOnGlobalMap != null)
            {
                model.PlayerScene = PlayerController.CurrentPlaceOnGlobalMap.PlaceData.SceneName;
                model.PlayerPosition = PlayerController.LocalPosition;
                model.PlayerRotation = PlayerController.LocalRotation;
            }
            EntityManager.AddToSaveData(model);
            return model;
        }

        public GameSceneData GetPlayerPlaceOnGlobalMap()
        {
            if (PlayerController.CurrentPlaceOnGlobalMap != null)
            {
                return PlayerController.CurrentPlaceOnGlobalMap.PlaceData;
            }
            // With no current place, falls back to the PlayerBigIsland place, which must be a
            // Static scene, since the lookup returns null otherwise.
            return GlobalMapPlaceManager.GetMapPlaceBySceneName("PlayerBigIsland").PlaceData;
        }

        #endregion
        #region MyRegion

        public void ShowMap()
        {
            GlobalMapView.ShowMap();
        }

        public void HideMap()
        {
            GlobalMapView.HideMap();
        }

        public void OnMapPlaceClicked(GlobalMapPlace place)
        {
            GlobalTravelManager.ShowTravelDialog(place);
        }
        #endregion

        #region MyRegion

        private void Update()
        {
            if (_initialized == false)
                return;
            var delta = Time.deltaTime;
            GameTimeController.ManualUpdate(delta);
            GameTemperatureController.ManualUpdate(delta);
            EntityManager.ManualUpdate(delta);
            PlayerController.ManualUpdate(delta);

            // Runs after all ticks, so ids queued during this frame's updates are handled in the
            // same frame.
            foreach (var bagId in _bagsToDestory)
                RemoveBagMarker(bagId);

            _bagsToDestory.Clear();
        }

        public void AddBagIdToRemoveQueue(string bagId)
        {
            _bagsToDestory.Add(bagId);
        }

        /// <summary>
        /// The spawned bag object is removed only when it belongs to the current scene; the map
        /// marker is removed in every case.
        /// </summary>
        public void RemoveBagMarker(string bagId)
        {
            if (GlobalMapController.IsThisBagOnCurrentScene(bagId))
                _gameLogicManager.LevelManager.PlayerBagSpawnController.RemoveBag(bagId);
            GlobalMapController.RemoveBagMarker(bagId);
        }

        #endregion

        #region

        public void ShowTravelMode()
        {
            LoadTravelEmptyScene();
            _gameManager.DisplayManager.HideLoader();

            GlobalMapView.ShowMap();
        }

        public void EnterToMapObject(GlobalMapPlace globalMapPlace)
        {
            _gameLogicManager.LoadNewScene(globalMapPlace.PlaceData.SceneName);
            GlobalMapView.HideMap();
        }

        private void LoadTravelEmptyScene()
        {
            _gameLogicManager.LoadNewScene("GlobalMapEmptyScene");
        }
        #endregion

    }
}
