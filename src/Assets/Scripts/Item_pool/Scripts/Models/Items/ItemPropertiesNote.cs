/*
 * Reads an optional note block from an item's JSON into a title and a body text. If the block is
 * absent, both strings stay null and Initialized stays false. If it is present, a missing key
 * falls back to an empty string.
 */
using Tools.WorkWithFiles;

namespace Models.Items
{
    public class ItemPropertiesNote
    {
        private const string _jsonName = "note_properties";
        private const string _title = "title_text";
        private const string _subtitle = "content_text";

        public ItemPropertiesNote(JSONObject itemJson)
        {
            Initialized = false;
            if (itemJson.HasField(_jsonName))
            {
                JSONObject json = itemJson[_jsonName];
                Title = json.GetStringField(_title, string.Empty);
                Subtitle = json.GetStringField(_subtitle, string.Empty);
                Initialized = true;
            }
        }

        public string Title { get; private set; }
        public string Subtitle { get; private set; }
        public bool Initialized { get; private set; }
    }
}
