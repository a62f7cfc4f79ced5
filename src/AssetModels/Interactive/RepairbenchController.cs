/*
 * Runs a repair bench. A damaged, repairable item in the one-slot source inventory is repaired for
 * a share of its craft ingredients, which are taken from the player's inventory, and comes out in
 * the one-slot destination inventory after FullResourceConversionTime. Every change to the source
 * inventory recomputes the cost in _currentRepairRecipe and shows it on the open panel.
 * StartAction charges the cost, removes the item and starts the timer. Update advances the timer,
 * and FinalizeItem places the result and ends the job, so each start repairs one item.
 */
using System.Collections.Generic;
using Controllers;
using Controllers.Characters.PlayerControllers;
using Controllers.InventoryData;
using Controllers.MainManagers;
using Controllers.MainManagers.ModelViewEvent;
using Controllers.World;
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
    public class RepairbenchController : GameObjectIndependentComponent, IInventoryThing, IBaseInteractive, IStartable
    {
        public Inventory SourceInventory;
        public Inventory DestinationInventory;

        private GameManager _gameManager;
        private RepairbenchPanel _panel;

        private ItemProcessStatus _processStatus;
        private bool _initialized;

        private const int SOURCE_INV_SLOTS_AMOUNT = 1;
        private const int DEST_INV_SLOTS_AMOUNT = 1;

        /// <summary>
        /// Maps each ingredient name to the amount the player pays for the current source item. It
        /// is empty when there is nothing to repair.
        /// </summary>
        private Dictionary<string, int> _currentRepairRecipe = new Dictionary<string, int>();

        public ModelViewEventLink ModelViewEventLink { get; private set; }

        public override ComponentOfSaveModel GetModel()
        {
            return _processStatus.GetSaveModel();
        }

        public override void SetModel(BaseComponentsSaveModel saveModel)
        {
            var component = saveModel.GetComponentByType(ConversionSaveModelComponent.StringName);

            if (component != null)
            {
                var saveModelComponent = (ConversionSaveModelComponent) component;

                _processStatus = new ItemProcessStatus(saveModelComponent);
                // InitMainData must come before the replay because it sets the durations and event
                // link that UpdateWorkingTime uses.
                InitMainData();
                AddWorkTimeDelta(System.DateTime.Parse(saveModelComponent.SaveTime));
            }
        }

        public override void Initialize(TemplateBase item)
        {
            SourceInventory = new Inventory(SOURCE_INV_SLOTS_AMOUNT);
            DestinationInventory = new Inventory(DEST_INV_SLOTS_AMOUNT);
            // The cost is recomputed on every source inventory change. The subscription is made
            // again whenever SetInventoryList replaces the inventory, and it is removed in
            // OnDestroy.
            SourceInventory.OnChange += OnSourceInventoryChanged;

            _processStatus = new ItemProcessStatus();
            InitMainData();
        }

        private void InitMainData()
        {
            _gameManager = GameManager.Instance;

            ModelViewEventLink = new ModelViewEventLink();
            
            // These values are not saved, so they are set on every path; a repair takes 120
            // seconds.
            _processStatus.FullFuelBurnTime = 20;
            _processStatus.FullResourceConversionTime = 120f;
            _processStatus.SkipPrice = 0;
            _processStatus.FullSkipPrice = 10;


            // An idle bench publishes its idle state, while a loaded running bench simply
            // continues.
            if (!_processStatus.OnProgress)
            {
                StopAction();
            }

            _initialized = true;
        }

        public List<Inventory> GetInventoryList()
        {
            // The index order is source, then destination, matching what SetInventoryList reads
            // back.
            return new List<Inventory>
            {
                SourceInventory,
                DestinationInventory
            };
        }

        public void SetInventoryList(List<Inventory> inventoryList)
        {
            if (inventoryList != null)
            {
                SourceInventory = InventoryController.OptimizeInventory(inventoryList[0], SOURCE_INV_SLOTS_AMOUNT);
                DestinationInventory = InventoryController.OptimizeInventory(inventoryList[1], DEST_INV_SLOTS_AMOUNT);
                SourceInventory.OnChange += OnSourceInventoryChanged;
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

        void OnDestroy()
        {
            if (SourceInventory != null)
            {
                SourceInventory.OnChange -= OnSourceInventoryChanged;
            }
        }

        private void UpdateWorkingTime(float deltaTime, bool updateSKipPrice = true)
        {
            // There is no fuel here, so time accrues only while an item is being repaired.
            if (_processStatus.MainItemProcessing != ItemBase.ItemBaseNull)
            {
                _processStatus.CurrentResourceConversionTime += deltaTime;

                if (updateSKipPrice)
                {
                    // The skip price is based on the remaining time and rounded up: after 60 of
                    // 120 seconds, 10 × 60/120 = 5. The offline replay does not update it.
                    _processStatus.SkipPrice = Mathf.CeilToInt(_processStatus.FullSkipPrice * ((_processStatus.FullResourceConversionTime - _processStatus.CurrentResourceConversionTime) / _processStatus.FullResourceConversionTime));
                }

                if (_processStatus.CurrentResourceConversionTime >= _processStatus.FullResourceConversionTime)
                {
                    FinalizeItem();
                }
            }
        }

        public ItemProcessStatus GetWorkStatus()
        {
            return _processStatus;
        }

        public ModelViewEventLink GetModelViewEventLink()
        {
            return ModelViewEventLink;
        }

        public bool Use(PlayerViewController pvc = default)
        {
            var playerController = _gameManager.DataManager.MainGameLogic.LevelManager.Player;

            _panel = playerController.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel.ShowWithParams(
                new Dictionary<string, object>
                {
                    {"custom_panel", "RepairbenchPanel"},
                    {"startable_object", this},
                    {"custom_view_data", ModelsManager.ModelsData.CustomPanelViews["repairbench_panel"]}
                }) as RepairbenchPanel;

            // The bench has no fuel inventory, so null is passed for it. The cost is shown right
            // away instead of waiting for an inventory change.
            _panel.SetInventories(null, SourceInventory, DestinationInventory);
            OnSourceInventoryChanged();

            return true;
        }

        public void StartAction()
        {
            var destItemHolder = DestinationInventory.GetItemHolderAtSlotIndex(0);
            // A new repair starts only when the bench is idle and the destination slot is empty,
            // so the finished item always has room.
            if (_processStatus.OnProgress || destItemHolder != ItemHolder.ItemHolderNull)
            {
                return;
            }

            // The bench runs only if the item was actually taken; otherwise nothing changes and
            // nothing is published.
            if (ProcessSourceItem())
            {
                _processStatus.OnProgress = true;

                ModelViewEventLink.Publish("on_progress_changed", _processStatus.OnProgress);
            }
        }

        public void StopAction()
        {
            _processStatus.OnProgress = false;
            
            ModelViewEventLink.Publish("on_progress_changed", _processStatus.OnProgress);
        }
        
        public void SkipIteration()
        {
            if (_processStatus.MainItemProcessing != ItemBase.ItemBaseNull && _processStatus.SkipPrice > 0)
            {
                var money = _gameManager.DataManager.ShopManager.GameMoney.GetMoneyAmount();
                if (money > _processStatus.SkipPrice)
                {
                    _gameManager.DataManager.ShopManager.GameMoney.WriteMoney(money - _processStatus.SkipPrice, -_processStatus.SkipPrice);
                    FinalizeItem();
                }
            }
        }

        private void OnSourceInventoryChanged()
        {
            // The cost is cleared first, so an empty, undamaged or non-repairable slot ends with
            // no cost.
            _currentRepairRecipe.Clear();

            var itemCondition = GetSourceItemCondition();
            if (itemCondition < 1f)
            {
                var itemNeedForCraft = SourceInventory.GetInventorySlotAtIndex(0).PlacedItem.Item.CraftProperties;
                var keys = new List<string>(itemNeedForCraft.Recipe.Keys);
                foreach (var key in keys)
                {
                    // Each craft ingredient costs its amount scaled by the missing condition and
                    // by 0.9, truncated, but never less than 1. For example, 10 units at condition
                    // 0.4 give 10 × 0.6 × 0.9 = 5.4, so 5; 2 units at condition 0.95 give 0.09,
                    // which is raised to 1.
                    _currentRepairRecipe[key] = (int) (itemNeedForCraft.Recipe[key] * (1 - itemCondition) * 0.9);
                    _currentRepairRecipe[key] = Mathf.Max(_currentRepairRecipe[key], 1);
                }
            }

            if (_panel != null)
            {
                _panel.ShowRecipe(_currentRepairRecipe);
            }
        }

        private bool ProcessResources()
        {
            foreach (var itemKey in _currentRepairRecipe)
            {
                // Checks every cost entry against the player's own inventory, not the bench's. An
                // empty cost passes.
                if (itemKey.Value > _gameManager.DataManager.MainGameLogic.LevelManager.Player.GlobalPlayer.InventoryController.PlayerInventory.GetAmountResourceByName(itemKey.Key))
                {
                    return false;
                }
            }

            return true;
        }

        private bool ProcessSourceItem()
        {
            if (_processStatus.MainItemProcessing != ItemBase.ItemBaseNull)
            {
                return false;
            }

            var itemCondition = GetSourceItemCondition();

            // Undamaged or non-repairable items are refused, as are costs the player cannot cover.
            // Nothing is charged in either case.
            if (itemCondition >= 1f || !ProcessResources())
            {
                return false;
            }

            foreach (var itemKey in _currentRepairRecipe)
            {
                // Charging happens only after the whole cost has been checked, so a refusal leaves
                // the player's inventory unchanged.
                _gameManager.DataManager.MainGameLogic.LevelManager.Player.GlobalPlayer.InventoryController.PlayerInventory.RemoveAmountResourceByName(itemKey.Key, itemKey.Value);
            }

            var currentItem = SourceInventory.GetItemHolderAtSlotIndex(0);

            // Ammunition loaded in a firearm is passed to the player's inventory through
            // AddItemPackOrDropToTheGround before the weapon leaves the slot.
            AddAmmoToPlayerInventory(currentItem);

            // Only the item type is kept. The result is later built by the factory from the item's
            // name, not from this holder.
            _processStatus.MainItemProcessing = currentItem.Item;
            _processStatus.CurrentResourceConversionTime = 0f;

            InventoryController.Remove(SourceInventory, 0, true);
            return true;
        }

        private void FinalizeItem()
        {
            if (_processStatus.MainItemProcessing == null)
            {
                _processStatus.MainItemProcessing = ItemBase.ItemBaseNull;
                _processStatus.CurrentResourceConversionTime = 0f;
                _processStatus.OnProgress = false;
                return;
            }

            // One unit of the repaired item is created and added to the destination slot, which
            // StartAction checked was empty.
            PlaceResult(FactoryManager.ItemHolderFactory.GetItem(_processStatus.MainItemProcessing.Names[0], 1, 1f));

            _processStatus.MainItemProcessing = ItemBase.ItemBaseNull;
            _processStatus.CurrentResourceConversionTime = 0f;
            // The job ends after one item, so the next repair needs another StartAction.
            _processStatus.OnProgress = false;
        }

        private void PlaceResult(ItemHolder itemHolder)
        {
            InventoryController.Add(DestinationInventory, itemHolder);
        }

        private void AddWorkTimeDelta(System.DateTime saveTime)
        {
            if (!_processStatus.OnProgress)
            {
                return;
            }

            var deltaTime = (float) System.DateTime.Now.Subtract(saveTime).TotalSeconds;
            // This is the same replay as the oven's: whole one-second steps, ending early once the
            // item finishes and OnProgress turns false.
            for (var i = 0; _processStatus.OnProgress && i < deltaTime; i++)
            {
                UpdateWorkingTime(1f, false);
            }
        }

        private void AddAmmoToPlayerInventory(ItemHolder currentItem)
        {
            // Only firearms with initialized fire properties and ammunition left inside hand back
            // ammo.
            if (currentItem is FireWeaponItemHolder weaponItemHolder && weaponItemHolder.Item.Weapon.FireWeaponsProperties.Initialized && weaponItemHolder.AmmoAmount > 0)
            {
                _gameManager.DataManager.MainGameLogic.LevelManager.Player.GlobalPlayer.InventoryController.PlayerInventory.AddItemPackOrDropToTheGround(weaponItemHolder.Item.Weapon.FireWeaponsProperties.Ammo, weaponItemHolder.AmmoAmount, true);
            }
        }

        private float GetSourceItemCondition()
        {
            var sourceItem = SourceInventory.GetItemHolderAtSlotIndex(0);

            // A value of 1 means nothing to repair: an empty slot, a zero amount, or an item that
            // is not both breakable and repairable.
            if (sourceItem != ItemHolder.ItemHolderNull && sourceItem.Amount > 0 && sourceItem.Item.ConditionProperties.IsBreakable && sourceItem.Item.ConditionProperties.IsRepairable)
            {
                return sourceItem.Condition;
            }

            return 1f;
        }
    }
}
