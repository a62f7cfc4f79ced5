/*
 * Dialog for an electric consumer that lists the line ids of its electricity manager's switches
 * and reconnects the consumer to the line the user selects. SetDataContext stores the consumer and
 * its manager, fills the labels and rebuilds the list. It then preselects the parent switch's line
 * if that line is listed. The selection handler relies on the fields that SetDataContext sets.
 */
using System;
using Controllers.World.Technics;
using Models.Interactive.Electricity.Base;
using UI.UiBaseControllers;
using Utility.UI;

namespace UI.GameUi.Electricity {
	public class ElectricConsumerDialogView : UiBaseDialogView {
		public UnityEngine.GameObject CloseButton;
		public SelectableList SelectableList;
		public UILabel Title;
		public UILabel ConsumptionAmount;

		private ElectricityManager _electricityManager;
		private ElectricConsumerComponent _consumer;

		protected override void OnInitialize() {
			UIEventListener.Get(CloseButton).onClick += OnCloseButtonClicked;
			SelectableList.OnSelectionChanged += OnSelectionChanged;
		}

		protected virtual void OnSelectionChanged(string selectedItem) {
			_consumer.OnChangeSwitch(_electricityManager.GetSwitchById(selectedItem));
		}

		private void OnCloseButtonClicked(UnityEngine.GameObject go) {
			// Unsubscribing before the close stops later list selections from reaching the
			// consumer.
			SelectableList.OnSelectionChanged -= OnSelectionChanged;
			AnimatedClose();
		}

		public virtual void SetDataContext(ElectricConsumerComponent dataContext) {
			_consumer = dataContext;
			_electricityManager = _consumer.ElectricityManager;
			Title.text = "Electric consumer";
			ConsumptionAmount.text = _consumer.Consumption.ToString();
			RefreshList();
			if (_consumer.ParentSwitch != null && SelectableList.Items.Contains(_consumer.ParentSwitch.LineId)) {
				SelectableList.SelectedItem = _consumer.ParentSwitch.LineId;
			}
		}

		private void RefreshList() {
			SelectableList.Items.Clear();
			var switches = _electricityManager.Switches;
			var items = new System.Collections.Generic.List<string>();
			foreach (var electricSwitch in switches) {
				items.Add(electricSwitch.Value.LineId);
			}
			SelectableList.Items = items;
		}
	}
}
