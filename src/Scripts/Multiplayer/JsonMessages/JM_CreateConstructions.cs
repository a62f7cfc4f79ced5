/*
 * Carries a list of construction square create commands, tagged by MessageType so a receiver can
 * tell which message class it is.
 */
using System.Collections.Generic;
using Multiplayer.JsonMessages.InternalData;

namespace Multiplayer.JsonMessages
{
    public class JM_CreateConstructions
    {
        public string MessageType = "JM_CreateConstructions";

        public List<ConstructionSquareCreateCommand> Constructions;

    }
}
