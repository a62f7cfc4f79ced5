/*
 * Lists interactive item ids; JsonMessagesManager passes each to
 * WorldObjectsPool.RemoveGroundPlacedItem.
 */
using System.Collections.Generic;

namespace Multiplayer.JsonMessages
{
    public class JM_RemoveInteractiveItem
    {

        public string MessageType = "JM_RemoveInteractiveItem";

        public List<int> ItemIds;
    }
}
