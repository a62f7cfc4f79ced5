/*
 * Holds a sprite name and its atlas name, read from JSON, with an empty string as the default for
 * each.
 */
using Tools.WorkWithFiles;

namespace Models.StaticData
{
    public class SpriteData
    {
        public SpriteData(JSONObject json)
        {
            SpriteName = MyJsonHelper.GetStringField(json, "sprite_name", string.Empty);
            AtlasName = MyJsonHelper.GetStringField(json, "atlas_name", string.Empty);
        }
        public string SpriteName { get; set; }
        public string AtlasName { get; set; }
    }
}
