/*
 * Stores a processing station's fuel and processed item names, its burn and conversion timers and
 * a progress flag, and converts them to and from JSON.
 */
using UnityEngine;

namespace Models.SaveModels {
    public class ItemProcessingSaveModel {
        public string ItemFuel;
        public string ItemProcessing;

        public float FullFuelBurnTime;
        public float CurrentFuelBurnTime;
        public float FullResourceConversionTime;
        public float CurrentResourceConversionTime;
        public bool OnProgress;

        public ItemProcessingSaveModel() {
        }

        /// <summary>
        /// A missing item key leaves the field null, and the "none" marker also loads as null, so
        /// null and empty names both come back as null.
        /// </summary>
        public ItemProcessingSaveModel(JSONObject jsonObject) {
            if (jsonObject.HasField("ItemFuel")) {
                var item = jsonObject["ItemFuel"].str;
                if (item == "none") {
                    ItemFuel = null;
                }
                else {
                    ItemFuel = item;
                }
            }

            if (jsonObject.HasField("ItemProcessing")) {
                var item = jsonObject["ItemProcessing"].str;
                if (item == "none") {
                    ItemProcessing = null;
                }
                else {
                    ItemProcessing = item;
                }
            }

            // Timers and the progress flag are read straight through .n and .b without checking
            // that the keys exist.
            FullFuelBurnTime = jsonObject["FullFuelBurnTime"].n;
            CurrentFuelBurnTime = jsonObject["CurrentFuelBurnTime"].n;
            FullResourceConversionTime = jsonObject["FullResourceConversionTime"].n;
            CurrentResourceConversionTime = jsonObject["CurrentResourceConversionTime"].n;
            OnProgress = jsonObject["OnProgress"].b;
        }

        public JSONObject GetSerializedJson() {
            var json = new JSONObject();

            // Null or empty names are saved as the "none" marker, e.g. ItemFuel = "" is written as
            // "none" and loads back as null.
            if (!string.IsNullOrEmpty(ItemFuel)) {
                json.AddField("ItemFuel", ItemFuel);
            }
            else {
                json.AddField("ItemFuel", "none");
            }

            if (!string.IsNullOrEmpty(ItemProcessing)) {
                json.AddField("ItemProcessing", ItemProcessing);
            }
            else {
                json.AddField("ItemProcessing", "none");
            }

            // The write order differs from the read order, which doesn't matter because every
            // field is read back by key.
            json.AddField("CurrentFuelBurnTime", CurrentFuelBurnTime);
            json.AddField("FullFuelBurnTime", FullFuelBurnTime);
            json.AddField("CurrentResourceConversionTime", CurrentResourceConversionTime);
            json.AddField("FullResourceConversionTime", FullResourceConversionTime);

            json.AddField("OnProgress", OnProgress);

            return json;
        }
    }
}
