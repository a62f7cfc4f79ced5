/*
 * Coordinates the global sea map with the local island scenes. It runs map travel sessions each
 * frame, moves the player between the map and level scenes, and restores the player, transports
 * and dropped bags when a level loads. It also builds and reads the world part of the save. On
 * load, LoadWorldState rebuilds markers from the save or from the start configuration. Clicking a
 * place starts a MapTravelSession with the player's transport, and OnTravelFinished loads the
 * destination scene, after which RestorePlayerAndTransportPositionOnScene places everything.
 * Initialize must run first, because Update and most methods go through GlobalMapController and
 * _levelManager.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Controllers.Map;
using Assets.Scripts.Models.SaveModels;
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.GameScenesManagement;
using Assets.Scripts.Controllers.MainManagers.GameReferences;
using Assets.Scripts.Models.SaveModels.Player;
using Assets.Scripts.Models.SaveModels.Transport;
using Assets.Scripts.Models.Transport;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.GameMenu;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.Controllers.World
{
    public class GlobalWorldController:MonoBehaviour
    {
        private LevelManager _levelManager;
        private GameManager _gameManager;
        /// <summary>
        /// Keeps Update idle until Initialize has fetched the managers; before that
        /// GlobalMapController is still null.
        /// </summary>
        private bool _initialized;
        /// <summary>
        /// Travel sessions driven by Update; a session is dropped from this list once it reports
        /// IsActive as false.
        /// </summary>
        private List<MapTravelSession> _currentTravelSessions = new List<MapTravelSession>();
        /// <summary>
        /// Transport the player is using on the global map. LeaveMapObject, OnTravelFinished and a
        /// loaded save set it, and RestoreTransportOnLevel clears it after the player re-enters it.
        /// While it is null, map clicks are ignored.
        /// </summary>
        private MapTransportController _playerTravelTransport;
        /// <summary>
        /// Bag ids waiting for removal. Update processes them at the end of the frame, after the
        /// bag markers have been updated.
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
            var deltaTime = Time.deltaTime;
            // Iterates backwards so RemoveAt on a finished session does not shift the next
            // unvisited session into the removed slot. A session can become inactive during its
            // own ManualUpdate and is removed in the same frame.
            for (int i = _currentTravelSessions.Count - 1; i >= 0; i--)
            {
                _currentTravelSessions[i].ManualUpdate(deltaTime);
                if(!_currentTravelSessions[i].IsActive)
                    _currentTravelSessions.RemoveAt(i);
            }

            foreach (var playerBagMapMarkerController in GlobalMapController.PlayerBags)
            {
                playerBagMapMarkerController.Value.ManualUpdate(deltaTime);
            }

            // Queued removals run only after the PlayerBags loop has finished. The list is then
            // cleared, so each queued id is handled once.
            foreach (string bagId in _bagsToDestory)
            {
                RemoveBagMarker(bagId);
            }
            _bagsToDestory.Clear();
        }

        /// <summary>
        /// Показывает карту
        /// </summary>
        public void ShowMap()
        {
            // The player marker is shown before the markers are refreshed and the map is
            // displayed; LeaveMapObject hides it again.
            GlobalMapController.PlayerMarker.gameObject.SetActive(true);
            GlobalMapController.UpdateMarkersState(_levelManager, false);
            GlobalMapController.ShowMap();
        }

        public void HideMap()
        {
            GlobalMapController.HideMap();
        }

        /// <summary>
        /// Событие вызывается когда прошло достаточно времени, чтобы закончить путешествие
        /// </summary>
        public void OnTravelFinished(MapTravelSession travelSession)
        {
            // The transport is moved to the destination scene, and its current map position is
            // converted into level coordinates. Only the yaw of its rotation is kept.
            travelSession.Transport.CurrentScene = travelSession.EndPlace.PlaceData.SceneName;
            travelSession.Transport.UpdateLocalPosition(ToLocalLevelPosition(travelSession.EndPlace, travelSession.Transport.CachedTransform.position), new Vector3(0, travelSession.Transport.CachedTransform.localEulerAngles.y, 0));
            // Remembering the transport lets RestoreTransportOnLevel put the player back into it
            // once the destination scene has loaded.
            if(travelSession.PlayerInside)
            {
                _playerTravelTransport = travelSession.Transport;
                EnterToMapObject(travelSession.EndPlace);
            }
        }

        public void OnMapPlaceClicked(MapPlaceObject place)
        {
            // A click is ignored when the player has no transport or that transport already has an
            // active session, so one vehicle is never sent on two travels at once.
            if(_playerTravelTransport == null || _currentTravelSessions.Exists(s => s.IsActive && s.Transport == _playerTravelTransport))
                return;
            StartPlayerTravel(place);
        }

        public void LeaveMapObject(string transportId)
        {
            // The order matters. Markers are refreshed while _levelManager still holds the level,
            // then the current level is cleared so GetSaveModel writes "GlobalMap" as the player
            // scene. Only then is the game saved and the empty scene loaded.
            GlobalMapController.PlayerMarker.gameObject.SetActive(false);
            _playerTravelTransport = GlobalMapController.GetTransportById(transportId);
            GlobalMapController.UpdateMarkersState(_levelManager);
            GlobalMapController.CurrentPlayerLevelOnGlobalMap = null;
            GlobalMapController.ShowMap();
            
            _gameManager.DataManager.MainGameLogic.SaveLoadManager.SaveGame(false);
            
            LoadTravelEmptyScene();
        }

        public void RestorePlayerAndTransportPositionOnScene(GameSceneData levelData)
        {
            // The player is placed first, then the transports, which may seat the player in the
            // travel transport, and finally the bags belonging to this scene.
            GlobalMapController.RefreshCurrentLocalLevelOnGlobalMap(levelData);
            RestorePlayerPositionOnLocalLevel(levelData);
            RestoreTransportOnLevel(levelData);
            RestorePlayerBagsOnLevel(levelData);
        }

        /// <summary>
        /// Loads the empty map scene, hides the loader and shows the map, without the marker
        /// refresh that ShowMap does.
        /// </summary>
        public void ShowTravelMode()
        {
            LoadTravelEmptyScene();
            _gameManager.DisplayManager.HideLoader();
            GlobalMapController.ShowMap();
        }

        public void LoadWorldState(SaveModel worldSaveModel)
        {
            // An empty save means a new game, so the start configuration supplies the markers.
            // Otherwise the transport markers are rebuilt before the travels that refer to them by
            // id.
            if(!worldSaveModel.IsEmpty)
            {
                RestoreGlobalMarkersFromSaveModel(worldSaveModel);
                RestoreTravelsFromSaveModel(worldSaveModel);
            }
            else
                CreateDefaultMarkers();
        }

        public GlobalWorldSaveModel GetSaveModel()
        {
            GlobalWorldSaveModel worldSaveModel = new GlobalWorldSaveModel();
            // The player position, rotation and death flag are written only when the player is on
            // a level. On the map, the scene is "GlobalMap" and those fields keep their defaults.
            if(GlobalMapController.CurrentPlayerLevelOnGlobalMap != null)
            {
                worldSaveModel.PlayerScene = GlobalMapController.CurrentPlayerLevelOnGlobalMap.PlaceData.SceneName;
                worldSaveModel.PlayerPosition = _levelManager.GetPlayerPosition();
                worldSaveModel.PlayerRotation = _levelManager.GetPlayerRotation();
                worldSaveModel.PlayerIsDead = _levelManager.IsPlayerDead();
            }
            else
                worldSaveModel.PlayerScene = "GlobalMap";

            if(_playerTravelTransport != null)
                worldSaveModel.PlayerTransport = _playerTravelTransport.TransportId;

            // Markers are refreshed before their save models are read, so the saved transport
            // state matches the current level.
            GlobalMapController.UpdateMarkersState(_levelManager);

            worldSaveModel.TransportModels = new List<GlobalTransportSaveModel>();
            foreach (var transportMarker in GlobalMapController.TransportMarkers)
            {
                worldSaveModel.TransportModels.Add(transportMarker.Value.GetSaveModel());
            }

            // CurrentTravels stays null when there are no sessions, which
            // RestoreTravelsFromSaveModel checks for. PlayerBags is likewise left null when there
            // are no bags.
            if(_currentTravelSessions.Count > 0)
            {
                worldSaveModel.CurrentTravels = new List<MapTravelSaveModel>();
                foreach (var travelSession in _currentTravelSessions)
                {
                    worldSaveModel.CurrentTravels.Add(travelSession.GetSaveModel());
                }
            }
            
            if(GlobalMapController.PlayerBags.Count > 0)
            {
                worldSaveModel.PlayerBags = new List<PlayerWorldBagSaveModel>();
                foreach (var playerBagMapMarkerController in GlobalMapController.PlayerBags)
                {
                    worldSaveModel.PlayerBags.Add(playerBagMapMarkerController.Value.GetModel());
                }
            }

            return worldSaveModel;
        }

        /// <summary>
        /// Maps a point on the place's map collider to level coordinates. The offset from the
        /// collider's transform is divided by collider.size.x and scaled by SceneBounds.width.
        /// Example: collider at (100,0,50) with size.x 10, point (102,0,49), width 500 and bounds
        /// origin (0,0) gives (0.2,0,-0.1) * 500, so the level position is (100, y, -50).
        /// </summary>
        public Vector3 ToLocalLevelPosition(MapPlaceObject mapPlace, Vector3 globalPosition)
        {
            var collider = mapPlace.GetComponent<BoxCollider>();
            var relativePosition = (globalPosition - collider.transform.position) / collider.size.x;
            relativePosition *= mapPlace.SceneBounds.width;
            Vector3 levelPosition = new Vector3(mapPlace.SceneBounds.x + relativePosition.x, 0, mapPlace.SceneBounds.y + relativePosition.z);
            // A level that is not the player's current one has no loaded terrain, so its water
            // level is used as the height. The current level is sampled for its real height.
            levelPosition.y = GlobalMapController.CurrentPlayerLevelOnGlobalMap != mapPlace ? mapPlace.PlaceData.WaterLevel : _levelManager.GetHeightOnCurrentLevel(levelPosition);

            // Points within 20 units of an edge are pulled back to 20 units inside it. Example:
            // with width 500 and bounds x 0, x = 240 leaves 10 units to the edge, so x becomes
            // (250 - 20) * 1 = 230.
            if (mapPlace.SceneBounds.width / 2 - Mathf.Abs(levelPosition.x) <= 20)
                levelPosition.x = mapPlace.SceneBounds.x + (mapPlace.SceneBounds.width / 2 - 20) * Mathf.Sign(levelPosition.x);
            if (mapPlace.SceneBounds.height / 2 - Mathf.Abs(levelPosition.z) <= 20)
                levelPosition.z = mapPlace.SceneBounds.y + (mapPlace.SceneBounds.height / 2 - 20) * Mathf.Sign(levelPosition.z);

            return levelPosition;
        }

        /// <summary>
        /// Reads the player's "position" and "rotation_y" from the start game configuration,
        /// keeping only the yaw. Nothing happens when the level has no player.
        /// </summary>
        public void PlacePlayerOnDefaultPosition()
        {
            var player = _levelManager.Player;
            if(player == null)
                return;
            var startData = new JSONObject(_gameManager.DataManager.ResourcesManager.ReferencesManager.GetReference(ReferencesNames.StartGameConfiguration));
            var playerData = startData["player"];
            player.CachedTransform.position = MyJsonHelper.GetVector3Field(playerData, "position");
            player.CachedTransform.localEulerAngles = new Vector3(0, MyJsonHelper.GetFloatField(playerData, "rotation_y"), 0);
        }

        /// <summary>
        /// Добавлет айди для рюкзака на карте в очередь на удаление с глобальной карты
        /// для того чтобы он случайно не удалился если игрок, до перехода на другой остров, 
        /// был на локальном острове поднял рюкзак и в этот кадр появится вызов на его удаление
        /// </summary>
        public void AddBagIdToRemoveQueue(string bagId)
        {
            _bagsToDestory.Add(bagId);
        }

        /// <summary>
        /// The spawned bag is removed from the level only when it is on the current scene. Its map
        /// marker is removed in every case.
        /// </summary>
        public void RemoveBagMarker(string bagId)
        {
            if(GlobalMapController.IsThisBagOnCurrentScene(bagId))
                _levelManager.PlayerBagSpawnController.RemoveBag(bagId);
            GlobalMapController.RemoveBagMarker(bagId);
        }

        private void RestorePlayerPositionOnLocalLevel(GameSceneData levelData)
        {
            // If the player marker belongs to a different scene, the player starts at the
            // configured default position instead of the saved one.
            if(levelData.SceneName != GlobalMapController.PlayerMarker.MapPlaceName)
            {
                PlacePlayerOnDefaultPosition();
                return;
            }

            var player = _levelManager.Player;
            player.CachedTransform.position = GlobalMapController.PlayerMarker.LocalPosition;
            player.PlayerMovementController.RotatePlayer(GlobalMapController.PlayerMarker.LocalRotation.y);
        }

        private void RestoreTransportOnLevel(GameSceneData levelData)
        {
            // Transports are restored only on levels whose data has Transport content. Markers on
            // the current scene spawn as a boat or a car according to their template type, and
            // other types are not spawned.
            if (levelData.GetLevelContent(LevelContentType.Transport) != null)
            {
                foreach (var transportMarker in GlobalMapController.TransportMarkers)
                {
                    if(GlobalMapController.IsCurrentScene(transportMarker.Value.CurrentScene))
                    {
                        if (transportMarker.Value.TransportTemplate.Type == GlobalBoatSaveModel.Type)
                            _levelManager.TransportManager.SpawnBoatInPosition(transportMarker.Value, transportMarker.Value.LocalPosition, transportMarker.Value.LocalRotation);
                        else if (transportMarker.Value.TransportTemplate.Type == GlobalCarSaveModel.Type)
                            _levelManager.TransportManager.SpawnCarInPosition(transportMarker.Value, transportMarker.Value.LocalPosition, transportMarker.Value.LocalRotation);
                    }
                }

                // The player re-enters the travel transport, and the field is cleared so later map
                // clicks wait until LeaveMapObject sets a transport again. On levels without
                // transport content the field stays set.
                if(_playerTravelTransport != null)
                {
                    _levelManager.TransportManager.EnterTransport(_playerTravelTransport.TransportId);
                    _playerTravelTransport = null;
                }
            }
        }

        private void RestorePlayerBagsOnLevel(GameSceneData levelData)
        {
            // Only bags whose saved scene is the current scene are spawned; the others keep just
            // their map markers.
            foreach (var bagMarker in GlobalMapController.PlayerBags)
            {
                if(GlobalMapController.IsCurrentScene(bagMarker.Value.SceneName))
                    _levelManager.PlayerBagSpawnController.CreateBagFromSaveModel(bagMarker.Value.GetModel());
            }
        }

        private void RestoreGlobalMarkersFromSaveModel(SaveModel worldSaveModel)
        {
            // Each saved transport looks up its template by name, instantiates the map prefab
            // under MapRoot, is initialised from its save model and positioned on the map. It is
            // then registered under its TransportId.
            foreach (var transportModel in worldSaveModel.GlobalWorldSaveModel.TransportModels)
            {
                var template = ModelsManager.ModelsData.Transports[transportModel.TransportName];
                var go = AssetResourcesManager.AddChildFromReference(GlobalMapController.MapRoot, template.MapPrefabName);
                var transportMarker = go.GetComponent<MapTransportController>();
                transportMarker.Init(template, transportModel);
                GlobalMapController.UpdateMarkerGlobalPosition(transportMarker);
                GlobalMapController.TransportMarkers.Add(transportMarker.TransportId, transportMarker);
            }

            // A player saved as dead respawns at the start configuration position on
            // PlayerBaseIsland rather than where they died.
            if(worldSaveModel.GlobalWorldSaveModel.PlayerIsDead)
            {
                var startData = new JSONObject(_gameManager.DataManager.ResourcesManager.ReferencesManager.GetReference(ReferencesNames.StartGameConfiguration));
                var playerData = startData["player"];
                GlobalMapController.PlayerMarker.UpdateLocalPositoin("PlayerBaseIsland", MyJsonHelper.GetVector3Field(playerData, "position"), new Vector3(0, MyJsonHelper.GetFloatField(playerData, "rotation_y"), 0));
            }
            else
                GlobalMapController.PlayerMarker.UpdateLocalPositoin(worldSaveModel.GlobalWorldSaveModel.PlayerScene, worldSaveModel.GlobalWorldSaveModel.PlayerPosition, worldSaveModel.GlobalWorldSaveModel.PlayerRotation);

            foreach (var bagSaveModel in worldSaveModel.GlobalWorldSaveModel.PlayerBags)
            {
                GlobalMapController.CreateBagMapMarkerController(bagSaveModel);
            }
        }

        private void RestoreTravelsFromSaveModel(SaveModel worldSaveModel)
        {
            // A null or empty id means the player had no transport when the game was saved.
            if(!string.IsNullOrEmpty(worldSaveModel.GlobalWorldSaveModel.PlayerTransport))
                _playerTravelTransport = GlobalMapController.GetTransportById(worldSaveModel.GlobalWorldSaveModel.PlayerTransport);

            if(worldSaveModel.GlobalWorldSaveModel.CurrentTravels != null)
            {
                foreach (var saveModel in worldSaveModel.GlobalWorldSaveModel.CurrentTravels)
                {
                    // Sessions are rebuilt from their save models through the constructor;
                    // StartTravel is used only for new trips in StartPlayerTravel.
                    MapTravelSession travelSession = new MapTravelSession(this, saveModel);
                    _currentTravelSessions.Add(travelSession);
                }
            }
            
        }

        /// <summary>
        /// New-game setup: the player marker gets the configured start position on
        /// PlayerBaseIsland. Each entry of the optional "transports" array creates a marker from
        /// its "prefab", "position" and "scene_name". A missing or null array creates no
        /// transports.
        /// </summary>
        private void CreateDefaultMarkers()
        {
            var worldData = new JSONObject(_gameManager.DataManager.ResourcesManager.ReferencesManager.GetReference(ReferencesNames.StartGameConfiguration));

            var playerData = worldData["player"];
            GlobalMapController.PlayerMarker.UpdateLocalPositoin("PlayerBaseIsland", MyJsonHelper.GetVector3Field(playerData, "position"), new Vector3(0, MyJsonHelper.GetFloatField(playerData, "rotation_y"), 0));

            var transportsArray = worldData["transports"];
            if (transportsArray != null && !transportsArray.IsNull)
            {
                foreach (var transport in transportsArray.list)
                {
                    var prefab = MyJsonHelper.GetStringField(transport, "prefab");
                    var position = MyJsonHelper.GetVector3Field(transport, "position");
                    var scene = MyJsonHelper.GetStringField(transport, "scene_name");
                    GlobalMapController.CreateTransportMarker(prefab, position, scene);
                }
            }
        }

        private void StartPlayerTravel(MapPlaceObject place)
        {
            // The session receives this controller, is started toward the clicked place with the
            // player's transport, and is added to the list so Update drives it.
            MapTravelSession travelSession = new MapTravelSession(this);
            travelSession.StartTravel(place, _playerTravelTransport);
            _currentTravelSessions.Add(travelSession);
        }

        private void EnterToMapObject(MapPlaceObject mapPlaceObject)
        {
            // The current level is set before the asynchronous load starts, so later save and
            // restore calls see the player as being on that place.
            GlobalMapController.CurrentPlayerLevelOnGlobalMap = mapPlaceObject;
            _gameManager.DataManager.MainGameLogic.GameScenesManager.LoadLevelOnAsync(mapPlaceObject.PlaceData.SceneName);
            GlobalMapController.HideMap();
        }

        /// <summary>
        /// Surrounds the level with four trigger walls, 20 units thick and 100 high, centred on the
        /// "SceneCenter" object; only the size of the Rect is used. Example: with width 500, the
        /// left wall is centred at x = -260 and spans -270 to -250, so its inner face lies on the
        /// bound.
        /// </summary>
        public void CreateMapBounds(GameSceneData levelData)
        {
            if(levelData.GetLevelContent(LevelContentType.MapBounds) == null)
                return;
            var boundsData = (Rect)levelData.GetLevelContent(LevelContentType.MapBounds);

            var parent = GameObject.Find("SceneCenter").transform;

            var boundLeft = CreateMapBound(parent);
            boundLeft.size = new Vector3(20, 100, boundsData.size.y);
            boundLeft.transform.localPosition = new Vector3(-10 - boundsData.width / 2, 0, 0);
            var boundRight = CreateMapBound(parent);
            boundRight.size = new Vector3(20, 100, boundsData.size.y);
            boundRight.transform.localPosition = new Vector3(10 + boundsData.width / 2, 0, 0);
            var boundUp = CreateMapBound(parent);
            boundUp.size = new Vector3(boundsData.size.x, 100, 20);
            boundUp.transform.localPosition = new Vector3(0, 0, 10 + boundsData.height / 2);
            var boundDown = CreateMapBound(parent);
            boundDown.size = new Vector3(boundsData.size.x, 100, 20);
            boundDown.transform.localPosition = new Vector3(0, 0, -10 - boundsData.height / 2);
        }

        /// <summary>
        /// Each wall is an empty "Bound" object with a MapBoundsTrigger and a trigger BoxCollider.
        /// The caller sets its size and position.
        /// </summary>
        private BoxCollider CreateMapBound(Transform parent)
        {
            GameObject go = AssetResourcesManager.CreateEmptyGameObject("Bound", parent);
            go.AddComponent<MapBoundsTrigger>();
            var boxCollider = go.AddComponent<BoxCollider>();
            boxCollider.isTrigger = true;
            return boxCollider;
        }

        

        /// <summary>
        /// Switches the level manager to the global world state. The empty scene is then loaded
        /// asynchronously in Unity's default single mode, which replaces the scenes currently
        /// loaded.
        /// </summary>
        private void LoadTravelEmptyScene()
        {
            _levelManager.LoadGlobalWorldScene();
            SceneManager.LoadSceneAsync("GlobalMapEmptyScene");
        }
    }
}
