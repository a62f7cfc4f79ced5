using System.Collections.Generic;
using Multiplayer.JsonMessages.InternalData;

namespace Multiplayer.JsonMessages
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
