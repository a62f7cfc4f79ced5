/*
 * Shows the player's level and the progress toward the next level. Initialize reads both from the
 * skills controller to fill the views, then subscribes to the event bus for experience and level
 * updates. ReceiveMessage routes each message by its type, and OnDestroy removes both
 * subscriptions.
 */
using System;
using Controllers;
using Controllers.Characters.PlayerControllers;
using Controllers.MainManagers.EventBus;
using Controllers.MainManagers.EventBus.Messages;
using UnityEngine;

namespace UI.GameUi.HUD
{
    public class UiPlayerLevelView : MonoBehaviour, ISubscriber
    {
        public UILabel CurrentLevelLabel;
        public UISprite LevelStateSprite;

        public void Initialize()
        {
            PlayerSkillsController skillsController =
                    GameManager.Instance.DataManager.MainGameLogic.GlobalWorldController.PlayerController.
                        PlayerSkillsController;

            UpdateCurrentLevel(skillsController.PlayerLevel);
            UpdateNextLevelProgress(skillsController.GetNextLevelProgress());

            EventBus.Instance.Subscribe(Topic.PlayerExperienceUpdate, this);
            EventBus.Instance.Subscribe(Topic.PlayerLevelUpdate, this);
        }

        /// <summary>
        /// The message type decides the cast: a message marked as an experience update must be a
        /// PlayerExperienceUpdateMessage, and one marked as a level update a
        /// PlayerLevelUpdateMessage, or the cast throws.
        /// </summary>
        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            if (baseMessage.MessageType == Topic.PlayerExperienceUpdate)
            {
                PlayerExperienceUpdateMessage message = (PlayerExperienceUpdateMessage) baseMessage;
                UpdateNextLevelProgress(message.NextLevelProgress);
            }
            else if (baseMessage.MessageType == Topic.PlayerLevelUpdate)
            {
                PlayerLevelUpdateMessage message = (PlayerLevelUpdateMessage) baseMessage;
                UpdateCurrentLevel(message.CurrentLevel);
            }
        }

        private void UpdateCurrentLevel(Int32 level)
        {
            // For level 3 the label reads "Lvl. 3".
            CurrentLevelLabel.text = "Lvl. " + level;
        }

        private void UpdateNextLevelProgress(Single progress)
        {
            // The progress value goes straight to the sprite fill, which spans 0 to 1.
            LevelStateSprite.fillAmount = progress;
        }

		private void OnDestroy()
        {
            EventBus.Instance.Unsubscribe(Topic.PlayerExperienceUpdate, this);
            EventBus.Instance.Unsubscribe(Topic.PlayerLevelUpdate, this);
        }
	}
}
