/*
 * Drives the furnace window for both plain and brick furnaces. It ties fuel, input and output slot
 * panels, conversion and fuel status widgets, start and stop buttons and fire particles to a
 * startable converter. OnInitialize takes the furnace item template from ShowParams, and that
 * template decides which recipe list the help button opens. SetConverterObject subscribes the
 * panel to the converter's model-view event link and syncs the view. Each "on_progress_changed"
 * message syncs it again until OnDestroy unsubscribes.
 */
using System.Linq;
using Controllers.InventoryData;
using Controllers.MainManagers.ModelViewEvent;
using Models;
using Models.Interactive;
using Models.Interactive.Interfaces;
using Models.Items;
using UI.GameUi.Recipes;
using UnityEngine;

namespace UI.GameUi.GameInventory
{
	public class FurnacePanel : ItemConvertPanel, IModelViewSubscriber
	{
		[SerializeField]
		private InventorySlotsPanel _fuelInventoryPanel;

		[SerializeField]
		private InventorySlotsPanel _sourceInventoryPanel;

		[SerializeField]
		private InventorySlotsPanel _outputInventoryPanel;

		[SerializeField]
		private ItemConvertStatusWidget _convertStatusWidget;

		[SerializeField]
		private ItemConvertFuelStatusWidget _fuelStatusWidget;

		[SerializeField]
		private GameObject _startConvertButton;

		[SerializeField]
		private GameObject _stopConvertButton;

		[SerializeField]
		private GameObject _helpBUtton;

		[SerializeField]
		private ParticleSystem _onWorkParticles;

		private IStartable _currentObject;

		/// <summary>
		/// Item template of the furnace being shown; the as cast leaves it null if the "template"
		/// entry is not an ItemBase.
		/// </summary>
		private ItemBase _furnaceTemplate;

		protected override void OnInitialize()
		{
			base.OnInitialize();
			UIEventListener.Get(_startConvertButton).onClick += StartConvert;
			UIEventListener.Get(_stopConvertButton).onClick += StopConvert;
			UIEventListener.Get(_helpBUtton).onClick += HelpClicked;
			// Read only once here, so the recipe type chosen by the help button is fixed for the
			// panel's lifetime.
			_furnaceTemplate = ShowParams["template"] as ItemBase;
			_fuelInventoryPanel.Initialize();
			_sourceInventoryPanel.Initialize();
			_outputInventoryPanel.Initialize();
			_convertStatusWidget.Initialize();
			_fuelStatusWidget.Initialize();
		}

		private void HelpClicked(GameObject go)
		{
			UiRecipesListView uiRecipesListView = GameManager.DisplayManager.ShowDialogView("RecipesListDialogView") as UiRecipesListView;
			// A template whose names include brick_furnace opens the BrickFurnace recipes; any
			// other template opens the Furnace recipes.
			uiRecipesListView.ShowRecipes((!IsBrickFurnace()) ? ConversionRecipe.RecipeType.Furnace : ConversionRecipe.RecipeType.BrickFurnace);
		}

		/// <summary>
		/// Forwards to the converter, so SetConverterObject must have run first; the buttons update
		/// later through the progress message.
		/// </summary>
		public override void StartConvert(GameObject go)
		{
			_currentObject.StartAction();
		}

		public override void StopConvert(GameObject go)
		{
			_currentObject.StopAction();
		}

		public override void SetConverterObject(IStartable mainObject)
		{
			_currentObject = mainObject;
			_currentObject.GetModelViewEventLink().Subscribe(this);
			_convertStatusWidget.SetStatusData(_currentObject);
			_fuelStatusWidget.SetStatusData(_currentObject);
			UpdateConversionStatus();
		}

		public override void SetInventories(Inventory fuelInventory, Inventory inputInventory, Inventory outputInventory)
		{
			_fuelInventoryPanel.SetInventory(fuelInventory);
			_sourceInventoryPanel.SetInventory(inputInventory);
			_outputInventoryPanel.SetInventory(outputInventory);
		}

		public override void Refresh()
		{
			UpdateConversionStatus();
		}

		/// <summary>
		/// Messages of any other type are ignored, and body is not read.
		/// </summary>
		public void OnNewMessage(string type, object body = null)
		{
			if (type == "on_progress_changed")
			{
				Refresh();
			}
		}

		private void OnDestroy()
		{
			if (_currentObject != null)
			{
				_currentObject.GetModelViewEventLink().Unsubscribe(this);
			}
		}

		/// <summary>
		/// The Start and Stop buttons are mutually exclusive. For example, OnProgress true gives
		/// emitting particles, a visible Stop button and a hidden Start button.
		/// </summary>
		private void UpdateConversionStatus()
		{
			ItemProcessStatus workStatus = _currentObject.GetWorkStatus();
			ParticleSystem.EmissionModule emission = _onWorkParticles.emission;
			emission.enabled = workStatus.OnProgress;
			_startConvertButton.SetActive(!workStatus.OnProgress);
			_stopConvertButton.SetActive(workStatus.OnProgress);
		}

		/// <summary>
		/// Checks every entry of the template's Names, so a template listing "brick_furnace" among
		/// other names still counts as a brick furnace. Names must not be null.
		/// </summary>
		private bool IsBrickFurnace()
		{
			return _furnaceTemplate.Names.Contains("brick_furnace");
		}
	}
}
