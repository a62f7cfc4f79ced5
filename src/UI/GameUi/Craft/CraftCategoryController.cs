/*
 * Craft category tab that tints its background and icon with the panel's active or inactive colour
 * on Select; Initialize must supply the panel first.
 */
using System;
using Models.Items;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UI.GameUi.Craft {
	public class CraftCategoryController : MonoBehaviour {
		public CraftCategory Category;
		public UISprite Background;
		public UISprite Icon;

		private CraftPanel _panel;
		private bool _isSelected;

		public void Initialize(CraftPanel panel) {
			_panel = panel;
		}

		public void Select(bool selected) {
			_isSelected = selected;
			Background.color = !_isSelected ? _panel.CategoryInactiveColor : _panel.CategoryActiveColor;
			Icon.color = Background.color;
		}
	}
}
