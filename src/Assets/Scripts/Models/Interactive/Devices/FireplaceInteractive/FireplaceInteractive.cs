/*
 * Runs a fuel-only fire that burns wood from a one-slot inventory and shows smoke, light and log
 * visuals while it burns. StartAction takes one log and marks the shared ItemProcessStatus as in
 * progress. Update then advances burn time every frame through UpdateWorkingTime, which pulls the
 * next log every 20 seconds and calls StopAction when none is left. GetModel saves that same
 * status object. SetModel rebuilds it, reapplies the fixed durations in InitMainData, and then
 * replays the seconds that passed since the save. Listeners on ModelViewEventLink hear about each
 * start and stop.
 */
using System;
using System.Collections.Generic;
using Controllers;
using Controllers.Characters.PlayerControllers;
using Controllers.InventoryData;
using Controllers.MainManagers.EventBus;
using Controllers.MainManagers.ModelViewEvent;
using Controllers.MainManagers.ModelsManager;
using Controllers.World.Base;
using Controllers.World.Technics.TransportCustomization;
using Models.Interactive.Electricity;
using Models.Interactive.Interfaces;
using Models.Items;
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes;
using UI.GameUi.GameInventory;
using UnityEngine;

namespace Models.Interactive {
    public class FireplaceInteractive : GameObjectIndependentComponent,
        IInventoryThing, IBaseInteractive, IStartable {

        #region Fields
        
        /// <summary>
        /// Scene references that are played or shown while burning. StopAction and
        /// ActivateBurnEffect use them without null checks, so all three must be assigned.
        /// </summary>
        public ParticleSystem SmokeParticles;
        public GameObject WoodlogsGameObject;
        public GameObject LightGameObject;
        /// <summary>
        /// Holds the wood. GetSomeFuel removes logs from it by the name "wood", one at a time.
        /// </summary>
        public Inventory FuelInventory;
        
        ///////////////////////////////////////////////////////////
        // Main fields

        private GameManager _gameManager;
        /// <summary>
        /// Stays false until Initialize or a SetModel with a conversion component has run, so
        /// Update does nothing on an object that was never set up.
        /// </summary>
        private bool _initialized;

        /// <summary>
        /// Single source of truth for running state, current fuel and elapsed burn time. The UI
        /// reads it through GetWorkStatus, and it is the whole save payload.
        /// </summary>
        private ItemProcessStatus _processStatus;
        
        ///////////////////////////////////////////////////////////
        // Inventory
        
        private const int FUEL_INV_SLOTS_AMOUNT = 1;
        
        #endregion
        
        #region Properties

        /// <summary>
        /// Recreated in every InitMainData, so subscribers attached before a load are not carried
        /// over to the new link.
        /// </summary>
        public ModelViewEventLink ModelViewEventLink { get; private set; }
        
        #endregion

        #region Save&load methods

        /// <summary>
        /// The fuel inventory is not part of this model. It travels through
        /// GetInventoryList/SetInventoryList on the owning ground object instead.
        /// </summary>
        public override ComponentOfSaveModel GetModel() {
            return _processStatus.GetSaveModel();
        }

        public override void SetModel(BaseComponentsSaveModel saveModel) {
            ComponentOfSaveModel componentOfSaveModel =
                saveModel.GetComponentByType(ConversionSaveModelComponent.StringName);
            // Without a conversion component the current status and inventories are left as they
            // are, and no offline time is applied.
            if (componentOfSaveModel != null) {
                ConversionSaveModelComponent conversionSaveModel = (ConversionSaveModelComponent) componentOfSaveModel;
                _processStatus = new ItemProcessStatus(conversionSaveModel);
                // Runs before the time replay, so the burn effect and durations are in place while
                // the replay calls UpdateWorkingTime.
                InitMainData();
                // Simulates burning for the real time that passed since SaveTime, which can use up
                // logs or stop the fire.
                AddWorkTimeDelta(DateTime.Parse(conversionSaveModel.SaveTime));
            }
        }

        #endregion

        #region Main logic

        public override void Initialize(TemplateBase item) {
            FuelInventory = new Inventory(FUEL_INV_SLOTS_AMOUNT);
            _processStatus = new ItemProcessStatus(null);
            InitMainData();
        }

        /// <summary>
        /// Shared by Initialize and SetModel. The link must be created before StopAction, because
        /// StopAction publishes on it.
        /// </summary>
        private void InitMainData() {
            _gameManager = GameManager.Instance;
            ModelViewEventLink = new ModelViewEventLink();

            // These values are set after the status is built, so new and loaded fireplaces always
            // burn each log for 20 seconds. The conversion and skip values are not read by this
            // class's burn logic.
            _processStatus.FullFuelBurnTime = 20f;
            _processStatus.FullResourceConversionTime = 30f;
            _processStatus.SkipPrice = 0;
            _processStatus.FullSkipPrice = 10;

            // A fire that was running with fuel relights its visuals. A stopped one goes through
            // StopAction so its visuals start hidden.
            if (_processStatus.OnProgress) {
                if (_processStatus.ItemFuel != ItemBase.ItemBaseNull) {
                    ActivateBurnEffect();
                }
            } else {
                StopAction();
            }

            _initialized = true;
        }

        #endregion

        #region Inventory

        /// <summary>
        /// The list order (a single fuel inventory) is the order SetInventoryList expects back.
        /// </summary>
        public List<Inventory> GetInventoryList() {
            List<Inventory> inventoryList = new List<Inventory>();
            inventoryList.Add(FuelInventory);
            return inventoryList;
        }

        public void SetInventoryList(List<Inventory> inventoryList) {
            if (inventoryList != null) {
                // Only the first entry is used. It is passed through OptimizeInventory with the
                // one-slot size before it replaces the current fuel inventory.
                FuelInventory = InventoryController.OptimizeInventory(inventoryList[0], FUEL_INV_SLOTS_AMOUNT);
            }
        }

        #endregion

        #region Unity's messages

        private void Update() {
            if (!_initialized) {
                return;
            }

            // Burn time advances by the real frame time only while the fire is marked in progress.
            if (_processStatus.OnProgress) {
                UpdateWorkingTime(Time.deltaTime);
            }
        }

        #endregion

        #region Interaction

        /// <summary>
        /// The pvc argument is ignored. The panel is always opened for the level's current player.
        /// </summary>
        public bool Use(PlayerViewController pvc = null) {
            PlayerViewController player = _gameManager.DataManager.MainGameLogic.LevelManager.Player;
            PlayerInventoryInteractionPanel interactionPanel =
                player.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel;

            Dictionary<string, object> panelParams = new Dictionary<string, object>();
            // The panel is chosen by these string keys, and the fireplace passes itself as the
            // startable object so the panel can call StartAction and StopAction.
            panelParams.Add("custom_panel", "FireplacePanel");
            panelParams.Add("startable_object", this);
            panelParams.Add("custom_view_data", ModelsData.CustomPanelViews["fireplace_panel"]);

            FireplacePanel fireplacePanel = interactionPanel.ShowWithParams(panelParams) as FireplacePanel;
            // Only a fuel inventory exists, so the source and destination slots are passed as
            // null.
            fireplacePanel.SetInventories(FuelInventory, null, null);
            return true;
        }

        public ItemProcessStatus GetWorkStatus() {
            return _processStatus;
        }

        public ModelViewEventLink GetModelViewEventLink() {
            return ModelViewEventLink;
        }

        /// <summary>
        /// Calling it while already running does nothing. If no wood can be found, the status stays
        /// stopped and no event is published.
        /// </summary>
        public void StartAction() {
            if (_processStatus.OnProgress) {
                return;
            }

            // StopAction does not clear ItemFuel or CurrentFuelBurnTime, so a restart keeps
            // burning a partly burned log instead of taking a new one.
            GetSomeFuel();
            if (_processStatus.ItemFuel != ItemBase.ItemBaseNull) {
                _processStatus.OnProgress = true;
                ActivateBurnEffect();
                ModelViewEventLink.Publish("on_progress_changed", _processStatus.OnProgress);
            }
        }

        /// <summary>
        /// Clears only the running flag and the visuals. Fuel state is kept for the next
        /// StartAction.
        /// </summary>
        public void StopAction() {
            _processStatus.OnProgress = false;
            SmokeParticles.Stop();
            LightGameObject.SetActive(false);
            WoodlogsGameObject.SetActive(false);
            ModelViewEventLink.Publish("on_progress_changed", _processStatus.OnProgress);
        }

        public void SkipIteration() {
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Example: with a 20-second burn and 19.9 seconds already counted, a 0.2-second frame
        /// reaches 20.1. The timer resets to 0, the log is used up, and a new one is taken or the
        /// fire stops. Any overshoot past 20 is dropped.
        /// </summary>
        private void UpdateWorkingTime(float deltaTime) {
            _processStatus.CurrentFuelBurnTime += deltaTime;
            if (_processStatus.CurrentFuelBurnTime >= _processStatus.FullFuelBurnTime) {
                _processStatus.CurrentFuelBurnTime = 0f;
                _processStatus.ItemFuel = ItemBase.ItemBaseNull;
                GetSomeFuel();
                // The fire goes out only when the fuel inventory holds no more wood.
                if (_processStatus.ItemFuel == ItemBase.ItemBaseNull) {
                    StopAction();
                }
            }
        }

        /// <summary>
        /// Returns early while a log is still burning, so a second log is never taken on top of the
        /// first.
        /// </summary>
        private void GetSomeFuel() {
            if (_processStatus.ItemFuel != ItemBase.ItemBaseNull) {
                return;
            }

            // If no wood is removed, ItemFuel stays empty. That empty value is what callers check
            // to decide whether to start or stop.
            bool fuelRemoved = InventoryController.RemoveAmountResourceByName(FuelInventory, "wood", 1);
            if (fuelRemoved) {
                _processStatus.ItemFuel = FactoryManager.ItemBasePool.GetItem("wood");
                _processStatus.CurrentFuelBurnTime = 0f;
            }
        }

        private void ActivateBurnEffect() {
            SmokeParticles.Play();
            LightGameObject.SetActive(true);
            WoodlogsGameObject.SetActive(true);
        }

        /// <summary>
        /// Does nothing for a fireplace that was saved while stopped.
        /// </summary>
        private void AddWorkTimeDelta(DateTime saveTime) {
            if (!_processStatus.OnProgress) {
                return;
            }

            float secondsPassed = (float) DateTime.Now.Subtract(saveTime).TotalSeconds;
            // Runs in one-second steps, so 45.3 elapsed seconds give 46 steps. The loop ends early
            // once StopAction clears OnProgress, and a negative gap (clock moved back) gives no
            // steps.
            for (int second = 0; _processStatus.OnProgress && second < secondsPassed; second++) {
                UpdateWorkingTime(1f);
            }
        }

        #endregion
    }
}
