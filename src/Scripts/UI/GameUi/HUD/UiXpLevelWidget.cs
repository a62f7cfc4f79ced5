/*
 * Shows the player's level as a bare number. OnInitialize draws the current level and subscribes
 * to level updates, and ReceiveMessage redraws on each one.
 */
using Assets.Scripts.Controllers.MainManagers.EventBus;
using Assets.Scripts.Controllers.MainManagers.EventBus.Messages;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.HUD
{
	public class UiXpLevelWidget : UiBaseWidget, ISubscriber
	{
		[SerializeField]
		private UILabel _levelLabel;

		protected override void OnInitialize()
		{
			UpdateLevelValue(GameManager.DataManager.MainGameLogic.LevelManager.PlayerSkillsController.PlayerLevel);
			EventBus.Instance.Subscribe(Topic.PlayerLevelUpdate, this);
		}

		public void ReceiveMessage(BaseEventBusMessage baseMessage)
		{
			if (baseMessage.MessageType == Topic.PlayerLevelUpdate)
			{
				// The as-cast and null check skip a message of this topic that is not a
				// PlayerLevelUpdateMessage instead of throwing.
				var message = baseMessage as PlayerLevelUpdateMessage;
				if (message != null)
				{
					UpdateLevelValue(message.CurrentLevel);
				}
			}
		}

		private void UpdateLevelValue(int level)
		{
			_levelLabel.text = level.ToString();
		}
	}
}
