/*
 * Reads an item's optional "handy_tool_properties" block: attack time, a mining flag, separate
 * stone and wood mining factors, and four attack sounds for air, wood, stone and body hits. When
 * the block is missing, Initialized stays false and all values keep their defaults.
 */
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.Items
{
    public class ItemPropertiesHandyTools
    {
        public ItemPropertiesHandyTools(JSONObject itemJson)
        {
            Initialized = false;

            if (!itemJson.HasField("handy_tool_properties"))
                return;

            var handyInfo = itemJson["handy_tool_properties"];

            // AttackTime passes no fallback, unlike every other field here.
            AttackTime = handyInfo.GetFloatField("attack_time");
            IsMining = handyInfo.GetBoolField("is_mining", false);
            // Both mining factors fall back to 1 rather than 0 when absent. Each sound falls back
            // to an empty string.
            StoneMiningFactor = handyInfo.GetFloatField("stone_mining_factor", 1);
            WoodMiningFactor = handyInfo.GetFloatField("wood_mining_factor", 1);
            AttackAirSound = handyInfo.GetStringField("attack_air_sound", string.Empty);
            AttackWoodSound = handyInfo.GetStringField("attack_wood_sound", string.Empty);
            AttackStoneSound = handyInfo.GetStringField("attack_stone_sound", string.Empty);
            AttackBodySound = handyInfo.GetStringField("attack_body_sound", string.Empty);

            Initialized = true;
        }


        public float AttackTime { get; private set; }
        public bool IsMining { get; private set; }
        public float StoneMiningFactor { get; private set; }
        public float WoodMiningFactor { get; private set; }
        public string AttackAirSound { get; private set; }
        public string AttackWoodSound { get; private set; }
        public string AttackStoneSound { get; private set; }
        public string AttackBodySound { get; private set; }

        public bool Initialized { get; private set; }
    }
}
