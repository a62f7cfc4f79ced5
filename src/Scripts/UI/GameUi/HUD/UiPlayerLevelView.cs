/*
 * Shows the player's level as text and the progress toward the next level as a sprite fill.
 * Initialize reads both values once from the skills controller, then subscribes to the event bus
 * so ReceiveMessage keeps them current. The label and sprite fields must be assigned before
 * Initialize runs.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.MainManagers.EventBus;
using Assets.Scripts.Controllers.MainManagers.EventBus.Messages;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.HUD
{
	public class UiPlayerLevelView : MonoBehaviour, ISubscriber
	{
		public UILabel CurrentLevelLabel;
		public UISprite LevelStateSprite;

		public void Initialize()
		{
			var playerSkillsController = GameManager.Instance.DataManager.MainGameLogic.LevelManager.PlayerSkillsController;

			// Both values are drawn before subscribing, so the view is correct even before any
			// update message arrives.
			UpdateCurrentLevel(playerSkillsController.PlayerLevel);
			UpdateNextLevelProgress(playerSkillsController.GetNextLevelProgress());

			EventBus.Instance.Subscribe(Topic.PlayerExperienceUpdate, this);
			EventBus.Instance.Subscribe(Topic.PlayerLevelUpdate, this);
		}

		public void ReceiveMessage(BaseEventBusMessage baseMessage)
		{
			if (baseMessage.MessageType == Topic.PlayerExperienceUpdate)
			{
				// The direct cast relies on every message under this topic being a
				// PlayerExperienceUpdateMessage; another type throws here.
				UpdateNextLevelProgress(((PlayerExperienceUpdateMessage)baseMessage).NextLevelProgress);
			}
			else if (baseMessage.MessageType == Topic.PlayerLevelUpdate)
			{
				UpdateCurrentLevel(((PlayerLevelUpdateMessage)baseMessage).CurrentLevel);
			}
		}

		private void UpdateCurrentLevel(int level)
		{
			// Level 3 shows as "Lvl. 3".
			CurrentLevelLabel.text = "Lvl. " + level;
		}

		private void UpdateNextLevelProgress(float progress)
		{
			LevelStateSprite.fillAmount = progress;
		}
	}
}
