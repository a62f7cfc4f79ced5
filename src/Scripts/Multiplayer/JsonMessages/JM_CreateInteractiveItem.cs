using System.Collections.Generic;
using Assets.Scripts.Multiplayer.JsonMessages.InternalData;

namespace Assets.Scripts.Multiplayer.JsonMessages
{
    public class JM_CreateInteractiveItem
    {
        public string MessageType = "JM_CreateInteractiveItem";

        /// <summary>
        /// Id of next free interactive item may send this if this IS EMPTY
        /// </summary>
        public int CurrentFreeId = -1;

        public List<InteractiveItemCreateCommand> Items;

    }
}
