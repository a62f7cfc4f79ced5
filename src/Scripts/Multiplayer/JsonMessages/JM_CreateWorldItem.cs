using System.Collections.Generic;
using Multiplayer.JsonMessages.InternalData;

namespace Multiplayer.JsonMessages
{
    public class JM_CreateWorldItem
    {
        public string MessageType = "JM_CreateWorldItem";

        /// <summary>
        /// Id of next free World item may send this if this IS EMPTY
        /// </summary>
        public int CurrentFreeId = -1;

        public List<WorldItemCreateCommand> Items;

    }
}
