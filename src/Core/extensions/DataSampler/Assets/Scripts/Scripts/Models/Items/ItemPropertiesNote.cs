/*
 * Reads an item's optional "note_properties" block. "title_text" goes into Title and
 * "content_text" into Subtitle, each falling back to an empty string.
 */
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.Items
{
    public class ItemPropertiesNote
    {
        public ItemPropertiesNote(JSONObject itemJson)
        {
            Initialized = false;

            if (!itemJson.HasField("note_properties"))
                return;

            var noteInfo = itemJson["note_properties"];

            Title = noteInfo.GetStringField("title_text", string.Empty);
            Subtitle = noteInfo.GetStringField("content_text", string.Empty);

            Initialized = true;
        }


        public string Title { get; private set; }
        public string Subtitle { get; private set; }

        public bool Initialized { get; private set; }
    }
}
