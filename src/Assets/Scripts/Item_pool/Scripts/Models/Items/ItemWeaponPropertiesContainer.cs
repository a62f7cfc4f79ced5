/*
 * Builds four weapon property sets (hand tools, firearms, explosives, bows) from one item JSON
 * object, so callers read the category they need from a single holder.
 */
using Tools.WorkWithFiles;

namespace Models.Items
{
    public class ItemWeaponPropertiesContainer
    {
        public ItemWeaponPropertiesContainer(JSONObject itemJson)
        {
            // Each set receives the same JSON object, whatever kind of weapon the item is; setters
            // are private, so these four are fixed here.
            HandyToolsProperties = new ItemPropertiesHandyTools(itemJson);
            FireWeaponsProperties = new ItemPropertiesFireWeapons(itemJson);
            ExplosiveProperties = new ItemPropertiesExplosive(itemJson);
            BowProperties = new ItemPropertiesBow(itemJson);
        }
        public ItemPropertiesHandyTools HandyToolsProperties { get; private set; }
        public ItemPropertiesFireWeapons FireWeaponsProperties { get; private set; }
        public ItemPropertiesExplosive ExplosiveProperties { get; private set; }
        public ItemPropertiesBow BowProperties { get; private set; }
    }
}
