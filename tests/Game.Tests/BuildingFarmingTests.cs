/*
 * Farming and base-building scenarios run through the game's own startup helpers, NGUI click
 * handlers and frame loop. A garden bed grows wheat in frames and finishes the rest of its growth
 * after a reload with an older save time. A chicken coop restored from a save model lays eggs by
 * elapsed hours, eats feed or turns its chickens into meat. A coop under construction reports and
 * saves its remaining resources and is finished by hammer blows. Foundation parts are placed on
 * placers, destroyed and reloaded. Tests that restore buildings directly use a bare constructions
 * manager built from the main menu rather than the start island.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Controllers;
using Controllers.Characters.PlayerControllers;
using Controllers.InventoryData;
using Controllers.MainManagers;
using Controllers.World;
using Controllers.World.Base;
using Controllers.World.BaseBuildings;
using Controllers.World.Farming;
using Models;
using Models.Interactive;
using Models.MapConstructions;
using Models.PlayerItems.ItemControllers;
using Models.SaveModels;
using Models.SaveModels.NewSaveSystem.BaseBuilding;
using Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public class BuildingFarmingTests
    {
        /// <summary>
        /// Runs whole frames until the summed Time.deltaTime reaches the given seconds, so it can
        /// overshoot by up to one frame.
        /// </summary>
        private static void Frames(float seconds)
        {
            for (float t = 0; t < seconds; t += Time.deltaTime)
            {
                Engine.RunFrame();
            }
        }

        /// <summary>
        /// Goes back to the main menu so no level holds buildings. It then builds a fresh
        /// constructions manager, initialized against the level manager, that the tests fill
        /// directly.
        /// </summary>
        private static PlayerConstructionsManager Constructions()
        {
            GameStart.ToMainMenu();
            var constructions = new GameObject("PlayerConstructionsManager").AddComponent<PlayerConstructionsManager>();
            constructions.Initialize(GameManager.Instance.DataManager.MainGameLogic.LevelManager);
            return constructions;
        }

        private static GardenBedController GardenBed(GroundPlacedItemsManager ground)
        {
            // The bed is placed at the origin with no rotation through the same ground-item path
            // that player placement uses.
            return ground.PlaceGroundPlacedObjectFromTemplate(FactoryManager.ItemBasePool.GetItem("garden_bed"), Vector3.zero, Vector3.zero).GetComponent<GardenBedController>();
        }

        // A garden bed placed on the start island and opened by the use button: the start button of its panel.
        private static GameObject GardenBedStartButton(MainGameLogic logic, GardenBedController bed)
        {
            GameStart.UseFacing(logic.LevelManager.Player, bed);
            return UnityEngine.Object.FindObjectOfType<UI.GameUi.Farming.GardenBedPanel>().StartConvertButton;
        }

        private static void Click(GameObject button)
        {
            // Invokes the NGUI listener's click delegate directly, with the button as its own
            // sender.
            UIEventListener.Get(button).onClick(button);
        }

        // Growth runs on frame time; the two hours of wheat pass here partly in frames, the rest while the game is closed.
        [Fact]
        public void AGardenBedGrowsItsSeedWithTimeAndItsHarvestGoesIntoAnInventory()
        {
            var logic = GameStart.ToStartIsland();
            var ground = logic.LevelManager.PlayerConstructionsManager.GroundPlacedItemsManager;
            var bed = GardenBed(ground);
            bed.SourceInventory.AddItemsPack(FactoryManager.ItemBasePool.GetItem("wheat_grain"), 2);
            Click(GardenBedStartButton(logic, bed));
            // Of the two grains, one is planted and one stays in the source inventory.
            Assert.Equal(1, bed.SourceInventory.GetAmountResourceByName("wheat_grain"));
            var plant = bed.PlantPlaces[0].transform.GetChild(0);
            GameStart.Wait(360f);
            // Six minutes of frames leave the growth unfinished; the plant's scale and the skip
            // price fixed here are what the bed reports at that point.
            Assert.Equal(0.24f, plant.localScale.x, 2);
            Assert.Equal(190, bed.GetWorkStatus().SkipPrice);

            // The bed's save model is taken and its conversion save time is moved two hours back.
            // Placing it again therefore restores a bed that has spent two hours with the game
            // closed, which covers the rest of the wheat's growth.
            var save = (GroundItemSaveModel)bed.GetComponent<GroundPlacedBase>().GetModel();
            ((ConversionSaveModelComponent)save.GetComponentByType(ConversionSaveModelComponent.StringName)).SaveTime = DateTime.Now.AddHours(-2).ToString();
            ground.PlaceSavedItems(new List<GroundItemSaveModel> { save });
            // Placing the save adds a second bed, and the last key of the placed items is taken as
            // that restored bed.
            var restored = ground.PlacedItems.Keys.Last().GetComponent<GardenBedController>();
            Assert.False(restored.GetWorkStatus().OnProgress);
            // The finished growth yields three wheat and one grain in the destination inventory.
            // The grain left in the source was never planted, so it stays there.
            Assert.Equal(3, restored.DestinationInventory.GetAmountResourceByName("wheat"));
            Assert.Equal(1, restored.DestinationInventory.GetAmountResourceByName("wheat_grain"));
            Assert.Equal(1, restored.SourceInventory.GetAmountResourceByName("wheat_grain"));

            var bag = new Inventory(4);
            // Moving the harvest slot into a separate four-slot inventory empties the destination.
            // After one frame the bed has cleared its plant, both as its current plant and as the
            // child object on its first plant place.
            InventoryController.SwapOrStackSlots(restored.DestinationInventory.GetInventorySlotAtIndex(0), bag.GetInventorySlotAtIndex(0));
            Engine.RunFrame();
            Assert.Equal(3, bag.GetAmountResourceByName("wheat"));
            Assert.Null(restored.CurrentPlant);
            Assert.Equal(0, restored.PlantPlaces[0].transform.childCount);
        }

        private static Inventory Items(int slots, string item, int amount)
        {
            // A zero amount leaves the inventory empty, which the coop needs for its feed and its
            // chickens.
            var inventory = new Inventory(slots);
            if (amount > 0)
            {
                inventory.AddItemsPack(FactoryManager.ItemBasePool.GetItem(item), amount);
            }
            return inventory;
        }

        // A built chicken coop as the level restores it from its save: its chickens, their feed and when they last laid.
        private static ChickenCoopController ChickenCoop(int chickens, int feed, double hoursSinceLaid)
        {
            // Builds a scene save model holding one coop in the Building state with its
            // farm-animal component. The component carries a three-slot chicken inventory, an
            // empty one-slot product inventory and a one-slot feed inventory. It also holds three
            // spawn times all set hoursSinceLaid back, and a save time of now. Restoring the scene
            // through the buildings manager instantiates the coop, which is then found in the
            // scene.
            var constructions = Constructions();
            var scene = new SceneSaveModel(new JSONObject(), "Level");
            var building = new BaseBuildingSaveModel { TemplateName = "chicken_coop", State = BaseBuilding.BaseBuildingState.Building, ResourcesRemains = new Dictionary<string, int>() };
            building.AddComponentOfSaveModel(new FarmAnimalBuildingCustomSaveModel
            {
                AmimalInventory = Items(3, "chicken", chickens).GetInventoryBaseSaveModel(),
                ProductInventory = new Inventory(1).GetInventoryBaseSaveModel(),
                FeedInventory = Items(1, "wheat_grain", feed).GetInventoryBaseSaveModel(),
                ProductsSpawnTime = Enumerable.Repeat(DateTime.Now.AddHours(-hoursSinceLaid).ToString(), 3).ToArray(),
                SaveTime = DateTime.Now
            });
            scene.BaseBuildingItems.Add(building);
            constructions.BaseBuildingsManager.RestoreFromModel(scene);
            return UnityEngine.Object.FindObjectOfType<ChickenCoopController>();
        }

        private static Inventory Saved(ChickenCoopController coop, Func<FarmAnimalBuildingCustomSaveModel, InventorySaveModel> inventory)
        {
            // Reads an inventory out of the coop's current save model, so the assertions check
            // what the coop would save.
            return inventory((FarmAnimalBuildingCustomSaveModel)coop.GetModel()).BuildInventoryBase();
        }

        // Eggs follow the hours since the chickens last laid (one per 6 hours each); hunger and feeding run on frames, every 10 s.
        [Fact]
        public void AChickenCoopFeedsItsChickensAndLaysEggs()
        {
            var coop = ChickenCoop(3, 5, 7);
            Assert.True(coop.ChickenModel1.activeInHierarchy && coop.ChickenModel2.activeInHierarchy && coop.ChickenModel3.activeInHierarchy);
            // Seven hours at one egg per chicken every six hours give one egg each, three in all,
            // stacked in the single product slot.
            Assert.Equal(3, Saved(coop, m => m.ProductInventory).GetAmountResourceByName("egg"));

            Frames(21f);
            // After 21 s of frames the feed has gone from five grains to two. All three chickens
            // remain, and no further egg is laid.
            Assert.Equal(2, Saved(coop, m => m.FeedInventory).GetAmountResourceByName("wheat_grain"));
            Assert.Equal(3, Saved(coop, m => m.AmimalInventory).GetAmountResourceByName("chicken"));
            Assert.Equal(3, Saved(coop, m => m.ProductInventory).GetAmountResourceByName("egg"));
        }

        [Fact]
        public void UnfedChickensTurnIntoMeatAndOnlyChickensInTheCoopLay()
        {
            var coop = ChickenCoop(2, 0, 13);
            // Thirteen hours give two eggs for each of the two chickens, four in all. The third
            // model stays hidden because only two chickens are in the coop.
            Assert.Equal(4, Saved(coop, m => m.ProductInventory).GetAmountResourceByName("egg"));
            Assert.False(coop.ChickenModel3.activeSelf);

            Frames(101f);
            // With no feed, 101 s of frames turn both chickens into meat, two pieces each, in the
            // animal inventory itself.
            Assert.Equal(0, Saved(coop, m => m.AmimalInventory).GetAmountResourceByName("chicken"));
            Assert.Equal(4, Saved(coop, m => m.AmimalInventory).GetAmountResourceByName("raw_meat"));
            Assert.False(coop.ChickenModel1.activeSelf || coop.ChickenModel2.activeSelf);
        }

        // A coop set down from its plan waits for the remaining 70% of its resources; the level's save keeps what remains.
        [Fact]
        public void APlacedChickenCoopWaitsForItsResourcesAndItsSaveKeepsWhatRemains()
        {
            var constructions = Constructions();
            var template = Controllers.MainManagers.ModelsManager.ModelsData.BaseBuildingModels["chicken_coop"];
            // The prefab is instantiated under the constructions root, initialized from its
            // template and registered by name before it is switched into the Construction state.
            // That state shows only the construction root.
            var coop = AssetResourcesManager.InstantiateFromReference(template.BuildingPrefab, constructions.ConstructionManager.GetConstructionsRoot()).GetComponent<BaseBuilding>();
            coop.Initialize(template);
            constructions.BaseBuildingsManager.AddBuilding("chicken_coop", coop);
            coop.SetBuildingState(BaseBuilding.BaseBuildingState.Construction);
            Assert.True(coop.ConstructionRoot.activeSelf && !coop.BuildingRoot.activeSelf && !coop.TemplateRoot.activeSelf);
            // A fresh construction holds 30% of each resource: 12 of 40 wood and 3 of 10 metal
            // fragments, which is the 0.3 progress.
            Assert.Equal(new Dictionary<string, string> { { "wood", "12/40" }, { "metal_fragment", "3/10" } }, coop.GetConstructionResourcesState());
            Assert.Equal(0.3f, coop.GetConstructionProgress(), 3);

            var saved = constructions.BaseBuildingsManager.GetItemsToSerialize().Single();
            Assert.Equal(BaseBuilding.BaseBuildingState.Construction, saved.State);
            // The save keeps what is still needed: 40 − 12 = 28 wood and 10 − 3 = 7 metal
            // fragments.
            Assert.Equal(new Dictionary<string, int> { { "wood", 28 }, { "metal_fragment", 7 } }, saved.ResourcesRemains);
        }

        // Only a seed is planted, a growing bed takes no second seed, and skipping the growth costs money the player must have.
        [Fact]
        public void AGardenBedPlantsOnlySeedsOneAtATimeAndSkipsItsGrowthOnlyForMoney()
        {
            var logic = GameStart.ToStartIsland();
            var bed = GardenBed(logic.LevelManager.PlayerConstructionsManager.GroundPlacedItemsManager);
            var money = GameManager.Instance.DataManager.ShopManager.GameMoney;
            bed.SourceInventory.AddItemsPack(FactoryManager.ItemBasePool.GetItem("wood"), 5);
            var start = GardenBedStartButton(logic, bed);
            Click(start);
            // Wood is not a seed, so the start click plants nothing and all five pieces stay.
            Assert.False(bed.GetWorkStatus().OnProgress);
            Assert.Equal(5, bed.SourceInventory.GetAmountResourceByName("wood"));

            bed.SourceInventory.Clear();
            bed.SourceInventory.AddItemsPack(FactoryManager.ItemBasePool.GetItem("wheat_grain"), 2);
            Click(start);
            // With grain in the source, the click plants one and hides the start button.
            Assert.False(start.activeSelf);
            Assert.Equal(1, bed.SourceInventory.GetAmountResourceByName("wheat_grain"));

            Engine.RunFrame();
            // With this balance the skip does nothing: the bed keeps growing and the money is
            // untouched.
            money.WriteMoney(100, 100);
            bed.SkipIteration();
            Assert.True(bed.GetWorkStatus().OnProgress);
            Assert.Equal(100, money.GetMoneyAmount());

            money.WriteMoney(300, 200);
            // With the larger balance the skip completes the growth and leaves 100. The harvest
            // lands in the destination, and the plant on the third place is at full scale.
            bed.SkipIteration();
            Assert.False(bed.GetWorkStatus().OnProgress);
            Assert.Equal(100, money.GetMoneyAmount());
            Assert.Equal(3, bed.DestinationInventory.GetAmountResourceByName("wheat"));
            Assert.Equal(Vector3.one, bed.PlantPlaces[2].transform.GetChild(0).localScale);
        }

        // The plan in hand, looking at the ground, sets the coop down on the attack button; each hammer blow on it takes
        // a tenth of the build resources from the inventory, or what the inventory has, and the last one finishes the
        // building. Other tools build nothing.
        [Fact]
        public void AChickenCoopPlanInHandIsSetDownAndHammerHitsBuildItFromTheInventoryAndItsUseOpensItsPanel()
        {
            var logic = GameStart.ToStartIsland();
            var player = logic.LevelManager.Player;
            var inventory = player.GlobalPlayer.InventoryController.PlayerInventory;
            GameStart.InHand(player, "chicken_coop_plan");
            // The look point is 4 m ahead and 1 m down, so the plan's template rests on the ground
            // in front of the player.
            GameStart.LookAt(player, player.CachedTransform.position + player.CachedTransform.forward * 4f + Vector3.down);
            Frames(1.1f); // the no-construction zones are checked a second after the start
            GameStart.Attack(player);
            var coop = UnityEngine.Object.FindObjectOfType<ChickenCoopController>().GetComponent<BaseBuilding>();
            Assert.Equal(BaseBuilding.BaseBuildingState.Construction, coop.CurrentState);
            Assert.Equal(0, inventory.GetAmountResourceByName("chicken_coop_plan"));
            Assert.Equal(0f, Vector3.Distance(coop.transform.position, new Vector3(0, 0, 4)), 1);

            inventory.AddItem("wood", 26);
            inventory.AddItem("metal_fragment", 10);
            // A hatchet blow leaves the resources as they were: 12 of 40 wood, with nothing taken
            // from the 26 in the inventory.
            coop.Hit(FactoryManager.ItemBasePool.GetItem("metal_hatchet"), 1f);
            Assert.Equal("12/40", coop.GetConstructionResourcesState()["wood"]);
            GameStart.InHand(player, "hammer");
            GameStart.Face(player, coop);
            // A tenth of the build is 4 wood and 1 metal fragment. Six blows take 24 wood (12 →
            // 36), and the seventh takes only the 2 left in the inventory, giving 38. Metal goes
            // from 3 to 10 after seven blows, and 3 of the 10 added stay in the inventory.
            for (int hit = 0; hit < 7; hit++)
            {
                GameStart.Attack(player);
            }
            Assert.Equal(new Dictionary<string, string> { { "wood", "38/40" }, { "metal_fragment", "10/10" } }, coop.GetConstructionResourcesState());
            // The HUD's building info shows the same wood count on its first recipe line.
            Assert.Equal("38/40", player.PlayerUiController.GameScreenView.BaseBuildingStateInfoView.FirestRecipeItem.Title.text);
            Assert.Equal(BaseBuilding.BaseBuildingState.Construction, coop.CurrentState);
            Assert.Equal(0, inventory.GetAmountResourceByName("wood"));
            Assert.Equal(3, inventory.GetAmountResourceByName("metal_fragment"));

            inventory.AddItem("wood", 5);
            // Only 2 wood are still needed, so the last blow takes 2 of the 5 added, leaving 3,
            // and finishes the building.
            GameStart.Attack(player);
            Assert.Equal(BaseBuilding.BaseBuildingState.Building, coop.CurrentState);
            Assert.True(coop.BuildingRoot.activeSelf);
            Assert.Equal(3, inventory.GetAmountResourceByName("wood"));

            // the built coop's use opens its panel: three chicken slots, one for eggs, one for feed
            GameStart.PressUse(player);
            var panel = UnityEngine.Object.FindObjectOfType<UI.GameUi.GameInventory.ChickenCoopPanel>();
            Assert.True(player.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel.IsShowing);
            // The panel's child panels are checked in order: chickens, eggs, feed.
            Assert.Equal(new[] { 3, 1, 1 }, new[] { panel.ChickenInventoryPanel, panel.EggsInventoryPanel, panel.FeedInventoryPanel }.Select(p => p.InventorySlotViewControllers.Count));
        }

        // ---- parts on a foundation (job 1) ------------------------------------------------------------------------

        // The foundation in hand, looking at the ground 4 m ahead: its template follows the look, and after the
        // second in which the player may not build yet, the attack button builds the foundation there, 2 m high.
        private static ConstructionObject Foundation(PlayerViewController player)
        {
            GameStart.InHand(player, "wood_foundation");
            // The item in hand is instantiated as the empty hands' weapon and carries the
            // construction template.
            Assert.NotNull(player.PlayerEquipmentController.EmptyHands.InstantiatedWeapon.GetComponent<ConstructionTemplate>());
            GameStart.LookAt(player, player.CachedTransform.position + player.CachedTransform.forward * 4f + Vector3.down);
            Frames(1.1f);
            GameStart.Attack(player);
            var foundation = UnityEngine.Object.FindObjectOfType<ConstructionObject>();
            // The foundation stands 4 m ahead of the player and 2 m high.
            Assert.Equal(0f, Vector3.Distance(foundation.transform.position, new Vector3(0, 2, 4)), 1);
            return foundation;
        }

        [Fact]
        public void APartInHandIsBuiltOnTheFoundationsPlacersAndADestroyedPartDropsItsWood()
        {
            var logic = GameStart.ToStartIsland();
            var player = logic.LevelManager.Player;
            var manager = logic.LevelManager.PlayerConstructionsManager.ConstructionManager;
            var foundation = Foundation(player);

            // a part in hand, looking from the foundation's side at one of its placers: the attack button builds it there
            player.CachedTransform.position = new Vector3(3, 1, 4);
            // Equips the part, looks at the placer's position and attacks. It returns whatever the
            // placer holds afterwards.
            ConstructionObject Build(string part, ConstructionPartPlacer placer)
            {
                GameStart.InHand(player, part);
                GameStart.LookAt(player, placer.transform.position);
                GameStart.Attack(player);
                return placer.PlacedObject;
            }
            var wall = Build("wood_wall", foundation.PartPlacers[0]);
            Build("wood_door", foundation.PartPlacers[1]);
            Build("wood_floor", foundation.PartPlacers[2]);
            // The manager holds the foundation and the three parts, and they serialize in build
            // order.
            Assert.Equal(4, manager.Constructions.Count);
            Assert.Same(wall, foundation.GetObjectInPlacerType("wall"));
            Assert.Equal(new[] { "wood_foundation", "wood_wall", "wood_door", "wood_floor" }, manager.GetSerializedConstructionObjects().Select(m => m.BaseItemName));

            // A blow of 1000 destroys the wall. It leaves the manager, frees its placer and drops
            // world items of wood that sum to 4.
            wall.Hit(FactoryManager.ItemBasePool.GetItem("metal_hatchet"), 1000f);
            Assert.Equal(3, manager.Constructions.Count);
            Assert.Null(foundation.PartPlacers[0].PlacedObject);
            Assert.Equal(4, UnityEngine.Object.FindObjectsOfType<WorldItem>().Where(w => w.ItemType == "wood").Sum(w => w.ItemHolder.Amount));

            // an older save that holds no hit points of the constructions: after Continue they stand a hatchet's blow
            SaveGameTests.SaveFromTheInGameOptions();
            // The edit drops the "Hp" key from the saved records, so the reloaded constructions
            // get their hit points from elsewhere.
            SaveGameTests.EditTheSave(record => record.Remove("Hp"));
            SaveGameTests.ContinueFromTheMainMenu();
            // Continue rebuilds the level, so the construction manager is fetched again from the
            // new level manager.
            manager = GameManager.Instance.DataManager.MainGameLogic.LevelManager.PlayerConstructionsManager.ConstructionManager;
            foreach (var construction in UnityEngine.Object.FindObjectsOfType<ConstructionObject>())
            {
                construction.Hit(FactoryManager.ItemBasePool.GetItem("metal_hatchet"), 1f);
            }
            // All three constructions survive a hatchet blow of strength 1.
            Assert.Equal(3, manager.Constructions.Count);
        }

        // A part needs its wood to be crafted; each placer takes only the parts its link names.
        [Fact]
        public void APartWithoutItsWoodIsRefusedAndAPlacerTakesOnlyItsLinkedParts()
        {
            var logic = GameStart.ToStartIsland();
            var craft = logic.LevelManager.Player.GlobalPlayer.CraftController;
            logic.LevelManager.Player.GlobalPlayer.InventoryController.PlayerInventory.AddItem("wood", 4);
            craft.SetCraftableItem(craft.GetCraftableItems().First(c => c.Item.Names[0] == "wood_wall"));
            // Four wood are not enough for a wood wall, so the craft settings report missing
            // resources and the craft does not start.
            Assert.Equal(CraftSettingsState.NotEnoughResources, craft.SettingsState);
            Assert.False(craft.StartNewCraft());

            var foundation = Foundation(logic.LevelManager.Player);
            // The placer that took the floor refuses a wall, and the wall's placer refuses a
            // ceiling.
            Assert.False(foundation.PartPlacers[2].CanPlaceHere("wall"));
            Assert.False(foundation.PartPlacers[0].CanPlaceHere("ceiling"));
        }
    }
}
