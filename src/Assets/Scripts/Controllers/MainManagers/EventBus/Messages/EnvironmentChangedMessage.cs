/*
 * Event bus message with the world position where the environment changed, set once by its
 * constructor.
 */
using UnityEngine;

namespace Controllers.MainManagers.EventBus.Messages
{
    public class EnvironmentChangedMessage : BaseEventBusMessage
    {
        public EnvironmentChangedMessage(Vector3 position)
        {
            Position = position;
        }

        public Vector3 Position { get; private set; }
    }
}
