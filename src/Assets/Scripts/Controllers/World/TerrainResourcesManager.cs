/*
 * Creates and drives the terrain-level managers for a scene: space partitioning, terrain tree
 * resources, and resource and animal spawn zones. Initialize stores the scene data and then calls
 * InitManagers. InitManagers creates a child carrier object to host the added components and
 * builds the game space manager from the stored level data. After initialization, SetModel
 * restores spawn zones from a scene save or spawns defaults, SetNewGameSettings always spawns
 * defaults, and Update forwards frame time to the game space manager.
 */
using Assets.Scripts.Controllers.GameScenesManagement;
using Assets.Scripts.Controllers.World.ResourceMining.MiningTrees;
using Assets.Scripts.Controllers.World.Spawn;
using Assets.Scripts.Controllers.World.SpacePartitioning;
using Assets.Scripts.Models.SaveModels;
using UnityEngine;

namespace Assets.Scripts.Controllers.World
{
    public class TerrainResourcesManager : MonoBehaviour
    {
        private GameObject _scriptsCarrierGo;

        private GameSceneData _levelData;

        public GameSpaceManager GameSpaceManager { get; private set; }
        public AnimalsSpawnZonesAggregator AnimalsSpawnZonesAggregator { get; private set; }

        public ResourceSpawnZonesAgregator ResourceSpawnZonesAgregator { get; private set; }

        public TerrainTreeResourceSpawnManager TerrainTreeResourceSpawnManager { get; private set; }

        public void Initialize(GameSceneData levelData)
        {
            _levelData = levelData;
            InitManagers();
        }

        public void InitManagers()
        {
            // The carrier object is parented under this transform, so the added manager components
            // sit together in the hierarchy.
            _scriptsCarrierGo = AssetResourcesManager.CreateEmptyGameObject("TerrainResourcesManagerScripts", transform);

            InitializeGameSpaceManager();

            TerrainTreeResourceSpawnManager = _scriptsCarrierGo.AddComponent<TerrainTreeResourceSpawnManager>();
            TerrainTreeResourceSpawnManager.Init();

            // The spawn zone aggregators are found in the scene rather than created, so either may
            // be null. SetModel and SetNewGameSettings call them without a check, so both must
            // exist in the scene before those methods are used.
            ResourceSpawnZonesAgregator = FindObjectOfType<ResourceSpawnZonesAgregator>();
            if (ResourceSpawnZonesAgregator != null)
            {
                ResourceSpawnZonesAgregator.Init();
            }

            // Sets grass density from the current graphics preset, but only when an active terrain
            // exists.
            ApplyTerrainSettings();

            AnimalsSpawnZonesAggregator = FindObjectOfType<AnimalsSpawnZonesAggregator>();
            if (AnimalsSpawnZonesAggregator != null)
            {
                AnimalsSpawnZonesAggregator.Init();
            }
        }

        public void SetModel(SceneSaveModel sceneSaveModel)
        {
            // Each zone type is handled on its own: a saved list restores it, and a null list
            // spawns the defaults.
            if (sceneSaveModel.ResourceSpawnZoneSaveModels != null)
            {
                ResourceSpawnZonesAgregator.SetModel(sceneSaveModel.ResourceSpawnZoneSaveModels);
            }
            else
            {
                ResourceSpawnZonesAgregator.SpawnDefault();
            }

            if (sceneSaveModel.AnimalSpawnZoneSaveModels != null)
            {
                AnimalsSpawnZonesAggregator.SetModel(sceneSaveModel.AnimalSpawnZoneSaveModels);
            }
            else
            {
                AnimalsSpawnZonesAggregator.SpawnDefault();
            }
        }

        public void SetNewGameSettings()
        {
            ResourceSpawnZonesAgregator.SpawnDefault();
            AnimalsSpawnZonesAggregator.SpawnDefault();
        }

        private void InitializeGameSpaceManager()
        {
            var gameSpaceManagerGo = AssetResourcesManager.CreateEmptyGameObject("GameSpaceManager", _scriptsCarrierGo.transform);
            GameSpaceManager = gameSpaceManagerGo.AddComponent<GameSpaceManager>();
            GameSpaceManager.Initialize(_levelData);
        }

        private void ApplyTerrainSettings()
        {
            if (Terrain.activeTerrain != null)
            {
                Terrain.activeTerrain.detailObjectDensity = GameManager.Instance.DataManager.ResourcesManager.SettingsManager.CurrentPreset.GraphicsSettings.GrassAmount;
            }
        }

        private void Update()
        {
            // GameSpaceManager stays null until InitManagers runs, so Update does nothing before
            // Initialize.
            if (GameSpaceManager != null)
            {
                GameSpaceManager.ManualUpdate(Time.deltaTime);
            }
        }
    }
}
