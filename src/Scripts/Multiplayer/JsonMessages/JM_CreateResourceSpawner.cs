using System.Collections.Generic;
using Multiplayer.JsonMessages.InternalData;

namespace Multiplayer.JsonMessages
{
    public class JM_CreateResourceSpawner
    {
        public string MessageType = "JM_CreateResourceSpawner";

        /// <summary>
        /// Id of next free resource spawner may send this if this IS EMPTY
        /// </summary>
        public int CurrentFreeId = -1;

        public List<ResourceSpawnerCreateCommand> Items;

    }
}
