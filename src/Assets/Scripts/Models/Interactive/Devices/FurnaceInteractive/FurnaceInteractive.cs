/*
 * Runs a furnace that burns wood from a fuel inventory and, while lit, turns source items into
 * products by matching recipes for its type. The furnace type is brick or plain, decided by the
 * template name. StartAction lights it and picks a recipe. Each Update advances fuel and
 * conversion timers together through UpdateWorkingTime. A finished conversion puts its results
 * into the destination inventory and at once tries the next recipe, and an empty fuel supply calls
 * StopAction. All progress lives in one ItemProcessStatus, which is saved by GetModel. On load it
 * is rebuilt, and the offline time is replayed second by second. The template must be known before
 * InitMainData runs, because both recipe selection and the panel choice read its names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Controllers;
using Controllers.Characters.PlayerControllers;
using Controllers.InventoryData;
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
    /// <summary>
    /// The three inventories are exposed in the order fuel, source, destination, and
    /// SetInventoryList relies on that order.
    /// </summary>
    public class FurnaceInteractive : GameObjectIndependentComponent, 
        IInventoryThing, IBaseInteractive, IStartable {

        #region Fields
        
        public ParticleSystem SmokeParticles;
        public GameObject LightGameObject;
        public GameObject WoodlogsGameObject;
        /// <summary>
        /// Optional. Both ActivateBurnEffect and StopAction skip it when it is not assigned.
        /// </summary>
        public AudioSource AudioSource;
        
        public Inventory FuelInventory;
        public Inventory SourceInventory;
        public Inventory DestinationInventory;
        
        ///////////////////////////////////////////////////////////
        // Main fields
        
        private GameManager _gameManager;

        /// <summary>
        /// Holds the running flag, the current fuel, the current recipe and both timers, plus the
        /// skip price shown to the player.
        /// </summary>
        private ItemProcessStatus _processStatus;
        
        ///////////////////////////////////////////////////////////
        // Other interactive
        
        private ItemBase _template;

        ///////////////////////////////////////////////////////////
        // Flags

        private bool _initialized;
        
        /// <summary>
        /// Built in InitMainData from the global recipe table and filtered by furnace type. The
        /// list order decides which recipe wins when several could run.
        /// </summary>
        private List<ConversionRecipe> _furnaceRecipes;
        
        ///////////////////////////////////////////////////////////
        // Inventory
        
        private const int FUEL_INV_SLOTS_AMOUNT = 1;
        /// <summary>
        /// Slot counts used both to create new inventories and to reshape loaded ones in
        /// SetInventoryList.
        /// </summary>
        private const int SOURCE_INV_SLOTS_AMOUNT = 2;
        private const int DEST_INV_SLOTS_AMOUNT = 2;
        
        #endregion

        #region Properties

        public ModelViewEventLink ModelViewEventLink { get; private set; }

        #endregion

        #region Main logic

        /// <summary>
        /// The template is stored first because InitMainData uses it to pick recipes.
        /// </summary>
        public override void Initialize(TemplateBase item) {
            _template = item as ItemBase;
            FuelInventory = new Inventory(FUEL_INV_SLOTS_AMOUNT);
            SourceInventory = new Inventory(SOURCE_INV_SLOTS_AMOUNT);
            DestinationInventory = new Inventory(DEST_INV_SLOTS_AMOUNT);
            _processStatus = new ItemProcessStatus(null);
            InitMainData();
        }

        private void InitMainData() {
            _gameManager = GameManager.Instance;
            ModelViewEventLink = new ModelViewEventLink();

            // Depends on _template, so Initialize and SetModel both set it before this call.
            GetFurnaceRecipes();

            // Fixed after the status is built: 20 seconds per log, 30 seconds per conversion, and
            // a skip costing up to 10. SkipPrice starts at 0, so after a load skipping is
            // unavailable until an Update recomputes it.
            _processStatus.FullFuelBurnTime = 20f;
            _processStatus.FullResourceConversionTime = 30f;
            _processStatus.SkipPrice = 0;
            _processStatus.FullSkipPrice = 10;

            // A running furnace with fuel shows its effects again. Otherwise StopAction hides them
            // and publishes the stopped state. This needs the link created above.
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

        #region Save&load methods

        public override ComponentOfSaveModel GetModel() {
            return _processStatus.GetSaveModel();
        }

        public override void SetModel(BaseComponentsSaveModel saveModel) {
            // The template is restored whether or not a conversion component is present, so Use
            // and IsBrickFurnace still work for a furnace that had no saved progress.
            _template = FactoryManager.ItemBasePool.GetItem(saveModel.TemplateName);

            ComponentOfSaveModel componentOfSaveModel =
                saveModel.GetComponentByType(ConversionSaveModelComponent.StringName);
            if (componentOfSaveModel != null) {
                ConversionSaveModelComponent conversionSaveModel = (ConversionSaveModelComponent) componentOfSaveModel;
                _processStatus = new ItemProcessStatus(conversionSaveModel);
                InitMainData();
                // Replays the time since the save, which can finish conversions into the
                // destination inventory and use up fuel.
                AddWorkTimeDelta(DateTime.Parse(conversionSaveModel.SaveTime));
            }
        }

        #endregion

        #region Inventory

        public List<Inventory> GetInventoryList() {
            List<Inventory> inventoryList = new List<Inventory>();
            inventoryList.Add(FuelInventory);
            inventoryList.Add(SourceInventory);
            inventoryList.Add(DestinationInventory);
            return inventoryList;
        }

        public void SetInventoryList(List<Inventory> inventoryList) {
            if (inventoryList != null) {
                FuelInventory = InventoryController.OptimizeInventory(inventoryList[0], FUEL_INV_SLOTS_AMOUNT);
                // Indexes 1 and 2 must exist in the list. They follow the order GetInventoryList
                // produced when saving.
                SourceInventory = InventoryController.OptimizeInventory(inventoryList[1], SOURCE_INV_SLOTS_AMOUNT);
                DestinationInventory = InventoryController.OptimizeInventory(inventoryList[2], DEST_INV_SLOTS_AMOUNT);
            }
        }

        #endregion

        #region Unity's messages

        private void Update() {
            if (!_initialized) {
                return;
            }

            if (_processStatus.OnProgress) {
                // Passes true so the skip price follows the remaining conversion time during live
                // play.
                UpdateWorkingTime(Time.deltaTime, true);
            }
        }

        #endregion

        #region Interaction

        public bool Use(PlayerViewController pvc = null) {
            PlayerViewController player = _gameManager.DataManager.MainGameLogic.LevelManager.Player;
            PlayerInventoryInteractionPanel interactionPanel =
                player.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel;

            Dictionary<string, object> panelParams = new Dictionary<string, object>();
            // A brick furnace opens a different panel prefab but shares the same view data key and
            // panel type.
            panelParams.Add("custom_panel", IsBrickFurnace() ? "BrickFurnacePanel" : "FurnacePanel");
            panelParams.Add("startable_object", this);
            panelParams.Add("custom_view_data", ModelsData.CustomPanelViews["furnace_panel"]);
            // The template is passed so the panel can tell which furnace variant it is showing.
            panelParams.Add("template", _template);

            FurnacePanel furnacePanel = interactionPanel.ShowWithParams(panelParams) as FurnacePanel;
            furnacePanel.SetInventories(FuelInventory, SourceInventory, DestinationInventory);
            return true;
        }

        public ItemProcessStatus GetWorkStatus() {
            return _processStatus;
        }

        public ModelViewEventLink GetModelViewEventLink() {
            return ModelViewEventLink;
        }

        /// <summary>
        /// The running flag is set only after a recipe has been tried. This means a furnace with
        /// fuel but no matching ingredients still runs and burns fuel, and it picks up a recipe
        /// later when a log runs out.
        /// </summary>
        public void StartAction() {
            if (_processStatus.OnProgress) {
                return;
            }

            GetSomeFuel();
            if (_processStatus.ItemFuel != ItemBase.ItemBaseNull) {
                ActivateBurnEffect();
                ProcessSourceItem();
                _processStatus.OnProgress = true;
                ModelViewEventLink.Publish("on_progress_changed", _processStatus.OnProgress);
            }
        }

        public void StopAction() {
            _processStatus.OnProgress = false;
            SmokeParticles.Stop();
            LightGameObject.SetActive(false);
            WoodlogsGameObject.SetActive(false);
            if (AudioSource != null) {
                AudioSource.Stop();
            }
            ModelViewEventLink.Publish("on_progress_changed", _processStatus.OnProgress);
        }

        /// <summary>
        /// Paid instant finish. It needs an item in progress and a positive price, and the player
        /// must have strictly more money than the price. Example: with 10 money and price 6, the
        /// balance is written as 4 with a change of -6. With exactly 6 money nothing happens.
        /// </summary>
        public void SkipIteration() {
            if (_processStatus.MainItemProcessing != ItemBase.ItemBaseNull && _processStatus.SkipPrice > 0) {
                int moneyAmount = _gameManager.DataManager.ShopManager.GameMoney.GetMoneyAmount();
                if (moneyAmount > _processStatus.SkipPrice) {
                    _gameManager.DataManager.ShopManager.GameMoney.WriteMoney(
                        moneyAmount - _processStatus.SkipPrice, -_processStatus.SkipPrice);
                    // Finishing also starts the next matching recipe, so one skip completes only
                    // the current conversion.
                    FinalizeItem();
                }
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Fuel and conversion time advance by the same delta. Example of the price: with a full
        /// price of 10, a full time of 30 and 12 seconds done, the price is ceil(10 × 18/30) = 6.
        /// It drops toward 0 as the conversion nears its end.
        /// </summary>
        private void UpdateWorkingTime(float deltaTime, bool updateSkipPrice = true) {
            _processStatus.CurrentFuelBurnTime += deltaTime;

            if (_processStatus.MainItemProcessing != ItemBase.ItemBaseNull) {
                _processStatus.CurrentResourceConversionTime += deltaTime;
                if (updateSkipPrice) {
                    _processStatus.SkipPrice = Mathf.CeilToInt(_processStatus.FullSkipPrice *
                        ((_processStatus.FullResourceConversionTime - _processStatus.CurrentResourceConversionTime) /
                         _processStatus.FullResourceConversionTime));
                }

                // A conversion finishes at most once per call. Any overshoot is dropped, because
                // FinalizeItem resets the timer to 0.
                if (_processStatus.CurrentResourceConversionTime >= _processStatus.FullResourceConversionTime) {
                    FinalizeItem();
                }
            }

            // The fuel check runs after the conversion check, so the last fraction of a log can
            // still complete a conversion in the same step.
            if (_processStatus.CurrentFuelBurnTime >= _processStatus.FullFuelBurnTime) {
                _processStatus.CurrentFuelBurnTime = 0f;
                _processStatus.ItemFuel = ItemBase.ItemBaseNull;
                GetSomeFuel();
                if (_processStatus.ItemFuel == ItemBase.ItemBaseNull) {
                    StopAction();
                } else if (_processStatus.MainItemProcessing == ItemBase.ItemBaseNull) {
                    ProcessSourceItem();
                }
            }
        }

        /// <summary>
        /// Refuses to replace an item that is already converting. Each new recipe therefore starts
        /// only after FinalizeItem has cleared the previous one.
        /// </summary>
        private void ProcessSourceItem() {
            if (_processStatus.MainItemProcessing != ItemBase.ItemBaseNull) {
                return;
            }

            Dictionary<string, int> sourceResources = new Dictionary<string, int>();
            // Totals are keyed by each item's first name across all source slots. Example: slot 0
            // holding 3 of A and slot 1 holding 2 of A give {A: 5}.
            for (int slotIndex = 0; slotIndex < SourceInventory.MaxSlotsAmount; slotIndex++) {
                ItemHolder itemHolder = SourceInventory.GetItemHolderAtSlotIndex(slotIndex);
                if (itemHolder.Item != ItemBase.ItemBaseNull) {
                    ItemBase item = itemHolder.Item;
                    int amount = itemHolder.Amount;
                    if (sourceResources.ContainsKey(item.Names[0])) {
                        sourceResources[item.Names[0]] += amount;
                    } else {
                        sourceResources.Add(item.Names[0], amount);
                    }
                }
            }

            foreach (ConversionRecipe recipe in _furnaceRecipes) {
                // Quick reject. A recipe that needs more distinct ingredients than there are
                // distinct source items cannot match.
                if (recipe.Ingredients.Count > sourceResources.Count) {
                    continue;
                }

                bool canProcess = true;
                foreach (KeyValuePair<string, int> ingredient in recipe.Ingredients) {
                    // Every ingredient must be present in at least the required amount. Example: a
                    // recipe needing {A: 2} matches {A: 5}.
                    if (!sourceResources.ContainsKey(ingredient.Key) || sourceResources[ingredient.Key] < ingredient.Value) {
                        canProcess = false;
                        break;
                    }
                }

                if (canProcess) {
                    // The first matching recipe wins. Its ingredients are removed right away, so
                    // in the example above 3 of A remain, and the conversion timer restarts from
                    // 0.
                    _processStatus.SetConversionRecipe(recipe);
                    _processStatus.CurrentResourceConversionTime = 0f;
                    foreach (KeyValuePair<string, int> ingredient in recipe.Ingredients) {
                        InventoryController.RemoveAmountResourceByName(SourceInventory, ingredient.Key, ingredient.Value);
                    }
                    break;
                }
            }
        }

        private void FinalizeItem() {
            // With no recipe set, the state is cleared without producing anything and no new
            // recipe is chosen.
            if (_processStatus.CurrentRecipe == null) {
                _processStatus.SetConversionRecipe(null);
                _processStatus.CurrentResourceConversionTime = 0f;
                return;
            }

            foreach (KeyValuePair<string, int> resultItem in _processStatus.CurrentRecipe.ResultItems) {
                // Each result is created with the recipe's amount and added to the destination
                // inventory.
                InventoryController.Add(DestinationInventory,
                    FactoryManager.ItemHolderFactory.GetItem(resultItem.Key, resultItem.Value, 1f));
            }

            _processStatus.SetConversionRecipe(null);
            _processStatus.CurrentResourceConversionTime = 0f;
            // Chains straight into the next conversion while ingredients remain, even when reached
            // from SkipIteration.
            ProcessSourceItem();
        }

        private void GetSomeFuel() {
            if (_processStatus.ItemFuel != ItemBase.ItemBaseNull) {
                return;
            }

            bool fuelRemoved = InventoryController.RemoveAmountResourceByName(FuelInventory, "wood", 1);
            if (fuelRemoved) {
                _processStatus.ItemFuel = FactoryManager.ItemBasePool.GetItem("wood");
                _processStatus.CurrentFuelBurnTime = 0f;
                // Refuelling also restores the visuals and sound, for example when StartAction
                // relights a stopped furnace.
                ActivateBurnEffect();
            }
        }

        private void ActivateBurnEffect() {
            SmokeParticles.Play();
            LightGameObject.SetActive(true);
            WoodlogsGameObject.SetActive(true);
            if (AudioSource != null) {
                AudioSource.Play();
            }
        }

        private void GetFurnaceRecipes() {
            _furnaceRecipes = new List<ConversionRecipe>();
            ConversionRecipe.RecipeType recipeType = IsBrickFurnace()
                ? ConversionRecipe.RecipeType.BrickFurnace
                : ConversionRecipe.RecipeType.Furnace;

            // Recipes are gathered from the global table in its enumeration order. A recipe tagged
            // for several furnace types can appear in more than one furnace.
            foreach (KeyValuePair<string, ConversionRecipe> recipe in ModelsData.ConversionRecipe) {
                if (recipe.Value.Types.Contains(recipeType)) {
                    _furnaceRecipes.Add(recipe.Value);
                }
            }
        }

        private void AddWorkTimeDelta(DateTime saveTime) {
            if (!_processStatus.OnProgress) {
                return;
            }

            float secondsPassed = (float) DateTime.Now.Subtract(saveTime).TotalSeconds;
            // One-second steps without skip-price updates. Example: 75.5 seconds gives 76 steps,
            // which end early if the fuel runs out and StopAction clears the running flag.
            for (int second = 0; _processStatus.OnProgress && second < secondsPassed; second++) {
                UpdateWorkingTime(1f, false);
            }
        }

        /// <summary>
        /// Matches on any of the template's names, not only the first one.
        /// </summary>
        private bool IsBrickFurnace() {
            return _template.Names.Contains("brick_furnace");
        }

        #endregion
    }
}
