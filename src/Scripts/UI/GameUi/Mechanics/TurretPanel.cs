/*
 * Lets the player choose which kinds of targets a turret engages and shows its ammo slots.
 * OnInitialize reads a bool array from ShowParams under "target_settings", colors the four toggle
 * buttons from it and wires the click handlers. Each toggle flips its entry in that array and
 * reports the index and new value through OnTargetSettingsChangedAction. The upgrade button fires
 * OnUpgradeAction. ShowParams must hold that array with at least four entries before OnInitialize
 * runs.
 */
using Assets.Scripts.Models.StaticData;
using Assets.Scripts.UI.GameUi.GameInventory;
using Assets.Scripts.UI.UiBaseControllers;
using System;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.Mechanics
{
	public class TurretPanel : UiBasePanelView
	{
		[SerializeField]
		private InventorySlotsPanel _ammoInventoryPanel;

		[SerializeField]
		private GameObject _animalButton;
		[SerializeField]
		private UISprite _animalButtonBackground;

		[SerializeField]
		private GameObject _animalPredatorButton;
		[SerializeField]
		private UISprite _animalPredatorButtonBackground;

		[SerializeField]
		private GameObject _humanoidButton;
		[SerializeField]
		private UISprite _humanoidButtonBackground;

		[SerializeField]
		private GameObject _enemyHumanoidButton;
		[SerializeField]
		private UISprite _enemyHumanoidButtonBackground;

		[SerializeField]
		private GameObject _upgradeButton;

		/// <summary>
		/// Indices are 0 animals, 1 predators, 2 humanoids and 3 enemy humanoids, as fixed by the
		/// handlers below. The cast keeps the same array object held in ShowParams, so toggles
		/// write into it.
		/// </summary>
		private bool[] _turretTargetSettings;
		private Color _selectedColor;
		private Color _unselectedColor;
		/// <summary>
		/// Both callbacks are optional; each is checked for null before it is invoked.
		/// </summary>
		public Action<int, bool> OnTargetSettingsChangedAction;
		public Action OnUpgradeAction;

		protected override void OnInitialize()
		{
			base.OnInitialize();

			// Colors are looked up by scheme key once per initialization.
			_unselectedColor = GameColorSchemesData.GetColor("item_holder_unselected");
			_selectedColor = GameColorSchemesData.GetColor("item_holder_selected");

			_ammoInventoryPanel.Initialize(ShowParams);
			_turretTargetSettings = (bool[])ShowParams["target_settings"];
			_animalButtonBackground.color = _turretTargetSettings[0] ? _selectedColor : _unselectedColor;
			_animalPredatorButtonBackground.color = _turretTargetSettings[1] ? _selectedColor : _unselectedColor;
			_humanoidButtonBackground.color = _turretTargetSettings[2] ? _selectedColor : _unselectedColor;
			_enemyHumanoidButtonBackground.color = _turretTargetSettings[3] ? _selectedColor : _unselectedColor;

			UIEventListener.Get(_animalButton).onClick += OnAnimalButtonClicked;
			UIEventListener.Get(_animalPredatorButton).onClick += OnAnimalPredatorButtonClicked;
			UIEventListener.Get(_humanoidButton).onClick += OnHumanoidButtonClicked;
			UIEventListener.Get(_enemyHumanoidButton).onClick += OnEnemyHumanoidButtonClicked;
			UIEventListener.Get(_upgradeButton).onClick += OnUpgradeButtonClicked;
		}

		private void OnAnimalButtonClicked(GameObject go)
		{
			UpdateAndNotifySetting(_animalButtonBackground, 0);
		}

		private void OnAnimalPredatorButtonClicked(GameObject go)
		{
			UpdateAndNotifySetting(_animalPredatorButtonBackground, 1);
		}

		private void OnHumanoidButtonClicked(GameObject go)
		{
			UpdateAndNotifySetting(_humanoidButtonBackground, 2);
		}

		private void OnEnemyHumanoidButtonClicked(GameObject go)
		{
			UpdateAndNotifySetting(_enemyHumanoidButtonBackground, 3);
		}

		public void OnUpgradeButtonClicked(GameObject go)
		{
			if (OnUpgradeAction != null)
			{
				OnUpgradeAction();
			}
		}

		private void UpdateAndNotifySetting(UISprite background, int position)
		{
			// Clicking button 2 while its entry is true makes it false, paints the unselected
			// color and reports (2, false).
			_turretTargetSettings[position] = !_turretTargetSettings[position];
			background.color = _turretTargetSettings[position] ? _selectedColor : _unselectedColor;
			if (OnTargetSettingsChangedAction != null)
			{
				OnTargetSettingsChangedAction(position, _turretTargetSettings[position]);
			}
		}

		/// <summary>
		/// Shows or hides the upgrade button on request from outside the panel.
		/// </summary>
		public void UpdateVisibleUpgradeButton(bool visible)
		{
			_upgradeButton.SetActive(visible);
		}
	}
}
