using System.Collections.Generic;
using Multiplayer.JsonMessages.InternalData;

namespace Multiplayer.JsonMessages
{
    /// <summary>
    ///  Mesage containig info about destroyed contruction part - destore part visually
    /// </summary>
    public class JM_DestroyConstructionPart
    {
        public string MessageType = "JM_DestroyConstructionPart";

        public List<ConstructionPartChangeCommand> ConstructionParts;

    }
}
