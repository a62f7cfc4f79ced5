/*
 * Tracks the player's crafting: the selected hand-craftable item and amount, whether that craft
 * can start, and the single craft in progress. The constructor loads and sorts the item list, and
 * the owner then calls InitializeAfterPlayerInventory or ResumeOldCraft. StartNewCraft takes the
 * recipe from the inventory and moves ControllerState to CraftInProgress. ManualUpdate advances
 * CurrentCraft and, at full progress, gives the items, publishes CraftFinished and returns to
 * CraftSettings. A set workbench changes the craft coefficient and the settings checks, and the
 * two Action fields tell listeners when either state changes.
 */
using System;
using System.Collections.Generic;
using Controllers.InventoryData;
using Controllers.MainManagers;
using Controllers.MainManagers.EventBus;
using Controllers.MainManagers.EventBus.Messages;
using Controllers.Map;
using Controllers.World.Base;
using Models.Interactive;
using Models.Items;
using Models.SaveModels;
using UnityEngine;

namespace Controllers.Characters.PlayerControllers
{
    public class PlayerCraftController
    {
        #region Actions

        /// <summary>
        /// Raised after SettingsState or ControllerState changes; they may be null when nobody
        /// listens.
        /// </summary>
        public Action OnSettingsStateChange;
        public Action OnControllerStateChange;

        #endregion

        #region variables

        private GlobalPlayerController _globalPlayer;
        private PlayerInventory _playerInventory;
        private List<CraftableItem> _craftableItems = new List<CraftableItem>();

        private CraftableItem _selectedItem;

        /// <summary>
        /// Passed to CurrentCraft as its coefficient: 3 with a workbench and 1 without.
        /// </summary>
        private const float WORKBENCH_CRAFT_TIME_MULTIPLIER = 3f;
        private const float STANDART_CRAFT_TIME_MULTIPLIER = 1f;
        #endregion

        public PlayerCraftController(GlobalPlayerController globalPlayer)
        {
            _globalPlayer = globalPlayer;
            _playerInventory = _globalPlayer.InventoryController.PlayerInventory;
            LoadCraftableItems();
        }

        public CraftSettingsState SettingsState { get; private set; }

        public CraftControllerState ControllerState { get; private set; }

        public CurrentCraft CurrentCraft { get; private set; }

        public WorkbenchController CurrentWorkbench { get; private set; }

        private void LoadCraftableItems()
        {
            foreach (ItemBase item in ModelsManager.ModelsData.AllItemsList)
            {
                if (!item.CraftProperties.Initialized)
                {
                    continue;
                }

                if (!item.CraftProperties.Handcraftable)
                {
                    continue;
                }

                _craftableItems.Add(new CraftableItem(item));
            }

            // Orders items by ascending CraftCategoryOrder. List.Sort is not stable, so items with
            // equal order may appear in any order.
            _craftableItems.Sort((item, item2) => item.Item.CraftProperties.CraftCategoryOrder - item2.Item.CraftProperties.CraftCategoryOrder);
        }

        /// <summary>
        /// Selects the first item and recomputes SettingsState, which reads the inventory, so this
        /// must run after the inventory exists. An empty item list throws on the index.
        /// ControllerState is set without raising OnControllerStateChange.
        /// </summary>
        public void InitializeAfterPlayerInventory()
        {
            SetCraftableItem(_craftableItems[0]);
            ControllerState = CraftControllerState.CraftSettings;
        }

        public void SetCraftableItem(CraftableItem craftableItem)
        {
            _selectedItem = craftableItem;
            UpdateCraftSettingsState();
        }

        public CraftableItem GetCurrentCraftableItem()
        {
            return _selectedItem;
        }

        public float GetCurrentCraftSpeedCoeff()
        {
            if (CurrentWorkbench != null)
            {
                return WORKBENCH_CRAFT_TIME_MULTIPLIER;
            }
            else
            {
                return STANDART_CRAFT_TIME_MULTIPLIER;
            }
        }

        public void SetCraftableItemAmount(int amount)
        {
            _selectedItem.SetAmount(amount);
            UpdateCraftSettingsState();
        }

        /// <summary>
        /// Returns the controller's own list, so changes made by the caller affect it.
        /// </summary>
        public List<CraftableItem> GetCraftableItems()
        {
            return _craftableItems;
        }

        //Обновление состояния исключительно настроек
        private void UpdateCraftSettingsState()
        {
            // GetCraftSettingsState already stores the state; this assignment repeats it before
            // listeners are told.
            SettingsState = GetCraftSettingsState();
            if (OnSettingsStateChange != null)
            {
                OnSettingsStateChange();
            }
        }

        private void SetControllerState(CraftControllerState controllerState)
        {
            ControllerState = controllerState;
            if (OnControllerStateChange != null)
            {
                OnControllerStateChange();
            }
        }


        public bool StartNewCraft()
        {
            // Uses the SettingsState cached by the last check, not a fresh inventory query.
            if (ControllerState == CraftControllerState.CraftSettings && SettingsState == CraftSettingsState.Ok)
            {
                // CurrentCraft is set before paying and before the state event, so listeners see
                // the new craft.
                CurrentCraft = new CurrentCraft(_selectedItem, CurrentWorkbench == null ? STANDART_CRAFT_TIME_MULTIPLIER : WORKBENCH_CRAFT_TIME_MULTIPLIER);

                PayCraftPrice();
                SetControllerState(CraftControllerState.CraftInProgress);

                return true;
            }

            return false;
        }

        public void ResumeOldCraft(CurrentCraftSaveModel saveModel)
        {
            // Falls back to a fresh start when the save is missing, has no item name, or names an
            // item that is not in the craftable list.
            if (saveModel != null && !string.IsNullOrEmpty(saveModel.ItemName))
            {
                CurrentCraft currentCraft = new CurrentCraft(saveModel);
                CraftableItem craftableItem = FindCraftableItem(currentCraft.Item);
                if (craftableItem != null)
                {
                    CurrentCraft = currentCraft;
                    _selectedItem = craftableItem;
                    SetControllerState(CraftControllerState.CraftInProgress);

                    return;
                }
            }

            InitializeAfterPlayerInventory();
        }

        public void CancelCraft()
        {
            if (ControllerState == CraftControllerState.CraftInProgress)
            {
                // Gives the recipe back through AddItemPackOrDropToTheGround, scaled by
                // CurrentCraft.ItemAmount.
                _playerInventory.AddItemPackOrDropToTheGround(CurrentCraft.Item.CraftProperties.Recipe, CurrentCraft.ItemAmount);
                CurrentCraft = null;
                SetControllerState(CraftControllerState.CraftSettings);
            }
        }

        public void SkipCraft()
        {
            if (ControllerState == CraftControllerState.CraftInProgress)
            {
                // SkipTimeFull runs only if PayPrice succeeds. FinishCraft is not called here;
                // completion happens in ManualUpdate once progress reaches 1.
                bool canPay = GameManager.Instance.DataManager.ShopManager.GameMoney.PayPrice(CurrentCraft.GetSkipPrice());

                if (canPay)
                {
                    CurrentCraft.SkipTimeFull();
                }
            }
        }

        /// <summary>
        /// Checks the workbench first, then the resources. An item that needs a workbench reports
        /// NeedWorkbench when none is set, even if resources are also short. The result is stored
        /// in SettingsState, but no event is raised.
        /// </summary>
        public CraftSettingsState GetCraftSettingsState()
        {
            if (_selectedItem.Item.CraftProperties.NeedWorkbench)
            {
                if (CurrentWorkbench == null)
                {
                    SettingsState = CraftSettingsState.NeedWorkbench;
                    return SettingsState;
                }
            }

            bool containsResourcePack = _playerInventory.ContainsItemPack(_selectedItem.Item.CraftProperties.Recipe, _selectedItem.Amount);

            if (!containsResourcePack)
            {
                SettingsState = CraftSettingsState.NotEnoughResources;
                return SettingsState;
            }

            //Если прошло все проверки
            SettingsState = CraftSettingsState.Ok;
            return SettingsState;
        }

        private void FinishCraft()
        {
            // Items are added and the message is published before CurrentCraft is cleared, since
            // both read from it.
            _playerInventory.AddItemPackOrDropToTheGround(CurrentCraft.Item, CurrentCraft.ItemAmount, true);

            EventBus.Instance.Publish(Topic.CraftFinished, new FinishCraftMessage(CurrentCraft.Item, CurrentCraft.ItemAmount));

            CurrentCraft = null;
            SetControllerState(CraftControllerState.CraftSettings);
        }

        private void PayCraftPrice()
        {
            _playerInventory.RemoveResourcePack(_selectedItem.Item.CraftProperties.Recipe, _selectedItem.Amount);
        }

        /// <summary>
        /// Does nothing unless a craft is in progress; finishing happens on the update where
        /// progress first reaches 1.
        /// </summary>
        public void ManualUpdate(float deltaTime)
        {
            if (ControllerState == CraftControllerState.CraftInProgress)
            {
                CurrentCraft.ManualUpdate(deltaTime);
                if (CurrentCraft.GetTotalProgress() >= 1f)
                {
                    FinishCraft();
                }
            }
        }

        public void SetWorkbench(WorkbenchController workbenchController)
        {
            // A second workbench is ignored while one is set. During a craft, only the running
            // craft's coefficient changes. Otherwise the settings are rechecked, so NeedWorkbench
            // can become Ok.
            if (CurrentWorkbench == null)
            {
                CurrentWorkbench = workbenchController;
                if (ControllerState == CraftControllerState.CraftInProgress)
                {
                    CurrentCraft.SpeedCoeff = WORKBENCH_CRAFT_TIME_MULTIPLIER;
                }
                else
                {
                    UpdateCraftSettingsState();
                }
            }
        }

        public void UnsetWorkbench(WorkbenchController workbenchController)
        {
            // Only the workbench that was set can unset itself. A running craft keeps going at
            // coefficient 1, even if its item needs a workbench.
            if (CurrentWorkbench == workbenchController)
            {
                CurrentWorkbench = null;
                if (ControllerState == CraftControllerState.CraftInProgress)
                {
                    CurrentCraft.SpeedCoeff = STANDART_CRAFT_TIME_MULTIPLIER;
                }
                else
                {
                    UpdateCraftSettingsState();
                }
            }
        }

        public void UpdateUnlockedItem(List<string> unlockedItems)
        {
            foreach (CraftableItem craftableItem in _craftableItems)
            {
                // Matches by the item's first name. Names not in the list are ignored, and
                // SettingsState is not refreshed.
                if (unlockedItems.Contains(craftableItem.Item.Names[0]))
                {
                    craftableItem.Unlock();
                }
            }
        }

        public void UnlockItem()
        {
            // Because of the && short-circuit, skill points are taken only for a locked item. When
            // RemoveSkillPoints returns false, nothing here changes.
            if (!_selectedItem.Unlocked && _globalPlayer.PlayerSkillsController.RemoveSkillPoints(_selectedItem.SkillPointsToUnlock))
            {
                _selectedItem.Unlock();
                // Records the item by its first name, the same key UpdateUnlockedItem matches on.
                _globalPlayer.PlayerStatsController.BlueprintsData.AddLearnedBlueprint(_selectedItem.Item.Names[0]);

                UpdateCraftSettingsState();
            }
        }

        private CraftableItem FindCraftableItem(ItemBase item)
        {
            // ItemBaseNull finds nothing; any other item is found by a linear Equals search.
            if (item == ItemBase.ItemBaseNull)
            {
                return null;
            }

            foreach (CraftableItem craftableItem in _craftableItems)
            {
                if (craftableItem.Item.Equals(item))
                {
                    return craftableItem;
                }
            }

            return null;
        }
    }
}
