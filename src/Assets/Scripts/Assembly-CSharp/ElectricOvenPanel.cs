/*
 * Runs the electric oven panel, which shows the input and output inventories, start and stop
 * buttons, a help button and a chooser of PCU ids. OnInitialize wires the buttons and the chooser.
 * SetConverterObject then binds the startable object and subscribes to its model-view link, so
 * "on_progress_changed" messages update which of the two buttons is shown. SetDataContext binds
 * the oven's switch component and fills the chooser, and each later choice is passed to the
 * switch. SetConverterObject must run before any start or stop click or refresh, and
 * SetDataContext must run before the first selection change.
 */
using Assets.resources.Prefabs.UI.Widgets.ChooseWidget;
using Controllers.InventoryData;
using Controllers.MainManagers.ModelViewEvent;
using Controllers.World.Technics;
using Models;
using Models.Interactive;
using Models.Interactive.Electricity.Base;
using Models.Interactive.Interfaces;
using UI.GameUi.Recipes;
using UnityEngine;

namespace UI.GameUi.GameInventory
{
	public class ElectricOvenPanel : ItemConvertPanel, IModelViewSubscriber
	{
		public ChooseWidgetController ChooseWidget;

		public InventorySlotsPanel SourceInventoryPanel;

		public InventorySlotsPanel OutputInventoryPanel;

		public ItemConvertStatusWidget ConvertStatusWidget;

		public GameObject StartConvertButton;

		public GameObject StopConvertButton;

		public GameObject HelpButton;

		/// <summary>
		/// Set only by SetConverterObject, and read without a guard by the start, stop and status
		/// methods.
		/// </summary>
		private IStartable _currentObject;

		private ElectricSwitchComponent _switch;

		protected override void OnInitialize()
		{
			base.OnInitialize();
			ChooseWidget.Initialize();
			UIEventListener.Get(StartConvertButton).onClick += StartConvert;
			UIEventListener.Get(StopConvertButton).onClick += StopConvert;
			UIEventListener.Get(HelpButton).onClick += HelpButtonClicked;
			ChooseWidget.OnChoose += OnSelectionChanged;
			SourceInventoryPanel.Initialize();
			OutputInventoryPanel.Initialize();
			ConvertStatusWidget.Initialize();
		}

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
			// Subscribing routes progress events into OnNewMessage, and OnDestroy removes this
			// subscriber again.
			_currentObject.GetModelViewEventLink().Subscribe(this);
			ConvertStatusWidget.SetStatusData(_currentObject);
			// Syncs the buttons at once instead of waiting for the first progress event.
			UpdateConversionStatus();
		}

		/// <summary>
		/// The fuel inventory is not shown on this panel; only input and output get views.
		/// </summary>
		public override void SetInventories(Inventory fuelInventory, Inventory inputInventory, Inventory outputInventory)
		{
			SourceInventoryPanel.SetInventory(inputInventory);
			OutputInventoryPanel.SetInventory(outputInventory);
		}

		public override void Refresh()
		{
			UpdateConversionStatus();
		}

		public void OnNewMessage(string type, object body = null)
		{
			// Every other message type is ignored.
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

		private void UpdateConversionStatus()
		{
			ItemProcessStatus workStatus = _currentObject.GetWorkStatus();
			// Exactly one of the two buttons is visible: start while idle, stop while the work is
			// in progress.
			StartConvertButton.SetActive(!workStatus.OnProgress);
			StopConvertButton.SetActive(workStatus.OnProgress);
		}

		private void HelpButtonClicked(GameObject go)
		{
			UiRecipesListView uiRecipesListView = GameManager.DisplayManager.ShowDialogView("RecipesListDialogView") as UiRecipesListView;
			uiRecipesListView.ShowRecipes(ConversionRecipe.RecipeType.Oven);
		}

		private void OnSelectionChanged(string selectedItem)
		{
			_switch.SetPcu(selectedItem);
		}

		private void RefreshList()
		{
			// The chooser lists every PCU id the electricity manager returns.
			ChooseWidget.SetItems(ElectricityManager.Instance.GetAllPcuIds());
		}

		public void SetDataContext(ElectricOvenInteractive dataContext)
		{
			_switch = dataContext.ElectricSwitchComponent;
			RefreshList();
			// Preselects the PCU the switch is currently attached to, so the chooser starts out
			// matching the model.
			ChooseWidget.ChooseAlreadySelectedItem(_switch.GetParentPcuId());
		}
	}
}
