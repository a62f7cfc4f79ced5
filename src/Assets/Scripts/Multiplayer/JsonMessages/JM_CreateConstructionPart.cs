/*
 * Carries a list of construction part changes, tagged by a MessageType string naming this class.
 */
using System.Collections.Generic;
using Multiplayer.JsonMessages.InternalData;

namespace Multiplayer.JsonMessages
{
    public class JM_CreateConstructionPart
    {
        public List<ConstructionPartChangeCommand> ConstructionParts;
        public string MessageType = "JM_CreateConstructionPart";
    }
}
