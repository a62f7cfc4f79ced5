/*
 * Runs the world-map layer. It advances map travel sessions and player bag markers every frame,
 * moves the player between local level scenes and the empty travel scene, and converts world state
 * to and from a save model. Initialize must run first, because Update and every other method
 * depend on the level manager and GlobalMapController it fetches. A travel starts with
 * OnMapPlaceClicked. When a session ends, OnTravelFinished is called with it and may load the
 * destination level. RestorePlayerAndTransportPositionOnScene then spawns the player, transports
 * and bags there. _playerTravelTransport carries the player's transport across these steps.
 */
using System.Collections.Generic;
using Controllers.Characters.PlayerControllers;
using Controllers.GameScenesManagement;
using Controllers.Map;
using Controllers.MainManagers;
using Controllers.MainManagers.GameReferences;
using Models.SaveModels;
using Models.SaveModels.Player;
using Models.SaveModels.Transport;
using Models.Transport;
using Tools;
using Tools.WorkWithFiles;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Controllers.World
{
    public class GlobalWorldController : MonoBehaviour
    {
        
        private LevelManager _levelManager;
        private GameManager _gameManager;

        /// <summary>
        /// Update returns early until Initialize sets this.
        /// </summary>
        private bool _initialized = false;

        /// <summary>
        /// Sessions leave this list in Update once they report inactive. While they are listed,
        /// GetSaveModel writes each one into the save.
        /// </summary>
        private List<MapTravelSession> _currentTravelSessions = new List<MapTravelSession>();
        
        /// <summary>
        /// The transport the player rides on the map. LeaveMapObject, OnTravelFinished and
        /// RestoreTravelsFromSaveModel set it. RestoreTransportOnLevel seats the player in it and
        /// then clears it. OnMapPlaceClicked ignores clicks while it is null.
        /// </summary>
        private MapTransportController _playerTravelTransport = null;

        /// <summary>
        /// Bag ids queued by AddBagIdToRemoveQueue. Update removes them only after its loop over
        /// PlayerBags, so that collection is not changed while it is being enumerated.
        /// </summary>
        private List<string> _bagsToDestory = new List<string>();

        public GlobalMapController GlobalMapController { get; private set; }

        public void Initialize()
        {
            _gameManager = GameManager.Instance;
            _levelManager = _gameManager.DataManager.MainGameLogic.LevelManager;
            GlobalMapController = _levelManager.GlobalMapController;
            _initialized = true;
        }
        
        private void Update()
        {
            if(!_initialized)
                return;
            
            float delta = Time.deltaTime;
            // Walking backwards lets RemoveAt drop a finished session without skipping the one
            // after it.
            for (int i = _currentTravelSessions.Count - 1; i >= 0; i--)
            {
                _currentTravelSessions[i].ManualUpdate(delta);
                if(!_currentTravelSessions[i].IsActive)
                    _currentTravelSessions.RemoveAt(i);
            }

            foreach (var playerBag in GlobalMapController.PlayerBags)
                playerBag.Value.ManualUpdate(delta);

            // Queued removals run after every bag has been updated this frame, and the queue is
            // emptied afterwards so no id is removed twice.
            foreach (var bagId in _bagsToDestory)
                RemoveBagMarker(bagId);
            
            _bagsToDestory.Clear();
        }

        public void ShowMap()
        {
            GlobalMapController.PlayerMarker.gameObject.SetActive(true);
            GlobalMapController.UpdateMarkersState(_levelManager, false);
            GlobalMapController.ShowMap();
        }

        public void HideMap()
        {
            GlobalMapController.HideMap();
        }

        public void OnTravelFinished(MapTravelSession travelSession)
        {
            // The end place is looked up by its scene name, and the transport is then assigned to
            // that scene.
            MapPlaceObject endPlace = GlobalMapController.GetMapPlaceByName(travelSession.EndPlace.PlaceData.SceneName);
            travelSession.Transport.CurrentScene = travelSession.EndPlace.PlaceData.SceneName;
            // The transport's map position is converted into the destination level's coordinates.
            // Only its yaw is kept, so pitch and roll are reset to zero.
            travelSession.Transport.UpdateLocalPosition(
                ToLocalLevelPosition(endPlace, travelSession.Transport.CachedTransform.position),
                new Vector3(0, travelSession.Transport.CachedTransform.localEulerAngles.y, 0));
            
            // The level is loaded only when the player rode along. A transport travelling empty
            // simply stays recorded in the new scene.
            if (travelSession.PlayerInside)
            {
                _playerTravelTransport = travelSession.Transport;
                EnterToMapObject(endPlace);
            }
        }
        
        public void OnMapPlaceClicked(MapPlaceObject place)
        {
            // Clicks are ignored when the player has no transport, or while an active session
            // still carries the player. This keeps the player in at most one journey at a time.
            if(_playerTravelTransport == null || _currentTravelSessions.Exists(s => s.IsActive && s.PlayerInside))
                return;
            
            StartPlayerTravel(place);
        }
        
        public void LeaveMapObject(string transportId)
        {
            // The player marker is hidden and CurrentPlayerLevelOnGlobalMap is cleared before
            // saving. As a result, GetSaveModel records the scene as "GlobalMap" together with the
            // transport id rather than a level position.
            GlobalMapController.PlayerMarker.gameObject.SetActive(false);
            _playerTravelTransport = GlobalMapController.GetTransportById(transportId);
            GlobalMapController.UpdateMarkersState(_levelManager, true);
            GlobalMapController.CurrentPlayerLevelOnGlobalMap = null;
            GlobalMapController.ShowMap();
            _gameManager.DataManager.MainGameLogic.SaveLoadManager.SaveGame(false);
            LoadTravelEmptyScene();
        }

        public void RestorePlayerAndTransportPositionOnScene(GameSceneData levelData)
        {
            // The current level is refreshed first. The restore steps then compare scenes through
            // GlobalMapController, and transports are spawned before the player is put into one.
            GlobalMapController.RefreshCurrentLocalLevelOnGlobalMap(levelData);
            RestorePlayerPositionOnLocalLevel(levelData);
            RestoreTransportOnLevel(levelData);
            RestorePlayerBagsOnLevel(levelData);
        }

        public void ShowTravelMode()
        {
            LoadTravelEmptyScene();
            _gameManager.DisplayManager.HideLoader();
            GlobalMapController.ShowMap();
        }

        public void LoadWorldState(SaveModel worldSaveModel)
        {
            // An empty save means a new game, so markers come from the start configuration.
            // Otherwise markers are restored before travels, because RestoreTravelsFromSaveModel
            // looks the player's transport up by id among the restored markers.
            if (!worldSaveModel.IsEmpty)
            {
                RestoreGlobalMarkersFromSaveModel(worldSaveModel);
                RestoreTravelsFromSaveModel(worldSaveModel);
            }
            else
                CreateDefaultMarkers();
        }

        public GlobalWorldSaveModel GetSaveModel()
        {
            GlobalWorldSaveModel globalWorldSaveModel = new GlobalWorldSaveModel();
            // Player position, rotation and death state are saved only while the player is on a
            // level. On the map, only the "GlobalMap" scene name is written.
            if (GlobalMapController.CurrentPlayerLevelOnGlobalMap != null)
            {
                globalWorldSaveModel.PlayerScene = GlobalMapController.CurrentPlayerLevelOnGlobalMap.PlaceData.SceneName;
                globalWorldSaveModel.PlayerPosition = _levelManager.GetPlayerPosition();
                globalWorldSaveModel.PlayerRotation = _levelManager.GetPlayerRotation();
                globalWorldSaveModel.PlayerIsDead = _levelManager.IsPlayerDead();
            }
            else
                globalWorldSaveModel.PlayerScene = "GlobalMap";

            if(_playerTravelTransport != null)
                globalWorldSaveModel.PlayerTransport = _playerTravelTransport.TransportId;
            
            // Marker state is refreshed before the transport markers are read into the save.
            GlobalMapController.UpdateMarkersState(_levelManager, true);

            // the world save keeps each transport as a vehicle save model: template, id (as spawn tag), scene and position
            globalWorldSaveModel.TransportModels = new List<GlobalVehicleSaveModel>();
            foreach (var transportMarker in GlobalMapController.TransportMarkers)
            {
                GlobalTransportSaveModel markerSaveModel = transportMarker.Value.GetSaveModel();
                globalWorldSaveModel.TransportModels.Add(new GlobalVehicleSaveModel
                {
                    VehicleTemplate = transportMarker.Value.TransportTemplate,
                    SpawnTag = markerSaveModel.TransportId,
                    CurrentScene = markerSaveModel.CurrentScene,
                    Position = markerSaveModel.Position,
                    Rotation = markerSaveModel.Rotation
                });
            }

            // The travel and bag lists stay null when there is nothing to save. The restore code
            // checks for null before reading them.
            if (_currentTravelSessions.Count > 0)
            {
                globalWorldSaveModel.CurrentTravels = new List<MapTravelSaveModel>();
                foreach (var travelSession in _currentTravelSessions)
                    globalWorldSaveModel.CurrentTravels.Add(travelSession.GetSaveModel());
            }

            if (GlobalMapController.PlayerBags.Count > 0)
            {
                globalWorldSaveModel.PlayerBags = new List<PlayerWorldBagSaveModel>();
                foreach (var bag in GlobalMapController.PlayerBags)
                    globalWorldSaveModel.PlayerBags.Add(bag.Value.GetModel());
            }
            
            return globalWorldSaveModel;
        }

        public Vector3 ToLocalLevelPosition(MapPlaceObject mapPlace, Vector3 globalPosition)
        {
            // The offset is measured from the place's collider and scaled by scene width over
            // collider width. Only size.x is used, so both axes share one scale. Example: collider
            // at (100,0,50) with size.x 10, width 500 and SceneBounds at (0,0). Global position
            // (102,0,51) gives offset (2,0,1), scaled to (100,0,50), so the result is (100,?,50).
            var localPosition = globalPosition - mapPlace.GetComponent<BoxCollider>().transform.position;
            localPosition = localPosition / mapPlace.GetComponent<BoxCollider>().size.x * mapPlace.SceneBounds.width;
            Vector3 finalPosition = new Vector3(mapPlace.SceneBounds.x + localPosition.x, 0, mapPlace.SceneBounds.y + localPosition.z);
            // Terrain height is only available for the loaded level. Other places get their water
            // level instead.
            if(GlobalMapController.CurrentPlayerLevelOnGlobalMap == mapPlace)
                finalPosition.y = _levelManager.GetHeightOnCurrentLevel(finalPosition);
            else
                finalPosition.y = mapPlace.PlaceData.WaterLevel;
            
            // Positions within 20 units of an edge are pulled back to 20 units inside it. Example:
            // width 500 and SceneBounds.x 0 with x = 240 gives 250 - 240 = 10 ≤ 20, so x becomes
            // 230. The z axis does the same using height.
            if (mapPlace.SceneBounds.width / 2 - Mathf.Abs(finalPosition.x) <= 20f)
                finalPosition.x = mapPlace.SceneBounds.x + (mapPlace.SceneBounds.width / 2 - 20f) * Mathf.Sign(finalPosition.x);
            
            if (mapPlace.SceneBounds.height / 2 - Mathf.Abs(finalPosition.z) <= 20f)
                finalPosition.z = mapPlace.SceneBounds.y + (mapPlace.SceneBounds.height / 2 - 20f) * Mathf.Sign(finalPosition.z);

            return finalPosition;
        }

        public void PlacePlayerOnDefaultPosition()
        {
            PlayerViewController player = _levelManager.Player;
            
            // There is nothing to place when the level has no player.
            if(player == null)
                return;
            // Position and yaw come from the "player" entry of the start game configuration. The
            // same source is used for new games and for a dead player.
            JSONObject configuration = new JSONObject(_gameManager.DataManager.ResourcesManager.ReferencesManager.GetReference(ReferencesNames.StartGameConfiguration));
            JSONObject playerData = configuration["player"];
            player.CachedTransform.position = playerData.GetVector3Field("position");
            player.CachedTransform.localEulerAngles = new Vector3(0, playerData.GetFloatField("rotation_y"), 0);
        }

        public void AddBagIdToRemoveQueue(string bagId)
        {
            _bagsToDestory.Add(bagId);
        }

        public void RemoveBagMarker(string bagId)
        {
            // The bag object exists only if its scene is loaded, so it is despawned only then. The
            // map marker is always removed.
            if (GlobalMapController.IsThisBagOnCurrentScene(bagId))
                _levelManager.PlayerBagSpawnController.RemoveBag(bagId);
            GlobalMapController.RemoveBagMarker(bagId);
        }

        private void RestorePlayerPositionOnLocalLevel(GameSceneData levelData)
        {
            // if player last level was another scene - we spawn player on default level spawn
            if (levelData.SceneName != GlobalMapController.PlayerMarker.MapPlaceName)
            {
                PlacePlayerOnDefaultPosition();
                return;
            }
            
            PlayerViewController player = _levelManager.Player;
            
            // The marker keeps the player's last local position. Only the yaw of its rotation is
            // applied, through the movement controller.
            player.CachedTransform.position = GlobalMapController.PlayerMarker.LocalPosition;
            player.PlayerMovementController.RotatePlayer(GlobalMapController.PlayerMarker.LocalRotation.y);
        }

        private void RestoreTransportOnLevel(GameSceneData levelData)
        {
            // Transports spawn only on levels that declare transport content. On other levels,
            // _playerTravelTransport stays set and the player is not put into a vehicle.
            if (levelData.GetLevelContent(LevelContentType.Transport) != null)
            {
                foreach (var mapTransport in GlobalMapController.TransportMarkers)
                {
                    if (GlobalMapController.IsCurrentScene(mapTransport.Value.CurrentScene))
                    {
                        // The template type picks a boat or a car spawn. Any other type is not
                        // spawned.
                        if (mapTransport.Value.TransportTemplate.Type == GlobalBoatSaveModel.Type)
                            _levelManager.TransportManager.SpawnBoatInPosition(mapTransport.Value, mapTransport.Value.LocalPosition, mapTransport.Value.LocalRotation);
                        else if (mapTransport.Value.TransportTemplate.Type == GlobalCarSaveModel.Type)
                            _levelManager.TransportManager.SpawnCarInPosition(mapTransport.Value, mapTransport.Value.LocalPosition, mapTransport.Value.LocalRotation);
                    }
                }

                if (_playerTravelTransport != null)
                {
                    // This runs after all spawns so the transport exists on the level. It is then
                    // cleared so a later level load does not seat the player again.
                    _levelManager.TransportManager.EnterTransport(_playerTravelTransport.TransportId);
                    _playerTravelTransport = null;
                }
            }
        }

        private void RestorePlayerBagsOnLevel(GameSceneData levelData)
        {
            foreach (var playerBag in GlobalMapController.PlayerBags)
            {
                // Only bags whose scene is the loaded one are recreated as objects.
                if(GlobalMapController.IsCurrentScene(playerBag.Value.SceneName))
                    _levelManager.PlayerBagSpawnController.CreateBagFromSaveModel(playerBag.Value.GetModel());
            }
        }
        
        private void RestoreGlobalMarkersFromSaveModel(SaveModel worldSaveModel)
        {
            // Each saved vehicle is rebuilt into a transport save model of its template type.
            // SpawnTag becomes TransportId again, reversing GetSaveModel. Its prefab is then
            // created under MapRoot, initialised, placed on the map and registered under its id.
            foreach (var vehicleSaveModel in worldSaveModel.GlobalWorldSaveModel.TransportModels)
            {
                VehicleTemplate transportTemplate = vehicleSaveModel.VehicleTemplate;
                GlobalTransportSaveModel transportSaveModel = GlobalTransportSaveModel.CreateModelFromSaveType(transportTemplate.Type);
                transportSaveModel.TransportId = vehicleSaveModel.SpawnTag;
                transportSaveModel.TransportName = transportTemplate.Name;
                transportSaveModel.CurrentScene = vehicleSaveModel.CurrentScene;
                transportSaveModel.Position = vehicleSaveModel.Position;
                transportSaveModel.Rotation = vehicleSaveModel.Rotation;
                GameObject transportObj =
                    AssetResourcesManager.AddChildFromReference(GlobalMapController.MapRoot, transportTemplate.MapPrefabName);
                MapTransportController mapTransportMarker = transportObj.GetComponent<MapTransportController>();
                mapTransportMarker.Init(transportTemplate, transportSaveModel);
                GlobalMapController.UpdateMarkerGlobalPosition(mapTransportMarker);
                GlobalMapController.TransportMarkers.Add(mapTransportMarker.TransportId, mapTransportMarker);
            }

            // A dead player restarts at the configured start position on the starting island, and
            // the saved position is ignored.
            if (worldSaveModel.GlobalWorldSaveModel.PlayerIsDead)
            {
                JSONObject configuration = new JSONObject(_gameManager.DataManager.ResourcesManager.ReferencesManager.GetReference(ReferencesNames.StartGameConfiguration));
                JSONObject playerData = configuration["player"];
                Vector3 position = playerData.GetVector3Field("position");
                Vector3 rotation = new Vector3(0, playerData.GetFloatField("rotation_y"), 0);
                GlobalMapController.PlayerMarker.UpdateLocalPositoin("PlayerBaseIsland", position, rotation); //starting island name
            }
            else
            {
                GlobalMapController.PlayerMarker.UpdateLocalPositoin(worldSaveModel.GlobalWorldSaveModel.PlayerScene, worldSaveModel.GlobalWorldSaveModel.PlayerPosition, worldSaveModel.GlobalWorldSaveModel.PlayerRotation);
            }
            
            // Bags are absent from saves that had none, so null is skipped.
            if (worldSaveModel.GlobalWorldSaveModel.PlayerBags != null)
            {
                foreach (var playerBag in worldSaveModel.GlobalWorldSaveModel.PlayerBags)
                    GlobalMapController.CreateBagMapMarkerController(playerBag);
            }
        }

        private void RestoreTravelsFromSaveModel(SaveModel worldSaveModel)
        {
            // An empty id means the player had no transport at save time, and the field keeps its
            // value.
            if (!string.IsNullOrEmpty(worldSaveModel.GlobalWorldSaveModel.PlayerTransport))
                _playerTravelTransport = GlobalMapController.GetTransportById(worldSaveModel.GlobalWorldSaveModel.PlayerTransport);

            if (worldSaveModel.GlobalWorldSaveModel.CurrentTravels != null)
            {
                foreach (var travelSaveModel in worldSaveModel.GlobalWorldSaveModel.CurrentTravels)
                {
                    // Each session is built from its save model so that it continues the saved
                    // travel. Update keeps advancing it.
                    MapTravelSession travelSession = new MapTravelSession(_gameManager.DataManager.MainGameLogic.GlobalWorldController, travelSaveModel);
                    _currentTravelSessions.Add(travelSession);
                }
            }
        }

        private void CreateDefaultMarkers()
        {
            JSONObject configuration = new JSONObject(_gameManager.DataManager.ResourcesManager.ReferencesManager.GetReference(ReferencesNames.StartGameConfiguration));
            JSONObject playerData = configuration["player"];
            Vector3 position = playerData.GetVector3Field("position");
            Vector3 rotation = new Vector3(0, playerData.GetFloatField("rotation_y"), 0);
            GlobalMapController.PlayerMarker.UpdateLocalPositoin("PlayerBaseIsland", position, rotation); //starting island name

            // The "transports" entry is optional. Each item gives a prefab, a map position and a
            // scene name for one marker.
            JSONObject transportsDataArray = configuration["transports"];
            if (transportsDataArray != null && !transportsDataArray.IsNull)
            {
                foreach (var transportData in transportsDataArray.list)
                {
                    GlobalMapController.CreateTransportMarker(
                        transportData.GetStringField("prefab"),
                        transportData.GetVector3Field("position"),
                        transportData.GetStringField("scene_name"));
                }
            }
        }

        private void StartPlayerTravel(MapPlaceObject place)
        {
            // A null save model starts a new session. StartTravel is passed true, so the session
            // carries the player.
            MapTravelSession travelSession = new MapTravelSession(_gameManager.DataManager.MainGameLogic.GlobalWorldController, null);
            travelSession.StartTravel(place, _playerTravelTransport, true);
            _currentTravelSessions.Add(travelSession);
        }
        
        private void EnterToMapObject(MapPlaceObject mapPlaceObject)
        {
            // The place is set as current before loading, so later height lookups and scene checks
            // treat it as the player's level.
            GlobalMapController.CurrentPlayerLevelOnGlobalMap = mapPlaceObject;
            _gameManager.DataManager.MainGameLogic.GameScenesManager.LoadLevelOnAsync(mapPlaceObject.PlaceData.SceneName);
            GlobalMapController.HideMap();
        }

        /// <summary>
        /// Builds four trigger walls, each 20 thick and 100 tall, just outside the level rect
        /// around the object named "SceneCenter". Example: width 400 and height 300 put the left
        /// and right walls at x = ∓210, spanning 200 to 220 from the centre. The up and down walls
        /// sit at z = ±160.
        /// </summary>
        public void CreateMapBounds(GameSceneData levelData)
        {
            // Levels without map bounds get no walls.
            if(levelData.GetLevelContent(LevelContentType.MapBounds) == null)
                return;

            Rect sizeData = (Rect) levelData.GetLevelContent(LevelContentType.MapBounds);
            Transform sceneCenter = GameObject.Find("SceneCenter").transform;
            
            BoxCollider boundLeft = CreateMapBound(sceneCenter);
            boundLeft.size = new Vector3(20f, 100, sizeData.size.y);
            boundLeft.transform.localPosition = new Vector3(-20f / 2 - sizeData.width / 2, 0, 0);
            
            BoxCollider boundRight = CreateMapBound(sceneCenter);
            boundRight.size = new Vector3(20f, 100, sizeData.size.y);
            boundRight.transform.localPosition = new Vector3(20f / 2 + sizeData.width / 2, 0, 0);
            
            BoxCollider boundUp = CreateMapBound(sceneCenter);
            boundUp.size = new Vector3(sizeData.size.x, 100, 20f);
            boundUp.transform.localPosition = new Vector3(0, 0, 20f / 2 + sizeData.height / 2);
            
            BoxCollider boundDown = CreateMapBound(sceneCenter);
            boundDown.size = new Vector3(sizeData.size.x, 100, 20f);
            boundDown.transform.localPosition = new Vector3(0, 0, -20f / 2 - sizeData.height / 2);
        }

        private BoxCollider CreateMapBound(Transform parent)
        {
            // Each wall is an empty child of the scene centre carrying a MapBoundsTrigger and a
            // trigger BoxCollider. The caller sets the collider's size and position.
            GameObject boundObj = AssetResourcesManager.CreateEmptyGameObject("Bound", parent);
            boundObj.AddComponent<MapBoundsTrigger>();
            BoxCollider boundCollider = boundObj.AddComponent<BoxCollider>();
            boundCollider.isTrigger = true;
            return boundCollider;
        }

        private void LoadTravelEmptyScene()
        {
            // The level manager switches to the global world state before the empty map scene
            // starts loading asynchronously.
            _levelManager.LoadGlobalWorldScene();
            SceneManager.LoadSceneAsync("GlobalMapEmptyScene");
        }
        
    }
}
