/*
 * Reads an item's optional "explosive_properties" block into radius, force and sound values.
 * Initialized is true only when the block exists and all three reads have finished.
 */
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.Items
{
    public class ItemPropertiesExplosive
    {
        public ItemPropertiesExplosive(JSONObject itemJson)
        {
            Initialized = false;

            if (!itemJson.HasField("explosive_properties"))
                return;

            var explosiveInfo = itemJson["explosive_properties"];

            // Unlike the force below, the radius read passes no fallback value.
            MaxRadius = explosiveInfo.GetFloatField("max_radius");
            MaxExplosiveForce = explosiveInfo.GetFloatField("max_force", 0);
            ExplosionSound = explosiveInfo.GetStringField("explosion_sound");


            Initialized = true;
        }

        public float MaxRadius { get; private set; }
        public float MaxExplosiveForce { get; private set; }
        public string ExplosionSound { get; private set; }

        public bool Initialized { get; private set; }
    }
}
