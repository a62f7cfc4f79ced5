/*
 * HUD widget for a boat engine. SetBoatController binds the repair-parts slot view to the engine's
 * slot, hooks the repair button to BoatEngine.Repair, and refreshes the slot view whenever that
 * slot's item changes. Each update draws the engine condition as a fill and as a whole-number
 * label.
 */
using Controllers.Map;
using UI.GameUi.GameInventory;
using UI.GameUi.HUD;
using UnityEngine;

namespace UI.GameUi.TransportUiScripts
{
	public class BoatEngineWidget : UiBaseWidget
	{
		public ItemHolderSlotViewController RepairSlotView;
		public GameObject RepairEngineButton;

		public UILabel EngineConditionLabel;
		public UISprite EngineConditionFilledSprite;

		private GlobalBoatController _boatController;

		public void SetBoatController(GlobalBoatController boatController)
		{
			_boatController = boatController;
			UIEventListener.Get(RepairEngineButton).onClick += RepairEngine;
			RepairSlotView.SetItemHolderSlot(_boatController.BoatEngine.RepairPartsSlot);
			RepairSlotView.Initialize();
			RepairSlotView.ItemHolderSlot.OnItemChange += Refresh;
			Refresh();
		}

		void RepairEngine(GameObject go)
		{
			_boatController.BoatEngine.Repair();
		}

		protected override void OnUpdate(float timeDelta)
		{
			// Draws nothing until SetBoatController has supplied a controller.
			if (_boatController == null)
			{
				return;
			}

			// The condition is scaled by 0.01 to get the fill, so 100 fills the bar. For example,
			// 73.6 gives a fill of 0.736, and "F0" rounds the label to "74".
			EngineConditionFilledSprite.fillAmount = _boatController.BoatEngine.EngineCondition * 0.01f;
			EngineConditionLabel.text = _boatController.BoatEngine.EngineCondition.ToString("F0");
		}

		public void Refresh()
		{
			RepairSlotView.UpdateView();
		}

		private void OnDestroy()
		{
			// Removes the item-change subscription added in SetBoatController.
			RepairSlotView.ItemHolderSlot.OnItemChange -= Refresh;
		}
	}
}
