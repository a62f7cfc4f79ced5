/*
 * Runs an oven that burns wood from a one-slot fuel inventory and turns ingredients from a
 * four-slot source inventory into results in a two-slot destination inventory. StartAction takes
 * fuel and picks the first matching oven or campfire recipe. Each frame, Update then advances the
 * timers through UpdateWorkingTime, which finishes results, pulls more fuel and starts the next
 * recipe until the fuel runs out. All progress lives in an ItemProcessStatus, which is saved and,
 * on load, advanced by the time elapsed since saving. The player can pay money to finish the
 * current item early.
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

	public class OvenInteractive : GameObjectIndependentComponent, IBaseInteractive, IInventoryThing, IStartable {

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
		/// <summary>
		/// Shared progress record: fuel and conversion timers, the burning fuel item, the item
		/// being made, skip prices and the OnProgress flag. It is also what gets saved.
		/// </summary>
		private ItemProcessStatus _processStatus;
		/// <summary>
		/// Set only at the end of InitMainData, so Update does nothing until Initialize or SetModel
		/// has run.
		/// </summary>
		private bool _initialized;

		private List<ConversionRecipe> _ovenRecipes;

		private const int FUEL_INV_SLOTS_AMOUNT = 1;
		private const int SOURCE_INV_SLOTS_AMOUNT = 4;
		private const int DEST_INV_SLOTS_AMOUNT = 2;

		public override ComponentOfSaveModel GetModel() {
			return this._processStatus.GetSaveModel();
		}

		public override void SetModel( BaseComponentsSaveModel saveModel ) {
			var model = saveModel.GetComponentByType( ComponentsSaveModelsTypes.ConversionSaveModelComponent.StringName );
			if( model != null ) {
				var conversionModel = ( ConversionSaveModelComponent )model;
				// The status is rebuilt from the save before InitMainData runs, because
				// InitMainData reads OnProgress to decide whether to show the burn effect.
				this._processStatus = new ItemProcessStatus( conversionModel );
				this.InitMainData();

				// Catch-up for the time since saving runs after setup, because it needs the recipe
				// list and the timings that InitMainData sets.
				this.AddWorkTimeDelta( DateTime.Parse( conversionModel.SaveTime ) );
			}
		}

		public override void Initialize( TemplateBase item ) {
			this.FuelInventory       = new Inventory( FUEL_INV_SLOTS_AMOUNT );
			this.SourceInventory     = new Inventory( SOURCE_INV_SLOTS_AMOUNT );
			this.DestinationInventory = new Inventory( DEST_INV_SLOTS_AMOUNT );

			this._processStatus = new ItemProcessStatus( null );

			this.InitMainData();
		}

		private void InitMainData() {
			this._gameManager = GameManager.Instance;
			// These timings are set on both the new path and the loaded path, so each wood unit
			// burns for 20 seconds and each item takes 120 seconds. SkipPrice starts at 0, so
			// skipping is unavailable until the next frame recomputes it.
			this._processStatus.FullFuelBurnTime         = 20;
			this._processStatus.FullResourceConversionTime = 120f;
			this._processStatus.SkipPrice                = 0;
			this._processStatus.FullSkipPrice            = 10;

			if( this._processStatus.OnProgress ) {
				if( this._processStatus.ItemFuel != ItemBase.ItemBaseNull ) {
					this.ActivateBurnEffect();
				}
			} else {
				this.StopAction();
			}

			this.GetOvenRecipes();

			this._initialized = true;
		}

		public List<Inventory> GetInventoryList() {
			var list = new List<Inventory>();
			list.Add(this.FuelInventory);
			list.Add(this.SourceInventory);
			list.Add(this.DestinationInventory);

			return list;
		}

		/// <summary>
		/// Expects the order that GetInventoryList returns: fuel, source, destination. Each
		/// inventory is fitted to its fixed slot count.
		/// </summary>
		public void SetInventoryList( List<Inventory> inventoryList ) {
			if( inventoryList != null ) {
				this.FuelInventory = InventoryController.OptimizeInventory(inventoryList[0], FUEL_INV_SLOTS_AMOUNT);
				this.SourceInventory = InventoryController.OptimizeInventory(inventoryList[1], SOURCE_INV_SLOTS_AMOUNT);
				this.DestinationInventory = InventoryController.OptimizeInventory(inventoryList[2], DEST_INV_SLOTS_AMOUNT);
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

		public bool Use( PlayerViewController pvc = null ) {
			var player = this._gameManager.DataManager.MainGameLogic.LevelManager.Player;

			this._panel = player.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel.ShowWithParams( new Dictionary<string, object> {
				{"custom_panel", "OvenPanel"},
				{"startable_object", this},
				{"custom_view_data", ModelsManager.ModelsData.CustomPanelViews["oven_panel"]}
			} ) as OvenPanel;

			this._panel.SetInventories( this.FuelInventory, this.SourceInventory, this.DestinationInventory );
			this._panel.Refresh();

			return true;
		}

		public ItemProcessStatus GetWorkStatus() {
			return this._processStatus;
		}

		public void StartAction() {
			// Does nothing while already running. OnProgress is set only when wood could be taken;
			// without fuel the oven stays stopped.
			if( this._processStatus.OnProgress ) {
				return;
			}

			this.GetSomeFuel();

			if( this._processStatus.ItemFuel != ItemBase.ItemBaseNull ) {
				this.ActivateBurnEffect();
				this.ProcessSourceItem();

				this._processStatus.OnProgress = true;
			}
		}

		public void StopAction() {
			this._processStatus.OnProgress = false;

			this.SmokeParticles.Stop();
			this.LightGameObject.SetActive(false);
			this.SaucepanGameObject.SetActive(false);
			this.WoodGameObject.SetActive(false);

			if( this.AudioSource != null ) {
				this.AudioSource.Stop();
			}
		}

		public void SkipIteration() {
			// Skipping needs an item in progress and a positive price. The player must have
			// strictly more money than the price, so with 8 money and a price of 8 nothing
			// happens.
			if( this._processStatus.ItemProcessing != ItemBase.ItemBaseNull && this._processStatus.SkipPrice > 0 ) {
				int playerMoney = this._gameManager.DataManager.ShopManager.GameMoney.GetMoneyAmount();
				if( playerMoney > this._processStatus.SkipPrice ) {
					this._gameManager.DataManager.ShopManager.GameMoney.WriteMoney( playerMoney - this._processStatus.SkipPrice, -this._processStatus.SkipPrice );
					this.FinalizeItem();
				}
			}
		}

		/// <summary>
		/// Chooses a recipe only when nothing is being made. Ingredients are totalled by each
		/// item's first name across all source slots, so 3 apples in one slot and 2 in another
		/// count as 5.
		/// </summary>
		private void ProcessSourceItem() {
			if( this._processStatus.ItemProcessing != ItemBase.ItemBaseNull ) {
				return;
			}

			var currentRecipeIngredients = new Dictionary<string, int>();
			for( int i = 0; i < this.SourceInventory.MaxSlotsAmount; i++ ) {
				ItemHolder ih = this.SourceInventory.GetItemHolderAtSlotIndex( i );
				if( ih.Item != ItemBase.ItemBaseNull ) {
					ItemBase item = ih.Item;
					int amount = ih.Amount;

					if( currentRecipeIngredients.ContainsKey( item.Names[0] ) ) {
						amount += currentRecipeIngredients[item.Names[0]];
						currentRecipeIngredients.Remove( item.Names[0] );
					}

					currentRecipeIngredients.Add( item.Names[0], amount );
				}
			}

            foreach( var recipe in this._ovenRecipes ) {
				// A recipe that needs more distinct ingredients than the source holds cannot
				// match, so it is skipped early.
				if( recipe.Ingredients.Count > currentRecipeIngredients.Count ) {
					continue;
				}

				bool recipeJump = true;
				foreach( var keyValuePair in recipe.Ingredients ) {
					if( !currentRecipeIngredients.ContainsKey( keyValuePair.Key ) || currentRecipeIngredients[keyValuePair.Key] < keyValuePair.Value ) {
						recipeJump = false;
						break;
					}
				}

				// The first recipe in list order whose every ingredient is present in the needed
				// amount wins. Its ingredients are removed from the source at once, and the
				// conversion timer restarts from 0.
				if( recipeJump ) {
					this._processStatus.ItemProcessing = FactoryManager.ItemBasePool.GetItem(recipe.ResultName);
					this._processStatus.CurrentResourceConversionTime = 0;
					foreach( var keyValuePair in recipe.Ingredients ) {
						InventoryController.RemoveAmountResourceByName(this.SourceInventory, keyValuePair.Key, keyValuePair.Value );
					}
					break;
				}
			}
			
		}

		/// <summary>
		/// The fuel timer always advances, but the conversion timer advances only while an item is
		/// being made.
		/// </summary>
		private void UpdateWorkingTime( float deltaTime, bool updateSKipPrice = true ) {
			this._processStatus.CurrentFuelBurnTime += deltaTime;

			if( this._processStatus.ItemProcessing != ItemBase.ItemBaseNull ) {
				this._processStatus.CurrentResourceConversionTime += deltaTime;
				if( updateSKipPrice ) {
					// The skip price falls with the remaining time and is rounded up. With
					// FullSkipPrice 10 and 30 of 120 seconds done: 10 * 90 / 120 = 7.5, so 8.
					this._processStatus.SkipPrice = Mathf.CeilToInt( this._processStatus.FullSkipPrice * ( ( this._processStatus.FullResourceConversionTime - this._processStatus.CurrentResourceConversionTime ) / this._processStatus.FullResourceConversionTime ) );
				}

				if( this._processStatus.CurrentResourceConversionTime >= this._processStatus.FullResourceConversionTime ) {
					this.FinalizeItem();
				}
			}

			// When a wood unit burns out, another is taken. With none left, the oven stops, but
			// the unfinished item and its conversion time stay in the status. With fresh fuel and
			// nothing in progress, a new recipe is tried.
			if( this._processStatus.CurrentFuelBurnTime >= this._processStatus.FullFuelBurnTime ) {
				this._processStatus.CurrentFuelBurnTime = 0;
				this._processStatus.ItemFuel            = ItemBase.ItemBaseNull;

				this.GetSomeFuel();
				if( this._processStatus.ItemFuel == ItemBase.ItemBaseNull ) {
					this.StopAction();

					if( this._panel != null ) {
						this._panel.Refresh();
					}
					
				} else {
					if( this._processStatus.ItemProcessing == ItemBase.ItemBaseNull ) {
						this.ProcessSourceItem();
					}
				}
			}
		}

		/// <summary>
		/// Adds one unit of the result, built from its first name, to the destination. It then
		/// clears the current item and immediately tries the next recipe with what remains in the
		/// source.
		/// </summary>
		private void FinalizeItem() {
			this.PlaceResult( FactoryManager.ItemHolderFactory.GetItem(this._processStatus.ItemProcessing.Names[0], 1, 1f) );

			this._processStatus.ItemProcessing = ItemBase.ItemBaseNull;
			this._processStatus.CurrentResourceConversionTime = 0;

			this.ProcessSourceItem();

			if( this._panel != null ) {
				this._panel.Refresh();
			}
		}

		/// <summary>
		/// Takes wood only when no fuel is burning, and restarts the fuel timer for the new unit.
		/// </summary>
		private void GetSomeFuel() {
			if( this._processStatus.ItemFuel != ItemBase.ItemBaseNull ) {
				return;
			}

			bool hasFuel = InventoryController.RemoveAmountResourceByName(this.FuelInventory, "wood");
			if( hasFuel ) {
				this._processStatus.ItemFuel = FactoryManager.ItemBasePool.GetItem("wood");
				this._processStatus.CurrentFuelBurnTime = 0;

				if( this._panel != null ) {
					this._panel.Refresh();
				}
				this.ActivateBurnEffect();
			}
		}

		private void ActivateBurnEffect() {
			this.SmokeParticles.Play();
			this.LightGameObject.SetActive(true);
			this.WoodGameObject.SetActive(true);
			this.SaucepanGameObject.SetActive(true);

			if( this.AudioSource != null ) {
				this.AudioSource.Play();
			}
		}

		private void PlaceResult( ItemHolder itemHolder ) {
			InventoryController.Add(this.DestinationInventory, itemHolder);
		}

		/// <summary>
		/// Both oven and campfire recipes are usable here.
		/// </summary>
		private void GetOvenRecipes() {
			this._ovenRecipes = new List<ConversionRecipe>();
			foreach ( var keyValuePair in ModelsManager.ModelsData.ConversionRecipe ) {
				if ( keyValuePair.Value.Type == ConversionRecipe.RecipeType.Oven || keyValuePair.Value.Type == ConversionRecipe.RecipeType.Campfire ) {
					this._ovenRecipes.Add(keyValuePair.Value);
				}
			}
		}

		/// <summary>
		/// Replays the time since saving in one-second steps, without updating the skip price, and
		/// stops as soon as the oven runs out of fuel. For 2.5 elapsed seconds the loop runs for i
		/// = 0, 1 and 2, so three steps.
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
	}
}
