/*
 * Describes a readable note and builds one from a JSON item entry: display fields plus a title and
 * a body text. No price, craft or condition fields are read.
 */
using Assets.Scripts.Tools.LockedData;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.Items
{
    public class ItemNote : ItemBase
    {
        public string Title;
        public string Subtitle;

        public ItemNote () : base ()
        {
        }

        public static ItemNote GetModel (JSONObject jsonObj)
        {
            ItemNote item = new ItemNote ();
            item.Names = MyJsonHelper.GetListStringField (jsonObj, "names");
            item.LocalizedName = MyJsonHelper.GetStringField (jsonObj, "localized_name", string.Empty);
            item.Icon = MyJsonHelper.GetStringField (jsonObj, "icon", string.Empty);

            string tempStr = MyJsonHelper.GetStringField (jsonObj, "localized_type", string.Empty);
            if (!string.IsNullOrEmpty (tempStr))
            {
                item.LocalizedType = tempStr;
            }

            // Subtitle is filled from content_text, and both values default to an empty string.
            item.Title = MyJsonHelper.GetStringField (jsonObj, "title_text", string.Empty);
            item.Subtitle = MyJsonHelper.GetStringField (jsonObj, "content_text", string.Empty);

            return item;
        }
    }
}
