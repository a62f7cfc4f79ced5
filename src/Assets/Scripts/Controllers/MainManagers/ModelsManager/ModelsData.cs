/*
 * Loads the game's static reference data when constructed. Each step fetches a JSON text from the
 * given ReferencesManager, parses it into a JSONObject, and fills public static dictionaries or
 * single static models, keyed by JSON key or by a name inside each entry. Because the collections
 * are static, all code reads the same tables once one ModelsData is built. A second construction
 * writes into them again: keyed entries are overwritten, AllItemsList is appended to, and
 * Transports is replaced. An exception in one step leaves the later tables unfilled.
 */
using System.Collections.Generic;
using Controllers.InventoryData;
using Controllers.MainManagers.GameReferences;
using Models;
using Models.BaseBuildingModels;
using Models.GameSettings;
using Models.MapConstructions;
using Models.PlayerLevel;
using Models.Ratins;
using Models.ShopModels;
using Models.StaticData;
using Models.Transport;
using Tools.WorkWithFiles;
using Controllers.World.Farming;
using Controllers.GameScenesManagement;
using Models.GameWorldData;
using Models.Interactive;
using Models.Items;
using Models.Achievements;

namespace Controllers.MainManagers.ModelsManager
{
    public class ModelsData
    {
        public static EmptyTemplate EmptyTemplate = new EmptyTemplate();

        /// <summary>
        /// Maps every alias in an item's Names to the same ItemBase instance, so one item can be
        /// found under several keys, while AllItemsList holds each loaded item once.
        /// </summary>
        public static Dictionary<string, ItemBase> AllItems = new Dictionary<string, ItemBase>();

        public static List<ItemBase> AllItemsList = new List<ItemBase>();

        public static Dictionary<string, ProducerTemplate> ProducerTemplates = new Dictionary<string, ProducerTemplate>();

        public static Dictionary<string, ConversionRecipe> ConversionRecipe = new Dictionary<string, ConversionRecipe>();

        public static Dictionary<string, BasicLifeFormTemplate> AnimalTemplates = new Dictionary<string, BasicLifeFormTemplate>();

        public static Dictionary<string, PlantModel> PlantTemplates = new Dictionary<string, PlantModel>();

        public static Dictionary<string, BaseBuildingTemplate> BaseBuildingModels = new Dictionary<string, BaseBuildingTemplate>();

        public static Dictionary<string, GameSettingsPreset> GameSettingsPresets = new Dictionary<string, GameSettingsPreset>();

        public static Dictionary<string, AchievementTemplate> Achievements = new Dictionary<string, AchievementTemplate>();

        public static Dictionary<string, RatingTemplate> Ratings = new Dictionary<string, RatingTemplate>();

        public static Dictionary<string, GameSceneData> ScenesData = new Dictionary<string, GameSceneData>();

        public static Dictionary<string, VehicleTemplate> Transports = new Dictionary<string, VehicleTemplate>();

        public static Dictionary<string, TransportDefaultInitData> TransportDefaultInits = new Dictionary<string, TransportDefaultInitData>();

        public static Dictionary<string, ItemStorageTemplate> ItemStorageTypes = new Dictionary<string, ItemStorageTemplate>();

        public static Dictionary<string, SlotRequirementTemplate> SlotRequirements = new Dictionary<string, SlotRequirementTemplate>();

        public static Dictionary<string, PlayerCustomPanelDataModel> CustomPanelViews = new Dictionary<string, PlayerCustomPanelDataModel>();

        public static Dictionary<string, SpriteData> SpritesData = new Dictionary<string, SpriteData>();

        public static Dictionary<string, PetTemplate> Pets = new Dictionary<string, PetTemplate>();

        private ReferencesManager _referencesManager;

        /// <summary>
        /// Stores the references manager for the Init steps and then runs them in this fixed order.
        /// Each step reads only its own reference, and the static properties below stay null until
        /// their step has run.
        /// </summary>
        public ModelsData(ReferencesManager referencesManager)
        {
            _referencesManager = referencesManager;

            InitializeItems();
            InitProducerTemplates();
            InitConversionRecipes();
            InitPlantTemplates();
            InitAnimalTemplates();
            InitBaseBuildingModels();
            InitGameSettingsPresets();
            InitGameWorldData();
            InitPlayerDefaultData();
            InitSocialData();
            InitConstructionLinks();
            InitSceneData();
            InitTransportData();
            InitItemStorageTypesData();
            InitInGameShopData();
            InitSlotRequirements();
            InitPlayerCustomPanelsData();
            InitPetsData();
            InitColorSchemeData();
            InitPlayerLevels();
            InitSpritesData();
        }

        /// <summary>
        /// These properties are filled by steps that build one model each; their private setters
        /// mean only this class replaces them.
        /// </summary>
        public static LevelsData LevelsData { get; private set; }

        public static ConstructionPlacersLinks ConstructionPlacersLinks { get; private set; }

        public static PlayerCommonParameters CommonParameters { get; private set; }

        public static ShopDataModel ShopData { get; private set; }
        public static GameWorldTimeData GameWorldData { get; private set; }

        /// <summary>
        /// Initialize game sprites parameters
        /// </summary>
        private void InitSpritesData()
        {
            // Reads through the References indexer with a fixed key rather than GetReference with
            // a ReferencesNames value. Entries sit under the spritesData section and are keyed by
            // their JSON key.
            var jsonDataObject = new JSONObject(_referencesManager.References["SpritesData"]);
            var items = jsonDataObject["spritesData"].ConvertToDictStringObject();
            foreach (var item in items)
            {
                SpritesData[item.Key] = new SpriteData(item.Value);
            }
        }

        private void InitPlayerDefaultData()
        {
            // PlayerCommonParameters gets the references manager itself and reads its own data
            // from it.
            CommonParameters = new PlayerCommonParameters(_referencesManager);
        }

        /// <summary>
        /// Reads a two-level JSON object, categories and then items, and ignores the category
        /// names. Example: an item whose Names are a and b is added once to AllItemsList and stored
        /// as both AllItems[a] and AllItems[b]. A later item sharing a name replaces the earlier
        /// one in AllItems, but both stay in the list.
        /// </summary>
        public void InitializeItems()
        {
            var jsonDataObject = new JSONObject(_referencesManager.References["Items"]);
            var itemsByCategories = jsonDataObject.ConvertToDictStringObject();
            foreach (var itemsByCategory in itemsByCategories)
            {
                var itemsList = itemsByCategory.Value.ConvertToDictStringObject();
                foreach (var item in itemsList)
                {
                    var model = new ItemBase(item.Value);
                    AllItemsList.Add(model);
                    foreach (var itemKeysName in model.Names)
                    {
                        AllItems[itemKeysName] = model;
                    }
                }
            }
        }

        public void InitProducerTemplates()
        {
            var jsonDataObject =
                new JSONObject(_referencesManager.GetReference(ReferencesNames.ProducerTemplates));
            var itemsList = jsonDataObject["templates"].ConvertToDictStringObject();
            foreach (var item in itemsList)
            {
                ProducerTemplates[item.Key] = new ProducerTemplate(item.Value);
                // Looks up default_prefabs by the same template key, so each template gets its own
                // string list from that section.
                ProducerTemplates[item.Key].DefaultPrefab = jsonDataObject["default_prefabs"].GetListStringField(item.Key);
            }
        }

        public void InitConversionRecipes()
        {
            var jsonDataObject = new JSONObject(_referencesManager.GetReference(ReferencesNames.Recipes));
            var itemsList = jsonDataObject.ConvertToDictStringObject();
            foreach (var item in itemsList)
            {
                // The recipe key is passed into the model as well as used as the dictionary key.
                ConversionRecipe[item.Key] = new ConversionRecipe(item.Key, item.Value);
            }
        }

        public void InitPlantTemplates()
        {
            var jsonDataObject =
                new JSONObject(_referencesManager.GetReference(ReferencesNames.PlantsData));
            var itemsList = jsonDataObject.ConvertToDictStringObject();
            foreach (var item in itemsList)
            {
                // The JSON key is passed to PlantModel as its second argument, after the data.
                PlantTemplates[item.Key] = new PlantModel(item.Value, item.Key);
            }
        }

        public void InitBaseBuildingModels()
        {
            var jsonDataObject =
                new JSONObject(_referencesManager.GetReference(ReferencesNames.BaseBuildings));
            var itemsList = jsonDataObject.ConvertToDictStringObject();
            foreach (var item in itemsList)
            {
                BaseBuildingModels[item.Key] = new BaseBuildingTemplate(item.Value);
            }
        }

        public void InitAnimalTemplates()
        {
            var jsonDataObject =
                new JSONObject(_referencesManager.GetReference(ReferencesNames.Animals));
            var itemsList = jsonDataObject.ConvertToDictStringObject();
            foreach (var item in itemsList)
            {
                AnimalTemplates[item.Key] = new BasicLifeFormTemplate(item.Value);
            }
        }

        public void InitGameSettingsPresets()
        {
            var jsonDataObject =
                new JSONObject(_referencesManager.GetReference(ReferencesNames.GameSettingsPresets));
            var items = jsonDataObject.ConvertToDictStringObject();
            foreach (var item in items)
            {
                GameSettingsPresets[item.Key] = new GameSettingsPreset(item.Value, string.Empty);
            }
        }

        /// <summary>
        /// Initialize achievements & ratings descriptions
        /// </summary>
        public void InitSocialData()
        {
            // One reference holds two sections; achievements are loaded before ratings, and each
            // entry is keyed by its JSON key.
            var jsonDataObject = new JSONObject(_referencesManager.GetReference(ReferencesNames.SocialData));

            var achievementsJsonDict = jsonDataObject["achievements"].ConvertToDictStringObject();

            foreach (var achievementJson in achievementsJsonDict)
            {
                Achievements[achievementJson.Key] = new AchievementTemplate(achievementJson.Value);
            }

            var ratingsJsonDict = jsonDataObject["ratings"].ConvertToDictStringObject();

            foreach (var ratingJson in ratingsJsonDict)
            {
                Ratings[ratingJson.Key] = new RatingTemplate(ratingJson.Value);
            }
        }

        public void InitSceneData()
        {
            var jsonDataObject =
                new JSONObject(_referencesManager.GetReference(ReferencesNames.ScenesData));
            var items = jsonDataObject.ConvertToDictStringObject();
            foreach (var item in items)
            {
                var data = new GameSceneData(item.Value);
                // Entries are keyed by the SceneName read from each entry, not by the JSON key, so
                // two entries with the same SceneName leave only the later one.
                ScenesData[data.SceneName] = data;
            }
        }

        public void InitTransportData()
        {
            var jsonDataObject =
                new JSONObject(_referencesManager.GetReference(ReferencesNames.TransportData));

            // The table is replaced rather than cleared, so code still holding the old dictionary
            // keeps the old contents. TransportDefaultInits is not reset; its keys are only
            // overwritten.
            Transports = new Dictionary<string, VehicleTemplate>();
            
            var boats = jsonDataObject["boats"];
            // Each section is optional: a missing or JSON-null boats, cars or default_init_data
            // section is skipped.
            if (boats != null && !boats.IsNull)
            {
                var boatItemsList = boats.ConvertToDictStringObject();
                foreach (var item in boatItemsList)
                {
                    var model = new VehicleTemplate(item.Value);
                    // Uses Add rather than indexer assignment. Boats and cars share one table
                    // keyed by model Name, so a name repeated in either section throws
                    // ArgumentException.
                    Transports.Add(model.Name, model);
                }
            }

            var cars = jsonDataObject["cars"];
            if (cars != null && !cars.IsNull)
            {
                var carItemsList = cars.ConvertToDictStringObject();
                foreach (var item in carItemsList)
                {
                    var model = new VehicleTemplate(item.Value);
                    Transports.Add(model.Name, model);
                }
            }

            var defaultInit = jsonDataObject["default_init_data"];
            if (defaultInit != null && !defaultInit.IsNull)
            {
                var carDefaultInitDataList = defaultInit.ConvertToDictStringObject();
                foreach (var item in carDefaultInitDataList)
                {
                    TransportDefaultInits[item.Key] = new TransportDefaultInitData(item.Value);
                }
            }
        }

        public void InitItemStorageTypesData()
        {
            var jsonDataObject =
                new JSONObject(_referencesManager.GetReference(ReferencesNames.ItemStorageTypes));
            var items = jsonDataObject.ConvertToDictStringObject();
            foreach (var item in items)
            {
                var model = new ItemStorageTemplate(item.Value);
                // Entries are keyed by the model's TemplateName rather than by the JSON key.
                ItemStorageTypes[model.TemplateName] = model;
            }
        }

        /// <summary>
        /// Initialize game world time data
        /// </summary>
        private void InitGameWorldData()
        {
            var jsonDataObject = new JSONObject(_referencesManager.GetReference(ReferencesNames.GameWorldTimeData));

            // The whole parsed object goes to GameWorldTimeData, and this step only stores the
            // result.
            GameWorldData = new GameWorldTimeData(jsonDataObject);
        }

        private void InitConstructionLinks()
        {
            var jsonDataObject = new JSONObject(_referencesManager.GetReference(ReferencesNames.ConstructionLinksData));
            // Construction placer links are likewise built from the whole parsed object.
            ConstructionPlacersLinks = new ConstructionPlacersLinks(jsonDataObject);
        }

        /// <summary>
        /// Initialize InGame Shop Data
        /// </summary>
        public void InitInGameShopData()
        {
            // A fresh ShopDataModel is created on each run, so earlier money items and product
            // lists are dropped.
            ShopData = new ShopDataModel();

            string moneyShopReference = _referencesManager.GetReference(ReferencesNames.MoneyShop);
            var moneyShopJson = new JSONObject(moneyShopReference);
            var storageJson = moneyShopJson.ConvertToDictStringObject();

            // Each entry under slots becomes one ShopItemMoneyModel, appended to MoneyItems in
            // iteration order.
            var slotsList = storageJson["slots"].ConvertToDictStringObject();

            foreach (var slotJson in slotsList)
            {
                ShopItemMoneyModel moneyModel = new ShopItemMoneyModel(slotJson.Value);
                ShopData.MoneyItems.Add(moneyModel);
            }

            var products = storageJson["placed_products"].ConvertToDictStringObject();

            foreach (var pair in products)
            {
                // Each placed_products entry is a JSON array of strings. Example: a key k mapped
                // to [x, y] yields Items[k] = [x, y], and any earlier list under that key is
                // replaced rather than merged.
                ShopData.Items[pair.Key] = new List<string>();

                foreach (var jsonObject in pair.Value.list)
                {
                    ShopData.Items[pair.Key].Add(jsonObject.str);
                }
            }
        }

        private void InitSlotRequirements()
        {
            var jsonDataObject = new JSONObject(_referencesManager.GetReference(ReferencesNames.SlotRequirements));

            // Templates come from the slot_requirement_templates section and are keyed by their
            // JSON key, as are custom_views and player_pets below.
            var slotsList = jsonDataObject["slot_requirement_templates"].ConvertToDictStringObject();

            foreach (var slotJson in slotsList)
            {
                SlotRequirements[slotJson.Key] = new SlotRequirementTemplate(slotJson.Value);
            }
        }


        private void InitPlayerCustomPanelsData()
        {
            var jsonDataObject = new JSONObject(_referencesManager.GetReference(ReferencesNames.PlayerCustomPanelData));

            var customViewsList = jsonDataObject["custom_views"].ConvertToDictStringObject();

            foreach (var customViewJson in customViewsList)
            {
                CustomPanelViews[customViewJson.Key] = new PlayerCustomPanelDataModel(customViewJson.Value);
            }
        }

        private void InitPetsData()
        {
            var jsonDataObject = new JSONObject(_referencesManager.GetReference(ReferencesNames.PetsData));

            var petsList = jsonDataObject["player_pets"].ConvertToDictStringObject();

            foreach (var petJson in petsList)
            {
                Pets[petJson.Key] = new PetTemplate(petJson.Value);
            }
        }

        private void InitColorSchemeData()
        {
            // Color schemes are handed to the static GameColorSchemesData.Initialize instead of
            // being stored in this class.
            GameColorSchemesData.Initialize(new JSONObject(_referencesManager.GetReference(ReferencesNames.GameColorSchemes)));
        }

        private void InitPlayerLevels()
        {
            // Player level data is built from the PlayerStats reference.
            LevelsData = new LevelsData(new JSONObject(_referencesManager.GetReference(ReferencesNames.PlayerStats)));
        }
    }
}
