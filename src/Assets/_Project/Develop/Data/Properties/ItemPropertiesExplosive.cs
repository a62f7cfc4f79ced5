/*
 * Reads the optional "explosive_properties" block into a blast radius, a force and an explosion
 * sound name, and sets Initialized only when the block exists. The JSON key "max_force" feeds the
 * property MaxExplosiveForce, so a search by key name must use the shorter form.
 */
using Tools.WorkWithFiles;

namespace Models.Items
{
    public class ItemPropertiesExplosive
    {
        public ItemPropertiesExplosive(JSONObject itemJson)
        {
            Initialized = false;
            if (itemJson.HasField("explosive_properties"))
            {
                JSONObject json = itemJson["explosive_properties"];
                MaxRadius = MyJsonHelper.GetFloatField(json, "max_radius", 0);
                MaxExplosiveForce = MyJsonHelper.GetFloatField(json, "max_force", 0);
                ExplosionSound = MyJsonHelper.GetStringField(json, "explosion_sound", string.Empty);
                Initialized = true;
            }
        }

        public float MaxRadius { get; private set; }

        public float MaxExplosiveForce { get; private set; }

        public string ExplosionSound { get; private set; }

        public bool Initialized { get; private set; }
    }
}
