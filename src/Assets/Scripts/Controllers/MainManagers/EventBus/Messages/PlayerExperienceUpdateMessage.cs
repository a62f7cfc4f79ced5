/*
 * Event bus message with the player's progress toward the next level, a float fixed at
 * construction.
 */
namespace Controllers.MainManagers.EventBus.Messages
{
    public class PlayerExperienceUpdateMessage : BaseEventBusMessage
    {
        public PlayerExperienceUpdateMessage(float nextLevelProgress)
        {
            NextLevelProgress = nextLevelProgress;
        }

        public float NextLevelProgress { get; private set; }
    }
}
