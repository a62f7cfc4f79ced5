/*
 * Reads the optional "clothing_properties" block and works out where the item is worn. Initialized
 * reflects only whether the block is present, so it can be true while WearPointType is still None.
 */
using Tools.WorkWithFiles;

namespace Models.Items
{
    public class ItemPropertiesClothing
    {
        public ItemPropertiesClothing(JSONObject itemJson)
        {
            Initialized = false;
            // This is set before the block check, so WearPointType is None whenever the block, the
            // "wear_point" key or a recognised value is missing.
            WearPointType = Models.Items.WearPoint.None;
            if (itemJson.HasField("clothing_properties"))
            {
                JSONObject json = itemJson["clothing_properties"];
                if (json.HasField("wear_point"))
                {
                    WearPoint = MyJsonHelper.GetStringField(json, "wear_point", string.Empty);
                    // The matches are exact and case-sensitive. The raw text stays in WearPoint,
                    // so "Head" leaves WearPoint as "Head" but WearPointType as None.
                    if (WearPoint == "head")
                    {
                        WearPointType = Models.Items.WearPoint.Head;
                    }

                    if (WearPoint == "body")
                    {
                        WearPointType = Models.Items.WearPoint.Body;
                    }

                    if (WearPoint == "legs")
                    {
                        WearPointType = Models.Items.WearPoint.Legs;
                    }

                    if (WearPoint == "feet")
                    {
                        WearPointType = Models.Items.WearPoint.Feet;
                    }
                }

                Initialized = true;
            }
        }

        public string WearPoint { get; private set; }
        public WearPoint WearPointType { get; private set; }
        public bool Initialized { get; private set; }
    }
}
