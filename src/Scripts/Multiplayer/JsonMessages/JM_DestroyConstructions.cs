using System.Collections.Generic;
using Multiplayer.JsonMessages.InternalData;

namespace Multiplayer.JsonMessages
{
    /// <summary>
    /// Mesage containig info about destroyed contructions (Whole squeare from the map) - destore them visually
    /// </summary>
    public class JM_DestroyConstructions
    {
        public string MessageType = "JM_DestroyConstructions";

        public List<ConstructionSquareDestroyCommand> Constructions;
    }
}
