/*
 * Loads the placer compatibility tables from configuration JSON, mapping each key under
 * "placers_link" and "custom_constructions_placers_link" to the list of strings stored under it.
 * ConstructionPartPlacer looks up PlacersData by its ConnectableObjects key.
 */
using System.Collections.Generic;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.MapConstructions
{
    public class ConstructionPlacersLinks
    {
        public Dictionary<string, List<string>> PlacersData = new Dictionary<string, List<string>>();
        public Dictionary<string, List<string>> CustomConstructionsPlacersData = new Dictionary<string, List<string>>();
        
        public ConstructionPlacersLinks(JSONObject placersJson)
        {
            // Either section may be absent, which leaves that dictionary empty so that every
            // lookup against it misses.
            if (placersJson.HasField("placers_link"))
            {
                var placersData = MyJsonHelper.GetDictStringObject(placersJson, "placers_link");
                // The keys come from the dictionary helper, but each list is read again from the
                // raw section object by its key.
                var placerLinks = placersJson["placers_link"];
                foreach (var placerData in placersData)
                {
                    PlacersData[placerData.Key] = MyJsonHelper.GetListStringField(placerLinks, placerData.Key);
                }
            }
            if (placersJson.HasField("custom_constructions_placers_link"))
            {
                var placersData = MyJsonHelper.GetDictStringObject(placersJson, "custom_constructions_placers_link");
                var placerLinks = placersJson["custom_constructions_placers_link"];
                foreach (var placerData in placersData)
                {
                    CustomConstructionsPlacersData[placerData.Key] = MyJsonHelper.GetListStringField(placerLinks, placerData.Key);
                }
            }
        }
    }
}
