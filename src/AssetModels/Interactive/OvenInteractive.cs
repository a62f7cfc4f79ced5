/*
 * Runs an oven that burns wood from a one-slot fuel inventory and turns ingredients in a four-slot
 * source inventory into results in a two-slot destination inventory. While the job runs, Update
 * advances UpdateWorkingTime. Fuel is used one unit per FullFuelBurnTime, a matched recipe
 * finishes after FullResourceConversionTime, and FinalizeItem then looks for the next recipe. All
 * progress lives in an ItemProcessStatus, which is what gets saved; on load, the time since saving
 * is replayed in one-second steps.
 */
using System.Collections.Generic;
using Controllers;
using Controllers.Characters.PlayerControllers;
using Controllers.InventoryData;
using Controllers.MainManagers;
using Controllers.MainManagers.ModelViewEvent;
using Controllers.World.Base;
using Models.Interactive.Electricity;
using Models.Interactive.Interfaces;
using Models.Items;
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes;
using UI.GameUi.GameInventory;
using UnityEngine;

namespace Models.Interactive
{
    public class OvenInteractive : GameObjectIndependentComponent, IInventoryThing, IBaseInteractive, IStartable
    {
        public ParticleSystem SmokeParticles;
        public GameObject LightGameObject;
        public GameObject WoodGameObject;
        public GameObject SaucepanGameObject;
        public AudioSource AudioSource;
        
        public Inventory FuelInventory;
        public Inventory SourceInventory;
        public Inventory DestinationInventory;
        
        private Transform _oldParentTransform;

        private GameManager _gameManager;
        private OvenPanel _panel;

        private ItemProcessStatus _processStatus;
        private bool _initialized;
        
        /// <summary>
        /// Holds the recipes of the Oven type, collected in InitMainData. Matching tries them in
        /// this list's order.
        /// </summary>
        private List<ConversionRecipe> _ovenRecipes;

        private const int FUEL_INV_SLOTS_AMOUNT = 1;
        private const int SOURCE_INV_SLOTS_AMOUNT = 4;
        private const int DEST_INV_SLOTS_AMOUNT = 2;
        
        public ModelViewEventLink ModelViewEventLink { get; private set; }
        
        /// <summary>
        /// Only the process status is saved here; the inventories are handed out separately through
        /// GetInventoryList.
        /// </summary>
        public override ComponentOfSaveModel GetModel()
        {
            return _processStatus.GetSaveModel();
        }

        public override void SetModel(BaseComponentsSaveModel saveModel)
        {
            var oven = saveModel.GetComponentByType(ConversionSaveModelComponent.StringName);
            if (oven != null)
            {
                var saveModelComponent = (ConversionSaveModelComponent) oven;

                _processStatus = new ItemProcessStatus(saveModelComponent);
                // InitMainData must run before the time replay, because it sets the durations,
                // recipes and event link that UpdateWorkingTime and StopAction use.
                InitMainData();
                // SaveTime is the DateTime.Now string written by ItemProcessStatus.GetSaveModel.
                AddWorkTimeDelta(System.DateTime.Parse(saveModelComponent.SaveTime));
            }
        }

        public override void Initialize(TemplateBase item)
        {
            // A new oven starts with empty inventories of the fixed slot counts and an idle
            // status.
            FuelInventory = new Inventory(FUEL_INV_SLOTS_AMOUNT);
            SourceInventory = new Inventory(SOURCE_INV_SLOTS_AMOUNT);
            DestinationInventory = new Inventory(DEST_INV_SLOTS_AMOUNT);

            _processStatus = new ItemProcessStatus();
            InitMainData();
        }

        private void InitMainData()
        {
            _gameManager = GameManager.Instance;
            
            ModelViewEventLink = new ModelViewEventLink();

            GetOvenRecipes();
            
            // These values are not saved, so they are applied on both the new and the loaded path:
            // 20 seconds per wood unit and 120 seconds per recipe.
            _processStatus.FullFuelBurnTime = 20;
            _processStatus.FullResourceConversionTime = 120f;
            _processStatus.SkipPrice = 0;
            _processStatus.FullSkipPrice = 10;


            // A loaded running oven turns its visuals back on only if it still holds fuel. An idle
            // one has its effects switched off and its idle state published.
            if (_processStatus.OnProgress)
            {
                if (_processStatus.ItemFuel != ItemBase.ItemBaseNull)
                {
                    ActivateBurnEffect();
                }
            }
            else
            {
                StopAction();
            }

            // Update does nothing until this flag is set, so no timer runs before the status and
            // durations exist.
            _initialized = true;
        }

        public List<Inventory> GetInventoryList()
        {
            // The order fuel, source, destination is the index order that SetInventoryList reads
            // back.
            var result = new List<Inventory>();
            result.Add(FuelInventory);
            result.Add(SourceInventory);
            result.Add(DestinationInventory);
            
            return result;
        }

        public void SetInventoryList(List<Inventory> inventoryList)
        {
            if (inventoryList != null)
            {
                // Each restored inventory is passed through OptimizeInventory with this oven's
                // slot count for that role.
                FuelInventory = InventoryController.OptimizeInventory(inventoryList[0], FUEL_INV_SLOTS_AMOUNT);
                SourceInventory = InventoryController.OptimizeInventory(inventoryList[1], SOURCE_INV_SLOTS_AMOUNT);
                DestinationInventory = InventoryController.OptimizeInventory(inventoryList[2], DEST_INV_SLOTS_AMOUNT);
            }
        }


        void Update()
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
        
        public bool Use(PlayerViewController pvc = default)
        {
            var playerController = _gameManager.DataManager.MainGameLogic.LevelManager.Player;
            
            // Opens the shared interaction panel as the oven panel, with this object as the
            // startable. The panel is kept so that running out of fuel can refresh it.
            _panel = playerController.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel.ShowWithParams(new Dictionary<string, object>
            {
                {"custom_panel", "OvenPanel"},
                {"startable_object", this},
                {"custom_view_data", ModelsManager.ModelsData.CustomPanelViews["oven_panel"]}
            }) as OvenPanel;

            _panel.SetInventories(FuelInventory, SourceInventory, DestinationInventory);

            return true;
        }

        public ItemProcessStatus GetWorkStatus()
        {
            return _processStatus;
        }

        public ModelViewEventLink GetModelViewEventLink()
        {
            return ModelViewEventLink;
        }

        public void StartAction()
        {
            // Starting an oven that is already running does nothing.
            if (_processStatus.OnProgress)
            {
                return;
            }

            // Loads one wood unit only if no fuel is burning. Without fuel the oven stays idle and
            // nothing is published.
            GetSomeFuel();

            if (_processStatus.ItemFuel != ItemBase.ItemBaseNull)
            {
                ActivateBurnEffect();
                // The oven runs once fuel is loaded, even if no recipe matches. It then only burns
                // fuel, and UpdateWorkingTime retries a match each time it loads a new unit.
                ProcessSourceItem();

                _processStatus.OnProgress = true;
                
                ModelViewEventLink.Publish("on_progress_changed", _processStatus.OnProgress);
            }
        }

        public void StopAction()
        {
            // Turns the job off and hides every effect. The status keeps its fuel, recipe and
            // timers.
            _processStatus.OnProgress = false;

            SmokeParticles.Stop();
            LightGameObject.SetActive(false);
            SaucepanGameObject.SetActive(false);
            WoodGameObject.SetActive(false);
            if (AudioSource != null)
            {
                AudioSource.Stop();
            }
            
            ModelViewEventLink.Publish("on_progress_changed", _processStatus.OnProgress);
        }

        public void SkipIteration()
        {
            // Skipping needs an item in progress and a positive price, and the balance must be
            // strictly greater than the price. With a price of 8, a balance of 8 is refused and a
            // balance of 9 leaves 1.
            if (_processStatus.MainItemProcessing != ItemBase.ItemBaseNull && _processStatus.SkipPrice > 0)
            {
                var money = _gameManager.DataManager.ShopManager.GameMoney.GetMoneyAmount();
                if (money > _processStatus.SkipPrice)
                {
                    _gameManager.DataManager.ShopManager.GameMoney.WriteMoney(money - _processStatus.SkipPrice, -_processStatus.SkipPrice);
                    // Finishes the current item at once; the fuel timer is left as it is.
                    FinalizeItem();
                }
            }
        }

        private void ProcessSourceItem()
        {
            // Nothing is taken from the source inventory while an item is already being processed.
            if (_processStatus.MainItemProcessing != ItemBase.ItemBaseNull)
            {
                return;
            }

            // Amounts are summed per first item name over all source slots, so 3 and 2 of the same
            // item in two slots count as 5.
            var sourceItemList = new Dictionary<string, int>();
            for (var i = 0; i < SourceInventory.MaxSlotsAmount; i++)
            {
                var itemHolder = SourceInventory.GetItemHolderAtSlotIndex(i);
                if (itemHolder.Item != ItemBase.ItemBaseNull)
                {
                    var item = itemHolder.Item;
                    var amount = itemHolder.Amount;
                    if (sourceItemList.ContainsKey(item.Names[0]))
                    {
                        sourceItemList[item.Names[0]] += amount;
                    }
                    else
                    {
                        sourceItemList.Add(item.Names[0], amount);
                    }
                }
            }

            foreach (var itemRecipe in _ovenRecipes)
            {
                // A recipe that needs more distinct ingredients than there are distinct items
                // present cannot match, so it is skipped before the per-ingredient check.
                if (itemRecipe.Ingredients.Count > sourceItemList.Count)
                {
                    continue;
                }
                
                var isCorrectRecipe = true;
                foreach (var ingredient in itemRecipe.Ingredients)
                {
                    if (!sourceItemList.ContainsKey(ingredient.Key) || sourceItemList[ingredient.Key] < ingredient.Value)
                    {
                        isCorrectRecipe = false;
                        break;
                    }
                }

                // The first fully covered recipe wins. Its ingredient amounts are removed from the
                // source inventory, its conversion timer restarts, and leftovers stay for later
                // matches.
                if (isCorrectRecipe)
                {
                    // Process Item
                    _processStatus.SetConversionRecipe(itemRecipe);
                    _processStatus.CurrentResourceConversionTime = 0f;
                    
                    foreach (var itemKey in itemRecipe.Ingredients)
                    {
                        InventoryController.RemoveAmountResourceByName(SourceInventory, itemKey.Key, itemKey.Value);
                    }

                    break;
                }
            }
        }

        private void UpdateWorkingTime(float deltaTime, bool updateSKipPrice = true)
        {
            // Fuel burns whether or not anything is being processed.
            _processStatus.CurrentFuelBurnTime += deltaTime;
            if (_processStatus.MainItemProcessing != ItemBase.ItemBaseNull)
            {
                _processStatus.CurrentResourceConversionTime += deltaTime;

                if (updateSKipPrice)
                {
                    // The price scales with the remaining time and rounds up. With FullSkipPrice
                    // 10 and 30 of 120 seconds done, 10 × 90/120 = 7.5 gives 8, and the price
                    // stays at least 1 until the item is done. The offline replay skips this step.
                    _processStatus.SkipPrice = Mathf.CeilToInt(_processStatus.FullSkipPrice * ((_processStatus.FullResourceConversionTime - _processStatus.CurrentResourceConversionTime) / _processStatus.FullResourceConversionTime));
                }

                if (_processStatus.CurrentResourceConversionTime >= _processStatus.FullResourceConversionTime)
                {
                    FinalizeItem();
                }
            }

            // When a wood unit is spent, the next one is pulled from the fuel inventory. If there
            // is none, the oven stops and an open panel is refreshed; otherwise an oven with
            // nothing processing tries to start a recipe.
            if (_processStatus.CurrentFuelBurnTime >= _processStatus.FullFuelBurnTime)
            {
                _processStatus.CurrentFuelBurnTime = 0f;
                _processStatus.ItemFuel = ItemBase.ItemBaseNull;
                
                GetSomeFuel();

                if (_processStatus.ItemFuel == ItemBase.ItemBaseNull)
                {
                    StopAction();

                    if (_panel != null)
                    {
                        _panel.Refresh();
                    }
                }
                else if (_processStatus.MainItemProcessing == ItemBase.ItemBaseNull)
                {
                    ProcessSourceItem();
                }
            }
        }

        private void FinalizeItem()
        {
            // With no recipe there is nothing to output, so the job is only reset.
            if (_processStatus.CurrentRecipe == null)
            {
                _processStatus.SetConversionRecipe(null);
                _processStatus.CurrentResourceConversionTime = 0f;
                return;
            }
            
            foreach (var resultItem in _processStatus.CurrentRecipe.ResultItems)
            {
                // Each result item is added in its recipe amount, and then the oven tries the next
                // recipe from the remaining sources.
                InventoryController.Add(DestinationInventory, FactoryManager.ItemHolderFactory.GetItem(resultItem.Key, resultItem.Value, 1f));
            }

            _processStatus.SetConversionRecipe(null);
            _processStatus.CurrentResourceConversionTime = 0f;
            ProcessSourceItem();
        }

        private void GetSomeFuel()
        {
            if (_processStatus.ItemFuel != ItemBase.ItemBaseNull)
            {
                return;
            }
            
            // Only items named wood count as fuel, at one unit per burn period.
            var fuelPresent = InventoryController.RemoveAmountResourceByName(FuelInventory, "wood", 1);

            if (fuelPresent)
            {
                _processStatus.ItemFuel = FactoryManager.ItemBasePool.GetItem("wood");
                _processStatus.CurrentFuelBurnTime = 0f;
                
                ActivateBurnEffect();
            }
        }

        private void ActivateBurnEffect()
        {
            SmokeParticles.Play();
            LightGameObject.SetActive(true);
            WoodGameObject.SetActive(true);
            SaucepanGameObject.SetActive(true);
            
            if (AudioSource != null)
            {
                AudioSource.Play();
            }
        }

        private void GetOvenRecipes()
        {
            _ovenRecipes = new List<ConversionRecipe>();
            
            foreach (var conversionRecipe in ModelsManager.ModelsData.ConversionRecipe)
            {
                // Only recipes whose types include Oven are kept.
                if (conversionRecipe.Value.Types.Contains(ConversionRecipe.RecipeType.Oven))
                {
                    _ovenRecipes.Add(conversionRecipe.Value);
                }
            }
        }
        
        private void AddWorkTimeDelta(System.DateTime saveTime)
        {
            if (!_processStatus.OnProgress)
            {
                return;
            }

            // Elapsed real time since saving is replayed in whole one-second steps. For example,
            // 3.5 seconds runs steps at i = 0, 1, 2 and 3, which is four seconds of work. The loop
            // ends once the oven goes idle, such as when the fuel runs out.
            var deltaTime = (float) System.DateTime.Now.Subtract(saveTime).TotalSeconds;
            for (var i = 0; _processStatus.OnProgress && i < deltaTime; i++)
            {
                UpdateWorkingTime(1f, false);
            }
        }
    }
}
