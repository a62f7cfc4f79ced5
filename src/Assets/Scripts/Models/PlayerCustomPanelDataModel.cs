/*
 * Holds the icon name and localized title of a player custom panel, read from a JSON object with
 * string.Empty passed as the fallback for each field.
 */
#region using directives

using Assets.Scripts.Tools.WorkWithFiles;

#endregion

namespace Assets.Scripts.Models
{
    public class PlayerCustomPanelDataModel
    {
        /// <summary>
        /// Конструктор из json
        /// </summary>
        /// <param name="json"></param>
        public PlayerCustomPanelDataModel(JSONObject json)
        {
            Icon = MyJsonHelper.GetStringField(json, "icon", string.Empty);
            LocalizedTitle = MyJsonHelper.GetStringField(json, "localized_title", string.Empty);
        }

        /// <summary>
        /// Иконка
        /// </summary>
        public string Icon;

        public string LocalizedTitle;
    }
}
