/*
 * Drives the fireplace window, a reduced converter panel with only a fuel slot panel, a fuel
 * status widget, start and stop buttons and fire particles. SetConverterObject stores the
 * converter, subscribes to its model-view event link and syncs the buttons. Each
 * "on_progress_changed" message syncs them again until OnDestroy unsubscribes.
 */
using Controllers.InventoryData;
using Controllers.MainManagers.ModelViewEvent;
using Models.Interactive;
using Models.Interactive.Interfaces;
using UnityEngine;

namespace UI.GameUi.GameInventory
{
	public class FireplacePanel : ItemConvertPanel, IModelViewSubscriber
	{
		public InventorySlotsPanel FuelInventoryPanel;

		public GameObject StartConvertButton;

		public GameObject StopConvertButton;

		public ItemConvertFuelStatusWidget FuelStatusWidget;

		public ParticleSystem OnWorkParticles;

		private IStartable _currentObject;

		protected override void OnInitialize()
		{
			base.OnInitialize();
			UIEventListener.Get(StartConvertButton).onClick += StartConvert;
			UIEventListener.Get(StopConvertButton).onClick += StopConvert;
			FuelInventoryPanel.Initialize();
			FuelStatusWidget.Initialize();
		}

		/// <summary>
		/// Forwards to the converter, so SetConverterObject must run before either button is
		/// clicked.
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
			FuelStatusWidget.SetStatusData(_currentObject);
			UpdateConversionStatus();
		}

		/// <summary>
		/// Only the fuel inventory is shown; the input and output arguments are accepted to match
		/// the base signature and are ignored.
		/// </summary>
		public override void SetInventories(Inventory fuelInventory, Inventory inputInventory, Inventory outputInventory)
		{
			FuelInventoryPanel.SetInventory(fuelInventory);
		}

		public override void Refresh()
		{
			UpdateConversionStatus();
		}

		/// <summary>
		/// Only on_progress_changed triggers a refresh, and body is unused.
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
		/// Start is shown while idle and Stop while OnProgress is true, and the particles emit only
		/// in the latter case.
		/// </summary>
		private void UpdateConversionStatus()
		{
			ItemProcessStatus workStatus = _currentObject.GetWorkStatus();
			ParticleSystem.EmissionModule emission = OnWorkParticles.emission;
			emission.enabled = workStatus.OnProgress;
			StartConvertButton.SetActive(!workStatus.OnProgress);
			StopConvertButton.SetActive(workStatus.OnProgress);
		}
	}
}
