using System.Collections.Generic;
using Assets.Scripts.Multiplayer.JsonMessages.InternalData;

namespace Assets.Scripts.Multiplayer.JsonMessages
{
    public class JM_CreateConstructionPart
    {
        public List<ConstructionPartChangeCommand> ConstructionParts;
        public string MessageType = "JM_CreateConstructionPart";
    }
}
