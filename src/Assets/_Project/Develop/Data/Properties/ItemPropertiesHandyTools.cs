/*
 * Reads the optional "handy_tool_properties" block into an attack time, mining settings and five
 * sound names. Initialized is true only when the block exists; otherwise all values keep their
 * type defaults.
 */
using Tools.WorkWithFiles;

namespace Models.Items
{
    public class ItemPropertiesHandyTools
    {
        public ItemPropertiesHandyTools(JSONObject itemJson)
        {
            Initialized = false;
            if (itemJson.HasField("handy_tool_properties"))
            {
                JSONObject json = itemJson["handy_tool_properties"];
                AttackTime = MyJsonHelper.GetFloatField(json, "attack_time", 0);
                IsMining = MyJsonHelper.GetBoolField(json, "is_mining", false);
                // Inside the block, both mining factors fall back to 1 when their keys are
                // missing. When the whole block is absent, they stay at the float default of 0, so
                // these two cases give different values.
                StoneMiningFactor = MyJsonHelper.GetFloatField(json, "stone_mining_factor", 1);
                WoodMiningFactor = MyJsonHelper.GetFloatField(json, "wood_mining_factor", 1);

                AttackAirSound = MyJsonHelper.GetStringField(json, "attack_air_sound", string.Empty);
                AttackWoodSound = MyJsonHelper.GetStringField(json, "attack_wood_sound", string.Empty);
                AttackStoneSound = MyJsonHelper.GetStringField(json, "attack_stone_sound", string.Empty);
                AttackBodySound = MyJsonHelper.GetStringField(json, "attack_body_sound", string.Empty);
                CustomSound = MyJsonHelper.GetStringField(json, "custom_sound", string.Empty);

                Initialized = true;
            }
        }

        public float AttackTime { get; private set; }

        public bool IsMining { get; private set; }

        public float StoneMiningFactor { get; private set; }

        public float WoodMiningFactor { get; private set; }

        public string AttackAirSound { get; private set; }

        public string AttackWoodSound { get; private set; }

        public string AttackStoneSound { get; private set; }

        public string AttackBodySound { get; private set; }

        public string CustomSound { get; private set; }

        public bool Initialized { get; private set; }
    }
}
