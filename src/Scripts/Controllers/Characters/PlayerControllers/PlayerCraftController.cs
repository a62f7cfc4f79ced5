/*
 * Runs the player's handcrafting. It lists the handcraftable items sorted by unlock level, tracks
 * the selected item and amount, and switches between a settings state and a craft-in-progress
 * state. Starting a craft removes the recipe items from the inventory. ManualUpdate then advances
 * CurrentCraft until its progress reaches 1 and gives the product. Cancelling returns the recipe
 * items. A workbench is required by some recipes and gives the craft a coefficient of 3 instead of
 * 1.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Controllers.MainManagers.EventBus;
using Assets.Scripts.Controllers.MainManagers.EventBus.Messages;
using Assets.Scripts.Models.CraftModels;
using Assets.Scripts.Models.Interactive;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.SaveModels;
using Assets.Scripts.UI.Windows;
using Logic;
using UnityEngine;

namespace Assets.Scripts.Controllers.Characters.PlayerControllers
{
	public class PlayerCraftController
	{
		public Action OnSettingsStateChange;
		public Action OnControllerStateChange;
		
		PlayerViewController _player;
		PlayerInventory _playerInventory;
		List<CraftableItem> _craftableItems = new List<CraftableItem>();
		CraftableItem _selectedItem;

		private const float WORKBENCH_CRAFT_TIME_MULTIPLIER = 3.0f;
		private const float STANDART_CRAFT_TIME_MULTIPLIER = 1.0f;

		/// <summary>
		/// The level's player and its inventory controller must already exist.
		/// </summary>
		public PlayerCraftController()
		{
			_player = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;
			
			_playerInventory = _player.InventoryController.PlayerInventory;
			
			LoadCraftableItems();
		}
		
		public CraftSettingsState SettingsState { get; private set; }
		public CraftControllerState ControllerState { get; private set; }
		public CurrentCraft CurrentCraft { get; private set; }
		public WorkbenchController CurrentWorkbench { get; private set; }

		void LoadCraftableItems()
		{
			var allItems = ModelsManager.ModelsData.AllItemsList;
			foreach (var item in allItems)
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

			// Sorts by unlock level, lowest first. List.Sort is not stable, so items with the same
			// level may end up in any order.
			_craftableItems.Sort((item, item2) => item.LevelToUnlock - item2.LevelToUnlock);
		}

		/// <summary>
		/// Needs at least one craftable item, since it selects the first. ResumeOldCraft also calls
		/// it when nothing can be restored.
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
			return STANDART_CRAFT_TIME_MULTIPLIER;
		}

		public void SetCraftableItemAmount(int amount)
		{
			_selectedItem.SetAmount(amount);
			UpdateCraftSettingsState();
		}

		public List<CraftableItem> GetCraftableItems()
		{
			return _craftableItems;
		}

		/// <summary>
		/// SettingsState is a cached result that changes only here. StartNewCraft therefore sees
		/// the state as of the last change to the selection, amount, workbench or unlock.
		/// </summary>
		void UpdateCraftSettingsState()
		{
			SettingsState = GetCraftSettingsState();
			if (OnSettingsStateChange != null)
			{
				OnSettingsStateChange();
			}
		}

		void SetControllerState(CraftControllerState controllerState)
		{
			ControllerState = controllerState;
			if (OnControllerStateChange != null)
			{
				OnControllerStateChange();
			}
		}
		
		/// <summary>
		/// Returns false, with no side effects, unless the controller is in the settings state and
		/// the last check was Ok.
		/// </summary>
		public bool StartNewCraft()
		{
			if (ControllerState == CraftControllerState.CraftSettings && SettingsState == CraftSettingsState.Ok)
			{
				CurrentCraft = new CurrentCraft(_selectedItem, CurrentWorkbench == null ? 
					STANDART_CRAFT_TIME_MULTIPLIER : 
					WORKBENCH_CRAFT_TIME_MULTIPLIER
				);
				PayCraftPrice();
				SetControllerState(CraftControllerState.CraftInProgress);
				return true;
			}
			return false;
		}

		/// <summary>
		/// A save with no item name, or one whose item is not in the craftable list, falls back to
		/// a fresh settings state on the first item. A restored craft is not charged again.
		/// </summary>
		public void ResumeOldCraft(CurrentCraftSaveModel saveModel)
		{
			if (saveModel != null && !string.IsNullOrEmpty(saveModel.ItemName))
			{
				var restoredCraft = new CurrentCraft(saveModel);
				var craftableItem = FindCraftableItem(restoredCraft.Item);

				if (craftableItem != null)
				{
					CurrentCraft = restoredCraft;
					_selectedItem = craftableItem;
					SetControllerState(CraftControllerState.CraftInProgress);
					return;
				}
			}

			InitializeAfterPlayerInventory();
		}
		
		/// <summary>
		/// Returns the recipe items for the craft's amount through AddItemPackOrDropToTheGround.
		/// Does nothing unless a craft is running.
		/// </summary>
		public void CancelCraft()
		{
			if (ControllerState == CraftControllerState.CraftInProgress)
			{
				_playerInventory.AddItemPackOrDropToTheGround(CurrentCraft.Item.CraftProperties.Recipe, CurrentCraft.ItemAmount);
				CurrentCraft = null;
				SetControllerState(CraftControllerState.CraftSettings);
			}
		}

		/// <summary>
		/// The skip price is charged first. If the payment fails, the craft carries on unchanged.
		/// The finish happens on the next ManualUpdate.
		/// </summary>
		public void SkipCraft()
		{
			if (ControllerState == CraftControllerState.CraftInProgress)
			{
				var paySuccessfull = GameManager.Instance.DataManager.ShopManager.GameMoney.PayPrice(CurrentCraft.GetSkipPrice());
				if (paySuccessfull)
				{
					CurrentCraft.SkipTimeFull();
				}
			}
		}

		/// <summary>
		/// The workbench is checked before the resources, so a recipe that lacks both reports
		/// NeedWorkbench.
		/// </summary>
		public virtual CraftSettingsState GetCraftSettingsState()
		{
			if (_selectedItem.Item.CraftProperties.NeedWorkbench && CurrentWorkbench == null)
			{
				return CraftSettingsState.NeedWorkbench;
			}

			var hasResources = _playerInventory.ContainsItemPack(_selectedItem.Item.CraftProperties.Recipe, _selectedItem.Amount);

			if (!hasResources)
			{
				return CraftSettingsState.NotEnoughResources; 
			}

			return CraftSettingsState.Ok;
		}

		void FinishCraft()
		{
			_playerInventory.AddItemPackOrDropToTheGround(CurrentCraft.Item, CurrentCraft.ItemAmount, true);
			EventBus.Instance.Publish(Topic.CraftFinished, new FinishCraftMessage(CurrentCraft.Item, CurrentCraft.ItemAmount));
			CurrentCraft = null;
			SetControllerState(CraftControllerState.CraftSettings);
		}

		void PayCraftPrice()
		{
			_playerInventory.RemoveResourcePack(_selectedItem.Item.CraftProperties.Recipe, _selectedItem.Amount);
		}

		/// <summary>
		/// A progress of 1 or more finishes the craft in the same update. Finishing publishes
		/// CraftFinished and returns to the settings state.
		/// </summary>
		public void ManualUpdate(float deltaTime)
		{
			if (ControllerState == CraftControllerState.CraftInProgress)
			{
				CurrentCraft.ManualUpdate(deltaTime);

				if (CurrentCraft.GetTotalProgress() >= 1)
				{
					FinishCraft();
				}
			}
		}

		/// <summary>
		/// Only the first workbench is taken, and any other is ignored while one is set. A running
		/// craft gets the workbench coefficient; otherwise the settings check runs again.
		/// </summary>
		public void SetWorkbench(WorkbenchController workbenchController)
		{
			if (CurrentWorkbench == null)
			{
				CurrentWorkbench = workbenchController;
				_player.PlayerUiController.EnableWorkbenchMarker(true);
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

		/// <summary>
		/// Any workbench other than the current one is ignored.
		/// </summary>
		public void UnsetWorkbench(WorkbenchController workbenchController)
		{
			if (CurrentWorkbench == workbenchController)
			{
				CurrentWorkbench = null;
				_player.PlayerUiController.EnableWorkbenchMarker(false);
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
			foreach (var item in _craftableItems)
			{
				if (unlockedItems.Contains(item.Item.Names[0]))
				{
					item.Unlock();
				}
			}
		}

		/// <summary>
		/// Skill points are spent only on a locked item. The unlock and the learned blueprint are
		/// recorded only if the points were removed.
		/// </summary>
		public void UnlockItem()
		{
			if (!_selectedItem.Unlocked)
			{
				if (GameManager.Instance.DataManager.MainGameLogic.LevelManager.PlayerSkillsController.RemoveSkillPoints(_selectedItem.SkillPointsToUnlock))
				{
					_selectedItem.Unlock();
					_player.PlayerStatsController.BlueprintsData.AddLearnedBlueprint(_selectedItem.Item.Names[0]);
					UpdateCraftSettingsState();
				}
			}
		}

		/// <summary>
		/// The null item sentinel never matches. Otherwise the first entry whose item equals the
		/// given one is returned.
		/// </summary>
		CraftableItem FindCraftableItem(ItemBase item)
		{
			if (item == ItemBase.ItemBaseNull)
			{
				return null;
			}
			foreach (var craftableItem in _craftableItems)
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
