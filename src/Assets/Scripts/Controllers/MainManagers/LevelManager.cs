using System.Collections.Generic;
using Controllers.Characters.PlayerControllers;
using Controllers.GameScenesManagement;
using Controllers.Loot;
using Controllers.Mechanics;
using Controllers.Target;
using Controllers.World;
using Controllers.World.Airplanes;
using Controllers.World.Spawn;
using Controllers.World.Technics;
using Models;
using Models.MovementObjects;
using Models.SaveModels;
using Models.SaveModels.NewSaveSystem.StaticEnviroment;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Controllers.MainManagers
{
    /// <summary>
    /// The game level that is being played: the scene chosen on the map, the player on it and the level's managers
    /// (object pool, item creation, terrain resources, environment, constructions, transport, player bags).
    /// The managers are built when a level scene has loaded and destroyed when the player leaves the level.
    /// </summary>
    public class LevelManager : MonoBehaviour
    {
        // Radius around the player in which a living target makes the place unsafe.
        private const float SAFE_PLACE_RADIUS = 7f;

        // Height from which the ground under a point is looked for.
        private const float GROUND_RAY_HEIGHT = 500f;

        public bool EnableDebug;

        public GameSceneData SelectedScene { get; private set; }

        public PlayerViewController Player { get; private set; }

        public ObjectPoolController ObjectPoolController { get; private set; }

        public ItemCreationManager ItemCreationManager { get; private set; }

        public TerrainResourcesManager TerrainResourcesManager { get; private set; }

        public WorldEnvironmentController WorldEnvironmentController { get; private set; }

        public PlayerConstructionsManager PlayerConstructionsManager { get; private set; }

        public TransportManager TransportManager { get; private set; }

        public SceneVehiclesSpawnController VehiclesSpawnController { get; private set; }

        public PlayerBagSpawnController PlayerBagSpawnController { get; private set; }

        public WayPointController WayPointController { get; private set; }

        public GlobalMapController GlobalMapController { get; private set; }

        // The player's skills belong to the player of the global world and live between levels.
        public PlayerSkillsController PlayerSkillsController
        {
            get { return _gameManager.DataManager.MainGameLogic.GlobalWorldController.PlayerController.PlayerSkillsController; }
        }

        private GameManager _gameManager;
        private GameObject _levelScriptsGo;

        public void Initialize(GameManager gameManager)
        {
            _gameManager = gameManager;
        }

        /// <summary>
        /// Builds the managers of the level scene that has just loaded and restores the level from its save
        /// (or fills it with its default content when there is no save of this scene).
        /// </summary>
        public void LoadLevel(GameSceneData levelData, SceneSaveModel sceneSaveModel)
        {
            ClearLevel();
            SelectedScene = levelData;

            _levelScriptsGo = AssetResourcesManager.CreateEmptyGameObject("LevelManagerScripts", transform);

            ObjectPoolController = _levelScriptsGo.AddComponent<ObjectPoolController>();
            ObjectPoolController.Initialize();

            ItemCreationManager = AddLevelManager<ItemCreationManager>("ItemCreationManager");
            ItemCreationManager.Initialize();

            WorldEnvironmentController = AddLevelManager<WorldEnvironmentController>("WorldEnvironmentController");
            WorldEnvironmentController.Initialize(levelData);

            PlayerConstructionsManager = AddLevelManager<PlayerConstructionsManager>("PlayerConstructionsManager");
            PlayerConstructionsManager.Initialize(this);

            if (levelData.GetLevelContent(LevelContentType.Transport) != null)
            {
                TransportManager = AddLevelManager<TransportManager>("TransportManager");
                TransportManager.Initialize();

                VehiclesSpawnController = AddLevelManager<SceneVehiclesSpawnController>("SceneVehiclesSpawnController");
                VehiclesSpawnController.Initialize();
            }

            PlayerBagSpawnController = AddLevelManager<PlayerBagSpawnController>("PlayerBagSpawnController");
            PlayerBagSpawnController.Initialize();

            // The way points and the global map belong to the scene itself.
            WayPointController = FindObjectOfType<WayPointController>();
            GlobalMapController = FindObjectOfType<GlobalMapController>();

            Player = FindObjectOfType<PlayerViewController>();
            if (Player == null)
            {
                GameObject playerObject = AssetResourcesManager.InstantiateFromReference("player");
                Player = playerObject != null ? playerObject.GetComponent<PlayerViewController>() : null;
            }
            if (Player != null)
            {
                Player.Initialize();
            }

            // The terrain's space partitioning follows the level's player.
            if (levelData.GetLevelContent(LevelContentType.Terrain) != null)
            {
                TerrainResourcesManager = AddLevelManager<TerrainResourcesManager>("TerrainResourcesManager");
                TerrainResourcesManager.Initialize(levelData);
            }

            RestoreLevel(sceneSaveModel);
            PlayerBagSpawnController.SpawnBagViewsOnSceneLoading();

            // The scene's loot zones fill the loot boxes that are away from the player
            LootManager lootManager = FindObjectOfType<LootManager>();
            if (lootManager != null)
            {
                lootManager.Init(_gameManager);
                lootManager.SpawnLoot();
            }

            // The scene's moving objects (door leaves, platforms) move along its way points; its activated objects
            // (doors, platforms), their activators (buttons) and its passcode doors start
            foreach (MovingObject movingObject in FindObjectsOfType<MovingObject>())
            {
                movingObject.Init(WayPointController);
            }
            AddLevelManager<ActivatedObjectsManager>("ActivatedObjectsManager").Init(_gameManager);
            foreach (DoorWithCode door in FindObjectsOfType<DoorWithCode>())
            {
                door.Init(_gameManager);
            }

            // The scene's pre-placed buildings (market, oil refinery, radio tower) start from their save, else anew
            if (levelData.GetLevelContent(LevelContentType.PrePlacedBuilding) != null)
            {
                foreach (PrePlacedBuilding building in FindObjectsOfType<PrePlacedBuilding>())
                {
                    PrePlacedBuildingSaveModel buildingSaveModel = sceneSaveModel != null ? sceneSaveModel.PrePlacedBuildings.Find(saved => saved.BuildingId == building.Id) : null;
                    if (buildingSaveModel != null)
                    {
                        building.SetModel(buildingSaveModel);
                    }
                    else
                    {
                        building.Initialize(null);
                    }
                }
            }

            // A platform waits for its button (not activated) with its first way point as the point it sets off to
            foreach (Platform platform in FindObjectsOfType<Platform>())
            {
                MovingObject platformMovement = platform.GetComponent<MovingObject>();
                platformMovement.MoveTo(platformMovement.LinkedWayPoints[0]);
                platformMovement.StopMoving();
            }

            // The scene's passing airplane flies over the level every two game days
            PassingAirplaneManager airplaneManager = FindObjectOfType<PassingAirplaneManager>();
            if (airplaneManager != null)
            {
                airplaneManager.Init(_gameManager);
            }

            // The vehicles of the global world that stand on this level get their views (they need the player)
            if (VehiclesSpawnController != null)
            {
                VehiclesSpawnController.SpawnVehiclesOnSceneLoading();
            }
        }

        /// <summary>
        /// Leaves the level for another game level: the game is saved and the chosen scene loads.
        /// </summary>
        public void TravelToGameLevelScene(GameSceneData levelData)
        {
            ClearLevel();
            SelectedScene = levelData;
            _gameManager.DataManager.MainGameLogic.GameScenesManager.LoadLevelOnAsync(levelData.SceneName);
        }

        /// <summary>
        /// Leaves the level for the global world: the level's managers and the player are destroyed.
        /// </summary>
        public void LoadGlobalWorldScene()
        {
            ClearLevel();
            SelectedScene = null;
        }

        /// <summary>
        /// The save of the current level: what the managers of the level hold.
        /// </summary>
        public SceneSaveModel GetModel()
        {
            SceneSaveModel sceneSaveModel = new SceneSaveModel();
            sceneSaveModel.SceneName = SelectedScene.SceneName;

            if (PlayerConstructionsManager != null)
            {
                PlayerConstructionsManager.AddPlayerConstructionsDataToSaveModel(sceneSaveModel);
            }

            if (SelectedScene.GetLevelContent(LevelContentType.PrePlacedBuilding) != null)
            {
                sceneSaveModel.PrePlacedBuildings = new List<PrePlacedBuildingSaveModel>();
                foreach (PrePlacedBuilding building in FindObjectsOfType<PrePlacedBuilding>())
                {
                    sceneSaveModel.PrePlacedBuildings.Add((PrePlacedBuildingSaveModel)building.GetModel());
                }
            }

            if (TerrainResourcesManager != null)
            {
                if (TerrainResourcesManager.ResourceSpawnZonesAgregator != null)
                {
                    sceneSaveModel.ResourceSpawnZoneSaveModels = TerrainResourcesManager.ResourceSpawnZonesAgregator.GetSaveModels();
                }
                if (TerrainResourcesManager.BasicLifeFormsSpawnZonesAgregator != null)
                {
                    sceneSaveModel.AnimalSpawnZoneSaveModels = TerrainResourcesManager.BasicLifeFormsSpawnZonesAgregator.GetSaveModels();
                }
            }

            return sceneSaveModel;
        }

        public Vector3 GetPlayerPosition()
        {
            return Player.CachedTransform.position;
        }

        public Vector3 GetPlayerRotation()
        {
            return Player.CachedTransform.localEulerAngles;
        }

        /// <summary>
        /// The point where the player appears on the current level by default (on a respawn): the level's respawn position.
        /// </summary>
        public Vector3 GetDefaultSpawnPositionOnCurrentScene()
        {
            return SelectedScene.RespawnPosition;
        }

        public bool IsPlayerDead()
        {
            return Player != null && Player.GlobalPlayer.PlayerStatsController.LiveStats.IsDead;
        }

        /// <summary>
        /// The player is alive and no living creature other than the player is close to them.
        /// </summary>
        public bool IsPlayerInSafePlace()
        {
            if (Player == null || IsPlayerDead())
            {
                return false;
            }

            Collider[] colliders = Physics.OverlapSphere(Player.CachedTransform.position, SAFE_PLACE_RADIUS);
            if (colliders != null)
            {
                foreach (Collider nearCollider in colliders)
                {
                    ImTarget target = nearCollider.GetComponentInParent<ImTarget>();
                    if (target != null && target.IsAlive() && target.GetComponentInParent<PlayerViewController>() == null)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// The height of the ground under a point of the current level, or the level's water level where there is no ground.
        /// </summary>
        public float GetHeightOnCurrentLevel(Vector3 position)
        {
            RaycastHit hit;
            Vector3 origin = new Vector3(position.x, GROUND_RAY_HEIGHT, position.z);
            if (Physics.Raycast(new Ray(origin, Vector3.down), out hit, GROUND_RAY_HEIGHT * 2f))
            {
                return hit.point.y;
            }

            return SelectedScene != null ? SelectedScene.WaterLevel : 0f;
        }

        private void RestoreLevel(SceneSaveModel sceneSaveModel)
        {
            if (sceneSaveModel == null)
            {
                if (TerrainResourcesManager != null)
                {
                    TerrainResourcesManager.SetNewGameSettings();
                }
                return;
            }

            if (TerrainResourcesManager != null)
            {
                TerrainResourcesManager.SetModel(sceneSaveModel);
            }
            PlayerConstructionsManager.RestoreFromModel(sceneSaveModel);
        }

        private T AddLevelManager<T>(string objectName) where T : Component
        {
            GameObject managerGo = AssetResourcesManager.CreateEmptyGameObject(objectName, _levelScriptsGo.transform);
            return managerGo.AddComponent<T>();
        }

        private void ClearLevel()
        {
            if (PlayerBagSpawnController != null)
            {
                PlayerBagSpawnController.ManualDestroy();
            }
            if (VehiclesSpawnController != null)
            {
                VehiclesSpawnController.ManualDestroy();
            }
            if (PlayerConstructionsManager != null)
            {
                PlayerConstructionsManager.ManualDestroy();
            }
            if (TerrainResourcesManager != null)
            {
                TerrainResourcesManager.ManualDestroy();
            }
            if (ItemCreationManager != null)
            {
                ItemCreationManager.ManualDestroy();
            }
            if (ObjectPoolController != null)
            {
                ObjectPoolController.ClearAll();
            }
            if (Player != null)
            {
                Player.ManualDestroy();
            }
            if (_levelScriptsGo != null)
            {
                Destroy(_levelScriptsGo);
            }

            _levelScriptsGo = null;
            Player = null;
            ObjectPoolController = null;
            ItemCreationManager = null;
            TerrainResourcesManager = null;
            WorldEnvironmentController = null;
            PlayerConstructionsManager = null;
            TransportManager = null;
            VehiclesSpawnController = null;
            PlayerBagSpawnController = null;
            WayPointController = null;
            GlobalMapController = null;
        }
    }
}
