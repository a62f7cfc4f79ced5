/*
 * Holds everything saved for one scene: construction objects, ground items, base buildings,
 * pre-placed buildings, resource and animal spawn zones, environment data and underfoot resource
 * spawning. The JSON constructor fills each member from an optional key. GetSerializedJson writes
 * each non-null member back under the same key, so a scene round-trips through one JSON object.
 * SceneName is not part of that object; the caller supplies it when reading.
 */
using Models.MapConstructions;
using Models.SaveModels.NewSaveSystem.StaticEnviroment;
using System;
using System.Collections.Generic;
using Models.SaveModels.SpawnZone;

namespace Models.SaveModels
{
    public class SceneSaveModel
    {
        public string SceneName;
        public List<ConstructionObjectSaveModel> ConstructionObjects;
        public List<GroundItemSaveModel> GroundItems;
        public List<BaseBuildingSaveModel> BaseBuildingItems;
        public List<PrePlacedBuildingSaveModel> PrePlacedBuildings;
        public List<SpawnZoneSaveModel> ResourceSpawnZoneSaveModels;
        public List<SpawnZoneSaveModel> AnimalSpawnZoneSaveModels;
        public UnderfootResourcesSpawnSaveModel UnderfootResourcesSpawnSaveModel;
        public EnviromentDataSaveModel EnviromentDataSaveModel;

        /// <summary>
        /// Every list starts empty before the JSON is read, so a key that is absent from the save
        /// yields an empty list, never null. The two single-object members stay null when their
        /// keys are absent.
        /// </summary>
        public SceneSaveModel(JSONObject sceneSaveJsonObject, string sceneName)
        {
            SceneName = sceneName;
            ConstructionObjects = new List<ConstructionObjectSaveModel>();
            GroundItems = new List<GroundItemSaveModel>();
            BaseBuildingItems = new List<BaseBuildingSaveModel>();
            PrePlacedBuildings = new List<PrePlacedBuildingSaveModel>();
            ResourceSpawnZoneSaveModels = new List<SpawnZoneSaveModel>();
            AnimalSpawnZoneSaveModels = new List<SpawnZoneSaveModel>();
            if (sceneSaveJsonObject.HasField("ConstructionObjects"))
            {
                foreach (JSONObject item in sceneSaveJsonObject["ConstructionObjects"].list)
                {
                    ConstructionObjects.Add(new ConstructionObjectSaveModel(item));
                }
            }
            if (sceneSaveJsonObject.HasField("GroundItems"))
            {
                foreach (JSONObject item in sceneSaveJsonObject["GroundItems"].list)
                {
                    GroundItems.Add(new GroundItemSaveModel(item));
                }
            }
            // The environment data lives under "Enviroment", spelled this way in both reading and
            // writing; the two must stay identical for saved scenes to load.
            if (sceneSaveJsonObject.HasField("Enviroment"))
            {
                EnviromentDataSaveModel = new EnviromentDataSaveModel(sceneSaveJsonObject["Enviroment"]);
            }
            // Base buildings are stored under "BaseBuilding", not under the field name
            // BaseBuildingItems.
            if (sceneSaveJsonObject.HasField("BaseBuilding"))
            {
                foreach (JSONObject item in sceneSaveJsonObject["BaseBuilding"].list)
                {
                    BaseBuildingItems.Add(new BaseBuildingSaveModel(item));
                }
            }
            if (sceneSaveJsonObject.HasField("PrePlacedBuildings"))
            {
                foreach (JSONObject item in sceneSaveJsonObject["PrePlacedBuildings"].list)
                {
                    PrePlacedBuildings.Add(new PrePlacedBuildingSaveModel(item));
                }
            }
            // Resource and animal zones share SpawnZoneSaveModel. The placer type each zone builds
            // comes from the zone's own PlacersType, not from the list the zone sits in.
            if (sceneSaveJsonObject.HasField("ResourceSpawnZones"))
            {
                foreach (JSONObject item in sceneSaveJsonObject["ResourceSpawnZones"].list)
                {
                    ResourceSpawnZoneSaveModels.Add(new SpawnZoneSaveModel(item));
                }
            }
            if (sceneSaveJsonObject.HasField("AnimalSpawnZones"))
            {
                foreach (JSONObject item in sceneSaveJsonObject["AnimalSpawnZones"].list)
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
        /// Leaves all members null. GetSerializedJson skips null members, so a default instance
        /// serializes to an empty JSON object.
        /// </summary>
        public SceneSaveModel() { }

        /// <summary>
        /// Each list is written as a JSON array, even when empty, and reading an empty array back
        /// gives an empty list, so only null members drop out of the output. Fields are written in
        /// a different order than the constructor reads them; this does not matter because members
        /// are looked up by key.
        /// </summary>
        public JSONObject GetSerializedJson()
        {
            JSONObject json = new JSONObject();

            if (ConstructionObjects != null)
            {
                JSONObject savedConstructionObj = new JSONObject(JSONObject.Type.ARRAY);
                foreach (var constructionObject in ConstructionObjects)
                {
                    savedConstructionObj.Add(constructionObject.GetSerializedJson());
                }

                json.AddField("ConstructionObjects", savedConstructionObj);
            }

            if(GroundItems != null)
            {
                JSONObject savedGroundItemsJson = new JSONObject(JSONObject.Type.ARRAY);
                foreach (GroundItemSaveModel item in GroundItems)
                {
                    savedGroundItemsJson.Add(item.GetSerializedJson());
                }

                json.AddField("GroundItems", savedGroundItemsJson);
            }

            if (BaseBuildingItems != null)
            {
                JSONObject savedBaseBuildingJson = new JSONObject(JSONObject.Type.ARRAY);
                foreach (var item in BaseBuildingItems)
                {
                    savedBaseBuildingJson.Add(item.GetSerializedJson());
                }

                json.AddField("BaseBuilding", savedBaseBuildingJson);
            }

            // Environment data is a single object, so it is written directly rather than wrapped
            // in an array.
            if (EnviromentDataSaveModel != null)
            {
                json.AddField("Enviroment", EnviromentDataSaveModel.GetSerializedJson());
            }

            if(PrePlacedBuildings != null)
            {
                JSONObject savedPrePlacedBuildingsJson = new JSONObject(JSONObject.Type.ARRAY);
                foreach (var item in PrePlacedBuildings)
                {
                    savedPrePlacedBuildingsJson.Add(item.GetSerializedJson());
                }
                json.AddField("PrePlacedBuildings", savedPrePlacedBuildingsJson);
            }

            // Example: a loaded scene with two resource zones and no animal zones writes a
            // two-element "ResourceSpawnZones" array and an empty "AnimalSpawnZones" array.
            if (ResourceSpawnZoneSaveModels != null)
            {
                JSONObject resourceSpawnZoneJson = new JSONObject(JSONObject.Type.ARRAY);
                foreach (var item in ResourceSpawnZoneSaveModels)
                {
                    resourceSpawnZoneJson.Add(item.GetSerializedJson());
                }
                json.AddField("ResourceSpawnZones", resourceSpawnZoneJson);
            }

            if (AnimalSpawnZoneSaveModels != null)
            {
                JSONObject animalSpawnZoneJson = new JSONObject(JSONObject.Type.ARRAY);
                foreach (var item in AnimalSpawnZoneSaveModels)
                {
                    animalSpawnZoneJson.Add(item.GetSerializedJson());
                }
                json.AddField("AnimalSpawnZones", animalSpawnZoneJson);
            }

            // Written only when present, matching the constructor, which leaves this member null
            // when its key is missing.
            if (UnderfootResourcesSpawnSaveModel != null)
            {
                json.AddField("UnderfootResourcesSpawn", UnderfootResourcesSpawnSaveModel.GetSerializedJson());
            }
            
            return json;
        }
    }
}
