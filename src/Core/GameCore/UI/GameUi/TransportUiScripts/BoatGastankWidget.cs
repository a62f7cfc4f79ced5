/*
 * HUD widget for a boat's fuel tank. It binds the fuel slot view to the tank's FuelSlot, refreshes
 * that view when the slot's item changes, and each update sets the gauge fill from
 * GasTank.GetFillPercent.
 */
using Controllers.Map;
using UI.GameUi.GameInventory;
using UI.GameUi.HUD;
using UnityEngine;

namespace UI.GameUi.TransportUiScripts
{
	public class BoatGastankWidget : UiBaseWidget
	{
		public UISprite GastankFuelAmountFilledSprite;
		public ItemHolderSlotViewController FuelSlotView;

		private GlobalBoatController _boatController;

		public void SetBoatController(GlobalBoatController boatController)
		{
			_boatController = boatController;
			FuelSlotView.SetItemHolderSlot(_boatController.GasTank.FuelSlot);
			FuelSlotView.Initialize();
			FuelSlotView.ItemHolderSlot.OnItemChange += Refresh;
			Refresh();
		}

		protected override void OnUpdate(float timeDelta)
		{
			// Waits until a controller is set and reports Initialized before it reads the tank.
			if (_boatController == null || !_boatController.Initialized)
			{
				return;
			}
			GastankFuelAmountFilledSprite.fillAmount = _boatController.GasTank.GetFillPercent();
		}

		public void Refresh()
		{
			FuelSlotView.UpdateView();
		}

		private void OnDestroy()
		{
			// Removes the item-change subscription added in SetBoatController.
			FuelSlotView.ItemHolderSlot.OnItemChange -= Refresh;
		}
	}
}
