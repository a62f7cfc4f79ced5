/*
 * Builds and coordinates the player-construction subsystems (electricity, constructions, base
 * buildings and ground-placed items), all attached under a child carrier object created in
 * Initialize. It also routes scene saving and loading to them. Base-building and construction data
 * are handled only when the selected scene has construction content, while ground items are
 * handled in every case.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.GameScenesManagement;
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Interactive.Electricity;
using Assets.Scripts.Models.SaveModels;
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;

namespace Assets.Scripts.Controllers.World
{
    public class PlayerConstructionsManager :MonoBehaviour
    {
        private LevelManager _levelManager;
        private GameObject _scriptsCarrierGo;
        public Dictionary<GameObject, object> GameObjectWithSaveModels { get; set; }
        public ConstructionManager ConstructionManager { get; private set; }
        public BaseBuildings.BaseBuildingsManager BaseBuildingsManager { get; private set; }
        public GroundPlacedItemsManager GroundPlacedItemsManager { get; private set; }
        public Technics.ElectricityManager ElectricityManager { get; private set; }


        /// <summary>
        /// Must run before anything else here, because CreateSubManagers adds components to the
        /// carrier object created on the previous line.
        /// </summary>
        public void Initialize(LevelManager levelManager)
        {
            this._levelManager = levelManager;
            _scriptsCarrierGo = AssetResourcesManager.CreateEmptyGameObject("ItemCreationManagerScripts", transform);
            GameObjectWithSaveModels = new Dictionary<GameObject, object>();
            CreateSubManagers();
        }

        /// <summary>
        /// Electricity is created and initialized first. Then come the construction manager (which
        /// is given this manager), the base buildings, and finally the ground-items manager on its
        /// own child object under the carrier. Calling this again adds a second set of components
        /// and replaces the properties.
        /// </summary>
        public void CreateSubManagers()
        {
            ElectricityManager = _scriptsCarrierGo.AddComponent<Technics.ElectricityManager>();
            ElectricityManager.Initialize();
            ConstructionManager = _scriptsCarrierGo.AddComponent<ConstructionManager>();
            ConstructionManager.Initialize(this);
            BaseBuildingsManager = _scriptsCarrierGo.AddComponent<BaseBuildings.BaseBuildingsManager>();
            BaseBuildingsManager.Initialize();
            var groundPlacedManagerGo = AssetResourcesManager.CreateEmptyGameObject("GroundPlacedItemsManager", _scriptsCarrierGo.transform);
            GroundPlacedItemsManager = groundPlacedManagerGo.AddComponent<GroundPlacedItemsManager>();
            GroundPlacedItemsManager.Initialize(this);
        }

        /// <summary>
        /// The scene name is always written. For scenes without construction content, the
        /// base-building and construction fields are left as the save model already had them.
        /// </summary>
        public void AddPlayerConstructionsDataToSaveModel(SceneSaveModel sceneSaveModel)
        {
            GameSceneData selectedScene = _levelManager.SelectedScene;
            sceneSaveModel.SceneName = selectedScene.SceneName;
            if (selectedScene.GetLevelContent(LevelContentType.Constructions) != null)
            {
                sceneSaveModel.BaseBuildingItems = BaseBuildingsManager.GetItemsToSerialize();
                sceneSaveModel.ConstructionObjects = ConstructionManager.GetSerializedConstructionObjects();
            }

            sceneSaveModel.GroundItems = GroundPlacedItemsManager.GetItemsToSerialize();
        }

        public void RestoreFromModel(SceneSaveModel saveModel)
        {
            // Ground items are restored first, guarded in case the manager was never created.
            if (GroundPlacedItemsManager != null)
            {
                GroundPlacedItemsManager.PlaceSavedItems(saveModel.GroundItems);
            }
            GameSceneData selectedScene = this._levelManager.SelectedScene;
            if (selectedScene.GetLevelContent(LevelContentType.Constructions) != null)
            {
                BaseBuildingsManager.RestoreFromModel(saveModel);
                ConstructionManager.RestoreAllConstructionsFromSaveModel(saveModel.ConstructionObjects);
                // The restore-finished message goes out only after both base buildings and
                // constructions have been rebuilt; electricity links are restored last.
                MainManagers.EventBus.EventBus.Instance.Publish(
                    MainManagers.EventBus.Topic.ConstructionRestoreFinished, new MainManagers.EventBus.Messages.ConstructionRestoreFinishedMessage());
                ElectricityManager.RestoreLinks();
            }
        }
    }
}
