/*
 * Runs a repair bench. A broken item placed in the one-slot source inventory is repaired over
 * time, using resources from the player's inventory, and comes out in the one-slot destination
 * inventory. Whenever the source changes, OnSourceInventoryChanged works out the repair cost from
 * the item's craft recipe and condition and shows it on the panel. StartAction pays that cost and
 * moves the item into the shared ItemProcessStatus. UpdateWorkingTime then counts conversion time
 * each frame, and FinalizeItem places the result and stops the bench. Time elapsed since saving is
 * replayed on load.
 */
namespace Assets.Scripts.Models.Interactive {
	using System;
	using System.Collections.Generic;

	using UnityEngine;

	using Assets.Scripts.Controllers;
	using Assets.Scripts.Controllers.Characters.PlayerControllers;
	using Assets.Scripts.Controllers.InventoryData;
	using Assets.Scripts.Controllers.MainManagers;
	using Assets.Scripts.Controllers.World.Base;
	using Assets.Scripts.Models.Interactive.Electricity;
	using Assets.Scripts.Models.Interactive.Interfaces;
	using Assets.Scripts.Models.Items;
	using Assets.Scripts.UI.GameUi.GameInventory;
	using Assets.Scripts.Models.SaveModels.NewSaveSystem;
	using Assets.Scripts.Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes;


	public class RepairbenchController :GameObjectIndependentComponent, IBaseInteractive, IInventoryThing, IStartable {

		public Inventory				SourceInventory;
		public Inventory				DestinationInventory;

		private GameManager				_gameManager;
		private RepairbenchPanel		_panel;
		private ItemProcessStatus		_processStatus;
		private bool					_initialized;

		private const int				SOURCE_INV_SLOTS_AMOUNT = 1;
		private const int				DEST_INV_SLOTS_AMOUNT = 1;

		/// <summary>
		/// Maps resource name to amount for repairing the item now in the source slot; it is empty
		/// when no repair is needed. OnSourceInventoryChanged fills it and ProcessSourceItem spends
		/// it.
		/// </summary>
		private Dictionary<string, int> _currentRepairRecipe = new Dictionary<string, int>();

		public override ComponentOfSaveModel GetModel() {
			return this._processStatus.GetSaveModel();
		}

		public override void SetModel( BaseComponentsSaveModel saveModel ) {
			var model = saveModel.GetComponentByType( ComponentsSaveModelsTypes.ConversionSaveModelComponent.StringName );
			if( model != null ) {
				var conversionModel = ( ConversionSaveModelComponent )model;
				this._processStatus = new ItemProcessStatus( conversionModel );
				this.InitMainData();

				this.AddWorkTimeDelta( DateTime.Parse( conversionModel.SaveTime ) );
			}
		}

		public override void Initialize( TemplateBase item ) {
			this.SourceInventory  = new Inventory( SOURCE_INV_SLOTS_AMOUNT );
			this.DestinationInventory = new Inventory( DEST_INV_SLOTS_AMOUNT );
			// This subscription keeps the repair cost in step with the source slot.
			// SetInventoryList repeats it for a replacement inventory, and OnDestroy removes it.
			this.SourceInventory.OnChange += this.OnSourceInventoryChanged;

			this._processStatus = new ItemProcessStatus( null );

			this.InitMainData();
		}

		private void InitMainData() {
			this._gameManager = GameManager.Instance;
			// The fuel timings are set but never advanced here. Only the 120-second conversion
			// time and the skip prices take effect.
			this._processStatus.FullFuelBurnTime         = 20;
			this._processStatus.FullResourceConversionTime = 120f;
			this._processStatus.SkipPrice                = 0;
			this._processStatus.FullSkipPrice            = 10;

			if( !this._processStatus.OnProgress ) {
				this.StopAction();
			}

			this._initialized = true;
		}

		public List<Inventory> GetInventoryList() {
			var list = new List<Inventory>();
			list.Add( this.SourceInventory );
			list.Add( this.DestinationInventory );

			return list;
		}

		public void SetInventoryList( List<Inventory> inventoryList ) {
			if( inventoryList != null ) {
				this.SourceInventory  = InventoryController.OptimizeInventory(inventoryList[0], SOURCE_INV_SLOTS_AMOUNT);
				this.DestinationInventory = InventoryController.OptimizeInventory(inventoryList[1], DEST_INV_SLOTS_AMOUNT);
				this.SourceInventory.OnChange += this.OnSourceInventoryChanged;
			}
		}

		private void Update() {
			if( !this._initialized ) {
				return;
			}

			if( this._processStatus.OnProgress ) {
				this.UpdateWorkingTime( Time.deltaTime );
			}
		}

		/// <summary>
		/// Unsubscribes so the source inventory no longer calls back into a destroyed bench.
		/// </summary>
		private void OnDestroy() {
			if( this.SourceInventory != null ) {
				this.SourceInventory.OnChange -= this.OnSourceInventoryChanged;
			}
		}

		/// <summary>
		/// No fuel is burned; only the conversion timer runs. The skip price drops with the
		/// remaining time and is rounded up, so 60 of 120 seconds left gives 5.
		/// </summary>
		private void UpdateWorkingTime( float deltaTime, bool updateSKipPrice = true ) {
			if( this._processStatus.ItemProcessing != ItemBase.ItemBaseNull ) {
				this._processStatus.CurrentResourceConversionTime += deltaTime;
				if( updateSKipPrice ) {
					this._processStatus.SkipPrice = Mathf.CeilToInt( this._processStatus.FullSkipPrice * ( ( this._processStatus.FullResourceConversionTime - this._processStatus.CurrentResourceConversionTime ) / this._processStatus.FullResourceConversionTime ) );
				}

				if( this._processStatus.CurrentResourceConversionTime >= this._processStatus.FullResourceConversionTime ) {
					this.FinalizeItem();
				}
			}
		}

		public ItemProcessStatus GetWorkStatus() {
			return this._processStatus;
		}

		public bool Use( PlayerViewController pvc = null ) {
			var player = this._gameManager.DataManager.MainGameLogic.LevelManager.Player;

			this._panel = player.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel.ShowWithParams( new Dictionary<string, object> {
				{"custom_panel", "RepairbenchPanel"},
				{"startable_object", this},
				{"custom_view_data", ModelsManager.ModelsData.CustomPanelViews["repairbench_panel"]}
			} ) as RepairbenchPanel;

			this._panel.SetInventories( null, this.SourceInventory, this.DestinationInventory );
			this._panel.Refresh();
			// Recomputes the cost right away, so the newly shown panel lists the recipe for an
			// item already in the slot.
			this.OnSourceInventoryChanged();

			return true;
		}

		public void StartAction() {
			// The bench will not start while it is running or while the destination slot is
			// occupied, so a finished item must be collected first.
			var hasResult = this.DestinationInventory.GetItemHolderAtSlotIndex( 0 );
			if( this._processStatus.OnProgress || hasResult != ItemHolder.ItemHolderNull) {
				return;
			}

			if( this.ProcessSourceItem() ) {
				this._processStatus.OnProgress = true;
			}
		}

		public void StopAction() {
			this._processStatus.OnProgress = false;
		}

		/// <summary>
		/// The player needs strictly more money than the current price, and paying finishes the
		/// repair at once.
		/// </summary>
		public void SkipIteration() {
			if( this._processStatus.ItemProcessing != ItemBase.ItemBaseNull && this._processStatus.SkipPrice > 0 ) {
				int playerMoney = this._gameManager.DataManager.ShopManager.GameMoney.GetMoneyAmount();
				if( playerMoney > this._processStatus.SkipPrice ) {
					this._gameManager.DataManager.ShopManager.GameMoney.WriteMoney( playerMoney - this._processStatus.SkipPrice, -this._processStatus.SkipPrice );
					this.FinalizeItem();
				}
			}
		}

		/// <summary>
		/// Each resource costs its craft amount times the missing condition times 0.9, truncated
		/// and raised to at least 1. A recipe amount of 10 at condition 0.4 gives 10 * 0.6 * 0.9 =
		/// 5.4, so 5; at condition 0.95 it gives 0.45, so 1. A condition of 1 leaves the recipe
		/// empty.
		/// </summary>
		private void OnSourceInventoryChanged() {
			this._currentRepairRecipe.Clear();

			var sourceItemCondition = this.GetSourceItemCondition();
			if(  sourceItemCondition < 1f ) {
				var itemPropertiesCraft = this.SourceInventory.GetInventorySlotAtIndex( 0 ).PlacedItem.Item.CraftProperties;

				var keys = new List <string>(itemPropertiesCraft.Recipe.Keys);
				foreach(var key in keys ) {
					this._currentRepairRecipe[key] = ( int )( itemPropertiesCraft.Recipe[key] * ( 1f - sourceItemCondition ) * 0.9 );
					this._currentRepairRecipe[key] = Mathf.Max( this._currentRepairRecipe[key], 1 );
				}
			}

			if( this._panel != null ) {
				this._panel.ShowRecipe( this._currentRepairRecipe );
			}
		}

		/// <summary>
		/// True only if the player's inventory holds at least each required amount. An empty recipe
		/// always passes.
		/// </summary>
		private bool ProcessResources() {
			foreach( var kvp in this._currentRepairRecipe ) {
				if( kvp.Value > this._gameManager.DataManager.MainGameLogic.LevelManager.Player.InventoryController.PlayerInventory.GetAmountResourceByName( kvp.Key ) ) {
					return false;
				}
			}

			return true;
		}

		private bool ProcessSourceItem() {
			if( this._processStatus.ItemProcessing != ItemBase.ItemBaseNull ) {
				return false;
			}

			var sourceItemCondition = this.GetSourceItemCondition();
			// Resources are taken from the player only after every amount has been checked, so a
			// player who is short pays nothing.
			if( sourceItemCondition < 1f && this.ProcessResources() ) {
				foreach( var kvp in this._currentRepairRecipe ) {
					this._gameManager.DataManager.MainGameLogic.LevelManager.Player.InventoryController.PlayerInventory.RemoveAmountResourceByName( kvp.Key, kvp.Value );
				}

				
				var currentItem = SourceInventory.GetItemHolderAtSlotIndex(0);

				// A fire weapon's loaded ammo goes back to the player, or onto the ground, before
				// the weapon enters the bench.
				AddAmmoToPlayerInventory(currentItem);
				this._processStatus.ItemProcessing = currentItem.Item;
				this._processStatus.CurrentResourceConversionTime = 0;
				// While it is repaired, the item is held only in the status, and the source slot
				// is emptied.
				InventoryController.Remove(SourceInventory, 0);

				return true;
			}

			return false;
		}

		/// <summary>
		/// Each finished repair ends the run: OnProgress is cleared, so the next item needs another
		/// StartAction. The result is a new holder built from the item's first name.
		/// </summary>
		private void FinalizeItem() {
			this.PlaceResult( FactoryManager.ItemHolderFactory.GetItem(this._processStatus.ItemProcessing.Names[0], 1, 1f) );

			this._processStatus.ItemProcessing = ItemBase.ItemBaseNull;
			this._processStatus.CurrentResourceConversionTime = 0;
			this._processStatus.OnProgress = false;

			if( this._panel != null ) {
				this._panel.Refresh();
			}
		}

		private void PlaceResult( ItemHolder itemHolder ) {
			InventoryController.Add(this.DestinationInventory, itemHolder);
		}

		/// <summary>
		/// Uses the same one-second replay as the oven. It ends after the first finished repair,
		/// because FinalizeItem clears OnProgress.
		/// </summary>
		private void AddWorkTimeDelta( DateTime saveTime ) {
			if( !this._processStatus.OnProgress ) {
				return;
			}

			float deltaTimeSum = ( float )DateTime.Now.Subtract( saveTime ).TotalSeconds;
			for( int i = 0; this._processStatus.OnProgress && i < deltaTimeSum; i++ ) {
				this.UpdateWorkingTime( 1, false );
			}
		}

		private void AddAmmoToPlayerInventory( ItemHolder currentItem ) {
			var fireWeaponItemHolder = currentItem as FireWeaponItemHolder;
			if( fireWeaponItemHolder != null && fireWeaponItemHolder.Item.Weapon.FireWeaponsProperties.Initialized && fireWeaponItemHolder.AmmoAmount > 0) {
				this._gameManager.DataManager.MainGameLogic.LevelManager.Player.InventoryController.PlayerInventory.AddItemPackOrDropToTheGround(fireWeaponItemHolder.Item.Weapon.FireWeaponsProperties.Ammo, fireWeaponItemHolder.AmmoAmount );
			}
		}

		/// <summary>
		/// Returns 1, meaning nothing to repair, when the slot is empty, holds zero items or holds
		/// an item that is not breakable.
		/// </summary>
		private float GetSourceItemCondition() {
			var itemHolder = this.SourceInventory.GetItemHolderAtSlotIndex( 0 );
			if( itemHolder != ItemHolder.ItemHolderNull && itemHolder.Amount > 0 && itemHolder.Item.ConditionProperties.IsBreakable ) {
				return itemHolder.Condition;
			}

			return 1f;
		}
	}
}
