/*
 * Dialog for an electric switch that lists the ids of the control units known to the switch's
 * electricity manager and reconnects the switch to the unit the user selects. SetDataContext
 * stores the switch and its manager, shows the line id and the current consumption, and rebuilds
 * the list. It then either preselects the parent unit or shows a localized not-connected text.
 */
using System;
using System.Collections.Generic;
using Controllers.World.Technics;
using Models.Interactive.Electricity.Base;
using Models.Interactive.Electricity.Base.ControlUnit;
using UI.UiBaseControllers;
using Utility.UI;

namespace UI.GameUi.Electricity {
	public class ElectricSwitchDialogView : UiBaseDialogView {
		public UnityEngine.GameObject CloseButton;
		public SelectableList SelectableList;
		public UILabel Title;
		public UILabel IdLabel;
		public UILocalize IdLabelLocalize;
		public UILabel LineConsumptionLabel;

		private ElectricityManager _manager;
		private ElectricSwitchComponent _switch;

		protected override void OnInitialize() {
			UIEventListener.Get(CloseButton).onClick += OnCloseButtonClicked;
			SelectableList.OnSelectionChanged += OnSelectionChanged;
		}

		private void OnSelectionChanged(string selectedItem) {
			ElectricalControlUnitInteractive ecu = _manager.GetEcuById(selectedItem);
			// A null lookup result is ignored, so the switch's connection and its label stay
			// unchanged.
			if (ecu != null) {
				_switch.OnEcuChanged(ecu);
				// The localize component is disabled so it does not replace the raw line id
				// written next.
				IdLabelLocalize.enabled = false;
				IdLabel.text = _switch.LineId;
			}
		}

		private void RefreshList() {
			SelectableList.Items.Clear();
			var controlUnits = _manager.ControlUnits;
			var items = new System.Collections.Generic.List<string>();
			foreach (var electricalControlUnit in controlUnits) {
				items.Add(electricalControlUnit.Key);
			}
			SelectableList.Items = items;
		}

		public override void OnClose() {
			UIEventListener.Get(CloseButton).onClick -= OnCloseButtonClicked;
		}

		private void OnCloseButtonClicked(UnityEngine.GameObject go) {
			AnimatedClose();
		}

		public void SetDataContext(ElectricSwitchComponent dataContext) {
			_switch = dataContext;
			_manager = _switch.ElectricityManager;
			Title.text = _switch.LineId;
			LineConsumptionLabel.text = _switch.CurrentPowerConsumption.ToString();
			RefreshList();
			if (_switch.ParentEcu != null) {
				IdLabelLocalize.enabled = false;
				IdLabel.text = dataContext.LineId;

				if (SelectableList.Items.Contains(_switch.ParentEcu.Id)) {
				SelectableList.SelectedItem = _switch.ParentEcu.Id;
				}
			} else {
				// Re-enabled so the not-connected text follows localization again.
				IdLabelLocalize.enabled = true;
				IdLabel.text = Localization.Get("ui-not_connected_to_ecu");
			}
		}
	}
}
