using System.Collections.Generic;
using Assets.Scripts.Multiplayer.JsonMessages.InternalData;

namespace Assets.Scripts.Multiplayer.JsonMessages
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
