/*
 * Reads an item's optional "fire_weapons_properties" block into ammo, sound and capacity values.
 * It also maps the "weapon_category" text to a WeaponCategory and builds a per-level upgrade
 * table. Each entry of "upgrade_levels" becomes an UpgradeLevelData, keyed by that entry's own
 * "level" field. Category and Upgrades are public fields that are assigned only when the block
 * exists, so Upgrades stays null for an item without it. Initialized becomes true only after the
 * upgrade table has been built.
 */
using System.Collections.Generic;
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;

namespace Assets.Scripts.Models.Items
{
    /// <summary>
    /// Holds one entry of "upgrade_levels": its Level decides where the entry lands in
    /// ItemPropertiesFireWeapons.Upgrades, with the attack time and range stored beside it.
    /// </summary>
    public class UpgradeLevelData
    {
        public UpgradeLevelData(JSONObject itemJson)
        {
            Level = itemJson.GetIntField("level");
            AttackTime = itemJson.GetFloatField("attack_time");
            ShootRange = itemJson.GetIntField("shoot_range");
        }

        public int Level { get; private set; }
        public float AttackTime { get; private set; }
        public int ShootRange { get; private set; }
    }

    public class ItemPropertiesFireWeapons
    {
        public WeaponCategory Category;
        public Dictionary<int, UpgradeLevelData> Upgrades;

        public ItemPropertiesFireWeapons(JSONObject itemJson)
        {
            Initialized = false;

            if (!itemJson.HasField("fire_weapons_properties"))
                return;

            var fireWeaponInfo = itemJson["fire_weapons_properties"];

            Ammo = fireWeaponInfo.GetStringField("ammo");
            ShotSound = fireWeaponInfo.GetStringField("shot_sound", string.Empty);
            EmptySound = fireWeaponInfo.GetStringField("empty_sound", string.Empty);
            ReloadSound = fireWeaponInfo.GetStringField("reload_sound", string.Empty);        
            MaxAmmo = fireWeaponInfo.GetIntField("max_ammo");

            string categoryString = fireWeaponInfo.GetStringField("weapon_category", string.Empty);
            // The match is exact and case-sensitive. A missing category (empty fallback), "Pistol"
            // or any unlisted text leaves None.
            Category = WeaponCategory.None;
            if (categoryString == "pistol")
                Category = WeaponCategory.Pistol;
            else if (categoryString == "rifle")
                Category = WeaponCategory.Rifle;
            else if (categoryString == "rocket_launcher")
                Category = WeaponCategory.RocketLauncher;

            // The keys of the upgrade_levels object are ignored, and only each value's "level"
            // field picks the dictionary key. Dictionary.Add throws on a repeated level, so two
            // entries with level 2 stop the constructor before Initialized is set.
            var allUpgrades = fireWeaponInfo.GetDictStringObject("upgrade_levels");
            Upgrades = new Dictionary<int, UpgradeLevelData>();
            foreach(var aUpgrade in allUpgrades)
            {
                var data = new UpgradeLevelData(aUpgrade.Value);
                Upgrades.Add(data.Level, data);
            }

            Initialized = true;
        }

        public string Ammo { get; private set; }
        public string ShotSound { get; private set; }
        public string EmptySound { get; private set; }
        public string ReloadSound { get; private set; }
        public int MaxAmmo { get; private set; }

        public bool Initialized { get; private set; }
    }
}
