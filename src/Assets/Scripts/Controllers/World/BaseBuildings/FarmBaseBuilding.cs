/*
 * Runs an animal farm building with three inventories: animals (three slots), produce and feed
 * (one slot). A slot's product timer restarts when it gains or loses an animal. Every ten seconds
 * each animal loses condition, eats feed to restore it, turns into its wearout item at zero, and
 * adds produce for the whole hours that passed. Saving stores the inventories, per-slot timers and
 * save time. Loading replays the feed eaten and condition lost while the game was closed.
 * Subclasses supply the animal item, the feed item and how the model shows the animals.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Models;
using Assets.Scripts.Models.FactoryManager;
using Assets.Scripts.Models.Interactive;
using Assets.Scripts.Models.Interactive.Electricity;
using Assets.Scripts.Models.Interactive.Interfaces;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.SaveModels.NewSaveSystem;
using Assets.Scripts.Models.SaveModels.NewSaveSystem.BaseBuilding;
using Assets.Scripts.UI.GameUi.GameInventory;
using UnityEngine;
using Assets.Scripts.Controllers.MainManagers;

namespace Assets.Scripts.Controllers.World.BaseBuildings
{
    /// <summary>
    /// Base for farm buildings that keep animals; the BaseBuilding on the same object decides
    /// whether the panel can open.
    /// </summary>
    [RequireComponent(typeof(BaseBuilding))]
    public abstract class FarmBaseBuilding : GameObjectIndependentComponent, IBaseInteractive
    {
        /// <summary>
        /// Fixes both the number of animal slots and the length of the per-slot arrays; the save
        /// format relies on matching lengths.
        /// </summary>
        protected const int MAX_ANIMAL_COUNT = 3;
        
        protected Inventory _animalInvetory;
        protected Inventory _productInvetory;
        protected Inventory _feedInvetory;

        /// <summary>
        /// Per slot, the moment produce is next counted from; it is reset whenever produce is added
        /// or the slot's occupancy changes.
        /// </summary>
        protected DateTime[] _slotsSpawnTime;
        /// <summary>
        /// Last seen occupancy per slot, which CheckAnimalInSlots compares against to detect that
        /// an animal was added or removed.
        /// </summary>
        protected bool[] _animalSlotsState;
        /// <summary>
        /// Countdown in seconds to the next RefreshWorkingTime; it starts at zero, so the first
        /// Update after initialization refreshes at once.
        /// </summary>
        protected float _updateTimer;
        protected ItemBase _farmAnimal;
        protected ItemBase _feedItem;
        protected ChickenCoopPanel _panel;
        /// <summary>
        /// Share of full condition (0..1) restored by one feed item, e.g. 20 energy points / 100
        /// max points = 0.2.
        /// </summary>
        protected float _recoveryConditionByOneFeedItem;

        /// <summary>
        /// Keeps Update from touching the inventories until Initialize or SetModel has built them.
        /// </summary>
        private bool _initialize;
        private BaseBuilding _baseBuilding;
        
        public override ComponentOfSaveModel GetModel()
        {
            var farmAnimalSaveModel = new FarmAnimalBuildingCustomSaveModel();
            farmAnimalSaveModel.AmimalInventory = _animalInvetory.GetInventoryBaseSaveModel();
            farmAnimalSaveModel.ProductInventory = _productInvetory.GetInventoryBaseSaveModel();
            farmAnimalSaveModel.FeedInventory = _feedInvetory.GetInventoryBaseSaveModel();
            farmAnimalSaveModel.SaveTime = DateTime.Now;
            
            // Timers are saved as round-trip ("o") strings, one per animal slot.
            farmAnimalSaveModel.ProductsSpawnTime = new string[_animalInvetory.MaxSlotsAmount];
            for (int i = 0; i < _animalInvetory.MaxSlotsAmount; i++)
            {
                farmAnimalSaveModel.ProductsSpawnTime[i] = _slotsSpawnTime[i].ToString("o");
            }
            
            return farmAnimalSaveModel;
        }
        
        public override void SetModel(BaseComponentsSaveModel saveModel)
        {
            // Only a model holding farm data restores anything; otherwise the component stays
            // uninitialized.
            var customModel = saveModel.GetComponentByType(FarmAnimalBuildingCustomSaveModel.StringName);
            if (customModel != null)
            {
                var farmAnimalSaveModel = customModel as FarmAnimalBuildingCustomSaveModel;
                // Builds default inventories and timers first, so any part missing from the save
                // keeps its fresh default.
                OnObjectCreated();
                
                bool needRestoreEvent = false;
                
                if (farmAnimalSaveModel.AmimalInventory != null)
                {
                    // The handler is detached from the default inventory before it is replaced by
                    // the saved one.
                    _animalInvetory.OnChange -= OnAnimalInventoryChange;
                    _animalInvetory = farmAnimalSaveModel.AmimalInventory.BuildInventoryBase();
                    needRestoreEvent = true;
                }

                if (farmAnimalSaveModel.ProductInventory != null)
                {
                    _productInvetory = farmAnimalSaveModel.ProductInventory.BuildInventoryBase();
                }

                if (farmAnimalSaveModel.FeedInventory != null)
                {
                    _feedInvetory = farmAnimalSaveModel.FeedInventory.BuildInventoryBase();
                }

                // A missing timer array or one of a different length restarts every slot's
                // production from now.
                if (farmAnimalSaveModel.ProductsSpawnTime != null && farmAnimalSaveModel.ProductsSpawnTime.Length == _slotsSpawnTime.Length)
                {
                    for (int i = 0; i < _slotsSpawnTime.Length; i++)
                    {
                        _slotsSpawnTime[i] = Convert.ToDateTime(farmAnimalSaveModel.ProductsSpawnTime[i]);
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
                
                // Offline aging runs before CheckAnimalInSlots so that the animals that died
                // offline count as occupancy changes.
                UpdateAnimalStateFromSave(farmAnimalSaveModel.SaveTime);
                CheckAnimalInSlots();

                if (needRestoreEvent)
                {
                    _animalInvetory.OnChange += OnAnimalInventoryChange;
                }
                
                _initialize = true;
            }
        }

        public override void Initialize(TemplateBase template)
        {
            // A fresh building starts with empty inventories and every timer set to now.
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
            _recoveryConditionByOneFeedItem = _feedItem.ConditionProperties.EnergyPoints / _farmAnimal.ConditionProperties.MaxConditionPoints;
            
            _slotsSpawnTime = new DateTime[MAX_ANIMAL_COUNT];
            _animalSlotsState = new bool[MAX_ANIMAL_COUNT];
            
            for (int i = 0; i < MAX_ANIMAL_COUNT; i++)
            {
                _slotsSpawnTime[i] = DateTime.Now;
                _animalSlotsState[i] = false;
            }
        }

        private void Update()
        {
            if (_initialize)
            {
                _updateTimer -= Time.deltaTime;
                // Wearout in RefreshWorkingTime is applied as ten seconds' worth, matching this
                // ten-second reset.
                if (_updateTimer <= 0f)
                {
                    RefreshWorkingTime();
                    _updateTimer = 10f;
                }
            }
        }

        public void RefreshWorkingTime()
        {
            for (int i = 0; i < _animalInvetory.MaxSlotsAmount; i++)
            {
                var animalSlot = _animalInvetory.GetInventorySlotAtIndex(i);
                _animalSlotsState[i] = HasAnimalInSlot(animalSlot);

                if (_animalSlotsState[i])
                {
                    animalSlot.PlacedItem.Condition -= _farmAnimal.ConditionProperties.WearoutPerSecond * 10f;

                    // Feeding happens only when at least one whole item fits the missing
                    // condition, so condition never exceeds 1 from feeding. Example: condition
                    // 0.5, recovery 0.2 gives (0.5)/0.2 = 2 items, restoring 0.4 to reach 0.9.
                    if (_feedInvetory.GetAmountResource(_feedItem) > 0 && 1f - animalSlot.PlacedItem.Condition >= _recoveryConditionByOneFeedItem)
                    {
                        int amountItemToRemove = (int)((1f - animalSlot.PlacedItem.Condition) / _recoveryConditionByOneFeedItem);
                        // Subtracting what could not be removed makes the restored condition match
                        // the feed actually taken.
                        amountItemToRemove -= InventoryController.RemoveAmountResourceAndReturnNotRemovedAmount(_feedInvetory, _feedItem, amountItemToRemove);
                        animalSlot.PlacedItem.Condition += _recoveryConditionByOneFeedItem * amountItemToRemove;
                    }
                    else if (animalSlot.PlacedItem.Condition <= 0f)
                    {
                        animalSlot.SetItem(ItemHolderFactory.GetItem(_farmAnimal.ConditionProperties.WearoutResultItemName, UnityEngine.Random.Range(2, 3), 1f), true);
                        _animalSlotsState[i] = false;
                        _slotsSpawnTime[i] = DateTime.Now;
                        continue;
                    }

                    double hoursDiff;
                    DateTime nowTime = DateTime.Now;
                    TimeSpan timeDiff = nowTime.Subtract(_slotsSpawnTime[i]);
                    hoursDiff = timeDiff.TotalHours;
                    bool haveChenges = false;
                    
                    foreach (var producedItemData in _farmAnimal.CraftProperties.Products)
                    {
                        // Each product needs its Value in hours per item: 5 hours with Value 2
                        // gives 2 items.
                        int itemCount = (int)(hoursDiff / producedItemData.Value);
                        haveChenges |= SpawnProducedResourceToSlot(producedItemData.Key, itemCount);
                    }

                    if (haveChenges)
                    {
                        // The timer restarts at now when any product is added. Leftover time such
                        // as the extra hour above is not carried over, and products with longer
                        // intervals start over too.
                        _slotsSpawnTime[i] = DateTime.Now;
                    }
                }
            }

            // Lets the subclass update the visible animals after occupancy changed during the
            // tick.
            UpdateAnimalModel();

            if (_panel != null)
            {
                _panel.Refresh();
            }
        }

        public bool Use(PlayerViewController pvc = null)
        {
            // The panel opens only in the Building state, but the call reports success either way.
            if (_baseBuilding.CurrentState == BaseBuilding.BaseBuildingState.Building)
            {
                // Kept so that each RefreshWorkingTime redraws the open panel.
                _panel = ShowPanel(pvc);
                _panel.SetInventories(_animalInvetory, _productInvetory, _feedInvetory);
                _panel.Refresh();
            }

            return true;
        }

        protected abstract ItemBase GetAnimalItem();
        protected abstract ItemBase GetFeedItem();
        protected abstract void UpdateAnimalModel();

        /// <summary>
        /// The generic interaction panel is asked for the ChickenCoopPanel layout. The "as" cast
        /// gives null if a different panel comes back.
        /// </summary>
        protected virtual ChickenCoopPanel ShowPanel(PlayerViewController pvc)
        {
            var panelBase = pvc.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel;
            return panelBase.ShowWithParams(new Dictionary<string, object>
            {
                {"custom_panel", "ChickenCoopPanel"},
                {"custom_view_data", ModelsManager.ModelsData.CustomPanelViews["default_view"]}
            }) as ChickenCoopPanel;
        }
        
        /// <summary>
        /// Any change to the animal inventory restarts the timers of slots that gained or lost an
        /// animal.
        /// </summary>
        protected void OnAnimalInventoryChange()
        {
            CheckAnimalInSlots();
        }

        private void UpdateAnimalStateFromSave(DateTime saveTime)
        {
            int animalCount = _animalInvetory.GetAmountResource(_farmAnimal);
            // Total condition points lost offline, counted in whole seconds. Example: 2 animals,
            // wearout 0.001/s, 1000 s, max 100 points gives 200 points.
            float foodNeedsForSaveTime = animalCount * _farmAnimal.ConditionProperties.WearoutPerSecond * ((long) (DateTime.Now.Subtract(saveTime).TotalSeconds)) * _farmAnimal.ConditionProperties.MaxConditionPoints;

            // The feed inventory has one slot, so checking index 0 is enough.
            if (HasFeedInSlot(_feedInvetory.GetInventorySlotAtIndex(0)))
            {
                // Rounds up so that feed covers the whole need. With 30 energy points, 200/30
                // rounds up to 7 items.
                int itemToRemoveCount = (int) Math.Ceiling((foodNeedsForSaveTime / _feedItem.ConditionProperties.EnergyPoints));
                
                itemToRemoveCount -= InventoryController.RemoveAmountResourceAndReturnNotRemovedAmount(_feedInvetory, _feedItem, itemToRemoveCount);
                // If only 4 of the 7 items were removed, 200 - 120 = 80 points remain unfed. With
                // excess feed the value goes negative and raises condition instead.
                foodNeedsForSaveTime -= itemToRemoveCount * _feedItem.ConditionProperties.EnergyPoints;
            }

            // Spreads the unfed points evenly: 80 over 2 animals is 40 each, which lowers
            // condition by 0.4.
            float foodNeedPerAnimal = foodNeedsForSaveTime / animalCount;
            
            for (int i = 0; i < _animalInvetory.MaxSlotsAmount; i++)
            {
                var animalSlot = _animalInvetory.GetInventorySlotAtIndex(i);
                _animalSlotsState[i] = HasAnimalInSlot(animalSlot);
                
                if (_animalSlotsState[i])
                {
                    animalSlot.PlacedItem.Condition -= foodNeedPerAnimal / _farmAnimal.ConditionProperties.MaxConditionPoints;
                    // Caps condition at full when surplus feed would push it past 1.
                    animalSlot.PlacedItem.Condition = Mathf.Min(animalSlot.PlacedItem.Condition, 1f);

                    if (animalSlot.PlacedItem.Condition <= 0f)
                    {
                        animalSlot.SetItem(ItemHolderFactory.GetItem(_farmAnimal.ConditionProperties.WearoutResultItemName, UnityEngine.Random.Range(2, 3), 1f), true);
                        _animalSlotsState[i] = false;
                        _slotsSpawnTime[i] = DateTime.Now;
                        continue;
                    }
                    
                    double hoursDiff;
                    DateTime nowTime = DateTime.Now;
                    TimeSpan timeDiff = nowTime.Subtract(_slotsSpawnTime[i]);
                    hoursDiff = timeDiff.TotalHours;
                    bool haveChenges = false;
                    
                    foreach (var producedItemData in _farmAnimal.CraftProperties.Products)
                    {
                        int itemCount = (int)(hoursDiff / producedItemData.Value);
                        haveChenges |= SpawnProducedResourceToSlot(producedItemData.Key, itemCount);
                    }

                    if (haveChenges)
                    {
                        _slotsSpawnTime[i] = DateTime.Now;
                    }
                }
            }
        }
        
        /// <summary>
        /// Restarts a slot's production timer only when its occupancy flips, so produce is counted
        /// from the moment an animal arrived.
        /// </summary>
        private void CheckAnimalInSlots()
        {
            for (int i = 0; i < _animalInvetory.MaxSlotsAmount; i++)
            {
                var animalSlot = _animalInvetory.GetInventorySlotAtIndex(i);
                bool haveAnimal = HasAnimalInSlot(animalSlot);
                
                if (haveAnimal != _animalSlotsState[i])
                {
                    _slotsSpawnTime[i] = DateTime.Now;
                    _animalSlotsState[i] = haveAnimal;
                }
            }
            
            UpdateAnimalModel();
        }

        private bool HasAnimalInSlot(InventorySlot inventorySlot)
        {
            // Occupancy means that the slot holds exactly the configured animal item; other items
            // do not count.
            return inventorySlot.PlacedItem.Item.Equals(_farmAnimal);
        }
        
        private bool HasFeedInSlot(InventorySlot inventorySlot)
        {
            return inventorySlot.PlacedItem.Item.Equals(_feedItem);
        }

        /// <summary>
        /// Returns whether anything was added, which tells the caller to restart the slot timer;
        /// zero or negative counts add nothing.
        /// </summary>
        private bool SpawnProducedResourceToSlot(string itemName, int count)
        {
            if (count > 0)
            {
                InventoryController.AddItemsPack(_productInvetory, ItemBasePool.GetItem(itemName), count, true);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Detaches from the animal inventory so its change events no longer reach a destroyed
        /// component.
        /// </summary>
        private void OnDestroy()
        {
            if (_animalInvetory != null)
            {
                _animalInvetory.OnChange -= OnAnimalInventoryChange;
            }
        }
    }
}
