/*
 * Holds a storage template read from JSON: the name, the localized name, the slot count and a
 * custom view data key. The slot count is 0 when the field is absent, and the key falls back to
 * default_view.
 */
using Tools.WorkWithFiles;

namespace Models
{
    public class ItemStorageTemplate : TemplateBase
    {
        public ItemStorageTemplate(JSONObject json)
        {
            TemplateName = MyJsonHelper.GetStringField(json, "name");
            TemplateNameLocalized = MyJsonHelper.GetStringField(json, "localized_name");

            SlotsAmount = MyJsonHelper.GetIntField(json, "slots_amount", 0);

            CustomViewData = MyJsonHelper.GetStringField(
                                    json, 
                                    "custom_view_data", 
                                    "default_view");
        }

        public string TemplateName { get; set; }
        public string TemplateNameLocalized { get; set; }
        public int SlotsAmount { get; set; }

        public string CustomViewData { get; set; }
    }
}
