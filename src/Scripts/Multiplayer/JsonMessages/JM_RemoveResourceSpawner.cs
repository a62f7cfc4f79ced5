/*
 * Lists spawner ids; JsonMessagesManager destroys each one's game object and drops it from the
 * pool.
 */
using System.Collections.Generic;

namespace Multiplayer.JsonMessages
{
    public class JM_RemoveResourceSpawner
    {

        public string MessageType = "JM_RemoveResourceSpawner";

        public List<int> ItemIds;
    }
}
