/*
 * Loads two tables that map a placer link key to the list of construction type names allowed on
 * that placer. One table serves main construction parts and the other serves custom objects.
 * ConstructionPartPlacer and ConstructionCustomPartPlacer look up their own key in these tables to
 * decide what may attach to them. A missing block leaves its table empty.
 */
using System;
using System.Collections.Generic;
using Tools.WorkWithFiles;
namespace Models.MapConstructions
{
    [Serializable]
    public class ConstructionPlacerLinkedItem
    {
        public string PlacerName;
        public List<string> LinkedPlacers;
    }

    public class ConstructionPlacersLinks
    {
        public Dictionary<string, List<string>> PlacersData = new Dictionary<string, List<string>>();
        public Dictionary<string, List<string>> CustomConstructionsPlacersData = new Dictionary<string, List<string>>();

        public ConstructionPlacersLinks(JSONObject placersJson)
        {
            if (placersJson.HasField("placers_link"))
            {
                var dictOfObjects = placersJson.GetDictStringObject("placers_link");
                JSONObject placersLink = placersJson["placers_link"];
                foreach (var pair in dictOfObjects)
                {
                    // The keys come from the dictionary view of the block. Each value is read back
                    // as a string list from the same sub-object, so a key that maps to a non-list
                    // value yields whatever GetListStringField returns for it.
                    PlacersData[pair.Key] = placersLink.GetListStringField(pair.Key);
                }
            }
       
            if(placersJson.HasField("custom_constructions_placers_link"))
            {
                var dictOfObjects = placersJson.GetDictStringObject("custom_constructions_placers_link");
                JSONObject _json = placersJson["custom_constructions_placers_link"];
                foreach (var pair in dictOfObjects)
                {
                    CustomConstructionsPlacersData[pair.Key] = _json.GetListStringField(pair.Key);
                }
            }
        }
    }
}
