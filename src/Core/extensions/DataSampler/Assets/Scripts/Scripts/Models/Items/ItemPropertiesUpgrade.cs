/*
 * Reads an item's optional "upgrade_data" block. It resolves "item_to_upgrade" to an ItemBase
 * through FactoryManager.ItemBasePool while this object is being built, and stores the target
 * upgrade level.
 */
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;

namespace Assets.Scripts.Models.Items
{
    public class ItemPropertiesUpgrade
    {
        public ItemPropertiesUpgrade(JSONObject itemJson)
        {
            Initialized = false;

            if (!itemJson.HasField("upgrade_data"))
                return;

            var upgradeJson = itemJson["upgrade_data"];
            ItemToUpgrade = FactoryManager.ItemBasePool.GetItem(upgradeJson.GetStringField("item_to_upgrade"));
            UpgradeLevel = upgradeJson.GetIntField("upgrade_level");
            Initialized = true;
        }

        public bool Initialized { get; private set; }
        public ItemBase ItemToUpgrade { get; private set; }
        public int UpgradeLevel { get; private set; }
    }
}
