/*
 * Runs the cooking, smelting, burning and repair stations through engine frames, and the
 * global-world craft controller through its own per-player update, then checks inventories, work
 * status, timers and money after each step. Each test first resets the game to the main menu or
 * the start island and builds or sets down one station. It then fills the station's fuel and
 * source inventories, starts it, and advances time to just before and just after a boundary. Time
 * moves in steps of Time.deltaTime, so each check can land up to one frame past the time asked
 * for.
 */
using System.Linq;
using Controllers;
using Controllers.Characters.PlayerControllers;
using Controllers.InventoryData;
using Controllers.Map;
using Controllers.World;
using Models;
using Models.Interactive;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    // Cooking in the oven (Recipes.json) and crafting from the items' recipes (Items.json).
    public class CraftingTests
    {
        /// <summary>
        /// Runs whole engine frames until their summed deltaTime reaches the given seconds. At a
        /// step of 0.1, Frames(1.5f) runs about 15 frames. The loop only ends when Time.deltaTime
        /// is positive.
        /// </summary>
        private static void Frames(float seconds)
        {
            for (float t = 0; t < seconds; t += Time.deltaTime)
            {
                Engine.RunFrame();
            }
        }

        private static GameMoney Money
        {
            // Read anew on each access, so writes made through WriteMoney show up in the next
            // GetMoneyAmount.
            get { return GameManager.Instance.DataManager.ShopManager.GameMoney; }
        }

        // An oven placed by the level's constructions manager, with wood and food put into its inventories.
        private static OvenInteractive Oven(int wood, string food, int amount)
        {
            // Resets to the main menu first, so each oven starts from a fresh game state rather
            // than one left by another test.
            GameStart.ToMainMenu();
            var constructions = new GameObject("PlayerConstructionsManager").AddComponent<PlayerConstructionsManager>();
            // Initialize is called before any placement because the ground-placed items manager is
            // used right after it.
            constructions.Initialize(GameManager.Instance.DataManager.MainGameLogic.LevelManager);
            // Sets the oven template down at the origin with zero rotation and takes its
            // OvenInteractive component.
            var oven = constructions.GroundPlacedItemsManager.PlaceGroundPlacedObjectFromTemplate(
                FactoryManager.ItemBasePool.GetItem("oven"), Vector3.zero, Vector3.zero).GetComponent<OvenInteractive>();
            // Fuel and food go straight into the inventories, without any panel or player step.
            InventoryController.Add(oven.FuelInventory, FactoryManager.ItemHolderFactory.GetItem("wood", wood));
            InventoryController.Add(oven.SourceInventory, FactoryManager.ItemHolderFactory.GetItem(food, amount));
            return oven;
        }

        [Fact]
        public void AnOvenWithWoodCooksRawMeatAfterItsConversionTime()
        {
            // Seven wood is more than enough fuel for a roughly 120 s cook, so the fire does not
            // go out during this test.
            var oven = Oven(7, "raw_meat", 2);

            oven.StartAction();
            Assert.True(oven.GetWorkStatus().OnProgress);
            Assert.True(oven.SmokeParticles.isPlaying);
            // Starting takes one portion at once: the source drops from 2 to 1 before any frame
            // runs.
            Assert.Equal(1, oven.SourceInventory.GetAmountResourceByName("raw_meat"));

            // Checking at 119 s and then at 120.5 s brackets the cooking time between those two
            // points.
            Frames(119f);
            Assert.Equal(0, oven.DestinationInventory.GetAmountResourceByName("cooked_meat"));
            Frames(1.5f);
            Assert.Equal(1, oven.DestinationInventory.GetAmountResourceByName("cooked_meat"));
            // The second raw meat is also gone by then, so the next portion was taken as soon as
            // the first one finished.
            Assert.Equal(0, oven.SourceInventory.GetAmountResourceByName("raw_meat"));
        }

        [Fact]
        public void AnOvenStartsOnlyWithWoodCooksOnlyAFullRecipeAndGoesOutWhenItsWoodIsBurnt()
        {
            var cold = Oven(0, "raw_meat", 1);
            // With no wood the start is refused, and the raw meat stays in the source inventory.
            cold.StartAction();
            Assert.False(cold.GetWorkStatus().OnProgress);
            Assert.Equal(1, cold.SourceInventory.GetAmountResourceByName("raw_meat"));

            var oven = Oven(1, "wheat", 1);
            oven.StartAction();
            // One wood is enough to light the oven, but the wheat is not taken: the bread recipe
            // needs 2 wheat and only 1 is there.
            Assert.True(oven.GetWorkStatus().OnProgress);
            Assert.Equal(1, oven.SourceInventory.GetAmountResourceByName("wheat"));

            // A single wood burns out within 20.5 s. The oven then stops, smoke and light go off,
            // and no bread is made.
            Frames(20.5f);
            Assert.False(oven.GetWorkStatus().OnProgress);
            Assert.False(oven.SmokeParticles.isPlaying);
            Assert.False(oven.LightGameObject.activeSelf);
            Assert.Equal(1, oven.SourceInventory.GetAmountResourceByName("wheat"));
            Assert.Equal(0, oven.DestinationInventory.GetAmountResourceByName("bread"));
        }

        [Fact]
        public void SkippingTheOvenCostsTheRemainingShareOfTenAndNeedsMoreMoneyThanThat()
        {
            var oven = Oven(7, "raw_sea_bream", 1);
            oven.StartAction();
            Frames(60f);
            // Half the cooking time has passed and the skip price reads 5, which fits the test
            // name's remaining share of ten.
            Assert.Equal(5, oven.GetWorkStatus().SkipPrice);

            // With the amount reading 5, equal to the price, the skip below is refused: no fish is
            // cooked and the money stays at 5.
            Money.WriteMoney(5, 5);
            oven.SkipIteration();
            Assert.Equal(0, oven.DestinationInventory.GetAmountResourceByName("cooked_sea_bream"));
            Assert.Equal(5, Money.GetMoneyAmount());

            // After this write the skip goes through and the fish is cooked at once, with 1 left
            // afterwards.
            Money.WriteMoney(6, 1);
            oven.SkipIteration();
            Assert.Equal(1, oven.DestinationInventory.GetAmountResourceByName("cooked_sea_bream"));
            Assert.Equal(1, Money.GetMoneyAmount());
        }

        // The player of the global world as GlobalWorldController.Initialize creates it for a new game, built here on the
        // main menu's world, with the new game's inventory and craft state as SetNewGameData gives them.
        private static GlobalPlayerController Player(int wood, int metal)
        {
            GameStart.ToMainMenu();
            // Builds a player on the main menu's global world controller. The player inventory is
            // set up before the craft controller, because the craft controller reads that
            // inventory.
            var player = new GlobalPlayerController(GameManager.Instance.DataManager.MainGameLogic.GlobalWorldController);
            player.InventoryController.InitializeDefault();
            player.CraftController.InitializeAfterPlayerInventory();
            player.InventoryController.PlayerInventory.AddItem("wood", wood);
            player.InventoryController.PlayerInventory.AddItem("metal_fragment", metal);
            // Last picks the last craftable entry whose first name is metal_hatchet, and Last
            // throws if there is none. The hatchet recipe is 5 wood and 3 metal fragments.
            player.CraftController.SetCraftableItem(player.CraftController.GetCraftableItems().Last(c => c.Item.Names[0] == "metal_hatchet"));
            return player;
        }

        // The global world updates its player each frame.
        private static void Update(GlobalPlayerController player, float seconds)
        {
            // Advances only this player through ManualUpdate with the frame's deltaTime, without
            // running an engine frame, so other objects do not move forward.
            for (float t = 0; t < seconds; t += Time.deltaTime)
            {
                player.ManualUpdate(Time.deltaTime);
            }
        }

        private static int Amount(GlobalPlayerController player, string item)
        {
            return player.InventoryController.PlayerInventory.GetAmountResourceByName(item);
        }

        [Fact]
        public void ACraftTakesTheRecipesResourcesAndGivesTheItemAfterItsCraftTime()
        {
            var player = Player(6, 3);
            var craft = player.CraftController;

            // From 6 wood and 3 metal the recipe takes 5 and 3 at once, leaving 1 and 0.
            Assert.True(craft.StartNewCraft());
            Assert.Equal(1, Amount(player, "wood"));
            Assert.Equal(0, Amount(player, "metal_fragment"));
            Assert.Equal(CraftControllerState.CraftInProgress, craft.ControllerState);

            // Checking at 9.9 s and then at about 10.1 s puts the craft time at about 10 s. The
            // controller then returns to CraftSettings.
            Update(player, 9.9f);
            Assert.Equal(0, Amount(player, "metal_hatchet"));
            Update(player, 0.2f);
            Assert.Equal(1, Amount(player, "metal_hatchet"));
            Assert.Equal(CraftControllerState.CraftSettings, craft.ControllerState);
        }

        [Fact]
        public void MissingResourcesRefuseACraftCancelGivesThemBackAndSkippingCostsMoney()
        {
            var player = Player(5, 3);
            var craft = player.CraftController;

            // Two hatchets need 10 wood and 6 metal but only 5 wood are there, so the settings
            // state becomes NotEnoughResources and the start is refused without taking anything.
            craft.SetCraftableItemAmount(2);
            Assert.Equal(CraftSettingsState.NotEnoughResources, craft.SettingsState);
            Assert.False(craft.StartNewCraft());
            Assert.Equal(5, Amount(player, "wood"));

            craft.SetCraftableItemAmount(1);
            Assert.Equal(CraftSettingsState.Ok, craft.SettingsState);
            Assert.True(craft.StartNewCraft());
            // A second start is refused while a craft is already running.
            Assert.False(craft.StartNewCraft());
            // Cancelling returns the whole recipe, 5 wood and 3 metal, to the inventory.
            craft.CancelCraft();
            Assert.Equal(5, Amount(player, "wood"));
            Assert.Equal(3, Amount(player, "metal_fragment"));

            craft.StartNewCraft();
            // This skip, made before any money has been written, leaves the hatchet unmade.
            craft.SkipCraft();
            Update(player, 0.1f);
            Assert.Equal(0, Amount(player, "metal_hatchet"));
            Money.WriteMoney(1, 1);
            // Once money is written, the skip finishes the craft on the next update and leaves the
            // money at 0.
            craft.SkipCraft();
            Update(player, 0.1f);
            Assert.Equal(1, Amount(player, "metal_hatchet"));
            Assert.Equal(0, Money.GetMoneyAmount());
        }
    }

    // The oven, the furnace, the fireplace, the repairbench and the campfire, set down on the start island by the player.
    public class ProcessingAndRepairTests
    {
        // The item taken in hand and set down by the attack button on the ground 3 m ahead.
        private static T Place<T>(string item) where T : Component
        {
            var player = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;
            GameStart.InHand(player, item);
            // Looks 3 m ahead along the player's facing and 1 m down, so the attack sets the held
            // item down on the ground there.
            GameStart.LookAt(player, player.CachedTransform.position + player.CachedTransform.forward * 3f + Vector3.down);
            GameStart.Attack(player);
            // Returns the object of type T that FindObjectOfType finds, which is assumed to be the
            // station just set down.
            return Object.FindObjectOfType<T>();
        }

        private static void Frames(float seconds)
        {
            for (float t = 0; t < seconds; t += Time.deltaTime)
            {
                Engine.RunFrame();
            }
        }

        private static void Click(GameObject button)
        {
            // Calls the button's onClick delegate directly with the button as sender, without any
            // pointer input.
            UIEventListener.Get(button).onClick(button);
        }

        // The furnace opened by the use button; its panel's start button lights it.
        [Fact]
        public void AFurnaceWithWoodSmeltsTwoOresIntoAMetalFragmentAfterItsConversionTime()
        {
            var player = GameStart.ToStartIsland().LevelManager.Player;
            var furnace = Place<FurnaceInteractive>("furnace");
            // Using the furnace opens its panel. Its Start child is looked up by name and is
            // hidden once smelting begins.
            GameStart.UseFacing(player, furnace);
            var start = Object.FindObjectOfType<UI.GameUi.GameInventory.FurnacePanel>().transform.Find("Start").gameObject;
            InventoryController.Add(furnace.FuelInventory, FactoryManager.ItemHolderFactory.GetItem("wood", 2));
            InventoryController.Add(furnace.SourceInventory, FactoryManager.ItemHolderFactory.GetItem("metal_ore", 3));

            Click(start);
            Assert.True(furnace.GetWorkStatus().OnProgress && furnace.SmokeParticles.isPlaying && !start.activeSelf);
            // Starting takes two of the three ores. The single ore left is less than the recipe
            // needs, so no second batch starts after the first.
            Assert.Equal(1, furnace.SourceInventory.GetAmountResourceByName("metal_ore"));
            // Checking at 29.5 s and then at 30.5 s brackets the smelting time at about 30 s.
            Frames(29.5f);
            Assert.Equal(0, furnace.DestinationInventory.GetAmountResourceByName("metal_fragment"));
            Frames(1f);
            Assert.Equal(1, furnace.DestinationInventory.GetAmountResourceByName("metal_fragment"));
            Assert.Equal(1, furnace.SourceInventory.GetAmountResourceByName("metal_ore"));

            // the second wood is burnt at 40 seconds: the furnace goes out
            Frames(10f);
            // The cumulative time is 40.5 s, past the two 20 s woods.
            Assert.False(furnace.GetWorkStatus().OnProgress || furnace.LightGameObject.activeSelf);
        }

        // The campfire taken in hand by a click on its quick slot; looking at the ground 3 m ahead, its template follows
        // the look and the attack button sets the campfire down there; the use button opens its panel.
        [Fact]
        public void ACampfireSetDownFromTheHandOpensItsPanelAndCooksOnePortionWithEachWoodItBurns()
        {
            var player = GameStart.ToStartIsland().LevelManager.Player;
            GameStart.InHand(player, "campfire");
            GameStart.LookAt(player, player.CachedTransform.position + player.CachedTransform.forward * 3f + Vector3.down);
            GameStart.Attack(player);
            var campfire = Object.FindObjectOfType<CampFireInteractive>();
            // With precision 1, xUnit rounds the distance to one decimal place, so the campfire
            // must sit within about 0.05 m of (0, 0, 3). This assumes the player stands at the
            // origin facing +z.
            Assert.Equal(0f, Vector3.Distance(campfire.transform.position, new Vector3(0, 0, 3)), 1);
            GameStart.UseFacing(player, campfire);
            var panel = Object.FindObjectOfType<UI.GameUi.GameInventory.CampfirePanel>();
            InventoryController.Add(campfire.FuelInventory, FactoryManager.ItemHolderFactory.GetItem("wood", 1));
            InventoryController.Add(campfire.SourceInventory, FactoryManager.ItemHolderFactory.GetItem("raw_meat", 2));

            // The click takes one of the two raw meats and burns the only wood.
            UIEventListener.Get(panel.StartConvertButton).onClick(panel.StartConvertButton);
            Assert.True(campfire.GetWorkStatus().OnProgress && campfire.LightGameObject.activeSelf && !panel.StartConvertButton.activeSelf);
            // Checking at 19.5 s and then at 20.5 s gives one cooked meat at about 20 s. The wood
            // runs out at the same time, so the second portion stays raw.
            Frames(19.5f);
            Assert.Equal(0, campfire.DestinationInventory.GetAmountResourceByName("cooked_meat"));
            Frames(1f);
            Assert.Equal(1, campfire.DestinationInventory.GetAmountResourceByName("cooked_meat"));
            Assert.Equal(1, campfire.SourceInventory.GetAmountResourceByName("raw_meat"));
            // no wood left: the fire goes out
            Assert.False(campfire.GetWorkStatus().OnProgress || campfire.SmokeParticles.isPlaying);
            // Once the fire is out, the panel shows its start button again.
            Assert.True(panel.StartConvertButton.activeSelf);
        }

        // The fireplace opened by the use button, lit by its panel's start button.
        [Fact]
        public void TheOvenPanelsHelpButtonOpensTheListOfTheOvensRecipesWithTheirIngredients()
        {
            // Collects errors logged during the block, and the test then requires that none were
            // logged while the recipe list was opened and filled.
            using (var log = new ErrorLog())
            {
                var player = GameStart.ToStartIsland().LevelManager.Player;
                GameStart.UseFacing(player, Place<OvenInteractive>("oven"));
                var panel = Object.FindObjectOfType<UI.GameUi.GameInventory.OvenPanel>();

                UIEventListener.Get(panel.HelpButton).onClick(panel.HelpButton);
                // The recipe list must be the last dialog opened on the current screen, and IsType
                // fails if it is another view.
                var recipes = Assert.IsType<UI.GameUi.Recipes.UiRecipesListView>(DisplayManager.Instance.GetCurrentScreenView().OpenedDialogViews.Last());
                // Each recipe row is turned into a string of the form "result <- icon amount,
                // ...", built from sprite names and the amount label text.
                var shown = recipes.Grid.GetComponentsInChildren<UI.GameUi.Recipes.RecipeItemController>().Select(item =>
                    item.transform.Find("Result").GetComponent<UISprite>().spriteName + " <- " + string.Join(", ",
                        item.GetComponentsInChildren<UI.GameUi.Recipes.RecipeItemIngredientView>().Select(ingredient =>
                            ingredient.transform.Find("Icon").GetComponent<UISprite>().spriteName + " " + ingredient.transform.Find("Amount").GetComponent<UILabel>().text)));
                // Order matters here: the rows must appear as sea bream, meat, then bread.
                Assert.Equal(new[] { "cooked_sea_bream <- raw_sea_bream 1", "cooked_meat <- raw_meat 1", "bread <- wheat 2" }, shown);
                Assert.Empty(log.Errors);
            }
        }

        [Fact]
        public void AFireplaceBurnsEachWoodForTwentySecondsAndDoesNotLightWithoutWood()
        {
            var player = GameStart.ToStartIsland().LevelManager.Player;
            var campfire = Place<FireplaceInteractive>("fireplace");
            GameStart.UseFacing(player, campfire);
            var panel = Object.FindObjectOfType<UI.GameUi.GameInventory.FireplacePanel>();
            // With an empty fuel inventory the start click does nothing, and the start button
            // stays visible.
            Click(panel.StartConvertButton);
            Assert.False(campfire.GetWorkStatus().OnProgress);
            Assert.True(panel.StartConvertButton.activeSelf);

            InventoryController.Add(campfire.FuelInventory, FactoryManager.ItemHolderFactory.GetItem("wood", 2));
            Click(panel.StartConvertButton);
            Assert.True(campfire.GetWorkStatus().OnProgress && campfire.LightGameObject.activeSelf && panel.StopConvertButton.activeSelf);
            // Lighting takes one of the two woods out of the fuel inventory at once.
            Assert.Equal(1, campfire.FuelInventory.GetAmountResourceByName("wood"));
            // At 20.5 s the second wood has been taken and the fire still burns. By 40.5 s it has
            // gone out.
            Frames(20.5f);
            Assert.Equal(0, campfire.FuelInventory.GetAmountResourceByName("wood"));
            Assert.True(campfire.GetWorkStatus().OnProgress);
            Frames(20f);
            Assert.False(campfire.GetWorkStatus().OnProgress || campfire.SmokeParticles.isPlaying);
        }

        [Fact]
        public void TheRepairbenchTakesItsCostFromThePlayersInventoryAndGivesTheItemBackWhole()
        {
            var logic = GameStart.ToStartIsland();
            var inventory = logic.LevelManager.Player.GlobalPlayer.InventoryController.PlayerInventory;
            var bench = Place<RepairbenchController>("repairbench");
            // The hatchet is added with a condition of 0.5, half worn.
            InventoryController.Add(bench.SourceInventory, FactoryManager.ItemHolderFactory.GetItem("metal_hatchet", 1, 0.5f));
            int wood = inventory.GetAmountResourceByName("wood"), metal = inventory.GetAmountResourceByName("metal_fragment");

            // half worn: 90% of half the hatchet's recipe (5 wood, 3 metal fragments), at least one of each
            inventory.AddItem("wood", 2);
            bench.StartAction();
            Assert.False(bench.GetWorkStatus().OnProgress);
            Assert.Equal(1, bench.SourceInventory.GetAmountResourceByName("metal_hatchet"));
            Assert.Equal(wood + 2, inventory.GetAmountResourceByName("wood"));

            inventory.AddItem("metal_fragment", 1);
            bench.StartAction();
            // With the metal fragment added the repair starts and takes exactly 2 wood and 1
            // metal, bringing both counts back to their starting values. It also moves the hatchet
            // out of the source inventory.
            Assert.True(bench.GetWorkStatus().OnProgress);
            Assert.Equal(wood, inventory.GetAmountResourceByName("wood"));
            Assert.Equal(metal, inventory.GetAmountResourceByName("metal_fragment"));
            Assert.Equal(0, bench.SourceInventory.GetAmountResourceByName("metal_hatchet"));

            // Checking at 119.5 s and then at 120.5 s puts the repair time at about 120 s. The
            // hatchet then comes back at full condition 1 and the bench stops.
            Frames(119.5f);
            Assert.Equal(0, bench.DestinationInventory.GetAmountResourceByName("metal_hatchet"));
            Frames(1f);
            Assert.Equal(1f, bench.DestinationInventory.GetItemHolderAtSlotIndex(0).Condition);
            Assert.False(bench.GetWorkStatus().OnProgress);
        }
    }
}
