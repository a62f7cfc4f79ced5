/*
 * Consumer dialog for an RGB lamp that adds one button per lamp colour to a grid; clicking a
 * button sets the lamp to that button's widget colour. The two-argument SetDataContext stores the
 * lamp, runs the base consumer setup, and then builds and repositions the buttons.
 */
using Controllers;
using Models.Interactive.Electricity;
using Models.Interactive.Electricity.Base;
using UnityEngine;

namespace UI.GameUi.Electricity {
	public class RgbLampDialogView : ElectricConsumerDialogView {
		public UIGrid ColorsGrid;

		private System.Collections.Generic.List<GameObject> _colorButtons;
		private ElectricHomeRgbLampInteractive _rgbLamp;

		public void SetDataContext(ElectricConsumerComponent dataContext, ElectricHomeRgbLampInteractive rgbLamp) {
			_rgbLamp = rgbLamp;
			SetDataContext(dataContext);
			_colorButtons = new System.Collections.Generic.List<GameObject>();
			foreach (Color color in rgbLamp.Colors) {
				var colorGo = GameResourcesManager.InstantiateFromReference("RgbColorButton", ColorsGrid.gameObject, true);
				if (colorGo != null) {
					UIEventListener.Get(colorGo).onClick += OnChooseColorClicked;
					_colorButtons.Add(colorGo);
					var colorWidget = colorGo.GetComponent<UIWidget>();
					if (colorWidget != null) {
						colorWidget.color = color;
					}
				}
			}
			ColorsGrid.Reposition();
		}

		private void OnChooseColorClicked(GameObject go) {
			_rgbLamp.SetColor(go.GetComponent<UIWidget>().color);
		}

		/// <summary>
		/// Detaches the click handler from each created button when this view is destroyed.
		/// </summary>
		private void OnDestroy() {
			if (_colorButtons != null) {
				foreach (var container in _colorButtons) {
					UIEventListener.Get(container).onClick -= OnChooseColorClicked;
				}
			}
		}
	}
}
