/*
 * Runs a timed tanning conversion on a placed object. Items put into a one-slot source inventory
 * are matched against every conversion recipe tagged for the tanning rack, the matched ingredients
 * are removed, and after a fixed time the recipe's results go into a one-slot destination
 * inventory. Initialize, or SetModel when it finds a conversion component, must run first: both
 * end in InitMainData, which sets the manager, the event link, the recipe list and the timing
 * values, and only then lets Update tick. StartAction, Update and SkipIteration all lead to
 * FinalizeItem, which hands out results and pulls the next recipe, stopping when none fits.
 */
using System.Collections.Generic;
using Controllers;
using Controllers.Characters.PlayerControllers;
using Controllers.InventoryData;
using Controllers.MainManagers;
using Controllers.World.Base;
using ModelViewEvent = Controllers.MainManagers.ModelViewEvent;
using Models.Interactive.Electricity;
using Models.Interactive.Interfaces;
using Models.Items;
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes;
using UnityEngine;

namespace Models.Interactive
{
    public class TanningRackInteractive : GameObjectIndependentComponent, IInventoryThing, IStartable, IBaseInteractive
    {
        /// <summary>
        /// Read by ProcessSourceItem, which sums its slots and removes the matched ingredients from
        /// it; it is first in GetInventoryList and SetInventoryList.
        /// </summary>
        public Inventory SourceInventory;
        public Inventory DestinationInventory;

        public ModelViewEvent.ModelViewEventLink ModelViewEventLink { get; private set; }

        /// <summary>
        /// Shown by StartAction and hidden by StopAction, so it is visible only while a conversion
        /// runs; InitMainData hides it on a rack that is not running.
        /// </summary>
        public GameObject SkinGameObject;

        private GameManager _gameManager;
        /// <summary>
        /// Holds the loaded recipe, the elapsed and full conversion time, the skip prices and the
        /// running flag; GetModel saves it and GetWorkStatus hands it to the panel.
        /// </summary>
        private ItemProcessStatus _processStatus;
        /// <summary>
        /// Keeps Update idle until InitMainData has run, so frames before Initialize or SetModel do
        /// nothing.
        /// </summary>
        private bool _initialized;

        /// <summary>
        /// Filled once by GetTanningRackRecipes; its order decides which recipe wins when several
        /// fit the source inventory.
        /// </summary>
        private List<ConversionRecipe> _tanningRackRecipes;

        private const int SOURCE_INV_SLOTS_AMOUNT = 1;
        private const int DEST_INV_SLOTS_AMOUNT = 1;

        public override ComponentOfSaveModel GetModel()
        {
            return _processStatus.GetSaveModel();
        }

        /// <summary>
        /// The saved status replaces any fresh one, then the time since SaveTime is replayed.
        /// InitMainData must come before AddWorkTimeDelta, because the replay needs the
        /// FullResourceConversionTime that InitMainData sets.
        /// </summary>
        public override void SetModel(BaseComponentsSaveModel saveModel)
        {
            ComponentOfSaveModel savedNode =
                    saveModel.GetComponentByType(ConversionSaveModelComponent.StringName);
            if (savedNode != null)
            {
                ConversionSaveModelComponent worktableSaveModel = (ConversionSaveModelComponent) savedNode;
                _processStatus = new ItemProcessStatus(worktableSaveModel);
                InitMainData();
                // DateTime.Parse throws on a string it cannot read, so a bad SaveTime stops the
                // load here.
                AddWorkTimeDelta(System.DateTime.Parse(worktableSaveModel.SaveTime));
            }
        }

        public override void Initialize(TemplateBase item)
        {
            SourceInventory = new Inventory(SOURCE_INV_SLOTS_AMOUNT);
            DestinationInventory = new Inventory(DEST_INV_SLOTS_AMOUNT);
            _processStatus = new ItemProcessStatus();
            InitMainData();
        }

        /// <summary>
        /// Timing values are written over whatever the save held, so every run takes 300 seconds
        /// per item with a full skip price of 40. SkipPrice starts at 0, and SkipIteration refuses
        /// until Update recomputes it.
        /// </summary>
        private void InitMainData()
        {
            _gameManager = GameManager.Instance;
            ModelViewEventLink = new ModelViewEvent.ModelViewEventLink();

            GetTanningRackRecipes();
            
            _processStatus.FullResourceConversionTime = 300f;
            _processStatus.SkipPrice = 0;
            _processStatus.FullSkipPrice = 40;
            
            // A loaded rack that was running keeps running. Otherwise StopAction hides the skin
            // and publishes false on the new event link, so the view starts idle.
            if (!_processStatus.OnProgress)
            {
                StopAction();
            }

            _initialized = true;
        }

        public List<Inventory> GetInventoryList()
        {
            List<Inventory> inventories = new List<Inventory>();
            inventories.Add(SourceInventory);
            inventories.Add(DestinationInventory);

            return inventories;
        }

        /// <summary>
        /// Expects the source inventory at index 0 and the destination at index 1, matching
        /// GetInventoryList; each is passed through OptimizeInventory with its one-slot size.
        /// </summary>
        public void SetInventoryList(List<Inventory> inventoryList)
        {
            if (inventoryList != null)
            {
                SourceInventory = InventoryController.OptimizeInventory(inventoryList[0], SOURCE_INV_SLOTS_AMOUNT);
                DestinationInventory = InventoryController.OptimizeInventory(inventoryList[1], DEST_INV_SLOTS_AMOUNT);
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
                UpdateWorkingTime(Time.deltaTime);
            }
        }

        /// <summary>
        /// Opens the shared inventory interaction panel in its tanning rack mode for the level's
        /// player, passing this object as the startable object and handing over both inventories;
        /// the pvc argument is not used.
        /// </summary>
        public bool Use(PlayerViewController pvc = null)
        {
            var playerViewController = _gameManager.DataManager.MainGameLogic.LevelManager.Player;
            var playerInventoryInteractionPanel =
                playerViewController.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel;
            var panel = 
                playerInventoryInteractionPanel.ShowWithParams(new Dictionary<string, object>
                {
                    {"custom_panel", "TanningRackPanel"},
                    {"startable_object", this},
                    {"custom_view_data", ModelsManager.ModelsData.CustomPanelViews["tanning_rack_panel"]}
                })
                    as UI.GameUi.GameInventory.TanningRackPanel;
            panel.SetInventories(null, SourceInventory, DestinationInventory);
            return true;
        }

        public ItemProcessStatus GetWorkStatus()
        {
            return _processStatus;
        }

        public ModelViewEvent.ModelViewEventLink GetModelViewEventLink()
        {
            return ModelViewEventLink;
        }

        /// <summary>
        /// Does nothing while already running. Progress turns on only if ProcessSourceItem finds a
        /// loaded or newly matched recipe. An empty or unmatched source inventory leaves the rack
        /// idle and publishes no event.
        /// </summary>
        public void StartAction()
        {
            if (_processStatus.OnProgress)
            {
                return;
            }

            if (ProcessSourceItem())
            {
                SkinGameObject.SetActive(true);
                _processStatus.OnProgress = true;
                ModelViewEventLink.Publish("on_progress_changed", _processStatus.OnProgress);
            }
        }

        public void StopAction()
        {
            SkinGameObject.SetActive(false);
            _processStatus.OnProgress = false;
            ModelViewEventLink.Publish("on_progress_changed", _processStatus.OnProgress);
        }

        /// <summary>
        /// Paying ends the current item at once through FinalizeItem. The player needs strictly
        /// more money than the price: with SkipPrice 20, a player with 20 cannot skip. WriteMoney
        /// is passed the reduced balance and the negative price.
        /// </summary>
        public void SkipIteration()
        {
            if (_processStatus.MainItemProcessing != ItemBase.ItemBaseNull)
            {
                // A price of 0 means no skip is offered. It is 0 after InitMainData and after a
                // load replay until the next Update recomputes it.
                if (_processStatus.SkipPrice > 0)
                {
                    int playerMoney = _gameManager.DataManager.ShopManager.GameMoney.GetMoneyAmount();
                    if (playerMoney > _processStatus.SkipPrice)
                    {
                        _gameManager.DataManager.ShopManager.GameMoney.WriteMoney(playerMoney - _processStatus.SkipPrice, -_processStatus.SkipPrice);
                        FinalizeItem();
                    }
                }
            }
        }

        /// <summary>
        /// Advances elapsed time only while an item is loaded. The skip price falls in line with
        /// the remaining time and rounds up: with 300 s full, price 40 and 150 s elapsed it is
        /// ceil(40 × 150 / 300) = 20, and at 299 s it is ceil(0.13) = 1. Reaching the full time
        /// finalizes the item, which may load the next recipe and reset the elapsed time to 0.
        /// </summary>
        private void UpdateWorkingTime(float deltaTime, bool updateSKipPrice = true)
        {
            if (_processStatus.MainItemProcessing != ItemBase.ItemBaseNull)
            {
                _processStatus.CurrentResourceConversionTime += deltaTime;
                if (updateSKipPrice)
                {
                    _processStatus.SkipPrice = Mathf.CeilToInt(_processStatus.FullSkipPrice *
                                                               ((_processStatus.FullResourceConversionTime -
                                                                 _processStatus.CurrentResourceConversionTime) /
                                                                _processStatus.FullResourceConversionTime));
                }
                
                if (_processStatus.CurrentResourceConversionTime >=
                    _processStatus.FullResourceConversionTime)
                {
                    FinalizeItem();
                    
                }
            }
        }

        /// <summary>
        /// Returns true at once if an item is already loaded. Otherwise it sums the amounts per
        /// item across every source slot, keyed by the item's first name. It takes the first recipe
        /// whose every ingredient is present in at least the required amount, loads it, resets the
        /// elapsed time and removes the ingredients. Example: a slot with 3 of an item and a recipe
        /// needing 2 of it matches and leaves 1 behind.
        /// </summary>
        private bool ProcessSourceItem()
        {
            if (_processStatus.MainItemProcessing != ItemBase.ItemBaseNull)
            {
                return true;
            }
            
            Dictionary<string, int> inventoryAllItems = new Dictionary<string, int>();
            for (int i = 0; i < SourceInventory.MaxSlotsAmount; i++)
            {
                ItemHolder itemHolder = SourceInventory.GetItemHolderAtSlotIndex(i);
                if (itemHolder.Item != ItemBase.ItemBaseNull)
                {
                    ItemBase item = itemHolder.Item;
                    int amount = itemHolder.Amount;

                    if (inventoryAllItems.ContainsKey(item.Names[0]))
                    {
                        inventoryAllItems[item.Names[0]] += amount;
                    }
                    else
                    {
                        inventoryAllItems.Add(item.Names[0], amount);
                    }
                }
            }
            
            foreach (var recipe in _tanningRackRecipes)
            {
                // A recipe needing more distinct ingredients than the inventory holds cannot
                // match, so it is skipped before the per-ingredient check.
                if (recipe.Ingredients.Count > inventoryAllItems.Count)
                {
                    continue;
                }

                bool foundedRecipe = true;
                foreach (var ingredient in recipe.Ingredients)
                {
                    if (!inventoryAllItems.ContainsKey(ingredient.Key) || inventoryAllItems[ingredient.Key] < ingredient.Value)
                    {
                        foundedRecipe = false;
                        break;
                    }
                }

                if (foundedRecipe)
                {
                    _processStatus.SetConversionRecipe(recipe);
                    // Elapsed time restarts so the new item needs the full conversion time.
                    _processStatus.CurrentResourceConversionTime = 0f;
                    foreach (var ingredient in recipe.Ingredients)
                    {
                        InventoryController.RemoveAmountResourceByName(SourceInventory, ingredient.Key, ingredient.Value);
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// With no recipe loaded it only clears the status. Otherwise it creates each result at its
        /// amount, capped at the item's per-slot maximum by ItemHolderFactory, and adds it to the
        /// destination. It then clears the status and tries the next recipe, stopping the rack if
        /// none fits.
        /// </summary>
        private void FinalizeItem()
        {
            if (_processStatus.CurrentRecipe == null)
            {
                _processStatus.SetConversionRecipe();
                _processStatus.CurrentResourceConversionTime = 0f;
                return;
            }
            foreach (var resultItem in _processStatus.CurrentRecipe.ResultItems)
            {
                InventoryController.Add(DestinationInventory, FactoryManager.ItemHolderFactory.GetItem(resultItem.Key, resultItem.Value));
            }
            
            _processStatus.SetConversionRecipe();
            _processStatus.CurrentResourceConversionTime = 0f;

            if (!ProcessSourceItem())
            {
                StopAction();
            }
        }

        /// <summary>
        /// Copies, in the enumeration order of the loaded conversion recipes, each recipe whose
        /// types include TanningRack.
        /// </summary>
        private void GetTanningRackRecipes()
        {
            _tanningRackRecipes = new List<ConversionRecipe>();
            foreach (var recipe in ModelsManager.ModelsData.ConversionRecipe)
            {
                if (recipe.Value.Types.Contains(ConversionRecipe.RecipeType.TanningRack))
                {
                    _tanningRackRecipes.Add(recipe.Value);
                }
            }
        }

        /// <summary>
        /// Replays the seconds since the save in one-second steps without updating the skip price,
        /// ending early once the rack stops for lack of ingredients. Example: saved 650 s ago with
        /// 100 s elapsed, step 200 finishes the first item; if the source still matches, 300 more
        /// finish a second. A negative gap runs no steps, and a fraction counts as a whole step
        /// (2.5 s gives 3).
        /// </summary>
        private void AddWorkTimeDelta(System.DateTime saveTime)
        {
            if (!_processStatus.OnProgress)
            {
                return;
            }
            float deltaTime = (float)System.DateTime.Now.Subtract(saveTime).TotalSeconds;
            int updatesAmount = 0;
            while (_processStatus.OnProgress && (updatesAmount < deltaTime))
            {
                UpdateWorkingTime(1, false);
                updatesAmount++;
            }
        }
    }
}
