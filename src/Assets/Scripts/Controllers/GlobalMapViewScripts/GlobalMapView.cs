/*
 * Builds and drives the global map overlay, placing markers for the player, map places, backpacks
 * and vehicles under MapRoot. Initialize must run first: it creates every marker and subscribes to
 * tap input and to backpack and vehicle creation events. Static places are created before
 * backpacks and vehicles because those markers are positioned through ToGlobalMapPosition, which
 * needs the place views in _mapPlaceViews. ShowMap and HideMap then swap between the island camera
 * and the map while switching the clouds on and off. Taps that raycast onto a place are passed on
 * to the world controller.
 */
using System.Collections.Generic;
using Controllers.Map;
using Controllers.World.GlobalWorldScripts;
using Models.Transport;
using UnityEngine;
using Utility;

namespace Controllers.GlobalMapViewScripts
{
    public class GlobalMapView : MonoBehaviour
    {
        public GameObject MapRoot;
        public float WaterLevelY;

        public ControlTopDownCameraByTouch TapController;

        private Camera _mainIslandCamera;
        private MapCloudsManager _mapCloudsManager;
        private GlobalWorldController _globalWorldController;

        /// <summary>
        /// Place views in creation order; GetMapPlaceView scans this list to match a place model to
        /// its marker.
        /// </summary>
        List<GlobalMapPlaceView> _mapPlaceViews;
        List<GlobalMapBackpackView> _mapBackpackViews;
        List<GlobalMapVehicleView> _mapVehicleViews;
        private GlobalMapPlayerView _playerView;

        /// <summary>
        /// Runs the setup in order and leaves the map hidden until ShowMap is called.
        /// </summary>
        public void Initialize()
        {
            _globalWorldController = GameManager.Instance.DataManager.MainGameLogic.GlobalWorldController;
            _mapCloudsManager = GetComponentInChildren<MapCloudsManager>(true);
            _mapCloudsManager.Init();
            _mapPlaceViews = new List<GlobalMapPlaceView>();
            _mapBackpackViews = new List<GlobalMapBackpackView>();
            _mapVehicleViews = new List<GlobalMapVehicleView>();
            AddPlayerMarker();
            AddStaticMapPlaceObjects();
            AddBackpackObjects();
            AddVehicleObjects();
            TapController.OnTapAction += OnScreenTap;
            // The map starts inactive, so all markers are created but not shown.
            MapRoot.SetActive(false);
        }

        /// <summary>
        /// Caches whichever camera is Camera.main at this moment so that HideMap can re-enable that
        /// same camera.
        /// </summary>
        public void ShowMap()
        {
            _mainIslandCamera = Camera.main;
            if (_mainIslandCamera != null)
                _mainIslandCamera.enabled = false;
            MapRoot.SetActive(true);
            _mapCloudsManager.TurnOn();
            LookAtPlayer();
        }

        /// <summary>
        /// Restores the cached camera only if ShowMap found one, then clears the reference.
        /// </summary>
        public void HideMap()
        {
            if (_mainIslandCamera != null)
                _mainIslandCamera.enabled = true;
            _mainIslandCamera = null;
            MapRoot.SetActive(false);
            _mapCloudsManager.TurnOff();
        }

        /// <summary>
        /// Maps a level-local position inside a place's scene to a world position on that place's
        /// map tile. The x and z values are shifted by SceneBounds.position, divided by
        /// SceneBounds.width, scaled by the collider's size.x and added to the collider's x and z.
        /// For example, bounds at (0,0) with width 200 and a local (50, y, 100) give (0.25, 0.5),
        /// which becomes an offset of (2.5, 5) on a tile of size 10. Width is used for both axes,
        /// and the result always sits at WaterLevelY.
        /// </summary>
        public Vector3 ToGlobalMapPosition(Vector3 localLevelPosition, GlobalMapPlace globalMapPlace)
        {
            var placeView = GetMapPlaceView(globalMapPlace);
            var boxCollider = placeView.GetComponent<BoxCollider>();

            var localPosition2D = new Vector2(localLevelPosition.x, localLevelPosition.z);

            var localSceneTilePosition = (localPosition2D - globalMapPlace.SceneBounds.position) / globalMapPlace.SceneBounds.width;

            localSceneTilePosition *= boxCollider.size.x;
            
            return new Vector3(
                boxCollider.transform.position.x + localSceneTilePosition.x,
                WaterLevelY,
                boxCollider.transform.position.z + localSceneTilePosition.y);
        }

        /// <summary>
        /// Linear search by reference equality on the data model; returns null when no view holds
        /// this place.
        /// </summary>
        private GlobalMapPlaceView GetMapPlaceView(GlobalMapPlace globalMapPlace)
        {
            foreach (var placeView in _mapPlaceViews)
            {
                if (placeView.GetDataModel() == globalMapPlace)
                    return placeView;
            }
            return null;
        }

        private void AddPlayerMarker()
        {
            var playerMarkerObject = AssetResourcesManager.AddChildFromReference(MapRoot, "MapPlayer");
            _playerView = playerMarkerObject.GetComponent<GlobalMapPlayerView>();
            _playerView.Initialize(this);
            _playerView.SetDataModel(_globalWorldController.PlayerController);
        }

        /// <summary>
        /// Places one prefab per map place at its PositionOnMap, using the 2D y component as world
        /// z and WaterLevelY as height.
        /// </summary>
        private void AddStaticMapPlaceObjects()
        {
            foreach (var placeModelPair in _globalWorldController.GlobalMapPlaceManager.GlobalMapPlaces)
            {
                var globalSceneData = placeModelPair.Value.PlaceData;
                var placeObject = AssetResourcesManager.AddChildFromReference(MapRoot, globalSceneData.PrefabName);
                placeObject.transform.position = new Vector3(globalSceneData.PositionOnMap.x, WaterLevelY, globalSceneData.PositionOnMap.y);
                var placeView = placeObject.GetComponent<GlobalMapPlaceView>();
                placeView.SetDataModel(placeModelPair.Value);
                _mapPlaceViews.Add(placeView);
            }
        }

        /// <summary>
        /// Creates markers for bags that already exist, then subscribes so that bags created later
        /// also get markers.
        /// </summary>
        private void AddBackpackObjects()
        {
            foreach (var globalBackpackController in _globalWorldController.EntityManager.BackpacksManager.PlayerBags)
            {
                OnBackpackCreate(globalBackpackController);
            }

            _globalWorldController.EntityManager.BackpacksManager.OnBackpackCreate += OnBackpackCreate;
        }

        private void OnBackpackCreate(GlobalBackpackController backpack)
        {
            var backpackView = CreateBackpackView(backpack);
            backpackView.Initialize(this);
            _mapBackpackViews.Add(backpackView);
        }

        private GlobalMapBackpackView CreateBackpackView(GlobalBackpackController packpackModel)
        {
            var backpackMarkerObject = AssetResourcesManager.AddChildFromReference(MapRoot, "MapPlayerBag");
            var backpackMarkerView = backpackMarkerObject.GetComponent<GlobalMapBackpackView>();
            backpackMarkerView.transform.position = ToGlobalMapPosition(packpackModel.LocalPosition, packpackModel.CurrentPlaceOnGlobalMap);
            backpackMarkerView.SetDataModel(packpackModel);
            return backpackMarkerView;
        }

        /// <summary>
        /// Same pattern as AddBackpackObjects: markers for existing vehicles first, then a
        /// subscription for new ones.
        /// </summary>
        private void AddVehicleObjects()
        {
            foreach (var globalVehicleController in _globalWorldController.EntityManager.TransportManager.Vehicles)
            {
                OnVehicleCreate(globalVehicleController);
            }

            _globalWorldController.EntityManager.TransportManager.OnVehicleCreate += OnVehicleCreate;
        }

        private void OnVehicleCreate(GlobalVehicleController globalVehicleController)
        {
            var vehicleView = CreateVehicleView(globalVehicleController);
            vehicleView.Initialize(this);
            _mapVehicleViews.Add(vehicleView);
        }

        /// <summary>
        /// The marker prefab comes from the vehicle template's MapPrefabName, so each vehicle type
        /// can have its own map icon.
        /// </summary>
        private GlobalMapVehicleView CreateVehicleView(GlobalVehicleController vehicleModel)
        {
            VehicleTemplate vehicleTemplate = vehicleModel.VehicleTemplate;
            var vehicleMarkerObject = AssetResourcesManager.AddChildFromReference(MapRoot, vehicleTemplate.MapPrefabName);
            var vehicleMarkerView = vehicleMarkerObject.GetComponent<GlobalMapVehicleView>();
            vehicleMarkerView.transform.position = ToGlobalMapPosition(vehicleModel.LocalPosition, vehicleModel.CurrentPlaceOnGlobalMap);
            vehicleMarkerView.SetDataModel(vehicleModel);
            return vehicleMarkerView;
        }

        /// <summary>
        /// Only hits on a collider with a GlobalMapPlaceView count as clicks; any other hit is
        /// ignored.
        /// </summary>
        private void OnScreenTap(Vector2 position)
        {
            RaycastHit hitInfo;
            if (TapController.RaycastFromPosition(position, out hitInfo))
            {
                var placeView = hitInfo.collider.GetComponent<GlobalMapPlaceView>();
                if (placeView != null)
                {
                    _globalWorldController.OnMapPlaceClicked(placeView.GetDataModel());
                }
            }
        }

        /// <summary>
        /// Centres the map camera on the player's mapped position inside the player's current
        /// place.
        /// </summary>
        private void LookAtPlayer()
        {
            TapController.LookAtPoint(ToGlobalMapPosition(_globalWorldController.PlayerController.LocalPosition, _globalWorldController.PlayerController.CurrentPlaceOnGlobalMap));
        }

        /// <summary>
        /// Removes the tap handler, guarding against the controller having been destroyed first.
        /// </summary>
        private void OnDestroy()
        {
            if(TapController != null)
                TapController.OnTapAction -= OnScreenTap;
        }
    }
}
