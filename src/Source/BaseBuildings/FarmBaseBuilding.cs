/*
 * Runs a farm building that keeps up to three animals, feeds them from a one-slot feed store and
 * fills a product store over real time. Update calls RefreshWorkingTime every ten seconds to wear
 * down each animal's condition, restore it with feed, turn a starved animal into its wearout item,
 * and add products by the hours since that slot's spawn time. GetModel saves the three
 * inventories, the save time and the spawn times. SetModel restores them and then charges the
 * animals for the time the game was closed. Initialize or SetModel must run first, because both
 * allocate the inventories and arrays that Update, Use and OnDestroy rely on.
 */
using System;
using System.Collections.Generic;
using Controllers.Characters.PlayerControllers;
using Controllers.InventoryData;
using Models;
using Models.Interactive.Electricity;
using Models.Interactive.Interfaces;
using Models.Items;
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.NewSaveSystem.BaseBuilding;
using UI.GameUi.GameInventory;
using UI.UiHelpScripts;
using UnityEngine;
using MainManagers = Controllers.MainManagers;

namespace Controllers.World.BaseBuildings
{
    [RequireComponent(typeof(BaseBuilding))]
    public abstract class FarmBaseBuilding : GameObjectIndependentComponent, IBaseInteractive
    {
        /// <summary>
        /// Sets the slot count of the animal inventory and the loop bound that fills both per-slot
        /// arrays.
        /// </summary>
        protected const int MAX_ANIMAL_COUNT = 3;
        protected Inventory _animalInvetory;
        protected Inventory _productInvetory;
        protected Inventory _feedInvetory;

        /// <summary>
        /// For each animal slot, the moment from which product hours are counted. It is reset when
        /// the slot's occupancy changes, when products spawn, or when the animal is replaced.
        /// </summary>
        protected DateTime[] _slotsSpawnTime;
        /// <summary>
        /// Last known occupancy of each animal slot. CheckAnimalInSlots compares against it to
        /// detect animals being added or removed.
        /// </summary>
        protected bool[] _animalSlotsState;

        /// <summary>
        /// Starts at zero, so the first refresh runs on the first frame after initialization.
        /// </summary>
        protected float _updateTimer;

        protected ItemBase _farmAnimal;
        protected ItemBase _feedItem;
        /// <summary>
        /// Fraction of the 0..1 condition scale that one feed item restores: feed energy divided by
        /// the animal's maximum condition points.
        /// </summary>
        protected float _recoveryConditionByOneFeedItem;

        private bool _initialize;

        private BaseBuilding _baseBuilding;

        /// <summary>
        /// Called once per object creation. Its result decides which slots count as holding an
        /// animal and which products are made.
        /// </summary>
        protected abstract ItemBase GetAnimalItem();

        protected abstract ItemBase GetFeedItem();

        /// <summary>
        /// Called after every refresh and occupancy check so the visuals match the animal slots.
        /// </summary>
        protected abstract void UpdateAnimalModel();

        public override ComponentOfSaveModel GetModel()
        {
            FarmAnimalBuildingCustomSaveModel model = new FarmAnimalBuildingCustomSaveModel();

            model.AmimalInventory = _animalInvetory.GetInventoryBaseSaveModel();
            model.ProductInventory = _productInvetory.GetInventoryBaseSaveModel();
            model.FeedInventory = _feedInvetory.GetInventoryBaseSaveModel();
            model.SaveTime = DateTime.Now;

            // Spawn times use the round-trip "o" format so SetModel can parse them back without
            // losing the time zone or precision.
            model.ProductsSpawnTime = new string[_animalInvetory.MaxSlotsAmount];
            for(int i = 0; i < _animalInvetory.MaxSlotsAmount; i++)
            {
                model.ProductsSpawnTime[i] = _slotsSpawnTime[i].ToString("o");
            }

            return model;
        }

        public override void SetModel(BaseComponentsSaveModel saveModel)
        {
            ComponentOfSaveModel saveComponentModel = saveModel.GetComponentByType(FarmAnimalBuildingCustomSaveModel.StringName);

            if (saveComponentModel != null)
            {
                FarmAnimalBuildingCustomSaveModel model = saveComponentModel as FarmAnimalBuildingCustomSaveModel;

                // Builds fresh default inventories and arrays first. Saved parts then replace only
                // what the save contains.
                OnObjectCreated();

                bool oldAnimalInventoryDataExists = false;

                if (model.AmimalInventory != null)
                {
                    // Detaches from the default animal inventory before it is replaced, so that
                    // discarded object no longer triggers the handler.
                    _animalInvetory.OnChange -= OnAnimalInventoryChange;
                    _animalInvetory = model.AmimalInventory.BuildInventoryBase();

                    oldAnimalInventoryDataExists = true;
                }

                if (model.ProductInventory != null)
                {
                    _productInvetory = model.ProductInventory.BuildInventoryBase();
                }

                if (model.FeedInventory != null)
                {
                    _feedInvetory = model.FeedInventory.BuildInventoryBase();
                }

                // Saved spawn times are applied only when there is one per slot. Otherwise every
                // slot's product clock restarts now.
                if (model.ProductsSpawnTime != null && model.ProductsSpawnTime.Length == _slotsSpawnTime.Length)
                {
                    for (int i = 0; i < _slotsSpawnTime.Length; i++)
                    {
                        _slotsSpawnTime[i] = Convert.ToDateTime(model.ProductsSpawnTime[i]);
                    }
                }
                else
                {
                    for (int i = 0; i < _slotsSpawnTime.Length; i++)
                    {
                        _slotsSpawnTime[i] = DateTime.Now;
                    }
                }

                _animalInvetory.OnChange += OnAnimalInventoryChange;

                // Runs after the spawn times are restored, so offline production is counted from
                // the saved times.
                UpdateAnimalStateFromSave(model.SaveTime);
                CheckAnimalInSlots();

                if (oldAnimalInventoryDataExists)
                {
                    _animalInvetory.OnChange += OnAnimalInventoryChange;
                }

                _initialize = true;
            }
        }

        public override void Initialize(TemplateBase template)
        {
            OnObjectCreated();

            _animalInvetory.OnChange += OnAnimalInventoryChange;
            CheckAnimalInSlots();

            _initialize = true;
        }

        private void OnObjectCreated()
        {
            _baseBuilding = GetComponent<BaseBuilding>();

            _farmAnimal = GetAnimalItem();

            _feedItem = GetFeedItem();

            _animalInvetory = new Inventory(MAX_ANIMAL_COUNT);
            _animalInvetory.SetAutoWearout(false);

            _productInvetory = new Inventory(_farmAnimal.CraftProperties.Products.Count);
            _feedInvetory = new Inventory(1);

            // Example: feed energy 30 and animal maximum 100 give 0.3, so one item restores 30%
            // condition.
            _recoveryConditionByOneFeedItem = _feedItem.ConditionProperties.EnergyPoints / _farmAnimal.ConditionProperties.MaxConditionPoints;
            // Both arrays are sized to match MAX_ANIMAL_COUNT slots.
            _slotsSpawnTime = new DateTime[3];
            _animalSlotsState = new bool[3];
            for (int i = 0; i < MAX_ANIMAL_COUNT; i++)
            {
                _slotsSpawnTime[i] = DateTime.Now;
                _animalSlotsState[i] = false;
            }
        }

        void Update()
        {
            if (_initialize)
            {
                _updateTimer -= Time.deltaTime;
                if (_updateTimer <= 0)
                {
                    RefreshWorkingTime();
                    // The interval matches the multiplier of ten used for wearout in
                    // RefreshWorkingTime.
                    _updateTimer = 10;
                }
            }
        }

        public void RefreshWorkingTime()
        {
            InventorySlot animalSlot;
            bool hasAnimal;

            for (int i = 0; i < _animalInvetory.MaxSlotsAmount; i++)
            {
                animalSlot = _animalInvetory.GetInventorySlotAtIndex(i);
                hasAnimal = HasAnimalInSlot(animalSlot);
                _animalSlotsState[i] = hasAnimal;

                if (hasAnimal)
                {
                    // Condition drops by ten seconds' worth of wearout, matching the refresh
                    // interval.
                    animalSlot.PlacedItem.Condition -= _farmAnimal.ConditionProperties.WearoutPerSecond * 10;

                    int amount;

                    // Feeds only when at least one whole item fits into the missing condition.
                    // Example: condition 0.4 with recovery 0.3 gives (0.6 / 0.3) = 2 items. Items
                    // that could not be removed are subtracted, and condition rises by 0.3 for
                    // each item actually eaten.
                    if (_feedInvetory.GetAmountResource(_feedItem) > 0 && 1f - animalSlot.PlacedItem.Condition >= _recoveryConditionByOneFeedItem)
                    {
                        amount = (int)((1f - animalSlot.PlacedItem.Condition) / _recoveryConditionByOneFeedItem);
                        amount -= InventoryController.RemoveAmountResourceAndReturnNotRemovedAmount(_feedInvetory, _feedItem, amount);
                        animalSlot.PlacedItem.Condition += _recoveryConditionByOneFeedItem * amount;
                    }
                    else if (animalSlot.PlacedItem.Condition <= 0)
                    {
                        // A starved animal is replaced in its slot by the wearout result item. The
                        // slot's product clock restarts and the slot is skipped for production.
                        animalSlot.SetItem(FactoryManager.ItemHolderFactory.GetItem(_farmAnimal.ConditionProperties.WearoutResultItemName, UnityEngine.Random.Range(2, 3)));
                        _animalSlotsState[i] = false;
                        _slotsSpawnTime[i] = DateTime.Now;
                        continue;
                    }

                    double hoursPassedFromLastSpawnTime;

                    DateTime dateNow = DateTime.Now;
                    TimeSpan timeSpan = dateNow.Subtract(_slotsSpawnTime[i]);
                    hoursPassedFromLastSpawnTime = timeSpan.TotalHours;

                    bool spawnProduct = false;

                    foreach (KeyValuePair<string, float> product in _farmAnimal.CraftProperties.Products)
                    {
                        // Whole products only: 5 hours at 2 hours per product gives 2. Because the
                        // clock resets to now whenever any product spawns, the leftover hour is
                        // dropped.
                        int productsCountToSpawn = (int)(hoursPassedFromLastSpawnTime / product.Value);
                        spawnProduct |= SpawnProducedResourceToSlot(product.Key, productsCountToSpawn);
                    }

                    if (spawnProduct)
                    {
                        _slotsSpawnTime[i] = DateTime.Now;
                    }
                }
            }

            UpdateAnimalModel();
        }

        public bool Use(PlayerViewController pvc = null)
        {
            // The panel opens only in the Building state. True is returned in every case.
            if (_baseBuilding.CurrentState == BaseBuilding.BaseBuildingState.Building)
            {
                ChickenCoopPanel panel = ShowPanel(pvc);
                panel.SetInventories(_animalInvetory, _productInvetory, _feedInvetory);
            }

            return true;
        }

        /// <summary>
        /// Overridable so derived buildings can open a different panel. The "as" cast yields null
        /// if the shown panel is not a ChickenCoopPanel.
        /// </summary>
        protected virtual ChickenCoopPanel ShowPanel(PlayerViewController pvc)
        {
            var panel = pvc.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel;
            return panel.ShowWithParams(new Dictionary<string, object>()
                {
                    { "custom_panel", "ChickenCoopPanel" },
                    { "custom_view_data", MainManagers.ModelsManager.ModelsData.CustomPanelViews["default_view"]}
                }) as ChickenCoopPanel;
        }

        protected void OnAnimalInventoryChange()
        {
            CheckAnimalInSlots();
        }

        private void UpdateAnimalStateFromSave(DateTime saveTime)
        {
            // Settles the time between saving and loading in one pass, working in absolute
            // condition points rather than the 0..1 scale.
            int animalAmount = _animalInvetory.GetAmountResource(_farmAnimal);

            // Total points eaten by all animals while the game was closed; elapsed seconds are cut
            // to whole seconds. Example: 2 animals at 0.0001 per second for 3600 s with maximum
            // 100 eat 72 points.
            float amountEats = animalAmount * _farmAnimal.ConditionProperties.WearoutPerSecond * (long) (DateTime.Now.Subtract(saveTime).TotalSeconds) * _farmAnimal.ConditionProperties.MaxConditionPoints;

            if (HasFeedInSlot(_feedInvetory.GetInventorySlotAtIndex(0)))
            {
                // Continuing the example with feed energy 30: ceil(72 / 30) = 3 items. If all are
                // removed, 72 − 90 leaves −18, so each animal gains 9 points (0.09).
                int feedToRemove = (int)Math.Ceiling( amountEats / _feedItem.ConditionProperties.EnergyPoints);
                feedToRemove -= InventoryController.RemoveAmountResourceAndReturnNotRemovedAmount(_feedInvetory, _feedItem, feedToRemove);
                amountEats -= feedToRemove * _feedItem.ConditionProperties.EnergyPoints;
            }

            float animalEat = amountEats / animalAmount;

            InventorySlot animalSlot;
            bool hasAnimal;
            for (int i = 0; i < _animalInvetory.MaxSlotsAmount; i++)
            {
                animalSlot = _animalInvetory.GetInventorySlotAtIndex(i);
                hasAnimal = HasAnimalInSlot(animalSlot);
                _animalSlotsState[i] = hasAnimal;

                if (hasAnimal)
                {
                    animalSlot.PlacedItem.Condition -= animalEat / _farmAnimal.ConditionProperties.MaxConditionPoints;
                    // Caps condition at full, since surplus feed can make the shared amount
                    // negative.
                    animalSlot.PlacedItem.Condition = Mathf.Min(animalSlot.PlacedItem.Condition, 1f);

                    if (animalSlot.PlacedItem.Condition <= 0)
                    {
                        animalSlot.SetItem(FactoryManager.ItemHolderFactory.GetItem(_farmAnimal.ConditionProperties.WearoutResultItemName, UnityEngine.Random.Range(2, 3)));
                        _animalSlotsState[i] = false;
                        _slotsSpawnTime[i] = DateTime.Now;
                        continue;
                    }

                    double hoursPassedFromLastSpawnTime;

                    DateTime dateNow = DateTime.Now;
                    TimeSpan timeSpan = dateNow.Subtract(_slotsSpawnTime[i]);
                    hoursPassedFromLastSpawnTime = timeSpan.TotalHours;

                    bool spawnProduct = false;

                    foreach (KeyValuePair<string, float> product in _farmAnimal.CraftProperties.Products)
                    {
                        int productsCountToSpawn = (int)(hoursPassedFromLastSpawnTime / product.Value);
                        spawnProduct |= SpawnProducedResourceToSlot(product.Key, productsCountToSpawn);
                    }

                    if (spawnProduct)
                    {
                        _slotsSpawnTime[i] = DateTime.Now;
                    }
                }
            }
        }

        private void CheckAnimalInSlots()
        {
            InventorySlot animalSlot;
            bool hasAnimal;
            for (int i = 0; i < _animalInvetory.MaxSlotsAmount; i++)
            {
                animalSlot = _animalInvetory.GetInventorySlotAtIndex(i);
                hasAnimal = HasAnimalInSlot(animalSlot);
                // Restarts the product clock only when a slot changes between empty and occupied,
                // so a new animal does not inherit the time of a previous occupant.
                if (hasAnimal != _animalSlotsState[i])
                {
                    _slotsSpawnTime[i] = DateTime.Now;
                    _animalSlotsState[i] = hasAnimal;
                }
            }

            UpdateAnimalModel();
        }

        private bool HasAnimalInSlot(InventorySlot inventorySlot)
        {
            // A slot counts only when its placed item's base item equals the farm animal. A
            // wearout result or any other item does not count.
            return inventorySlot.PlacedItem.Item.Equals(_farmAnimal);
        }

        private bool HasFeedInSlot(InventorySlot inventorySlot)
        {
            return inventorySlot.PlacedItem.Item.Equals(_feedItem);
        }

        private bool SpawnProducedResourceToSlot(string itemName, int count)
        {
            // Zero or negative counts add nothing and report no spawn, so the caller keeps the
            // slot's spawn time.
            if (count > 0)
            {
                InventoryController.AddItemsPack(_productInvetory, FactoryManager.ItemBasePool.GetItem(itemName), count);
                return true;
            }
            return false;
        }

        private void OnDestroy()
        {
            if (_animalInvetory != null)
            { 
                // Removes the handler so the inventory's change event no longer calls into this
                // destroyed component.
                _animalInvetory.OnChange -= OnAnimalInventoryChange;
            }
        }
    }
}
