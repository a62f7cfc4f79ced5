/*
 * Shows the player's level number. The value is seeded from the skills controller at
 * initialization, then updated from level-update messages on the event bus until the widget is
 * destroyed.
 */
using System;
using Controllers;
using Controllers.MainManagers.EventBus;
using Controllers.MainManagers.EventBus.Messages;
using UnityEngine;

namespace UI.GameUi.HUD
{
    public class UiXpLevelWidget : UiBaseWidget, ISubscriber
	{
		[SerializeField]
		private UILabel _levelLabel;

		protected override void OnInitialize()
		{
			UpdateLevelValue(GameManager.DataManager.MainGameLogic.GlobalWorldController.PlayerController.
				PlayerSkillsController.PlayerLevel);

			EventBus.Instance.Subscribe(Topic.PlayerLevelUpdate, this);
		}

		public void ReceiveMessage(BaseEventBusMessage baseMessage)
		{
			if (baseMessage.MessageType == Topic.PlayerLevelUpdate)
			{
				// Casting with "as" and checking for null skips messages under this topic that are
				// not level-update messages, instead of throwing.
				PlayerLevelUpdateMessage message = baseMessage as PlayerLevelUpdateMessage;
				if (message != null)
				{
				    UpdateLevelValue(message.CurrentLevel);
				}
			}
		}

		private void UpdateLevelValue(Int32 level)
		{
			_levelLabel.text = level.ToString();
		}

		void OnDestroy()
		{
			EventBus.Instance.Unsubscribe(Topic.PlayerLevelUpdate, this);
		}
	}
}
