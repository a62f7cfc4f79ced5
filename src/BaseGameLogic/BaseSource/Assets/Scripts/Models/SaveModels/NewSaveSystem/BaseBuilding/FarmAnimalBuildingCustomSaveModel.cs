/*
 * Persists a farm-animal building's state as a save component: three inventories (animals,
 * products, feed), a save timestamp and optional per-product spawn time strings. GetSerializedJson
 * adds these to the base component JSON, and RestoreFromJson reads them back from the same keys,
 * so the key strings in the two methods must stay in step. The constructor copies StringName into
 * ComponentType.
 */
using System;
using Assets.Scripts.Controllers.BuildingsControllers;
using Assets.Scripts.Models.ItemContainer;
using UnityEngine;

namespace Assets.Scripts.Models.SaveModels.NewSaveSystem.BaseBuilding
{
    public class FarmAnimalBuildingCustomSaveModel : ComponentOfSaveModel
    {
        /// <summary>
        /// Static, so every instance shares this tag; the constructor copies it into ComponentType.
        /// </summary>
        public static string StringName = "farm_animal_building_save_model";

        public InventorySaveModel AmimalInventory;
        public InventorySaveModel ProductInventory;
        public InventorySaveModel FeedInventory;
        public string[] ProductsSpawnTime;
        public DateTime SaveTime;

        public FarmAnimalBuildingCustomSaveModel()
        {
            ComponentType = StringName;
        }

        /// <summary>
        /// Each inventory is rebuilt only when its key is present; otherwise the field keeps its
        /// current value, which is null on a freshly constructed model.
        /// </summary>
        public override void RestoreFromJson(JSONObject componentJson)
        {
            if (componentJson.HasField("AmimalInventory"))
            {
                AmimalInventory = new InventorySaveModel(componentJson["AmimalInventory"]);
            }

            if (componentJson.HasField("ProductInventory"))
            {
                ProductInventory = new InventorySaveModel(componentJson["ProductInventory"]);
            }
            
            if (componentJson.HasField("FeedInventory"))
            {
                FeedInventory = new InventorySaveModel(componentJson["FeedInventory"]);
            }

            // Read without a presence check, and parsed from the round-trip "o" string that
            // GetSerializedJson writes.
            this.SaveTime = Convert.ToDateTime(componentJson["SaveTime"].str);
            if (componentJson.HasField("ProductsSpawnTime") && !componentJson["ProductsSpawnTime"].IsNull)
            {
                var jsonProductTimeArr = componentJson["ProductsSpawnTime"];
                // The array is sized from the JSON array's count, so two stored strings give a
                // length-2 array; a missing or JSON-null entry leaves ProductsSpawnTime unchanged.
                ProductsSpawnTime = new string[jsonProductTimeArr.Count];
                for (int i = 0; i < ProductsSpawnTime.Length; i++)
                {
                    ProductsSpawnTime[i] = jsonProductTimeArr.list[i].str;
                }
            }
        }

        public override JSONObject GetSerializedJson()
        {
            var baseJson = base.GetSerializedJson();
            // All three inventories are serialized without null checks, so each must be set before
            // saving.
            baseJson.AddField("AmimalInventory", AmimalInventory.GetSerializedJson());
            baseJson.AddField("ProductInventory", ProductInventory.GetSerializedJson());
            baseJson.AddField("FeedInventory", FeedInventory.GetSerializedJson());
            baseJson.AddField("SaveTime", SaveTime.ToString("o"));
            // The key is omitted for a null or empty array, and restore then leaves the field
            // null, so an empty array comes back as null rather than length zero.
            if (ProductsSpawnTime != null && ProductsSpawnTime.Length > 0)
            {
                var productTimeJson = new JSONObject(JSONObject.Type.ARRAY);

                foreach (string timeStr in ProductsSpawnTime)
                {
                    productTimeJson.Add(timeStr);
                }

                baseJson.AddField("ProductsSpawnTime", productTimeJson);
            }

            return baseJson;
        }
    }
}
