/*
 * Sets up and runs the terrain-side managers for one level. Initialize stores the level data,
 * creates a child carrier object, and adds a game space manager, a coast item spawner and a tree
 * resource spawner under it. It then looks up the scene's resource and life-form spawn zone
 * aggregators and builds invisible walls around the map rectangle. After that, either SetModel
 * (restore saved zones) or SetNewGameSettings (spawn defaults) fills the zones. Update ticks the
 * sub-managers only after Initialize has completed, and ManualDestroy tears them down before
 * destroying this object.
 */
using Controllers.GameScenesManagement;
using Controllers.World.ResourceMining.MiningTrees;
using Controllers.World.SpacePartitioning;
using Controllers.World.Spawn;
using Models.SaveModels;
using UnityEngine;

namespace Controllers.World
{
    public class TerrainResourcesManager : MonoBehaviour
    {
        /// <summary>
        /// The two aggregators are looked up in the scene and stay null when none exists. The other
        /// three are created by InitManagers.
        /// </summary>
        public GameSpaceManager GameSpaceManager { get; private set; }
        public BasicLifeFormsSpawnZonesAgregator BasicLifeFormsSpawnZonesAgregator { get; private set; }
        public ResourceSpawnZonesAgregator ResourceSpawnZonesAgregator { get; private set; }
        public TerrainTreeResourceSpawnManager TerrainTreeResourceSpawnManager { get; private set; }
        public CoastItemSpawnController CoastItemSpawnController { get; private set; }

        /// <summary>
        /// Child object of this transform, named "TerrainResourcesManagerScripts". It holds the
        /// tree spawner component and parents the space manager and coast spawner objects, so
        /// destroying this object removes all of them.
        /// </summary>
        private GameObject _scriptsCarrierGo;

        private GameSceneData _levelData;

        /// <summary>
        /// Set only as the last step of Initialize, so Update does nothing until every manager and
        /// the map bounds exist.
        /// </summary>
        private bool _initialized;

        public void Initialize(GameSceneData levelData)
        {
            // This must be assigned before InitManagers, because the space manager and coast
            // spawner receive _levelData during their own Initialize calls.
            _levelData = levelData;
            InitManagers();
            CreateMapBounds(levelData);
            _initialized = true;
        }


        /// <summary>
        /// Uses _levelData as set by Initialize. Each call creates a new carrier object and new
        /// components.
        /// </summary>
        public void InitManagers()
        {
            _scriptsCarrierGo = AssetResourcesManager.CreateEmptyGameObject("TerrainResourcesManagerScripts", transform);

            InitializeGameSpaceManager();
            InitializeCoastItemSpawnManager();

            TerrainTreeResourceSpawnManager = _scriptsCarrierGo.AddComponent<TerrainTreeResourceSpawnManager>();
            TerrainTreeResourceSpawnManager.Init();

            // Unlike the components above, the aggregators must already be in the scene.
            // FindObjectOfType returns null when none is active, and Init is skipped in that case.
            ResourceSpawnZonesAgregator = FindObjectOfType<ResourceSpawnZonesAgregator>();
            if (ResourceSpawnZonesAgregator != null)
            {
                ResourceSpawnZonesAgregator.Init();
            }

            BasicLifeFormsSpawnZonesAgregator = FindObjectOfType<BasicLifeFormsSpawnZonesAgregator>();
            if (BasicLifeFormsSpawnZonesAgregator != null)
            {
                BasicLifeFormsSpawnZonesAgregator.Init();
            }
        }

        /// <summary>
        /// Each collection is decided independently: a null list means nothing was saved, so
        /// defaults spawn. For example, a save with resource zones but null animal zones restores
        /// resources and spawns default animals. Both aggregators must have been found by
        /// InitManagers.
        /// </summary>
        public void SetModel(SceneSaveModel sceneSaveModel)
        {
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
                BasicLifeFormsSpawnZonesAgregator.SetModel(sceneSaveModel.AnimalSpawnZoneSaveModels);
            }
            else
            {
                BasicLifeFormsSpawnZonesAgregator.SpawnDefault();
            }
        }

        /// <summary>
        /// Used for a fresh game: both aggregators spawn their default content with no saved state.
        /// </summary>
        public void SetNewGameSettings()
        {
            ResourceSpawnZonesAgregator.SpawnDefault();
            BasicLifeFormsSpawnZonesAgregator.SpawnDefault();
        }

        private void Update()
        {
            if (!_initialized)
            {
                return;
            }
            
            // All three updated systems receive the same frame delta. The resource aggregator has
            // no per-frame tick here.
            float deltaTime = Time.deltaTime;
            GameSpaceManager.ManualUpdate(deltaTime);
            TerrainTreeResourceSpawnManager.ManualUpdate(deltaTime);

            if (BasicLifeFormsSpawnZonesAgregator != null)
            {
                BasicLifeFormsSpawnZonesAgregator.ManualUpdate(deltaTime);
            }
        }
        /// <summary>
        /// Every reference is null-checked, so this also works after a partial setup.
        /// GameSpaceManager gets no call and goes away with the carrier hierarchy.
        /// </summary>
        public void ManualDestroy()
        {
            if (BasicLifeFormsSpawnZonesAgregator != null)
            {
                BasicLifeFormsSpawnZonesAgregator.ManualDestory();
            }
            
            if (ResourceSpawnZonesAgregator != null)
            {
                ResourceSpawnZonesAgregator.ManualDestory();
            }
            
            if (TerrainTreeResourceSpawnManager != null)
            {
                TerrainTreeResourceSpawnManager.ManualDestory();
            }
            
            if (CoastItemSpawnController != null)
            {
                CoastItemSpawnController.ManualDestory();
            }
            
            // This removes the carrier and its children. The bound objects are parented under
            // "SceneCenter", so they remain.
            Destroy(this.gameObject);
        }

        private void InitializeGameSpaceManager()
        {
            GameObject go = AssetResourcesManager.CreateEmptyGameObject("GameSpaceManager", _scriptsCarrierGo.transform);
            GameSpaceManager = go.AddComponent<GameSpaceManager>();
            GameSpaceManager.Initialize(_levelData);
        }

        private void InitializeCoastItemSpawnManager()
        {
            GameObject go = AssetResourcesManager.CreateEmptyGameObject("CoastItemSpawnController", _scriptsCarrierGo.transform);
            CoastItemSpawnController = go.AddComponent<CoastItemSpawnController>();
            CoastItemSpawnController.Initialize(_levelData);    
        }

        /// <summary>
        /// The Rect width runs along X and its height along Z, centred on SceneCenter's local
        /// origin. The Rect position is ignored. Each side gets a trigger 20 thick placed 10 past
        /// the edge, plus a solid wall placed 30 past the edge. With width 200, the left trigger
        /// spans x −120..−100 and the left wall spans −140..−120.
        /// </summary>
        private void CreateMapBounds(GameSceneData levelData)
        {
            // Levels without MapBounds content get no walls.
            if (levelData.GetLevelContent(LevelContentType.MapBounds) == null)
            {
                return;
            }
            
            Rect mapBounds = (Rect) levelData.GetLevelContent(LevelContentType.MapBounds);
            // An active object named "SceneCenter" must exist, or the .transform access fails.
            Transform parent = GameObject.Find("SceneCenter").transform;

            BoxCollider boundLeft = CreateMapBound(parent);
            boundLeft.size = new Vector3(20, 100, mapBounds.size.y);
            boundLeft.transform.localPosition = new Vector3(-10 - (mapBounds.width / 2), 0f, 0f);
            
            BoxCollider colliderLeft = CreateColliderMapBound(parent);
            // The wall is 40 longer than the side, which extends it 20 past each end so it meets
            // the inner faces of the perpendicular walls.
            colliderLeft.size = new Vector3(20, 2000, mapBounds.size.y + 40);
            colliderLeft.transform.localPosition = new Vector3(-30 - (mapBounds.width / 2), 0f, 0f);
            
            
            BoxCollider boundRight = CreateMapBound(parent);
            boundRight.size = new Vector3(20, 100, mapBounds.size.y);
            boundRight.transform.localPosition = new Vector3(10 + (mapBounds.width / 2), 0f, 0f);
            
            BoxCollider colliderRight = CreateColliderMapBound(parent);
            colliderRight.size = new Vector3(20, 2000, mapBounds.size.y + 40);
            colliderRight.transform.localPosition = new Vector3(30 + (mapBounds.width / 2), 0f, 0f);
            
            
            BoxCollider boundUp = CreateMapBound(parent);
            boundUp.size = new Vector3(mapBounds.size.x, 100, 20);
            boundUp.transform.localPosition = new Vector3(0f, 0f, 10 + (mapBounds.height / 2));
            
            BoxCollider colliderUp = CreateColliderMapBound(parent);
            colliderUp.size = new Vector3(mapBounds.size.x + 40, 2000, 20);
            colliderUp.transform.localPosition = new Vector3(0f, 0f, 30 + (mapBounds.height / 2));
            
            
            BoxCollider boundDown = CreateMapBound(parent);
            boundDown.size = new Vector3(mapBounds.size.x, 100, 20);
            boundDown.transform.localPosition = new Vector3(0f, 0f, -10 - (mapBounds.height / 2));
            
            BoxCollider colliderDown = CreateColliderMapBound(parent);
            colliderDown.size = new Vector3(mapBounds.size.x + 40, 2000, 20);
            colliderDown.transform.localPosition = new Vector3(0f, 0f, -30 - (mapBounds.height / 2));

            
            // The ceiling sits at y 990..1010. That straddles the top of the walls, which are 2000
            // tall and centred at 0, so they reach y 1000.
            BoxCollider upperCollider = CreateColliderMapBound(parent);
            upperCollider.size = new Vector3(mapBounds.size.x, 20, mapBounds.size.y);
            upperCollider.transform.localPosition = new Vector3(0f, 1000, 0f);
        }

        private BoxCollider CreateMapBound(Transform parent)
        {
            GameObject go = AssetResourcesManager.CreateEmptyGameObject("Bound", parent);

            MapBoundsTrigger trigger = go.AddComponent<MapBoundsTrigger>();
            BoxCollider boxCollider = go.AddComponent<BoxCollider>();
            // As a trigger, this collider reports overlaps but does not block movement. Blocking
            // is done by the walls from CreateColliderMapBound.
            boxCollider.isTrigger = true;
            
            return boxCollider;
        }
        
        private BoxCollider CreateColliderMapBound(Transform parent)
        {
            GameObject go = AssetResourcesManager.CreateEmptyGameObject("ColliderBound", parent);
            BoxCollider boxCollider = go.AddComponent<BoxCollider>();
            
            return boxCollider;
        }
    }
}
