/*
 * Builds and drives the global map. Init spawns a place object under MapRoot for each static
 * scene, keyed by scene name, adds the player marker, hooks taps and hides the map. Player,
 * transport and bag markers keep positions local to a level, and ToGlobalMapPosition converts them
 * into map space using the place's scene bounds and box collider. CurrentPlayerLevelOnGlobalMap
 * gates player updates and scene checks. ShowMap and HideMap swap the main camera for the map
 * root, and taps on a place go to the global world controller.
 */
using System.Collections.Generic;
using Controllers.GameScenesManagement;
using Controllers.Map;
using Controllers.MainManagers;
using Controllers.World.Base;
using Models.SaveModels;
using Models.SaveModels.Player;
using Models.SaveModels.Transport;
using Models.Transport;
using Utility;
using UnityEngine;

namespace Controllers
{
	public class GlobalMapController : MonoBehaviour
	{
		/// <summary>
		/// Keyed by scene name and filled only in Init with static places, so GetMapPlaceByName
		/// returns null for any other scene.
		/// </summary>
		public Dictionary<string, MapPlaceObject>			CurrentPlaces			= new Dictionary<string, MapPlaceObject>();
		/// <summary>
		/// Keyed by TransportId; Dictionary.Add throws if the same id is created twice. PlayerBags
		/// below behaves the same way with BagId.
		/// </summary>
		public Dictionary<string, MapTransportController>	TransportMarkers		= new Dictionary<string, MapTransportController>();
		public Dictionary<string, PlayerBagMapMarkerController> PlayerBags          = new Dictionary<string, PlayerBagMapMarkerController>();

		public MapPlayerController PlayerMarker { get; private set; }

		public GameObject MapRoot;
		/// <summary>
		/// Every place and marker on the map is placed at this single height.
		/// </summary>
		public float WaterLevelY;

		public ControlTopDownCameraByTouch TapController;
		/// <summary>
		/// Stays null until RefreshCurrentLocalLevelOnGlobalMap matches a static place. While it is
		/// null, UpdateMarkersState and UpdatePlayerGlobalPosition return early and IsCurrentScene
		/// returns false.
		/// </summary>
		public MapPlaceObject CurrentPlayerLevelOnGlobalMap;

		/// <summary>
		/// Remembered so HideMap re-enables the same camera that ShowMap disabled.
		/// </summary>
		private Camera _mainIslandCamera;
		private MapCloudsManager _mapCloudsManager;

		public void Init()
		{
			// Passing true also finds the clouds manager on an inactive child.
			_mapCloudsManager = GetComponentInChildren<MapCloudsManager>(true);
			_mapCloudsManager.Init();

			// Places must exist before any Create call, because those calls look up places by
			// scene name.
			AddStaticMapPlaceObjects();
			AddPlayerMarket();

			TapController.OnTapAction += OnPlayerTap;

			MapRoot.SetActive(false);
		}

		public void ShowMap()
		{
			// Camera.main is read at show time and may be null; in that case nothing is disabled.
			_mainIslandCamera = Camera.main;
			if (_mainIslandCamera != null)
			{
				_mainIslandCamera.enabled = false;
			}

			if (CurrentPlayerLevelOnGlobalMap != null)
			{
				LookAtIsland(CurrentPlayerLevelOnGlobalMap);
			}

			MapRoot.SetActive(true);
			_mapCloudsManager.TurnOn();
		}

		public void HideMap()
		{
			if (_mainIslandCamera != null)
			{
				_mainIslandCamera.enabled = true;
			}
			// Cleared so a repeated HideMap call does not touch the camera again.
			_mainIslandCamera = null;

			MapRoot.SetActive(false);
			_mapCloudsManager.TurnOff();
		}

		public void LookAtIsland(MapPlaceObject target)
		{
		}

		/// <summary>
		/// Updates markers only for vehicles that already have a marker. When getSaveModels is
		/// true, it also copies each vehicle's current model into that marker's save model.
		/// </summary>
		public void UpdateMarkersState(LevelManager levelManager, bool getSaveModels = true)
		{
			if (CurrentPlayerLevelOnGlobalMap == null)
			{
				return;
			}

			PlayerMarker.UpdateLocalPositoin(CurrentPlayerLevelOnGlobalMap.PlaceData.SceneName, levelManager.GetPlayerPosition(), levelManager.GetPlayerRotation());
			UpdatePlayerGlobalPosition();

			if (levelManager.TransportManager != null)
			{
				foreach (var keyValuePair in levelManager.TransportManager.Boats)
				{
					if (TransportMarkers.ContainsKey(keyValuePair.Key))
					{
						var marker = TransportMarkers[keyValuePair.Key];
						// Position is taken in world space while rotation comes from
						// localEulerAngles; only the Y angle is used later.
						marker.UpdateLocalPosition(keyValuePair.Value.transform.position, keyValuePair.Value.transform.localEulerAngles);
						UpdateMarkerGlobalPosition(marker);

						if (getSaveModels)
						{
							var boatSaveModel = marker.GetSaveModel() as GlobalBoatSaveModel;
							boatSaveModel.CustomSaveModel = keyValuePair.Value.GetModel();
						}
					}
				}

				foreach (var keyValuePair in levelManager.TransportManager.Cars)
				{
					if (TransportMarkers.ContainsKey(keyValuePair.Key))
					{
						var marker = TransportMarkers[keyValuePair.Key];
						marker.UpdateLocalPosition(keyValuePair.Value.transform.position, keyValuePair.Value.transform.localEulerAngles);
						UpdateMarkerGlobalPosition(marker);

						if (getSaveModels)
						{
							var carSaveModel = marker.GetSaveModel() as GlobalCarSaveModel;
							carSaveModel.CustomSaveModel = keyValuePair.Value.GetModel() as CarSaveModel;
						}
					}
				}
			}
		}

		public PlayerBagMapMarkerController CreateBagMapMarkerController(string sceneName, Vector3 localPosition, List<ItemHolder> items)
		{
			var go = AssetResourcesManager.AddChildFromReference(MapRoot, "MapPlayerBag");
			var bagController = go.GetComponent<PlayerBagMapMarkerController>();
			bagController.transform.position = ToGlobalMapPosition(localPosition, GetMapPlaceByName(sceneName));
			bagController.Initialize(sceneName, localPosition, items);

			PlayerBags.Add(bagController.BagId, bagController);
			return bagController;
		}

		public PlayerBagMapMarkerController CreateBagMapMarkerController(PlayerWorldBagSaveModel saveModel)
		{
			var go = AssetResourcesManager.AddChildFromReference(MapRoot, "MapPlayerBag");
			var bagController = go.GetComponent<PlayerBagMapMarkerController>();
			bagController.transform.position = ToGlobalMapPosition(saveModel.Position, GetMapPlaceByName(saveModel.SceneName));
			bagController.SetModel(saveModel);

			PlayerBags.Add(bagController.BagId, bagController);
			return bagController;
		}

		public bool IsThisBagOnCurrentScene(string bagId)
		{
			return PlayerBags.ContainsKey(bagId) && IsCurrentScene(PlayerBags[bagId].SceneName);
		}

		public void RemoveBagMarker(string bagId)
		{
			if (PlayerBags.ContainsKey(bagId))
			{
				var currentBag = PlayerBags[bagId];
				PlayerBags.Remove(bagId);
				// The entry is removed first; Unity's Destroy takes effect at the end of the
				// frame.
				Destroy(currentBag.gameObject);
			}
		}

		public MapTransportController CreateTransportMarker(string templateName, Vector3 localPosition, string transportMapPlace)
		{
			var place = GetMapPlaceByName(transportMapPlace);
			// An unknown place logs an error and creates no marker.
			if (place == null)
			{
				Debug.LogError("MapPlace not found : " + transportMapPlace);
				return null;
			}

			// The dictionary indexer throws KeyNotFoundException for an unknown template name.
			var template = ModelsManager.ModelsData.Transports[templateName];

			var go = AssetResourcesManager.AddChildFromReference(MapRoot, template.MapPrefabName);
			var controller = go.GetComponent<MapTransportController>();
			controller.Init(template, null);
			controller.CurrentScene = place.PlaceData.SceneName;
			// A new marker starts with zero rotation, so it faces the map's default direction
			// until UpdateMarkersState runs.
			controller.UpdateLocalPosition(localPosition, Vector3.zero);
			UpdateMarkerGlobalPosition(controller);

			TransportMarkers.Add(controller.TransportId, controller);
			return controller;
		}

		public MapPlaceObject GetMapPlaceByName(string sceneName)
		{
			if (CurrentPlaces.ContainsKey(sceneName))
			{
				return CurrentPlaces[sceneName];
			}
			return null;
		}

		public MapTransportController GetTransportById(string id)
		{
			if (TransportMarkers.ContainsKey(id))
			{
				return TransportMarkers[id];
			}
			return null;
		}

		public void RefreshCurrentLocalLevelOnGlobalMap(GameSceneData levelData)
		{
			// Switches only when the scene changed. If the new scene is not a static place, the
			// previous place stays current.
			if (CurrentPlayerLevelOnGlobalMap == null || CurrentPlayerLevelOnGlobalMap.PlaceData.SceneName != levelData.SceneName)
			{
				if (CurrentPlaces.ContainsKey(levelData.SceneName))
				{
					CurrentPlayerLevelOnGlobalMap = CurrentPlaces[levelData.SceneName];
				}
			}
		}

		public void UpdateMarkerGlobalPosition(MapTransportController controller)
		{
			// A marker without a scene keeps its current map position.
			if (string.IsNullOrEmpty(controller.CurrentScene))
			{
				return;
			}

			controller.CachedTransform.position = ToGlobalMapPosition(controller.LocalPosition, GetMapPlaceByName(controller.CurrentScene));
			// Only the yaw is kept, so the marker stays flat on the map.
			controller.CachedTransform.eulerAngles = new Vector3(0f, controller.LocalRotation.y, 0f);
		}

		public void UpdatePlayerGlobalPosition()
		{
			if (CurrentPlayerLevelOnGlobalMap == null)
			{
				return;
			}

			PlayerMarker.transform.position = ToGlobalMapPosition(PlayerMarker.LocalPosition, CurrentPlayerLevelOnGlobalMap);
			PlayerMarker.transform.eulerAngles = new Vector3(0f, PlayerMarker.LocalRotation.y, 0f);
		}

		public bool IsCurrentScene(MapPlaceObject sceneData)
		{
			return IsCurrentScene(sceneData.PlaceData.SceneName);
		}

		public bool IsCurrentScene(string sceneName)
		{
			return CurrentPlayerLevelOnGlobalMap != null && CurrentPlayerLevelOnGlobalMap.PlaceData.SceneName == sceneName;
		}

		private Vector3 ToGlobalMapPosition(Vector3 localLevelPosition, MapPlaceObject mapPlace)
		{
			var collider = mapPlace.GetComponent<BoxCollider>();
			var localPosition = new Vector2(localLevelPosition.x, localLevelPosition.z);
			// The same bounds width and collider size.x scale both axes. Example: bounds at
			// (100,200) with width 50, local (125,y,225), collider size.x 10. This gives
			// (25,25)/50 = (0.5,0.5), times 10 = (5,5), so the result is the collider position
			// plus (5, WaterLevelY, 5).
			var normalized = (localPosition - mapPlace.SceneBounds.position) / mapPlace.SceneBounds.width;

			normalized *= collider.size.x;

			return new Vector3(collider.transform.position.x + normalized.x, WaterLevelY, collider.transform.position.z + normalized.y); 
		}

		private void AddStaticMapPlaceObjects()
		{
			foreach (var kvp in ModelsManager.ModelsData.ScenesData)
			{
				var scene = kvp.Value;
				// Only Static scenes get a place. Their 2D PositionOnMap maps to world x and z.
				if (scene.SceneMapType == SceneMapType.Static)
				{
					var go = AssetResourcesManager.AddChildFromReference(MapRoot, scene.PrefabName);
					go.transform.position = new Vector3(scene.PositionOnMap.x, WaterLevelY, scene.PositionOnMap.y);
					var mapController = go.GetComponent<MapPlaceObject>();
					mapController.SetData(scene, (Rect)scene.GetLevelContent(LevelContentType.MapBounds));
					CurrentPlaces.Add(scene.SceneName, mapController);
				}
			}
		}

		private void AddPlayerMarket()
		{
			var go = AssetResourcesManager.AddChildFromReference(MapRoot, "MapPlayer");
			PlayerMarker = go.GetComponent<MapPlayerController>();
		}		
		
		private void OnPlayerTap(Vector2 position)
		{
			RaycastHit raycastHit;
			if (TapController.RaycastFromPosition(position, out raycastHit))
			{
				// Only hits on objects that carry a MapPlaceObject are acted on.
				var mapPlaceObject = raycastHit.transform.GetComponent<MapPlaceObject>();
				if (mapPlaceObject != null)
				{
					var globalWorldController = GameManager.Instance.DataManager.MainGameLogic.GlobalWorldController;
					// The tapped place's scene name selects the world controller's own map place
					// entry.
					globalWorldController.OnMapPlaceClicked(globalWorldController.GlobalMapPlaceManager.GetMapPlaceBySceneName(mapPlaceObject.PlaceData.SceneName));
				}
			}
		}

		/// <summary>
		/// Unsubscribes so the tap controller does not call into this destroyed component.
		/// </summary>
		void OnDestroy()
		{
			if (TapController != null)
			{
				TapController.OnTapAction -= OnPlayerTap;
			}
		}
	}
}
