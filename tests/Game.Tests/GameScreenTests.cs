/*
 * Game-screen tests drive the NGUI views as a player would: they click through the listeners'
 * delegates, send OnDrop to slot objects and run frames. Each test checks both the labels and the
 * inventories behind them. Shown and Held render a slot view or an inventory slot in the same
 * "name amount" form, with an empty string for an empty slot, so view and model compare alike. The
 * scenarios cover the HUD, the dev shop, bag drag and drop with its amount dialog, and the panels
 * of the box, oven, well, tanning rack, repair bench, oil refinery, loot point and market. They
 * also cover the options and errors dialogs, death and respawn, and sleeping in a bed. Several run
 * a save, edit it and continue, to show the game still opening when older saves lack a record.
 */
using System.Linq;
using Controllers;
using Controllers.Characters.PlayerControllers;
using Controllers.MainManagers;
using Controllers.World;
using Models;
using Models.Interactive;
using UI.GameUi;
using UI.GameUi.GameDialogs;
using UI.GameUi.GameInventory;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    // The game screen that entering a level opens: its HUD, the inventory screen with its child panels, the in-game dialogs.
    public class GameScreenTests
    {
        private static GamePlayScreenView Screen()
        {
            // The cast throws if another screen is current, which fails the test at its first use
            // of the screen.
            return (GamePlayScreenView)DisplayManager.Instance.GetCurrentScreenView();
        }

        private static void Click(GameObject button)
        {
            // Invokes the NGUI click delegate directly, with the button as its own sender.
            UIEventListener.Get(button).onClick(button);
        }

        // NGUI sends OnDrop to the slot under the finger with the dragged slot's object.
        private static void Drop(ItemHolderSlotViewController dragged, ItemHolderSlotViewController target)
        {
            // SendMessage calls OnDrop on each component of the target object, with the dragged
            // object as the argument.
            target.gameObject.SendMessage("OnDrop", dragged.gameObject);
        }

        private static string Shown(ItemHolderSlotViewController slot)
        {
            // An amount of zero renders as an empty string; any other slot renders its first name
            // and its amount.
            return slot.ItemHolder.Amount == 0 ? "" : slot.ItemHolder.Item.Names[0] + " " + slot.ItemHolder.Amount;
        }

        private static string Held(Controllers.InventoryData.Inventory inventory, int index)
        {
            var holder = inventory.GetItemHolderAtSlotIndex(index);
            // Renders in the same form as Shown, but from the inventory model, so the two can be
            // compared directly.
            return holder.Amount == 0 ? "" : holder.Item.Names[0] + " " + holder.Amount;
        }

        [Fact]
        public void EnteringALevelOpensTheGameScreenWhoseHudShowsThePlayersStatsQuickSlotsTimeAndTemperature()
        {
            var logic = GameStart.ToStartIsland();
            var screen = Screen();
            var stats = logic.GlobalWorldController.PlayerController.PlayerStatsController.LiveStats;

            // The HUD's stats, action buttons and clock are visible, the weapon HUD is hidden, and
            // the player can move.
            Assert.True(screen.StatsView.Root.activeSelf && screen.ActionButtons.Root.activeSelf && screen.GameTimeWidget.Root.activeSelf);
            Assert.False(screen.WeaponViewHud.Root.activeSelf);
            Assert.False(screen.LockMovement);
            Assert.Equal("100", screen.StatsView.LifeStatsView.HealthView.CurrentLevelLabel.text);
            stats.MakeDamage(30);
            Engine.RunFrames(1);
            // The expected label is derived from the stats after one frame, rounded to a whole
            // number like the label.
            Assert.Equal(Mathf.RoundToInt(stats.Health.CurrentValue).ToString(), screen.StatsView.LifeStatsView.HealthView.CurrentLevelLabel.text);
            // Hours are unpadded and minutes take two digits: 9 hours 5 minutes read "9 : 05".
            Assert.Equal(GameTimeController.Instance.Hours + " : " + GameTimeController.Instance.Minutes.ToString("00"), screen.GameTimeWidget.TimeLabel.text);
            // The expected text puts a "+" before the temperature and " °C" after it.
            Assert.Equal("+" + logic.GlobalWorldController.GameTemperatureController.GetCurrentTemperature() + " °C", screen.UiGameTemperatureWidget.TemperatureLabel.text);
            // The start island gives a knife and five water bottles in the first two quick slots;
            // the other three are empty.
            Assert.Equal(new[] { "knife 1", "water_bottle 5", "", "", "" }, screen.QuickSlotsPanel.QuickSlots.Select(Shown));
            Assert.Equal("5", screen.QuickSlotsPanel.QuickSlots[1].ItemAmountLabel.text);
        }

        [Fact]
        public void TheHudsDevShopListsEveryItemAndASlotClickedPutsOneOfItsItemInThePlayersInbox()
        {
            // Errors logged while the log is open are collected and must be none at the end.
            using (var log = new ErrorLog())
            {
                var logic = GameStart.ToStartIsland();
                var screen = Screen();

                Click(screen.ActionButtons.DevShopButton);
                var devShop = Assert.Single(screen.OpenedPanelViews.OfType<UI.ShopUi.UiDevShopView>());
                var slots = devShop.GetComponentsInChildren<UI.ShopUi.UiDevShopSlotView>();
                // The dev shop has one slot view for each item in the models' list of all items.
                Assert.Equal(Controllers.MainManagers.ModelsManager.ModelsData.AllItemsList.Count, slots.Length);
                // The colt slot is found by the text of its "Name" label child.
                var colt = slots.First(slot => slot.transform.Find("Name").GetComponent<UILabel>().text == "item-colt");
                Click(colt.gameObject);
                Assert.Equal(1, logic.LevelManager.Player.GlobalPlayer.InboxController.GetInventory().GetAmountResourceByName("colt"));
                Assert.Empty(log.Errors);
            }
        }

        [Fact]
        public void TheInventoryScreenShowsTheBagAndDroppingASlotOnAnotherMovesTheItemInTheInventory()
        {
            var logic = GameStart.ToStartIsland();
            var screen = Screen();
            var inventory = logic.LevelManager.Player.GlobalPlayer.InventoryController.PlayerInventory;
            var panel = screen.PlayerInventoryInteractionPanel;

            Click(screen.ModeButtons.InventoryButton);
            // Opening the inventory locks movement and hides the action buttons while the panel
            // shows.
            Assert.True(panel.IsShowing && screen.LockMovement);
            Assert.False(screen.ActionButtons.Root.activeSelf);
            var bag = panel.BagInventorySlotsPanel.InventorySlotViewControllers;
            // The panel has one slot view for each slot of the bag.
            Assert.Equal(inventory.BagInventory.MaxSlotsAmount, bag.Count);
            Assert.Equal("canned_food_fish 4", Shown(bag[0]));

            // A drop on a free bag slot moves the whole stack, with no amount dialog.
            Drop(bag[0], bag[1]);
            Assert.Equal(new[] { "", "canned_food_fish 4" }, new[] { Held(inventory.BagInventory, 0), Held(inventory.BagInventory, 1) });
            // Dropping the knife's quick slot onto the fish stack swaps the two: the knife goes
            // into the bag and the fish into the quick slot. The bag's slot view follows.
            Drop(screen.QuickSlotsPanel.QuickSlots[0], bag[1]);
            Assert.Equal("knife 1", Held(inventory.BagInventory, 1));
            Assert.Equal("canned_food_fish 4", Held(inventory.QuickSlots, 0));
            Assert.Equal("knife 1", Shown(bag[1]));

            Click(panel.CloseButton);
            Assert.False(panel.IsShowing || screen.LockMovement);
            Assert.True(screen.ActionButtons.Root.activeSelf);
        }

        [Fact]
        public void ABoxOpensInTheInventoryScreenAndItemsMoveBothWaysAStackAskingHowMany()
        {
            var logic = GameStart.ToStartIsland();
            var screen = Screen();
            var bagInventory = logic.LevelManager.Player.GlobalPlayer.InventoryController.PlayerInventory.BagInventory;
            var ground = Object.FindObjectOfType<PlayerConstructionsManager>().GroundPlacedItemsManager;
            // A storage box is placed at the origin through the ground-items manager.
            var box = ground.PlaceGroundPlacedObjectFromTemplate(FactoryManager.ItemBasePool.GetItem("storage_box"), Vector3.zero, Vector3.zero).GetComponent<InventoryBox>();
            var panel = screen.PlayerInventoryInteractionPanel;
            var bag = panel.BagInventorySlotsPanel.InventorySlotViewControllers;

            GameStart.UseFacing(logic.LevelManager.Player, box);
            Assert.True(panel.IsShowing);
            var boxSlots = panel.RootForChildPanels.GetComponentInChildren<InventorySlotsPanel>().InventorySlotViewControllers;
            // The box shows four slots under the inventory panel's title key.
            Assert.Equal(4, boxSlots.Count);
            Assert.Equal("UI-INVENTORY_PANEL", panel.ChildPanelTitle.text);

            // a stack dropped on a free slot asks how many; cancel moves nothing, OK moves the chosen amount
            Drop(bag[0], boxSlots[2]);
            // Single with a null check skips move panels that Unity has already destroyed, since a
            // destroyed object compares equal to null.
            var move = screen.OpenedPanelViews.OfType<MoveToInventoryPanel>().Single(p => p != null);
            Click(move.CancelButton);
            // One frame lets the cancelled panel go away; nothing has reached the box.
            Engine.RunFrames(1);
            Assert.Equal("", Held(box.GetInventory(), 2));
            Drop(bag[0], boxSlots[2]);
            move = screen.OpenedPanelViews.OfType<MoveToInventoryPanel>().Single(p => p != null);
            move.ScrollBar.value = 0.5f;
            Engine.RunFrames(1);
            // Half the bar over a stack of 4 selects 2.
            Assert.Equal("2 / 4", move.AmountLabel.text);
            Click(move.OkButton);
            Assert.Equal("canned_food_fish 2", Held(box.GetInventory(), 2));
            Assert.Equal("canned_food_fish 2", Held(bagInventory, 0));

            // onto a taken slot the whole stack moves at once: back into the bag, where it stacks
            Drop(boxSlots[2], bag[0]);
            // The drop onto a taken slot needs no dialog. The two fish go back and stack with the
            // two left in the bag, and after a frame no live move panel remains.
            Assert.Equal("", Held(box.GetInventory(), 2));
            Assert.Equal("canned_food_fish 4", Held(bagInventory, 0));
            Engine.RunFrames(1);
            Assert.DoesNotContain(screen.OpenedPanelViews.OfType<MoveToInventoryPanel>(), p => p != null);
        }

        [Fact]
        public void AnOvenOpensItsPanelWhoseSlotsTakeFuelAndFoodFromTheBagAndGiveTheCookedFoodBack()
        {
            var logic = GameStart.ToStartIsland();
            var screen = Screen();
            var bagInventory = logic.LevelManager.Player.GlobalPlayer.InventoryController.PlayerInventory.BagInventory;
            // Slot 0 still holds the canned fish, so the wood lands in bag slot 1 and the meat in
            // slot 2.
            Controllers.InventoryData.InventoryController.Add(bagInventory, FactoryManager.ItemHolderFactory.GetItem("wood", 7));
            Controllers.InventoryData.InventoryController.Add(bagInventory, FactoryManager.ItemHolderFactory.GetItem("raw_meat", 1));
            var ground = Object.FindObjectOfType<PlayerConstructionsManager>().GroundPlacedItemsManager;
            var oven = ground.PlaceGroundPlacedObjectFromTemplate(FactoryManager.ItemBasePool.GetItem("oven"), Vector3.zero, Vector3.zero).GetComponent<OvenInteractive>();
            var bag = screen.PlayerInventoryInteractionPanel.BagInventorySlotsPanel.InventorySlotViewControllers;

            GameStart.UseFacing(logic.LevelManager.Player, oven);
            var panel = screen.PlayerInventoryInteractionPanel.RootForChildPanels.GetComponentInChildren<OvenPanel>();
            Assert.True(screen.PlayerInventoryInteractionPanel.IsShowing);
            Assert.Equal(oven.FuelInventory.MaxSlotsAmount, panel.FuelInventoryPanel.InventorySlotViewControllers.Count);
            Drop(bag[1], panel.FuelInventoryPanel.InventorySlotViewControllers[0]);
            // The fuel drop asks for an amount, and OK at the bar's default moves all seven wood.
            // The single meat moves with no dialog.
            Click(screen.OpenedPanelViews.OfType<MoveToInventoryPanel>().Single(p => p != null).OkButton);
            Drop(bag[2], panel.SourceInventoryPanel.InventorySlotViewControllers[0]);
            Assert.Equal("wood 7", Held(oven.FuelInventory, 0));
            Assert.Equal("raw_meat 1", Held(oven.SourceInventory, 0));

            Click(panel.StartConvertButton);
            // Starting swaps the panel's start button for its stop button while the oven works.
            Assert.True(oven.GetWorkStatus().OnProgress);
            Assert.False(panel.StartConvertButton.activeSelf);
            Assert.True(panel.StopConvertButton.activeSelf);
            // After 121 s of waiting the cooked meat is in the output slot. Dragging it back fills
            // the bag slot the wood left empty.
            GameStart.Wait(121f);
            var output = panel.OutputInventoryPanel.InventorySlotViewControllers[0];
            Assert.Equal("cooked_meat 1", Shown(output));
            Drop(output, bag[1]);
            Assert.Equal("cooked_meat 1", Held(bagInventory, 1));
            Assert.Equal("", Held(oven.DestinationInventory, 0));
        }

        [Fact]
        public void TheWellTanningRackRepairbenchOilRefineryAndLootPanelsShowTheirSlotsAndItemsMoveInAndOutThroughThem()
        {
            var logic = GameStart.ToStartIsland();
            var screen = Screen();
            var bagInventory = logic.LevelManager.Player.GlobalPlayer.InventoryController.PlayerInventory.BagInventory;
            Controllers.InventoryData.InventoryController.Add(bagInventory, FactoryManager.ItemHolderFactory.GetItem("raw_meat", 1));
            var ground = Object.FindObjectOfType<PlayerConstructionsManager>().GroundPlacedItemsManager;
            var panel = screen.PlayerInventoryInteractionPanel;
            var bag = panel.BagInventorySlotsPanel.InventorySlotViewControllers;
            var devices = new[] { "well", "tanning_rack", "repairbench" };

            for (int i = 0; i < devices.Length; i++)
            {
                // The devices stand 3 m apart on the x axis, so facing each one picks it and not
                // its neighbour.
                var placed = ground.PlaceGroundPlacedObjectFromTemplate(FactoryManager.ItemBasePool.GetItem(devices[i]), new Vector3(3f * i, 0f, 0f), Vector3.zero);
                // The first inventory in the device's list is the one behind its first slot panel.
                var source = placed.GetComponent<IInventoryThing>().GetInventoryList()[0];
                GameStart.UseFacing(logic.LevelManager.Player, placed);
                Assert.True(panel.IsShowing);
                var slots = panel.RootForChildPanels.GetComponentsInChildren<InventorySlotsPanel>();
                // Each device panel shows two slot panels of one slot each.
                Assert.Equal(new[] { 1, 1 }, slots.Select(s => s.InventorySlotViewControllers.Count));
                Drop(bag[1], slots[0].InventorySlotViewControllers[0]);
                Assert.Equal("raw_meat 1", Held(source, 0));
                Assert.Equal("raw_meat 1", Shown(slots[0].InventorySlotViewControllers[0]));
                // The meat goes back to the same bag slot, leaving the device's slot empty.
                Drop(slots[0].InventorySlotViewControllers[0], bag[1]);
                Assert.Equal(new[] { "", "raw_meat 1" }, new[] { Held(source, 0), Held(bagInventory, 1) });
                Click(panel.CloseButton);
            }

            // The oil refinery is already on the start island, so it is found rather than placed.
            GameStart.UseFacing(logic.LevelManager.Player, Object.FindObjectOfType<OilRefineryConstroller>());
            var oilSlot = panel.RootForChildPanels.GetComponentInChildren<OilRefineryPanel>().OilSlotView;
            Drop(bag[1], oilSlot);
            Assert.Equal("raw_meat 1", Shown(oilSlot));
            Drop(oilSlot, bag[1]);
            Assert.Equal("raw_meat 1", Held(bagInventory, 1));
            Click(panel.CloseButton);

            // a loot point fills its storage from its item's loot table when first opened and shows it in the box panel
            var loot = new GameObject("LootPoint").AddComponent<Controllers.World.Loot.LootPoint>();
            // A loot point on a bare object is initialized from the loot crate item, and its use
            // opens the box panel.
            loot.Initialize(FactoryManager.ItemBasePool.GetItem("loot_crate"));
            Assert.True(loot.Use());
            var lootSlots = panel.RootForChildPanels.GetComponentInChildren<InventorySlotsPanel>().InventorySlotViewControllers;
            // The first opening filled the three-slot storage with three wood in its first slot.
            Assert.Equal(new[] { "wood 3", "", "" }, lootSlots.Select(Shown));
            Drop(lootSlots[0], bag[2]);
            // Dragging the wood into an empty bag slot asks for an amount, and OK moves all three.
            // The meat then moves into the loot storage with no dialog.
            Click(screen.OpenedPanelViews.OfType<MoveToInventoryPanel>().Single(p => p != null).OkButton);
            Drop(bag[1], lootSlots[1]);
            Assert.Equal(new[] { "wood 3", "" }, new[] { Held(bagInventory, 2), Held(bagInventory, 1) });
            Assert.Equal(new[] { "", "raw_meat 1", "" }, lootSlots.Select(Shown));
        }

        // Each opened by the use button: an empty bottle dropped into the well gives a water bottle after 30 s, a hide on
        // the tanning rack gives leather after 300 s, once the panel's start button is clicked.
        [Fact]
        public void TheWellAndTheTanningRackAtWork()
        {
            var logic = GameStart.ToStartIsland();
            var screen = Screen();
            var bagInventory = logic.LevelManager.Player.GlobalPlayer.InventoryController.PlayerInventory.BagInventory;
            var ground = Object.FindObjectOfType<PlayerConstructionsManager>().GroundPlacedItemsManager;
            var panel = screen.PlayerInventoryInteractionPanel;
            var bag = panel.BagInventorySlotsPanel.InventorySlotViewControllers;
            // Each entry names the device, the item dropped in, the item it yields and the seconds
            // the conversion takes.
            var devices = new[] { ("well", "empty_bottle", "water_bottle", 30f), ("tanning_rack", "hide", "leather", 300f) };
            var log = new ErrorLog();

            for (int i = 0; i < devices.Length; i++)
            {
                var (device, input, output, seconds) = devices[i];
                // Each input lands in bag slot 1, which the previous loop left empty.
                Controllers.InventoryData.InventoryController.Add(bagInventory, FactoryManager.ItemHolderFactory.GetItem(input, 1));
                var placed = ground.PlaceGroundPlacedObjectFromTemplate(FactoryManager.ItemBasePool.GetItem(device), new Vector3(3f * i, 0f, 0f), Vector3.zero);
                GameStart.UseFacing(logic.LevelManager.Player, placed);
                var converter = panel.RootForChildPanels.GetComponentInChildren<ItemConvertPanel>();
                var slots = converter.GetComponentsInChildren<InventorySlotsPanel>();
                Drop(bag[1], slots[0].InventorySlotViewControllers[0]);
                // The start button is found by the name of its child object in the converter
                // panel.
                var start = converter.transform.Find("Start").gameObject;
                Click(start);
                Assert.True(placed.GetComponent<Models.Interactive.Interfaces.IStartable>().GetWorkStatus().OnProgress && !start.activeSelf);
                Assert.Equal("", Shown(slots[0].InventorySlotViewControllers[0]));
                // Frames run until half a second before the duration, and the output is still
                // empty at that point. About one second more of frames brings it. For the well
                // that brackets the output between 29.5 s and roughly 30.5 s.
                for (float t = 0; t < seconds - 0.5f; t += Time.deltaTime)
                {
                    Engine.RunFrame();
                }
                Assert.Equal("", Shown(slots[1].InventorySlotViewControllers[0]));
                Engine.RunFrames(Mathf.CeilToInt(1f / Time.deltaTime));
                Assert.Equal(output + " 1", Shown(slots[1].InventorySlotViewControllers[0]));
                Click(panel.CloseButton);
            }
            // The log is disposed before its errors are checked, so everything logged in the loop
            // is counted.
            log.Dispose();
            Assert.Empty(log.Errors);
        }

        // The start island's oil refinery, opened by the use button, holds a gasoline cell once its two hours have passed.
        [Fact]
        public void TheOilRefineryYieldsAGasolineCellAfterItsHours()
        {
            var logic = GameStart.ToStartIsland();
            var refinery = Object.FindObjectOfType<OilRefineryConstroller>();
            GameStart.UseFacing(logic.LevelManager.Player, refinery);
            var oilSlot = Screen().PlayerInventoryInteractionPanel.RootForChildPanels.GetComponentInChildren<OilRefineryPanel>().OilSlotView;
            // The refinery's oil slot is empty on a new start.
            Assert.Equal("", Shown(oilSlot));
            Click(Screen().PlayerInventoryInteractionPanel.CloseButton);

            // After two hours of game time the refinery is opened again so that the panel is built
            // fresh.
            GameStart.Wait(2 * 3600, 100f);
            GameStart.UseFacing(logic.LevelManager.Player, refinery);
            oilSlot = Screen().PlayerInventoryInteractionPanel.RootForChildPanels.GetComponentInChildren<OilRefineryPanel>().OilSlotView;
            Assert.Equal("gasoline_cell 1", Shown(oilSlot));
        }

        [Fact]
        public void TheMarketPanelListsItsOffersAndTradesTicketsForItemsOnlyWhenThePlayerHasEnough()
        {
            var logic = GameStart.ToStartIsland();
            var screen = Screen();
            var inventory = logic.LevelManager.Player.GlobalPlayer.InventoryController.PlayerInventory;

            GameStart.UseFacing(logic.LevelManager.Player, Object.FindObjectOfType<MarketController>());
            var panel = screen.PlayerInventoryInteractionPanel.RootForChildPanels.GetComponentInChildren<UI.GameUi.Market.MarketPanel>();
            // The inactive offers are included, so both the buy and the sell offer are found.
            // Exactly one is visible in the buy category.
            var offers = panel.MainGrid.GetComponentsInChildren<UI.GameUi.Market.MarketItemController>(true);
            var water = offers.Single(o => o.gameObject.activeSelf);
            var wood = offers.Single(o => !o.gameObject.activeSelf);
            Assert.Equal("6", water.Price.text);

            Click(water.gameObject);
            // With no tickets the click buys nothing.
            Assert.Equal(5, inventory.GetAmountResourceByName("water_bottle"));
            inventory.AddItem("ticket", 10);
            Click(water.gameObject);
            Assert.Equal(6, inventory.GetAmountResourceByName("water_bottle"));
            // With ten tickets one water bottle costs six, which leaves four.
            Assert.Equal(4, inventory.GetAmountResourceByName("ticket"));

            Click(panel.SellCategoryButton);
            Assert.True(wood.gameObject.activeSelf && !water.gameObject.activeSelf);
            Click(wood.gameObject);
            // Selling with no wood gives nothing; with ten wood the click sells all ten for three
            // tickets.
            Assert.Equal(4, inventory.GetAmountResourceByName("ticket"));
            inventory.AddItem("wood", 10);
            Click(wood.gameObject);
            Assert.Equal(0, inventory.GetAmountResourceByName("wood"));
            Assert.Equal(4 + 3, inventory.GetAmountResourceByName("ticket"));

            // an older save that holds no record of the market's prices: after Continue the market still opens with its offers
            SaveGameTests.SaveFromTheInGameOptions();
            // The edit empties the save-model components of the market's record only.
            SaveGameTests.EditTheSave(record => { if ((string)record["building_id"] == "market") record["save_model_components"] = new System.Text.Json.Nodes.JsonArray(); });
            SaveGameTests.ContinueFromTheMainMenu();
            GameStart.UseFacing(GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player, Object.FindObjectOfType<MarketController>());
            panel = Screen().PlayerInventoryInteractionPanel.RootForChildPanels.GetComponentInChildren<UI.GameUi.Market.MarketPanel>();
            // The water offer is matched by its title, because the earlier view objects belong to
            // the level before Continue.
            Assert.Equal("6", panel.MainGrid.GetComponentsInChildren<UI.GameUi.Market.MarketItemController>(true).Single(o => o.Title.text == water.Title.text).Price.text);
        }

        [Fact]
        public void TheOptionsDialogSavesTheGameAndShowsTheLoggedErrorsInTheErrorsView()
        {
            var logic = GameStart.ToStartIsland();
            var screen = Screen();
            var user = GameManager.Instance.DataManager.NetworkPart.NetworkApi.User;

            Click(screen.OptionsButton);
            var options = Assert.IsType<UiIngameOptionsView>(Assert.Single(screen.OpenedDialogViews));
            // The options dialog hides the stats view while it is open.
            Assert.False(screen.StatsView.Root.activeSelf);
            var savedBefore = user.SaveData;
            Click(options.SaveButton);
            // Saving changes the user's stored save data and closes the dialog.
            Assert.NotEqual(savedBefore, user.SaveData);
            Assert.Empty(screen.OpenedDialogViews);
            Assert.True(screen.StatsView.Root.activeSelf);

            Click(screen.OptionsButton);
            Click(Assert.IsType<UiIngameOptionsView>(Assert.Single(screen.OpenedDialogViews)).ErrorsButton);
            var errors = Assert.IsType<UiIngameErrorsView>(Assert.Single(screen.OpenedDialogViews));
            // With nothing logged, the errors view shows the no-errors key.
            Assert.Equal("ui-no_errors", errors.CurrentErrorType.text);
            Click(errors.CloseWindowButton);

            Debug.LogError("first");
            Debug.LogException(new System.InvalidOperationException("second"));
            Click(screen.OptionsButton);
            Click(screen.OpenedDialogViews.OfType<UiIngameOptionsView>().Single().ErrorsButton);
            errors = screen.OpenedDialogViews.OfType<UiIngameErrorsView>().Single();
            // Both the logged error and the logged exception are counted, and the view starts on
            // the first.
            Assert.Equal("ui-errors_count: 2", errors.ErrorsCount.text);
            Assert.Equal("first", errors.CurrentErrorType.text);
            // Stepping back from the first shows the second, so with two errors it wraps around;
            // Next then shows the index label checked below.
            Click(errors.PrevErrorButton);
            Assert.Contains("second", errors.CurrentErrorType.text);
            Click(errors.NextErrorButton);
            Assert.Equal("ui-current_error: 1", errors.CurrentError.text);
            Click(errors.CloseWindowButton);
            Assert.Empty(screen.OpenedDialogViews);
        }

        [Fact]
        public void DeathLocksThePlayerThenRespawnsItAndOpensTheAfterDeathDialog()
        {
            var logic = GameStart.ToStartIsland();
            var screen = Screen();
            var stats = logic.LevelManager.Player.GlobalPlayer.PlayerStatsController.LiveStats;

            stats.MakeDamage(1000);
            // The damage kills at once and locks movement, but the after-death dialog only comes
            // later.
            Assert.True(stats.IsDead);
            Assert.True(logic.LevelManager.Player.PlayerMovementController.Locked);
            Assert.Empty(screen.OpenedDialogViews);

            // After 200 frames the player has respawned at full health, unlocked and with quick
            // slots shown, and the dialog is open.
            Engine.RunFrames(200);
            var dialog = Assert.IsType<UiAfterDeathDialog>(Assert.Single(screen.OpenedDialogViews));
            Assert.False(stats.IsDead);
            Assert.Equal(100, stats.Health.CurrentValue);
            Assert.False(logic.LevelManager.Player.PlayerMovementController.Locked);
            Assert.True(screen.QuickSlotsPanel.gameObject.activeSelf);
            Click(dialog.OkButton);
            Assert.Empty(screen.OpenedDialogViews);
        }

        [Fact]
        public void ABedOpensTheSleepDialogWhoseScrollBarChoosesTheHoursAndSleepingPassesThem()
        {
            GameStart.ToStartIsland();
            var screen = Screen();
            // The bed is a bare component on a new object, and one frame lets it start before it
            // is used.
            var bed = new GameObject("Bed").AddComponent<BedInteractive>();
            Engine.RunFrames(1);

            Assert.True(bed.Use());
            var sleep = Assert.IsType<UiSleepOnBedView>(Assert.Single(screen.OpenedDialogViews));
            sleep.ScrollBar.value = 0f;
            // The bar's ends choose 1 and 12 hours, and 12 hours cost twelve times the price of
            // one.
            Assert.Equal("1/12", sleep.HourLabel.text);
            sleep.ScrollBar.value = 1f;
            Assert.Equal("12/12", sleep.HourLabel.text);
            Assert.Equal((12 * UiSleepOnBedView.SKIP_ONE_HOUR_PRICE).ToString(), sleep.PriceLabel.text);
            Click(sleep.CloseWindowButton);
            Assert.Empty(screen.OpenedDialogViews);

            // Sleeping three hours moves the game's clock on by three hours.
            var clock = Controllers.World.GameTimeController.Instance;
            // Counting hours as day × 24 + hour keeps the check right even when the sleep crosses
            // midnight.
            var before = clock.GetCurrentGameDay() * 24 + clock.Hours;
            bed.Use();
            sleep = Assert.IsType<UiSleepOnBedView>(Assert.Single(screen.OpenedDialogViews));
            // A quarter of the bar chooses the three hours that the final check expects.
            sleep.ScrollBar.value = 0.25f;
            Click(sleep.SkipTimeButton);
            Engine.RunFrames(1);
            Assert.Empty(screen.OpenedDialogViews);
            Assert.Equal(before + 3, clock.GetCurrentGameDay() * 24 + clock.Hours);
        }
    }
}
