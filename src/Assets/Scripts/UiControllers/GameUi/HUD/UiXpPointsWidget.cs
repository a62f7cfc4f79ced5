/*
 * Shows the player's free skill points. It polls the skills controller every update and rewrites
 * the label only when the count differs from the cached value.
 */
using Controllers;

namespace UI.GameUi.HUD
{
    public class UiXpPointsWidget : UiBaseWidget
	{
	    [UnityEngine.SerializeField] UILabel _xpPointsLabel;
		/// <summary>
		/// Last shown count; comparing against it avoids rewriting the label every frame.
		/// </summary>
		int _currentPoints;

		protected override void OnInitialize()
		{
			_currentPoints = GameManager.DataManager.MainGameLogic.GlobalWorldController.PlayerController.
				PlayerSkillsController.FreeSkillPoints;
			UpdateXpPointsValue();
		}

		protected override void OnUpdate(float timeDelta)
		{
			int newValue = GameManager.DataManager.MainGameLogic.GlobalWorldController.PlayerController.
				PlayerSkillsController.FreeSkillPoints;
			if (_currentPoints != newValue)
			{
				_currentPoints = newValue;
				UpdateXpPointsValue();
			}
		}

		void UpdateXpPointsValue()
		{
		    _xpPointsLabel.text = _currentPoints.ToString();
		}
	}
}
