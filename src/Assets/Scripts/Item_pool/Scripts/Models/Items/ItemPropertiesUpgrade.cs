/*
 * Reads an optional upgrade block from an item's JSON. It resolves the named target item through
 * the shared item pool and stores an upgrade level.
 */
using Tools.WorkWithFiles;

namespace Models.Items
{
    public class ItemPropertiesUpgrade
    {
        private const string _jsonName = "upgrade_data";
        private const string _itemToUpgrade = "item_to_upgrade";
        private const string _upgradeLevel = "upgrade_level";

        public ItemPropertiesUpgrade(JSONObject itemJson)
        {
            Initialized = false;
            if (itemJson.HasField(_jsonName))
            {
                JSONObject json = itemJson[_jsonName];
                // The lookup runs inside this constructor, so the pool is queried at that moment.
                // A missing key passes an empty name to GetItem. The level defaults to 0.
                ItemToUpgrade = FactoryManager.ItemBasePool.GetItem(json.GetStringField(_itemToUpgrade, string.Empty));
                UpgradeLevel = json.GetIntField(_upgradeLevel, 0);
                Initialized = true;
            }
        }
        public bool Initialized { get; private set; }
        public ItemBase ItemToUpgrade { get; private set; }
        public int UpgradeLevel { get; private set; }
    }
}
