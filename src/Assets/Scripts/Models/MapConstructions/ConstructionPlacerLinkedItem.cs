/*
 * Plain data pair: a placer name and the placer names linked to it.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Models.MapConstructions
{
    public class ConstructionPlacerLinkedItem
    {
        public string PlacerName;
        public List<string> LinkedPlacers;
    }
}
