/*
 * Saves a farm animal building's own state as one component of a larger save model: animal,
 * product and feed inventories, a save time, and one spawn-time string per product. The
 * constructor tags ComponentType with StringName so this component can be told apart from others.
 * RestoreFromJson and GetSerializedJson use the same keys, so serialized data reads back into the
 * same fields.
 */
using System;
using Tools.WorkWithFiles;

namespace Models.SaveModels.NewSaveSystem.BaseBuilding
{
    public class FarmAnimalBuildingCustomSaveModel : ComponentOfSaveModel
    {
        /// <summary>
        /// Type key for this component, copied into ComponentType by the constructor.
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
        /// An inventory whose key is absent stays null, and ProductsSpawnTime stays null when its
        /// key is missing or holds JSON null.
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

            SaveTime = Convert.ToDateTime(componentJson["SaveTime"].str);

            // Elements are copied in order by their str value, so a saved array of three
            // timestamps restores as a three-element array.
            if (componentJson.HasField("ProductsSpawnTime") && !componentJson["ProductsSpawnTime"].IsNull)
            {
                var productsSpawnTimeJson = componentJson["ProductsSpawnTime"];
                ProductsSpawnTime = new string[productsSpawnTimeJson.Count];
                for (int i = 0; i < ProductsSpawnTime.Length; i++)
                {
                    ProductsSpawnTime[i] = productsSpawnTimeJson.list[i].str;
                }
            }
        }

        /// <summary>
        /// Starts from the base component JSON and appends this component's fields; each
        /// inventory's GetSerializedJson is called, so all three must be set before saving.
        /// </summary>
        public override JSONObject GetSerializedJson()
        {
            var baseJson = base.GetSerializedJson();
            baseJson.AddField("AmimalInventory", AmimalInventory.GetSerializedJson());
            baseJson.AddField("ProductInventory", ProductInventory.GetSerializedJson());
            baseJson.AddField("FeedInventory", FeedInventory.GetSerializedJson());
            // Written in the round-trip "o" format that RestoreFromJson parses back.
            baseJson.AddField("SaveTime", SaveTime.ToString("o"));
            // A null or empty array writes no ProductsSpawnTime key, which RestoreFromJson then
            // reads back as a null array rather than an empty one.
            if (ProductsSpawnTime != null && ProductsSpawnTime.Length > 0)
            {
                var timers = new JSONObject(JSONObject.Type.ARRAY);
                foreach (var spawnTime in ProductsSpawnTime)
                {
                    timers.Add(spawnTime);
                }

                baseJson.AddField("ProductsSpawnTime", timers);
            }


            return baseJson;
        }
    }
}
