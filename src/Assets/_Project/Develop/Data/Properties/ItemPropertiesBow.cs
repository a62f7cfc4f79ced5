/*
 * Reads the optional "bow_properties" block of an item JSON into an ammo name, a shoot range, an
 * ammo capacity, an attack time and two sound names. Initialized is set to true only after every
 * field has been read from that block. When the block is absent, each property keeps its type
 * default (null strings, zero numbers), so callers should check Initialized before using the
 * values.
 */
using Tools.WorkWithFiles;

namespace Models.Items
{
    public class ItemPropertiesBow
    {
        public ItemPropertiesBow(JSONObject itemJson)
        {
            Initialized = false;
            if (itemJson.HasField("bow_properties"))
            {
                JSONObject json = itemJson["bow_properties"];

                Ammo = MyJsonHelper.GetStringField(json, "ammo", string.Empty);
                ShootRange = MyJsonHelper.GetIntField(json, "shoot_range", 0);
                MaxAmmo = MyJsonHelper.GetIntField(json, "max_ammo", 0);
                AttackTime = MyJsonHelper.GetFloatField(json, "attack_time", 0);
                PrepareSound = MyJsonHelper.GetStringField(json, "prepare_sound", string.Empty);
                ShotSound = MyJsonHelper.GetStringField(json, "shot_sound", string.Empty);
                Initialized = true;
            }
        }

        public string Ammo { get; private set; }

        public int ShootRange { get; private set; }

        public int MaxAmmo { get; private set; }

        public float AttackTime { get; private set; }

        public string PrepareSound { get; private set; }

        public string ShotSound { get; private set; }

        public bool Initialized { get; private set; }
    }
}
