/*
 * Holds the saved state of one scene: constructions, ground items, base buildings, pre-placed
 * buildings, resource and animal spawn zones, and underfoot resource spawning. The JSON
 * constructor first creates every list empty, then fills the construction, ground item, building
 * and spawn zone lists from their arrays when those keys are present. GetSerializedJson writes
 * each non-null list back as an array under the same key, and writes the underfoot model only when
 * it is set. The scene name comes from the caller and is not part of the JSON.
 */
using System.Collections.Generic;
using Assets.Scripts.Models.MapConstructions;
using Assets.Scripts.Models.SaveModels.NewSaveSystem;
using Assets.Scripts.Models.SaveModels.NewSaveSystem.StaticEnviroment;
using Assets.Scripts.Models.SaveModels.SpawnZone;
using DevionGames.InventorySystem;
using UnityEngine;

namespace Assets.Scripts.Models.SaveModels
{
    public class SceneSaveModel
    {
        /// <summary>
        /// Set only from the constructor argument; GetSerializedJson does not write it, so it must
        /// be supplied again when loading.
        /// </summary>
        public string SceneName;

        public List<ConstructionObjectSaveModel> ConstructionObjects;
        public List<GroundItemSaveModel> GroundItems;
        public List<BaseComponentsSaveModel> EnviromentObjects;
        public List<BaseBuildingSaveModel> BaseBuildingItems;
        public List<PrePlacedBuildingSaveModel> PrePlacedBuildings;
        /// <summary>
        /// Both zone lists use SpawnZoneSaveModel; each zone's PlacersType decides which placer
        /// subclass its entries become.
        /// </summary>
        public List<SpawnZoneSaveModel> ResourceSpawnZoneSaveModels;
        public List<SpawnZoneSaveModel> AnimalSpawnZoneSaveModels;
        /// <summary>
        /// Left null when the scene JSON has no UnderfootResourcesSpawn key, and then omitted on
        /// save.
        /// </summary>
        public UnderfootResourcesSpawnSaveModel UnderfootResourcesSpawnSaveModel;

        public SceneSaveModel(JSONObject sceneSaveJsonObject, string sceneName)
        {
            SceneName = sceneName;
            // The lists are created before any key is checked, so a section missing from the save
            // loads as an empty list rather than null. For example, an object holding only
            // GroundItems with two entries gives GroundItems.Count 2 and every other list empty.
            ConstructionObjects = new List<ConstructionObjectSaveModel>();
            GroundItems = new List<GroundItemSaveModel>();
            BaseBuildingItems = new List<BaseBuildingSaveModel>();
            EnviromentObjects = new List<BaseComponentsSaveModel>();
            PrePlacedBuildings = new List<PrePlacedBuildingSaveModel>();
            ResourceSpawnZoneSaveModels = new List<SpawnZoneSaveModel>();
            AnimalSpawnZoneSaveModels = new List<SpawnZoneSaveModel>();

            // Each section is optional, and HasField guards the .list access; entries are built
            // one per array element in file order.
            if (sceneSaveJsonObject.HasField("ConstructionObjects"))
            {
                foreach (var item in sceneSaveJsonObject["ConstructionObjects"].list)
                {
                    ConstructionObjects.Add(new ConstructionObjectSaveModel(item));
                }
            }

            if (sceneSaveJsonObject.HasField("GroundItems"))
            {
                foreach (var item in sceneSaveJsonObject["GroundItems"].list)
                {
                    GroundItems.Add(new GroundItemSaveModel(item));
                }
            }

            if (sceneSaveJsonObject.HasField("Enviroment"))
            {
                foreach (var item in sceneSaveJsonObject["Enviroment"].list)
                {
                }
            }

            // The JSON key is BaseBuilding, not the field name BaseBuildingItems, and
            // serialization uses the same key.
            if (sceneSaveJsonObject.HasField("BaseBuilding"))
            {
                foreach (var item in sceneSaveJsonObject["BaseBuilding"].list)
                {
                    BaseBuildingItems.Add(new BaseBuildingSaveModel(item));
                }
            }

            if (sceneSaveJsonObject.HasField("PrePlacedBuildings"))
            {
                foreach (var item in sceneSaveJsonObject["PrePlacedBuildings"].list)
                {
                    PrePlacedBuildings.Add(new PrePlacedBuildingSaveModel(item));
                }
            }

            // Resource and animal zones are kept in separate arrays, so they reload into separate
            // lists even though both use the same model type.
            if (sceneSaveJsonObject.HasField("ResourceSpawnZones"))
            {
                foreach (var item in sceneSaveJsonObject["ResourceSpawnZones"].list)
                {
                    ResourceSpawnZoneSaveModels.Add(new SpawnZoneSaveModel(item));
                }
            }

            if (sceneSaveJsonObject.HasField("AnimalSpawnZones"))
            {
                foreach (var item in sceneSaveJsonObject["AnimalSpawnZones"].list)
                {
                    AnimalSpawnZoneSaveModels.Add(new SpawnZoneSaveModel(item));
                }
            }

            if (sceneSaveJsonObject.HasField("UnderfootResourcesSpawn"))
            {
                UnderfootResourcesSpawnSaveModel = new UnderfootResourcesSpawnSaveModel(sceneSaveJsonObject["UnderfootResourcesSpawn"]);
            }
        }

        /// <summary>
        /// Leaves every list and the underfoot model null; GetSerializedJson skips null members, so
        /// such a model writes only what has been assigned.
        /// </summary>
        public SceneSaveModel()
        {
        }

        /// <summary>
        /// A list that is non-null but empty still writes an empty array, so a scene that is loaded
        /// and then saved writes every list key, with empty arrays for sections that were missing
        /// from the file.
        /// </summary>
        public JSONObject GetSerializedJson()
        {
            JSONObject jsonObject = new JSONObject();

            // Each element serializes itself and is appended in list order, which is the order the
            // constructor restores.
            if (ConstructionObjects != null)
            {
                JSONObject constructionItemsArray = new JSONObject(JSONObject.Type.ARRAY);
                foreach (ConstructionObjectSaveModel constructionItem in ConstructionObjects)
                {
                    constructionItemsArray.Add(constructionItem.GetSerializedJson());
                }
                jsonObject.AddField("ConstructionObjects", constructionItemsArray);
            }

            if (GroundItems != null)
            {
                JSONObject groundItemsArray = new JSONObject(JSONObject.Type.ARRAY);
                foreach (GroundItemSaveModel groundItem in GroundItems)
                {
                    groundItemsArray.Add(groundItem.GetSerializedJson());
                }
                jsonObject.AddField("GroundItems", groundItemsArray);
            }

            if (BaseBuildingItems != null)
            {
                JSONObject baseBuildings = new JSONObject(JSONObject.Type.ARRAY);
                foreach (BaseBuildingSaveModel baseBuildingSaveModel in BaseBuildingItems)
                {
                    baseBuildings.Add(baseBuildingSaveModel.GetSerializedJson());
                }
                jsonObject.AddField("BaseBuilding", baseBuildings);
            }

            if (EnviromentObjects != null)
            {
                JSONObject enviromentObjects = new JSONObject(JSONObject.Type.ARRAY);
                foreach (BaseComponentsSaveModel enviromentSaveModel in EnviromentObjects)
                {
                }
                jsonObject.AddField("Enviroment", enviromentObjects);
            }

            if (PrePlacedBuildings != null)
            {
                JSONObject prePlacedBuildings = new JSONObject(JSONObject.Type.ARRAY);
                foreach (PrePlacedBuildingSaveModel prePlacedBuildingSaveModel in PrePlacedBuildings)
                {
                    prePlacedBuildings.Add(prePlacedBuildingSaveModel.GetSerializedJson());
                }
                jsonObject.AddField("PrePlacedBuildings", prePlacedBuildings);
            }

            //Ресурсы

            if (ResourceSpawnZoneSaveModels != null)
            {
                JSONObject spawnZonesJsonArray = new JSONObject(JSONObject.Type.ARRAY);
                foreach (SpawnZoneSaveModel spawnZoneSaveModel in ResourceSpawnZoneSaveModels)
                {
                    spawnZonesJsonArray.Add(spawnZoneSaveModel.GetSerializedJson());
                }
                jsonObject.AddField("ResourceSpawnZones", spawnZonesJsonArray);
            }

            if (AnimalSpawnZoneSaveModels != null)
            {
                JSONObject animalSpawnZonesJsonArray = new JSONObject(JSONObject.Type.ARRAY);
                foreach (SpawnZoneSaveModel animalSpawnZoneSaveModel in AnimalSpawnZoneSaveModels)
                {
                    animalSpawnZonesJsonArray.Add(animalSpawnZoneSaveModel.GetSerializedJson());
                }
                jsonObject.AddField("AnimalSpawnZones", animalSpawnZonesJsonArray);
            }


            // Written as a nested object rather than an array, mirroring how the constructor reads
            // it.
            if (UnderfootResourcesSpawnSaveModel != null)
            {
                jsonObject.AddField("UnderfootResourcesSpawn", UnderfootResourcesSpawnSaveModel.GetSerializedJson());
            }

            return jsonObject;
        }
    }
}
