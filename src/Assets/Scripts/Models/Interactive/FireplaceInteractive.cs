/*
 * Runs a fireplace that burns wood from a one-slot fuel inventory. Its burn state lives in an
 * ItemProcessStatus, which is also what GetModel saves. StartAction takes one "wood" from
 * FuelInventory and starts burning. Update then advances the burn timer every frame, and when a
 * log has burnt for FullFuelBurnTime (20 seconds) the fireplace loads the next log or stops. The
 * smoke, light and log visuals are switched on and off alongside OnProgress. On load, SetModel
 * rebuilds the status from the saved conversion component and replays the real time that has
 * passed since the save. Use opens a FireplacePanel, which is refreshed whenever fuel is taken or
 * burning stops.
 */
using System;
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Models.Interactive.Interfaces;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.SaveModels.NewSaveSystem;
using Assets.Scripts.Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes;
using Assets.Scripts.UI.GameUi;
using Assets.Scripts.UI.GameUi.GameInventory;
using System.Collections.Generic;
using Assets.Scripts.Models.Interactive.Electricity;
using Assets.Scripts.Controllers;
using UnityEngine;
using EventType = Assets.Scripts.Models.World.EventType;

namespace Assets.Scripts.Models.Interactive
{
    public class FireplaceInteractive : GameObjectIndependentComponent, IBaseInteractive, IInventoryThing, IStartable
    {
        public ParticleSystem SmokeParticles;
        public GameObject WoodlogsGameObject;
        public GameObject LightGameObject;

        /// <summary>
        /// Holds the wood to burn. It is replaced in Initialize and in SetInventoryList.
        /// </summary>
        public Inventory FuelInventory;

        private GameManager _gameManager;

        private FireplacePanel _panel;
        /// <summary>
        /// Keeps Update idle until InitMainData has run, because _processStatus is null before
        /// that.
        /// </summary>
        private bool _initialized;

        private ItemProcessStatus _processStatus;

        private const int FUEL_INV_SLOTS_AMOUNT = 1;


        public override ComponentOfSaveModel GetModel()
        {
            return _processStatus.GetSaveModel();
        }

        public override void SetModel(BaseComponentsSaveModel saveModel)
        {
            // If the model has no conversion component, nothing here runs, so the fireplace stays
            // uninitialized unless Initialize is also called.
            var conversionModel = saveModel.GetComponentByType(ConversionSaveModelComponent.StringName);
            if (conversionModel != null)
            {
                var realConversionModel = (ConversionSaveModelComponent)conversionModel;
                _processStatus = new ItemProcessStatus(realConversionModel);
                InitMainData();
                // InitMainData must run before the replay, because the status built from the save
                // has FullFuelBurnTime at 0. With a burn time of 0, every replayed second would
                // finish a log. DateTime.Parse reads SaveTime using the current culture.
                AddWorkTimeDelta(DateTime.Parse(realConversionModel.SaveTime));
            }
        }

        public override void Initialize(TemplateBase item)
        {
            FuelInventory = new Inventory(1);

            _processStatus = new ItemProcessStatus();
            InitMainData();
        }

        /// <summary>
        /// The fixed timings and skip prices are not stored by the save model, so they are set
        /// again on both the new-object path and the loaded path. The effects are then matched to
        /// the status. A running fire with loaded fuel shows them, and an idle fire hides them
        /// through StopAction.
        /// </summary>
        private void InitMainData()
        {
            _gameManager = GameManager.Instance;
            _processStatus.FullFuelBurnTime = 20;
            _processStatus.FullResourceConversionTime = 30;

            _processStatus.SkipPrice = 0;
            _processStatus.FullSkipPrice = 10;

            if (_processStatus.OnProgress)
            {
                if (!ReferenceEquals(_processStatus.ItemFuel, ItemBase.ItemBaseNull))
                {
                    ActivateBurnEffect();
                }
            }
            else
            {
                StopAction();
            }

            _initialized = true;
        }

        public List<Inventory> GetInventoryList()
        {
            var result = new List<Inventory>();
            result.Add(FuelInventory);

            return result;
        }

        public void SetInventoryList(List<Inventory> inventoryList)
        {
            if (inventoryList != null)
            {
                // Only the first list entry is used, which matches the single inventory that
                // GetInventoryList returns. A null list leaves the current inventory as it is.
                FuelInventory = InventoryController.OptimizeInventory(inventoryList[0], FUEL_INV_SLOTS_AMOUNT);
            }
        }

        private void Update()
        {
            if (!_initialized)
            {
                return;
            }
            if (_processStatus.OnProgress)
            {
                // Time.deltaTime advances the burn timer by real seconds, whatever the frame rate.
                UpdateWorkingTime(Time.deltaTime);
            }
        }

        public bool Use(PlayerViewController pvc = null)
        {
            var playerViewController = _gameManager.DataManager.MainGameLogic.LevelManager.Player;

            PlayerInventoryInteractionPanel currentPanel = playerViewController.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel;
            // The panel is kept so that fuel changes can refresh it later.
            _panel = currentPanel.ShowWithParams(new Dictionary<string, object>()
            {
                {"custom_panel", "FireplacePanel"},
                {"startable_object", this},
                {"custom_view_data", ModelsManager.ModelsData.CustomPanelViews["fireplace_panel"]}
            }) as FireplacePanel;

            // The fuel inventory goes in the first slot, and the other two are left empty.
            _panel.SetInventories(FuelInventory, null, null);
            _panel.Refresh();

            return true;
        }

        public ItemProcessStatus GetWorkStatus()
        {
            return _processStatus;
        }

        /// <summary>
        /// Does nothing while the fire is already burning. Burning starts only if fuel is present
        /// afterwards. For example, with no loaded log and no wood in the inventory, nothing
        /// changes.
        /// </summary>
        public void StartAction()
        {
            if (_processStatus.OnProgress)
            {
                return;
            }

            GetSomeFuel();

            if (!ReferenceEquals(_processStatus.ItemFuel, ItemBase.ItemBaseNull))
            {
                _processStatus.OnProgress = true;
                ActivateBurnEffect();
            }
        }

        /// <summary>
        /// ItemFuel and CurrentFuelBurnTime are kept, so a later StartAction resumes a half-burnt
        /// log: GetSomeFuel returns early while a log is loaded.
        /// </summary>
        public void StopAction()
        {
            _processStatus.OnProgress = false;

            SmokeParticles.Stop();
            LightGameObject.SetActive(false);
            WoodlogsGameObject.SetActive(false);
        }

        public void SkipIteration()
        {

        }

        /// <summary>
        /// The timer resets to 0 and drops any overshoot. For example, a log at 19.99 plus a 0.02
        /// frame reaches 20.01, which is at least 20. The log is then spent, and the next one
        /// starts from 0.
        /// </summary>
        private void UpdateWorkingTime(float deltaTime)
        {
            _processStatus.CurrentFuelBurnTime += deltaTime;

            if (_processStatus.CurrentFuelBurnTime >= _processStatus.FullFuelBurnTime)
            {
                _processStatus.CurrentFuelBurnTime = 0;
                // The log must be cleared first, because GetSomeFuel takes nothing while a fuel
                // item is loaded.
                _processStatus.ItemFuel = ItemBase.ItemBaseNull;

                GetSomeFuel();

                if (ReferenceEquals(_processStatus.ItemFuel, ItemBase.ItemBaseNull))
                {
                    StopAction();
                    if (_panel != null)
                    {
                        _panel.Refresh();
                    }
                }
            }
        }
        /// <summary>
        /// Takes exactly one "wood" from FuelInventory by name and loads a matching item from the
        /// pool with a fresh timer. The panel is refreshed because the inventory count has changed.
        /// </summary>
        private void GetSomeFuel()
        {
            if (!ReferenceEquals(_processStatus.ItemFuel, ItemBase.ItemBaseNull))
            {
                return;
            }

            var removeFirstItemResult = InventoryController.RemoveAmountResourceByName(FuelInventory, "wood", 1);
            if (removeFirstItemResult)
            {
                _processStatus.ItemFuel = FactoryManager.ItemBasePool.GetItem("wood");
                _processStatus.CurrentFuelBurnTime = 0;
                if (_panel != null)
                {
                    _panel.Refresh();
                }
            }
        }

        private void ActivateBurnEffect()
        {
            SmokeParticles.Play();
            LightGameObject.SetActive(true);
            WoodlogsGameObject.SetActive(true);
        }

        private void AddWorkTimeDelta(DateTime saveTime)
        {
            if (!_processStatus.OnProgress)
            {
                return;
            }

            // Uses local time. If the clock now reads earlier than the save time, the difference
            // is negative and no time is replayed.
            var secondsDelta = (float)(DateTime.Now.Subtract(saveTime)).TotalSeconds;

            // Replays the time in one-second steps and stops early once the fire goes out. For
            // example, if the save was 45 seconds ago with a fresh log and one wood in the
            // inventory, the first log ends at step 20 and the second at step 40. No wood is left,
            // so StopAction runs and the loop exits.
            for (int i = 0; _processStatus.OnProgress && i < secondsDelta; i++)
            {
                UpdateWorkingTime(1);
            }
        }


    }
}
