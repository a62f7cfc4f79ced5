/*
 * Lists world item ids; JsonMessagesManager passes each to WorldObjectsPool.RemoveWorldItem.
 */
using System.Collections.Generic;

namespace Multiplayer.JsonMessages
{
    public class JM_RemoveWorldItem
    {

        public string MessageType = "JM_RemoveWorldItem";

        public List<int> ItemIds;
    }
}
