/*
 * Ordered list of item-name save models. It is built from a list of names or a JSON array, can be
 * extended with more models or names, and is written as a JSON array of {"ItemName": ...} objects.
 */
using System.Collections.Generic;

namespace Models.SaveModels
{
    public class ListItemBaseSaveModel
    {
        public List<ItemBaseSaveModel> Items = new List<ItemBaseSaveModel>();

        public ListItemBaseSaveModel(List<string> items)
        {
            foreach (var itemName in items)
            {
                Items.Add(new ItemBaseSaveModel(itemName));
            }
        }

        /// <summary>
        /// Each array element must contain "ItemName".
        /// </summary>
        public ListItemBaseSaveModel(JSONObject jsonObject)
        {
            foreach (JSONObject itemJsonObject in jsonObject.list)
            {
                Items.Add(new ItemBaseSaveModel(itemJsonObject));
            }
        }

        public void AddItems(List<ItemBaseSaveModel> itemsToAdd)
        {
            // Adds the given model instances to the list.
            Items.AddRange(itemsToAdd);
        }

        /// <summary>
        /// Appends in the given order; duplicate names stay as separate entries.
        /// </summary>
        public void AddItems(List<string> itemsNames)
        {
            foreach (var itemName in itemsNames)
            {
                Items.Add(new ItemBaseSaveModel(itemName));
            }
        }

        public JSONObject GetSerializedJson()
        {
            // The array type matches what the JSON constructor iterates.
            var json = new JSONObject(JSONObject.Type.ARRAY);
            foreach (var itemBaseSaveModel in Items)
            {
                json.Add(itemBaseSaveModel.GetSerializedJson());
            }

            return json;
        }
    }
}
