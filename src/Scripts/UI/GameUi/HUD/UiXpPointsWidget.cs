/*
 * Shows the player's free skill points, polling the skills controller on every update instead of
 * subscribing to events.
 */
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.HUD
{
	public class UiXpPointsWidget : UiBaseWidget
	{
		[SerializeField]
		private UILabel _xpPointsLabel;

		private int _currentPoints = 0;

		protected override void OnInitialize()
		{
			_currentPoints = GameManager.DataManager.MainGameLogic.LevelManager.PlayerSkillsController.FreeSkillPoints;
			UpdateXpPointsValue();
		}

		protected override void OnUpdate(float timeDelta)
		{
			var skillsController = GameManager.DataManager.MainGameLogic.LevelManager.PlayerSkillsController;
			var changedPoints = skillsController.FreeSkillPoints;

			// The label is rewritten only when the count changes, for example from 2 to 3, so
			// frames without a change cost no text update.
			if (_currentPoints != changedPoints)
			{
				_currentPoints = changedPoints;
				UpdateXpPointsValue();
			}
		}

		private void UpdateXpPointsValue()
		{
			_xpPointsLabel.text = _currentPoints.ToString();
		}
	}
}
