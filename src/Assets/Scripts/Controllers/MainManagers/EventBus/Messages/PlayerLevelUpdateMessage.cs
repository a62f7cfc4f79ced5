/*
 * Event bus message with the player's current level number, set once by the constructor.
 */
namespace Controllers.MainManagers.EventBus.Messages
{
    public class PlayerLevelUpdateMessage : BaseEventBusMessage
    {
        public PlayerLevelUpdateMessage(int currentLevel)
        {
            CurrentLevel = currentLevel;
        }

        public int CurrentLevel { get; private set; }
    }
}
