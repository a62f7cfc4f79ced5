/*
 * Lists animals to create, tagged by a MessageType string; CurrentFreeId defaults to -1 until a
 * value is set.
 */
using System.Collections.Generic;
using Multiplayer.JsonMessages.InternalData;

namespace Multiplayer.JsonMessages
{
    public class JM_CreateAnimals
    {
        public List<AnimalCreateCommand> Animals;
        public string MessageType = "JM_CreateAnimals";
        public int CurrentFreeId = -1;
    }
}
