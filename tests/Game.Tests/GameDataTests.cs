/*
 * Checks that the game's start loads the shipped JSON references into the static template pools of
 * ModelsData, and that the item factory builds holders from those templates. Reference reads a
 * reference file from the test output, and Keys, ItemsOf and Sorted turn both the JSON and the
 * pools into sorted name lists, so Assert.Equal compares them element by element. Every test first
 * starts the game with GameStart.ToMainMenu, which does the loading. Some tests then overwrite a
 * reference's text in the ReferencesManager and construct a new ModelsData to see what the parser
 * does with missing or broken fields. CaptureLog collects what the game logs meanwhile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using Controllers;
using Controllers.MainManagers.GameReferences;
using Controllers.MainManagers.ModelsManager;
using Controllers.World.Base;
using Models;
using Models.Items;
using Models.SaveModels;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class GameDataTests
    {
        // The shipped reference, as the game reads it (src/Resources copied to the output).
        private static JsonElement Reference(string name)
        {
            // A missing file throws before any assert, so a reference dropped from the output
            // fails every test that reads it.
            return JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "References", name + ".json"))).RootElement;
        }

        private static IEnumerable<string> Keys(JsonElement json, string field = null)
        {
            // Without a field it lists the root object's property names, otherwise those of that
            // child object, which must exist or GetProperty throws; for {"templates": {"b": 1,
            // "a": 2}} and field "templates" it gives a, b.
            return (field == null ? json : json.GetProperty(field)).EnumerateObject().Select(p => p.Name).OrderBy(k => k);
        }

        private static IEnumerable<JsonElement> ItemsOf(JsonElement items)
        {
            // Items is nested two deep, category then item name, so this yields only the item
            // bodies; {"misc": {"bare": {...}}} yields one element.
            return items.EnumerateObject().SelectMany(category => category.Value.EnumerateObject().Select(item => item.Value));
        }

        private static IEnumerable<string> Sorted<T>(Dictionary<string, T> pool)
        {
            // Same ordering as Keys, so dictionary insertion order never affects the comparisons.
            return pool.Keys.OrderBy(k => k);
        }

        /// <summary>
        /// Maps the item_category strings of Items to the enum on the loaded item; a category not
        /// listed here throws KeyNotFoundException in the test.
        /// </summary>
        private static readonly Dictionary<string, ItemCategory> Categories = new Dictionary<string, ItemCategory>
        {
            { "none", ItemCategory.None }, { "usable", ItemCategory.Usable }, { "equipable", ItemCategory.Equipable },
            { "construction", ItemCategory.Construction }, { "groundplaced", ItemCategory.GroundPlaced }
        };

        // The game's references (the start loaded them) and the log of whatever the game does meanwhile.
        private static ReferencesManager GameReferences()
        {
            // Its References dictionary holds the raw text of each reference by name, which the
            // tests overwrite before building a new ModelsData.
            return GameManager.Instance.DataManager.ResourcesManager.ReferencesManager;
        }

        private static List<string> CaptureLog(Action action)
        {
            var log = new List<string>();
            // Each entry is the LogType name, a colon and the message, e.g. "Warning: Item not
            // found : no_such_item".
            Application.LogCallback onLog = (message, stackTrace, type) => log.Add(type + ": " + message);
            Application.logMessageReceived += onLog;
            try
            {
                action();
            }
            finally
            {
                // Removed in finally, so a failing assert inside the action leaves no handler
                // attached for later tests.
                Application.logMessageReceived -= onLog;
            }
            return log;
        }

        [Fact]
        public void AtStartTheGameLoadsEveryReferenceIntoItsTemplates()
        {
            // A fresh process: the game's static pools start empty.
            foreach (var field in typeof(ModelsData).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                (field.GetValue(null) as IDictionary)?.Clear();
                (field.GetValue(null) as IList)?.Clear();
            }

            // The start runs inside the capture so anything logged while loading is collected.
            var log = CaptureLog(() => Assert.NotNull(GameStart.ToMainMenu()));

            // Only entries logged as Exception or Error fail the test; warnings are allowed.
            Assert.DoesNotContain(log, line => line.StartsWith("Exception") || line.StartsWith("Error"));
            var items = Reference("Items");
            // An item may list several names, and AllItems has one key per name while AllItemsList
            // has one entry per item: "bare" with names ["bare", "bare_alias"] gives two keys but
            // one list entry.
            Assert.Equal(ItemsOf(items).SelectMany(item => item.GetProperty("names").EnumerateArray().Select(n => n.GetString())).OrderBy(k => k), Sorted(ModelsData.AllItems));
            Assert.Equal(ItemsOf(items).Count(), ModelsData.AllItemsList.Count);
            Assert.Equal(Keys(Reference("ProducerTemplates"), "templates"), Sorted(ModelsData.ProducerTemplates));
            Assert.Equal(Keys(Reference("Recipes")), Sorted(ModelsData.ConversionRecipe));
            Assert.Equal(Keys(Reference("PlantsData")), Sorted(ModelsData.PlantTemplates));
            Assert.Equal(Keys(Reference("Animals")), Sorted(ModelsData.AnimalTemplates));
            Assert.Equal(Keys(Reference("BaseBuildings")), Sorted(ModelsData.BaseBuildingModels));
            Assert.Equal(Keys(Reference("GameSettingsPresets")), Sorted(ModelsData.GameSettingsPresets));
            Assert.Equal(Keys(Reference("SocialData"), "achievements"), Sorted(ModelsData.Achievements));
            Assert.Equal(Keys(Reference("SocialData"), "ratings"), Sorted(ModelsData.Ratings));
            Assert.Equal(Keys(Reference("ScenesData")), Sorted(ModelsData.ScenesData));
            // Boats and cars land in one pool, so their keys are joined and sorted again.
            Assert.Equal(Keys(Reference("TransportData"), "boats").Concat(Keys(Reference("TransportData"), "cars")).OrderBy(k => k), Sorted(ModelsData.Transports));
            Assert.Equal(Keys(Reference("TransportData"), "default_init_data"), Sorted(ModelsData.TransportDefaultInits));
            Assert.Equal(Keys(Reference("ItemStorageTypes")), Sorted(ModelsData.ItemStorageTypes));
            Assert.Equal(Keys(Reference("SlotRequirements"), "slot_requirement_templates"), Sorted(ModelsData.SlotRequirements));
            Assert.Equal(Keys(Reference("PlayerCustomPanelData"), "custom_views"), Sorted(ModelsData.CustomPanelViews));
            Assert.Equal(Keys(Reference("PetsData"), "player_pets"), Sorted(ModelsData.Pets));
            Assert.Equal(Keys(Reference("SpritesData"), "spritesData"), Sorted(ModelsData.SpritesData));
            Assert.Equal(Keys(Reference("MoneyShop"), "placed_products"), Sorted(ModelsData.ShopData.Items));
            // Money items are compared by count of slots, not by key.
            Assert.Equal(Reference("MoneyShop").GetProperty("slots").EnumerateObject().Count(), ModelsData.ShopData.MoneyItems.Count);
            // Compared unsorted: the blueprints must keep the array's order.
            Assert.Equal(Reference("PlayerInitialData").GetProperty("default_learned_blueprints").EnumerateArray().Select(b => b.GetString()), ModelsData.CommonParameters.DefaultBlueprints);
            int levels = Reference("PlayerStats").GetProperty("player_levels").EnumerateObject().Count();
            // With N levels in the reference, CanLevelUp(N) holds and CanLevelUp(N + 1) does not;
            // with 10 levels, 10 passes and 11 fails.
            Assert.True(ModelsData.LevelsData.CanLevelUp(levels) && !ModelsData.LevelsData.CanLevelUp(levels + 1));
            Assert.NotNull(ModelsData.GameWorldData);
            Assert.NotNull(ModelsData.ConstructionPlacersLinks);
        }

        [Fact]
        public void EachItemOfEachCategoryIsMadeByNameFromItsTemplate()
        {
            GameStart.ToMainMenu();

            foreach (var category in Reference("Items").EnumerateObject())
            {
                foreach (var template in category.Value.EnumerateObject())
                {
                    var json = template.Value;
                    var holder = FactoryManager.ItemHolderFactory.GetItem(template.Name, 1, 0.5f);

                    // Same instance, not an equal copy: the holder points at the pooled template.
                    Assert.Same(ModelsData.AllItems[template.Name], holder.Item);
                    // The exact type is checked, so a firearm must become FireWeaponItemHolder and
                    // nothing else a subclass.
                    Assert.Equal(json.TryGetProperty("fire_weapons_properties", out _) ? typeof(FireWeaponItemHolder) : typeof(ItemHolder), holder.GetType());
                    Assert.Equal(Categories[json.GetProperty("item_category").GetString()], holder.Item.BaseProperties.ItemCategory);
                    Assert.Equal(json.GetProperty("max_in_slot").GetInt32(), holder.Item.BaseProperties.MaxInSlot);
                    Assert.Equal(json.GetProperty("shop_price").GetInt32(), holder.Item.BaseProperties.ShopPrice.Value);
                    Assert.Equal(1, holder.Amount);
                    Assert.Equal(0.5f, holder.Condition);
                }
            }
        }

        [Fact]
        public void AnItemIsCappedAtMaxInSlotItsConditionAtOneAndAnUnknownNameMakesTheNullItem()
        {
            GameStart.ToMainMenu();

            // Both arguments are over the limits on purpose: 1000 pieces and condition 7 are
            // clamped.
            var wood = FactoryManager.ItemHolderFactory.GetItem("wood", 1000, 7f);
            Assert.Equal(wood.Item.BaseProperties.MaxInSlot, wood.Amount);
            Assert.Equal(1f, wood.Condition);
            // A holder made by name alone is expected to hold one piece, leaving MaxInSlot - 1
            // free.
            Assert.Equal(wood.Item.BaseProperties.MaxInSlot - 1, FactoryManager.ItemHolderFactory.GetItem("wood").GetFreeItemCapacity(wood.Item));

            var log = CaptureLog(() =>
            {
                Assert.Same(ItemHolder.ItemHolderNull, FactoryManager.ItemHolderFactory.GetItem("no_such_item"));
                Assert.Same(ItemHolder.ItemHolderNull, FactoryManager.ItemHolderFactory.GetItem(new ItemHolderSaveModel { ItemName = "no_such_item" }));
                // Asking the pool for the null item by its own name gives the shared null object
                // and logs nothing, so only the two factory calls warn.
                Assert.Same(ItemBase.ItemBaseNull, FactoryManager.ItemBasePool.GetItem("ItemBaseNull"));
            });
            // Exactly these two warnings, in this order: one for the lookup by name and one for
            // the save model.
            Assert.Equal(new[] { "Warning: Item not found : no_such_item", "Warning: Item not found : no_such_item" }, log);

            // A saved firearm comes back as a firearm, with the saved amount and condition.
            var colt = FactoryManager.ItemHolderFactory.GetItem(new ItemHolderSaveModel { ItemName = "colt", Amount = 1, AmmoAmount = 5, Condition = 0.25f });
            Assert.IsType<FireWeaponItemHolder>(colt);
            Assert.Equal(0.25f, colt.Condition);
        }

        [Fact]
        public void AnItemMissingOptionalFieldsGetsTheParsersDefaultsAndBrokenItemsTextLoadsNoItems()
        {
            GameStart.ToMainMenu();
            var references = GameReferences();

            references.References["Items"] = "{ \"misc\": { \"bare\": { \"names\": [\"bare\", \"bare_alias\"], \"item_category\": \"bogus\", \"condition_properties\": { \"is_breakable\": true } } } }";
            // Constructing ModelsData parses the references again into the static pools.
            new ModelsData(references);

            // Found by its second name; Names[0] is still the first one listed.
            var bare = FactoryManager.ItemBasePool.GetItem("bare_alias");
            Assert.Equal("bare", bare.Names[0]);
            // The item gives no max_in_slot, stacking flag or type, and its category "bogus" is
            // unknown, so each value comes from the parser's defaults.
            Assert.Equal(1, bare.BaseProperties.MaxInSlot);
            Assert.False(bare.BaseProperties.IsStackable);
            Assert.Equal(ItemCategory.None, bare.BaseProperties.ItemCategory);
            Assert.Equal("common", bare.BaseProperties.LocalizedType);
            // Only is_breakable is given, yet the item comes out repairable as well.
            Assert.True(bare.ConditionProperties.IsBreakable && bare.ConditionProperties.IsRepairable);
            // With MaxInSlot 1, asking for 5 yields 1.
            Assert.Equal(1, FactoryManager.ItemHolderFactory.GetItem("bare", 5).Amount);

            // The pool is emptied first so that an empty pool afterwards shows the broken text
            // added nothing.
            ModelsData.AllItems.Clear();
            references.References["Items"] = "{ \"misc\": { \"bare\": ";
            var log = CaptureLog(() => new ModelsData(references));
            // Truncated JSON is reported as a warning, and the ModelsData constructor does not
            // throw.
            Assert.Contains(log, line => line.StartsWith("Warning: JSONObject: cannot parse JSON"));
            Assert.Empty(ModelsData.AllItems);
        }

        [Fact]
        public void AReferenceMissingAnOptionalFieldStillLoadsOneMissingARequiredFieldStopsTheLoad()
        {
            GameStart.ToMainMenu();
            var references = GameReferences();

            // Optional: the transport lists, the player's default blueprints, the player levels.
            references.References["TransportData"] = "{}";
            references.References["PlayerInitialData"] = "{ \"common_parameters\": { \"energy_recovery_speed\": 0.5, \"energy_recovery_speed_on_bed\": 1 } }";
            references.References["PlayerStats"] = "{}";
            // Only the three overwritten references lack fields; the others keep their shipped
            // text.
            new ModelsData(references);
            Assert.Empty(ModelsData.Transports);
            Assert.Empty(ModelsData.CommonParameters.DefaultBlueprints);
            Assert.Equal(0.5f, ModelsData.CommonParameters.EnergyRecoverySpeed);
            // With no player_levels, not even level 1 can be reached.
            Assert.False(ModelsData.LevelsData.CanLevelUp(1));

            // Required: the player's common parameters, the ratings of the social data.
            references.References["PlayerInitialData"] = "{ \"default_learned_blueprints\": [] }";
            // Without common_parameters the load throws NullReferenceException.
            Assert.Throws<NullReferenceException>(() => new ModelsData(references));
            // Valid player data is restored so that the next throw can only come from SocialData,
            // whose ratings are missing.
            references.References["PlayerInitialData"] = "{ \"common_parameters\": { \"energy_recovery_speed\": 0.5, \"energy_recovery_speed_on_bed\": 1 } }";
            references.References["SocialData"] = "{ \"achievements\": {} }";
            Assert.Throws<NullReferenceException>(() => new ModelsData(references));
        }
    }
}
