/*
 * Reads the optional "fire_weapons_properties" block of an item JSON into an ammo name, sound
 * names, an ammo capacity, a weapon category, a fire mode and a table of upgrade levels.
 * UpgradeLevelData holds one level's attack time and range and is built from each entry of
 * "upgrade_levels"; those entries are then indexed by their own level number. Initialized is true
 * only when the block exists. Otherwise Upgrades stays null, and Category and FireType keep their
 * enums' zero values.
 */
using System.Collections.Generic;
using Tools.WorkWithFiles;

namespace Models.Items
{
    public class UpgradeLevelData
    {
        public UpgradeLevelData(JSONObject itemJson)
        {
            // A missing "level" key reads as 0, and that number then becomes this entry's key in
            // Upgrades.
            Level = MyJsonHelper.GetIntField(itemJson, "level", 0);
            AttackTime = MyJsonHelper.GetFloatField(itemJson, "attack_time", 0);
            ShootRange = MyJsonHelper.GetIntField(itemJson, "shoot_range", 0);
        }

        public int Level { get; private set; }
        public float AttackTime { get; private set; }
        public int ShootRange { get; private set; }
    }

    public class ItemPropertiesFireWeapons
    {
        /// <summary>
        /// This field is public and writable, and inside this class it is set only by
        /// ParseWeaponCategory.
        /// </summary>
        public WeaponCategory Category;
        public Dictionary<int, UpgradeLevelData> Upgrades;

        public ItemPropertiesFireWeapons(JSONObject itemJson)
        {
            Initialized = false;
            if (itemJson.HasField("fire_weapons_properties"))
            {
                JSONObject json = itemJson["fire_weapons_properties"];

                Ammo = MyJsonHelper.GetStringField(json, "ammo", string.Empty);

                ShotSound = MyJsonHelper.GetStringField(json, "shot_sound", string.Empty);
                TailSound = MyJsonHelper.GetStringField(json, "tail_sound", string.Empty);
                EmptySound = MyJsonHelper.GetStringField(json, "empty_sound", string.Empty);
                ReloadSound = MyJsonHelper.GetStringField(json, "reload_sound", string.Empty);
                ShutterSound = MyJsonHelper.GetStringField(json, "shutter_sound", string.Empty);
                MaxAmmo = MyJsonHelper.GetIntField(json, "max_ammo", 0);
                // Both parsers assign properties on this instance directly instead of returning
                // values.
                ParseWeaponCategory(json);
                ParseFireType(json);

                Dictionary<string, JSONObject> upgrade_levels =
                    MyJsonHelper.GetDictStringObject(json, "upgrade_levels");
                // The JSON key of each upgrade entry is ignored, and the level number inside the
                // entry becomes the dictionary key, so {"a": {"level": 2}} ends up at Upgrades[2].
                // Dictionary.Add throws if two entries carry the same level.
                Upgrades = new Dictionary<int, UpgradeLevelData>();
                foreach (var levelPair in upgrade_levels)
                {
                    UpgradeLevelData upgradeLevel = new UpgradeLevelData(levelPair.Value);
                    Upgrades.Add(upgradeLevel.Level, upgradeLevel);
                }

                Initialized = true;
            }
        }

        public string Ammo { get; private set; }

        public string ShotSound { get; private set; }

        public string TailSound { get; private set; }

        public string EmptySound { get; private set; }

        public string ReloadSound { get; private set; }

        public string ShutterSound { get; private set; }

        public FireType FireType { get; private set; }
        public int MaxAmmo { get; private set; }
        public bool Initialized { get; private set; }

        /// <summary>
        /// Unknown, empty or missing "fire_type" text falls back to Single, the same result as
        /// "single". The match is exact and case-sensitive.
        /// </summary>
        private void ParseFireType(JSONObject componentJson)
        {
            string itemCategoryName = MyJsonHelper.GetStringField(componentJson, "fire_type", string.Empty);
            switch (itemCategoryName)
            {
                case "single":
                    FireType = FireType.Single;
                    break;
                case "burst":
                    FireType = FireType.Burst;
                    break;
                case "auto":
                    FireType = FireType.Auto;
                    break;
                default:
                    FireType = FireType.Single;
                    break;
            }
        }

        /// <summary>
        /// Maps "weapon_category" by exact, case-sensitive match; unrecognised or missing text
        /// gives WeaponCategory.None.
        /// </summary>
        private void ParseWeaponCategory(JSONObject componentJson)
        {
            string weaponCategory = MyJsonHelper.GetStringField(componentJson, "weapon_category", string.Empty);
            switch (weaponCategory)
            {
                case "pistol":
                    Category = WeaponCategory.Pistol;
                    break;
                case "rifle":
                    Category = WeaponCategory.Rifle;
                    break;
                case "rocket_launcher":
                    Category = WeaponCategory.RocketLauncher;
                    break;
                case "sniper_rifle":
                    Category = WeaponCategory.SniperRifle;
                    break;
                case "shotgun":
                    Category = WeaponCategory.Shotgun;
                    break;
                case "grenade_launcher":
                    Category = WeaponCategory.GrenadeLauncher;
                    break;
                default:
                    Category = WeaponCategory.None;
                    break;
            }
        }
    }
}
