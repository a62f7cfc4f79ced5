/*
 * Loads the game's reference data from JSON text held by the GameManager's references manager into
 * static dictionaries that the rest of the game reads by string key. Initialize stores the manager
 * and then runs the loaders in a fixed order: items and shop packages, producer templates, plant
 * templates, animal templates, settings presets, then world time data. Each loader parses one
 * reference with JSONObject and builds one model per JSON key, using that model type's GetModel or
 * its constructor. The tables are static and filled by keyed assignment, so calling Initialize
 * again overwrites entries that share a key but keeps entries whose keys no longer appear in the
 * data.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.GameReferences;
using Assets.Scripts.Controllers.World.Farming;
using Assets.Scripts.Models;
using Assets.Scripts.Models.GameSettings;
using Assets.Scripts.Models.GameWorldData;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.Items.SpecialItems;
using Assets.Scripts.WorkWithFiles;
using DevionGames;

namespace Assets.Scripts.Controllers.ModelsManager
{
    public class ModelsData
    {
        /// <summary>
        /// Two-level table. The outer key is the JSON category name, such as "tools", "firearms" or
        /// "special", and the inner key is the item's key within that category. Each loaded
        /// category's inner dictionary is replaced as a whole on every load.
        /// </summary>
        public static Dictionary<string, Dictionary<string, ItemBase>> Items = new Dictionary<string, Dictionary<string, ItemBase>>();

        /// <summary>
        /// Flat lookup from every name in an item's Names to that item's model, filled after all
        /// categories are loaded. If two items share a name, the one enumerated later from Items
        /// overwrites the earlier one, so the result depends on dictionary enumeration order.
        /// </summary>
        public static Dictionary<string, ItemBase> AllItems = new Dictionary<string, ItemBase>();

        /// <summary>
        /// Filled by InitProducerTemplates. Each template also receives a DefaultPrefab taken from
        /// the same JSON reference.
        /// </summary>
        public static Dictionary<string, ProducerTemplate> ProducerTemplates = new Dictionary<string, ProducerTemplate>();

        public static Dictionary<string, AnimalTemplate> AnimalTemplates = new Dictionary<string, AnimalTemplate>(); 

        /// <summary>
        /// Keyed by plant id. The same id is also passed into each PlantModel.
        /// </summary>
        public static Dictionary<string, PlantModel> PlantTemplates = new Dictionary<string, PlantModel>();

        public static Dictionary<string, GameSettingsPreset> GameSettingsPresets = new Dictionary<string, GameSettingsPreset>();
        
        /// <summary>
        /// Shop packages live only here, not in Items, so AllItems never indexes them.
        /// </summary>
        public static Dictionary<string, ItemShopPackageOfItems> ShopItems = new Dictionary<string, ItemShopPackageOfItems>();

        /// <summary>
        /// Null until InitGameWorldData has run. A reload replaces the whole object rather than
        /// merging into it.
        /// </summary>
        public static GameWorldTimeData GameWorldData;

        /// <summary>
        /// Every loader reads references through this field. Calling a public loader directly
        /// before Initialize has set it fails with a null reference.
        /// </summary>
        private GameManager _gameManager;

        public ModelsData()
        {
            
        }

        /// <summary>
        /// The loaders run in sequence, so an exception in one stops all the later ones. Their
        /// tables then keep whatever they held before the call.
        /// </summary>
        public void Initialize(GameManager gameManager)
        {
            _gameManager = gameManager;

            InitializeItems();
            InitProducerTemplates();
            InitPlantTemplates();
            InitAnimalTemplates();
            InitGameSettingsPresets();
            InitGameWorldData();
        }

        public void InitializeItems()
        {
            // The item text is read by indexing References with the literal "Items". The other
            // loaders go through GetReference with a ReferencesNames value instead.
            var itemsModel = new JSONObject(_gameManager.ReferencesManager.References["Items"]);
            
            // Every category block below follows the same pattern: convert the category's JSON
            // object into key-to-JSON pairs, build a fresh dictionary by calling that category's
            // GetModel for each pair, then store it under the category name. A new category needs
            // its own block here, and AllItems picks it up automatically at the end.
            var dictObjectItems = itemsModel["tools"].ConvertToDictStringObject();
            var dictItems = new Dictionary<string, ItemBase>();
            foreach (var p in dictObjectItems)
            {
                dictItems[p.Key] = ItemTool.GetModel(p.Value);
            }
            Items["tools"] = dictItems;

            dictObjectItems = itemsModel["firearms"].ConvertToDictStringObject();
            dictItems = new Dictionary<string, ItemBase>();
            foreach (var p in dictObjectItems)
            {
                dictItems[p.Key] = ItemFirearm.GetModel(p.Value);
            }
            Items["firearms"] = dictItems;
            
            dictObjectItems = itemsModel["ammo"].ConvertToDictStringObject();
            dictItems = new Dictionary<string, ItemBase>();
            foreach (var p in dictObjectItems)
            {
                dictItems[p.Key] = ItemAmmo.GetModel(p.Value);
            }
            Items["ammo"] = dictItems;
            
            dictObjectItems = itemsModel["furniture"].ConvertToDictStringObject();
            dictItems = new Dictionary<string, ItemBase>();
            foreach (var p in dictObjectItems)
            {
                dictItems[p.Key] = ItemFurniture.GetModel(p.Value);
            }
            Items["furniture"] = dictItems;
            
            dictObjectItems = itemsModel["decor"].ConvertToDictStringObject();
            dictItems = new Dictionary<string, ItemBase>();
            foreach (var p in dictObjectItems)
            {
                dictItems[p.Key] = ItemDecor.GetModel(p.Value);
            }
            Items["decor"] = dictItems;
            
            dictObjectItems = itemsModel["clothing"].ConvertToDictStringObject();
            dictItems = new Dictionary<string, ItemBase>();
            foreach (var p in dictObjectItems)
            {
                dictItems[p.Key] = ItemClothing.GetModel(p.Value);
            }
            Items["clothing"] = dictItems;
            
            dictObjectItems = itemsModel["resources"].ConvertToDictStringObject();
            dictItems = new Dictionary<string, ItemBase>();
            foreach (var p in dictObjectItems)
            {
                dictItems[p.Key] = ItemResource.GetModel(p.Value);
            }
            Items["resources"] = dictItems;
            
            dictObjectItems = itemsModel["food"].ConvertToDictStringObject();
            dictItems = new Dictionary<string, ItemBase>();
            foreach (var p in dictObjectItems)
            {
                dictItems[p.Key] = ItemFood.GetModel(p.Value);
            }
            Items["food"] = dictItems;
            
            dictObjectItems = itemsModel["construction"].ConvertToDictStringObject();
            dictItems = new Dictionary<string, ItemBase>();
            foreach (var p in dictObjectItems)
            {
                dictItems[p.Key] = ItemConstruction.GetModel(p.Value);
            }
            Items["construction"] = dictItems;
            
            dictObjectItems = itemsModel["construction_custom"].ConvertToDictStringObject();
            dictItems = new Dictionary<string, ItemBase>();
            foreach (var p in dictObjectItems)
            {
                dictItems[p.Key] = ItemConstructionCustom.GetModel(p.Value);
            }
            Items["construction_custom"] = dictItems;
            
            dictObjectItems = itemsModel["convertors"].ConvertToDictStringObject();
            dictItems = new Dictionary<string, ItemBase>();
            foreach (var p in dictObjectItems)
            {
                dictItems[p.Key] = ItemConvertor.GetModel(p.Value);
            }
            Items["convertors"] = dictItems;
            
            dictObjectItems = itemsModel["medical"].ConvertToDictStringObject();
            dictItems = new Dictionary<string, ItemBase>();
            foreach (var p in dictObjectItems)
            {
                dictItems[p.Key] = ItemMedical.GetModel(p.Value);
            }
            Items["medical"] = dictItems;
            
            dictObjectItems = itemsModel["seeds"].ConvertToDictStringObject();
            dictItems = new Dictionary<string, ItemBase>();
            foreach (var p in dictObjectItems)
            {
                dictItems[p.Key] = ItemSeed.GetModel(p.Value);
            }
            Items["seeds"] = dictItems;
            
            dictObjectItems = itemsModel["farming"].ConvertToDictStringObject();
            dictItems = new Dictionary<string, ItemBase>();
            foreach (var p in dictObjectItems)
            {
                dictItems[p.Key] = ItemFarming.GetModel(p.Value);
            }
            Items["farming"] = dictItems;
            
            dictObjectItems = itemsModel["spare_parts"].ConvertToDictStringObject();
            dictItems = new Dictionary<string, ItemBase>();
            foreach (var p in dictObjectItems)
            {
                dictItems[p.Key] = ItemSparePart.GetModel(p.Value);
            }
            Items["spare_parts"] = dictItems;
            
            dictObjectItems = itemsModel["fluid_cans"].ConvertToDictStringObject();
            dictItems = new Dictionary<string, ItemBase>();
            foreach (var p in dictObjectItems)
            {
                dictItems[p.Key] = ItemFluidCan.GetModel(p.Value);
            }
            Items["fluid_cans"] = dictItems;
            
            dictObjectItems = itemsModel["electric_generators"].ConvertToDictStringObject();
            dictItems = new Dictionary<string, ItemBase>();
            foreach (var p in dictObjectItems)
            {
                dictItems[p.Key] = ItemElectricGenerator.GetModel(p.Value);
            }
            Items["electric_generators"] = dictItems;
            
            dictObjectItems = itemsModel["electric_consumers"].ConvertToDictStringObject();
            dictItems = new Dictionary<string, ItemBase>();
            foreach (var p in dictObjectItems)
            {
                dictItems[p.Key] = ItemElectricConsumer.GetModel(p.Value);
            }
            Items["electric_consumers"] = dictItems;

            dictObjectItems = itemsModel["outside"].ConvertToDictStringObject();
            dictItems = new Dictionary<string, ItemBase>();
            foreach (var p in dictObjectItems)
            {
                dictItems[p.Key] = ItemOutside.GetModel(p.Value);
            }
            Items["outside"] = dictItems;
            
            dictObjectItems = itemsModel["liquids"].ConvertToDictStringObject();
            dictItems = new Dictionary<string, ItemBase>();
            foreach (var p in dictObjectItems)
            {
                dictItems[p.Key] = ItemLiquid.GetModel(p.Value);
            }
            Items["liquids"] = dictItems;
            
            dictObjectItems = itemsModel["blueprints"].ConvertToDictStringObject();
            dictItems = new Dictionary<string, ItemBase>();
            foreach (var p in dictObjectItems)
            {
                dictItems[p.Key] = ItemBlueprint.GetModel(p.Value);
            }
            Items["blueprints"] = dictItems;
            
            // Unlike the other categories, "special" is not iterated. Only the four fixed keys
            // below are read, each with its own model type, so any other keys under "special" are
            // ignored and the loader expects all four to be present.
            var dictObjectSpecialItems  = itemsModel["special"].ConvertToDictStringObject();
            var dictSpecialItems = new Dictionary<string, ItemBase>();

            dictSpecialItems["bow"] = ItemBow.GetModel(dictObjectSpecialItems["bow"]);
            dictSpecialItems["arrow"] = ItemArrow.GetModel(dictObjectSpecialItems["arrow"]);
            dictSpecialItems["fishing_rod"] = ItemFishingRod.GetModel(dictObjectSpecialItems["fishing_rod"]);
            dictSpecialItems["torch"] = ItemTorch.GetModel(dictObjectSpecialItems["torch"]);
            
            Items["special"] = dictSpecialItems;

            // Shop packages are merged straight into the static ShopItems. This keeps them out of
            // Items and therefore out of the AllItems pass below.
            var dictShopItems = itemsModel["shop_items"].ConvertToDictStringObject();
            foreach (var p in dictShopItems)
            {
                ShopItems[p.Key] = ItemShopPackageOfItems.GetModel(p.Value);
            }

            // This pass runs after every category, including "special", has been stored. For
            // example, a tool whose Names holds "axe" and "hatchet" ends up under both keys,
            // pointing at the same ItemTool instance.
            foreach (var groupDictionary in Items.Values)
            {
                foreach (var modelItem in groupDictionary.Values)
                {
                    foreach (var name in modelItem.Names)
                    {
                        AllItems[name] = modelItem;
                    }
                }
            }
        }

        public void InitProducerTemplates()
        {
            var producerTemplatesJson = new JSONObject(_gameManager.ReferencesManager.GetReference(ReferencesNames.ProducerTemplates));
            // Templates come from the "templates" object. Their default prefabs come from a
            // sibling "default_prefabs" object keyed by the same template keys.
            var templatesObject  = producerTemplatesJson["templates"].ConvertToDictStringObject();
            
            foreach (var objectData in templatesObject)
            {
                // The template is stored before DefaultPrefab is assigned, so the next statement
                // can reach it through the same key.
                ProducerTemplates[objectData.Key] = new ProducerTemplate(objectData.Value);
                // A template with no matching "default_prefabs" entry gets string.Empty. For
                // example, a "mill" template with no "mill" field there ends up with an empty
                // DefaultPrefab, and with the field present it gets that field's string value.
                ProducerTemplates[objectData.Key].DefaultPrefab = !producerTemplatesJson["default_prefabs"].HasField(objectData.Key) ? 
                    string.Empty : 
                    producerTemplatesJson["default_prefabs"][objectData.Key].str;
            }
        }
        
        public void InitPlantTemplates()
        {
            var plantTemplates = new JSONObject(_gameManager.ReferencesManager.GetReference(ReferencesNames.PlantsData));
            // Here the root object's own keys are the plant ids, with no wrapping field.
            var templatesObject  = plantTemplates.ConvertToDictStringObject();
            
            foreach (var objectData in templatesObject)
            {
                // The key is passed to the model alongside its JSON, so each PlantModel carries
                // its own id.
                PlantTemplates[objectData.Key] = new PlantModel(objectData.Value, objectData.Key);
            }
        }
        
        public void InitAnimalTemplates()
        {
            var animalTemplates = new JSONObject(_gameManager.ReferencesManager.GetReference(ReferencesNames.Animals));
            // Like the plants data, the animals reference uses its root keys directly as template
            // keys.
            var templatesObject  = animalTemplates.ConvertToDictStringObject();
            
            foreach (var objectData in templatesObject)
            {
                AnimalTemplates[objectData.Key] = new AnimalTemplate(objectData.Value);
            }
        }

        public void InitGameSettingsPresets()
        {
            var gameSettings = new JSONObject(_gameManager.ReferencesManager.GetReference(ReferencesNames.GameSettingsPresets));
            var presets  = gameSettings.ConvertToDictStringObject();
            // Every preset is built with string.Empty as its second constructor argument.
            foreach (var objectData in presets)
            {
                GameSettingsPresets[objectData.Key] = new GameSettingsPreset(objectData.Value, string.Empty);
            }
        }
        
        private void InitGameWorldData()
        {
            var gameWorldData = new JSONObject(_gameManager.ReferencesManager.GetReference(ReferencesNames.GameWorldTimeData));
            // The whole reference is handed to GameWorldTimeData in one piece rather than split by
            // key.
            GameWorldData = new GameWorldTimeData(gameWorldData);
        }
    }
}
