/*
 * Owns the managers for the player's electricity, constructions, base buildings and ground-placed
 * items on the current level. Initialize creates a carrier child object and adds the managers to
 * it, with the ground item manager on its own child. The save and restore methods copy their data
 * to and from a SceneSaveModel, but construction and base building data are handled only when the
 * selected scene has Constructions content. ManualDestroy tears down the managers and then this
 * object.
 */
using Controllers.World.BaseBuildings;
using Controllers.World.Technics;
using Models.SaveModels;
using Models.SaveModels.NewSaveSystem;
using UnityEngine;

namespace Controllers.World {
    public class PlayerConstructionsManager : MonoBehaviour {
        private Controllers.MainManagers.LevelManager _levelManager;
        private GameObject _scriptsCarrierGo;

        public PlayerConstructionsManager() { }

        public Controllers.World.Technics.ElectricityManager ElectricityManager { get; private set; }
        public ConstructionManager ConstructionManager { get; private set; }
        public BaseBuildingsManager BaseBuildingsManager { get; private set; }
        
        public GroundPlacedItemsManager GroundPlacedItemsManager { get; private set; }

        public void Initialize(Controllers.MainManagers.LevelManager levelManager) {
            _levelManager = levelManager;
            // The carrier is parented to this object, so destroying this object in ManualDestroy
            // also removes the carrier and its children.
            _scriptsCarrierGo = AssetResourcesManager.CreateEmptyGameObject("ItemCreationManagerScripts", transform);

            CreateSubManagers();
        }

        public void CreateSubManagers() {
            ElectricityManager = _scriptsCarrierGo.AddComponent<ElectricityManager>();
            // Each manager is initialized right after it is added. ConstructionManager and
            // GroundPlacedItemsManager receive this manager.
            ElectricityManager.Initialize();
            ConstructionManager = _scriptsCarrierGo.AddComponent<ConstructionManager>();
            ConstructionManager.Initialize(this);
            BaseBuildingsManager = _scriptsCarrierGo.AddComponent<BaseBuildingsManager>();
            BaseBuildingsManager.Initialize();

            var obj = AssetResourcesManager.CreateEmptyGameObject("GroundPlacedItemsManager", _scriptsCarrierGo.transform);
            GroundPlacedItemsManager = obj.AddComponent<GroundPlacedItemsManager>();
            GroundPlacedItemsManager.Initialize(this);
        }

        public void AddPlayerConstructionsDataToSaveModel(SceneSaveModel sceneSaveModel) {
            var levelData = _levelManager.SelectedScene;
            // The scene name and ground items are written for every scene, even scenes without
            // Constructions content.
            sceneSaveModel.SceneName = levelData.SceneName;
            if (levelData.GetLevelContent(Controllers.GameScenesManagement.LevelContentType.Constructions) != null) {
                sceneSaveModel.BaseBuildingItems = BaseBuildingsManager.GetItemsToSerialize();
                sceneSaveModel.ConstructionObjects = ConstructionManager.GetSerializedConstructionObjects();
            }
            sceneSaveModel.GroundItems = GroundPlacedItemsManager.GetItemsToSerialize();
        }

        public void RestoreFromModel(SceneSaveModel saveModel) {
            if (GroundPlacedItemsManager != null) {
                // Ground items are restored first and independently of the level's Constructions
                // content.
                GroundPlacedItemsManager.PlaceSavedItems(saveModel.GroundItems);
            }

            var levelData = _levelManager.SelectedScene;
            if (levelData.GetLevelContent(Controllers.GameScenesManagement.LevelContentType.Constructions) != null) {
                BaseBuildingsManager.RestoreFromModel(saveModel);
                ConstructionManager.RestoreAllConstructionsFromSaveModel(saveModel.ConstructionObjects);
                // The finished event is published only after base buildings and constructions
                // exist, and electricity links are rebuilt after that, once every construction
                // they could connect to has been restored.
                Controllers.MainManagers.EventBus.EventBus.Instance.Publish(Controllers.MainManagers.EventBus.Topic.ConstructionRestoreFinished, new Controllers.MainManagers.EventBus.Messages.ConstructionRestoreFinishedMessage());
                ElectricityManager.RestoreLinks();
            }
        }

        public void ManualDestroy()
        {
            if (GroundPlacedItemsManager != null)
            {
                // Each sub-manager is torn down before this object is destroyed.
                // ElectricityManager has no ManualDestroy call here.
                GroundPlacedItemsManager.ManualDestroy();
            }

            if (ConstructionManager != null) {
                ConstructionManager.ManualDestroy();
            }

            if (BaseBuildingsManager != null)
            {
                BaseBuildingsManager.ManualDestroy();
            }
            Destroy(gameObject);
        }
    }
}
