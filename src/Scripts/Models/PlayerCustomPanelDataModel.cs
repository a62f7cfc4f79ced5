/*
 * Icon name and localized title for a custom player panel, read from JSON with string.Empty as
 * each field's default.
 */
using Tools.WorkWithFiles;

namespace Models
{
    public class PlayerCustomPanelDataModel
    {
        public string Icon;
        public string LocalizedTitle;
        public PlayerCustomPanelDataModel(JSONObject json)
        {
            Icon = MyJsonHelper.GetStringField(json, "icon", string.Empty);
            LocalizedTitle = MyJsonHelper.GetStringField(json, "localized_title", string.Empty);
        }
    }
} 
