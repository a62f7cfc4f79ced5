/*
 * Dialog for a generator that lists the ids of the manager's control units, shows the generator's
 * power and fuel consumption, and reconnects the generator to the unit the user selects.
 * SetDataContext rebuilds the list before preselecting the current parent unit, so the
 * preselection can find that id. The selection handler reads the manager and the generator stored
 * there.
 */
using System;
using Controllers.World.Technics;
using Models.Interactive.Electricity.Base;
using UI.UiBaseControllers;
using Utility.UI;

namespace UI.GameUi.Electricity {
	public class GeneratorDialogView : UiBaseDialogView {
		public UnityEngine.GameObject CloseButton;
		public SelectableList SelectableList;
		public UILabel Title;

		public UILabel PowerAmount;
		public UILabel FuelConsumptionAmount;

		private ElectricityManager _manager;
		private ElectricGeneratorInteractive _generator;

		protected override void OnInitialize() {
			UIEventListener.Get(CloseButton).onClick += OnCloseButtonClicked;
			SelectableList.OnSelectionChanged += OnSelectionChanged;
		}

		private void OnSelectionChanged(string selectedItem) {
			// The handler reads the list's current selection, not its argument. A null lookup
			// leaves the generator's connection as it is.
			var currentEcu = _manager.GetEcuById(SelectableList.SelectedItem);
			if (currentEcu != null) {
				_generator.OnEcuChanged(currentEcu);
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

		public void SetDataContext(ElectricGeneratorInteractive dataContext, ElectricityManager manager) {
			_generator = dataContext;
			_manager = manager;
			RefreshList();
			PowerAmount.text = _generator.Power.ToString();
			FuelConsumptionAmount.text = _generator.FuelConsumption.ToString();
			if (_generator.ParentEcu != null && SelectableList.Items.Contains(_generator.ParentEcu.Id)) {
				SelectableList.SelectedItem = _generator.ParentEcu.Id;
			}
			// The title number is the generator's position in the manager's list, e.g. "Generator
			// 0" for the first one.
			Title.text = "Generator " + _manager.Generators.IndexOf(_generator);
		}
	}
}
