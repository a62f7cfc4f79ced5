/*
 * Tests the player's inventory, equipment and stats at two levels. InventoryTests works on a bare
 * GlobalPlayerController built on the main menu and checks how slots swap, stack and reach their
 * limits, how a box is emptied, and what consumables do to stats. InventoryLevelTests reaches the
 * start island and drives the same jobs through the game screen. It sends NGUI's events by hand
 * (click delegates, OnDragStart, OnDrop, OnDragEnd) and runs frames so the interaction controller
 * notices items placed near the player. Counts in the asserts follow from the new-game inventory:
 * a knife and 5 water bottles in the quick slots and 4 cans of fish in the bag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Controllers;
using Controllers.Characters.PlayerControllers;
using Controllers.InventoryData;
using Controllers.Map;
using Controllers.World.Base;
using Models;
using Models.Items;
using Models.PlayerItems.ItemControllers;
using UI.GameUi.GameInventory;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    // The player's inventory, equipment and stats, on the player of the global world the game creates.
    public class InventoryTests
    {
        // The game creates the global world at its start but nothing in the program initializes it yet (no caller of
        // GlobalWorldController.Initialize); its player is built as that Initialize builds it and given the new-game
        // inventory and equipment stats as GlobalPlayerController.SetNewGameData does (whose start place needs the map).
        private static GlobalPlayerController NewPlayer()
        {
            // The main menu is reached first so the game's managers and the global world exist
            // before the player is built from them.
            GameStart.ToMainMenu();
            var player = new GlobalPlayerController(GameManager.Instance.DataManager.MainGameLogic.GlobalWorldController);
            // Fills the new-game inventory that the Holds checks below expect.
            player.InventoryController.InitializeDefault();
            player.PlayerStatsController.EquipmentStats.Initialize(player);
            return player;
        }

        private static ItemHolder Item(string name, int amount = 1)
        {
            // An item holder from the factory, one item unless an amount is given.
            return FactoryManager.ItemHolderFactory.GetItem(name, amount);
        }

        private static void Holds(Inventory inventory, int index, string item, int amount)
        {
            var holder = inventory.GetItemHolderAtSlotIndex(index);
            // The item is identified by its first name, and the stack size is checked with it.
            Assert.Equal(item, holder.Item.Names[0]);
            Assert.Equal(amount, holder.Amount);
        }

        [Fact]
        public void ItemsMoveStackAndSwapBetweenBagQuickSlotsAndABoxAndTakeAllEmptiesTheBox()
        {
            var inventory = NewPlayer().InventoryController;
            var bag = inventory.PlayerInventory.BagInventory;
            var quick = inventory.PlayerInventory.QuickSlots;
            Holds(quick, 0, "knife", 1);
            Holds(quick, 1, "water_bottle", 5);
            Holds(bag, 0, "canned_food_fish", 4);

            // A box of three slots is filled from InitialItems by SpawnInventory, which must run
            // before GetInventory returns its contents.
            var box = new GameObject("Box").AddComponent<InventoryBox>();
            box.MaxSlots = 3;
            box.InitialItems = new Dictionary<string, int> { { "canned_food_fish", 8 }, { "wood", 60 } };
            box.SpawnInventory();
            var boxInventory = box.GetInventory();

            // Stacking stops at the stack limit: 8 + 4 = 12, so the box slot stops at 10 and 2
            // cans stay in the bag.
            InventoryController.SwapOrStackSlots(bag.GetInventorySlotAtIndex(0), boxInventory.GetInventorySlotAtIndex(0));
            Holds(boxInventory, 0, "canned_food_fish", 10);
            Holds(bag, 0, "canned_food_fish", 2);

            // Onto a free slot the whole stack moves, and the source slot is left free.
            InventoryController.SwapOrStackSlots(quick.GetInventorySlotAtIndex(1), bag.GetInventorySlotAtIndex(1));
            Holds(bag, 1, "water_bottle", 5);
            Assert.True(quick.GetInventorySlotAtIndex(1).IsFree());

            // Different items swap: the knife goes to the bag and the 2 cans to the quick slot.
            InventoryController.SwapOrStackSlots(quick.GetInventorySlotAtIndex(0), bag.GetInventorySlotAtIndex(0));
            Holds(quick, 0, "canned_food_fish", 2);
            Holds(bag, 0, "knife", 1);

            inventory.SetSlaveInventory(boxInventory);
            // TakeAllFromSlaveInventory needs the box set as the slave inventory first. It empties
            // all 3 box slots, and the fish count reaches 2 + 10 = 12.
            inventory.TakeAllFromSlaveInventory();
            Assert.Equal(3, boxInventory.GetFreeSlotsAmount());
            Assert.Equal(12, inventory.PlayerInventory.GetAmountResourceByName("canned_food_fish"));
            Assert.Equal(60, bag.GetAmountResourceByName("wood"));
        }

        [Fact]
        public void SlotsStackUpToTheirLimitAndAFullInventoryRefusesWhatDoesNotFit()
        {
            var inventory = NewPlayer().InventoryController.PlayerInventory;
            var chest = new Inventory(2);
            var wood = FactoryManager.ItemBasePool.GetItem("wood");

            // Wood stacks to 100 a slot, so 150 fills 100 + 50 and the return value, the amount
            // left over, is 0.
            Assert.Equal(0, chest.AddItemsPack(wood, 150));
            Holds(chest, 0, "wood", 100);
            Holds(chest, 1, "wood", 50);
            Assert.True(chest.CanBeAddedItem(wood, 50));
            // The second slot has 50 free, so 50 fits and 51 does not; a knife finds no free slot.
            Assert.False(chest.CanBeAddedItem(wood, 51));
            Assert.False(chest.CanBeAddedItem("knife", 1));
            // Of 80 wood only 50 fit, so 30 are returned; the refused knife returns 1.
            Assert.Equal(30, chest.AddItemsPack(wood, 80));
            Assert.Equal(1, chest.Add(Item("knife")));

            // Nothing moves from an empty slot.
            InventoryController.SwapOrStackSlots(new Inventory().GetInventorySlotAtIndex(0), chest.GetInventorySlotAtIndex(0));
            Holds(chest, 0, "wood", 100);

            // The bag takes the picked up item first, then the quick slots; when both are full the item is refused.
            for (int i = 0; i < PlayerInventory.BAG_SLOTS_AMOUNT - 1 + PlayerInventory.QUICK_SLOTS_AMOUNT - 2; i++)
            {
                Assert.True(inventory.AddItem(Item("knife")));
            }
            Assert.Equal(0, inventory.QuickSlots.GetFreeSlotsAmount());
            Assert.False(inventory.IsEnoughPlaceForItem("knife", 1));
            Assert.False(inventory.AddItem(Item("knife")));
            // Six cans fit on the existing stack of 4 (4 + 6 = 10), so the canned fish needs no
            // free slot.
            Assert.True(inventory.AddItem(Item("canned_food_fish", 6)));
            // With that stack full and no free slot, one more can is refused.
            Assert.False(inventory.AddItem(Item("canned_food_fish")));
            // The null holder is refused with false.
            Assert.False(inventory.AddItem(ItemHolder.ItemHolderNull));
        }

        [Fact]
        public void FoodWaterAndMedicineChangeThePlayersStatsWithinTheirLimits()
        {
            var stats = NewPlayer().PlayerStatsController.LiveStats;
            // Set to a known value so the fish's effect shows as a plain difference: 1000 becomes
            // 1600.
            stats.Hunger.CurrentValue = 1000;
            stats.Health.CurrentValue = 70;

            stats.ItemUsed(FactoryManager.ItemBasePool.GetItem("canned_food_fish"));
            Assert.Equal(1600f, stats.Hunger.CurrentValue);
            Assert.Equal(2950f, stats.Thirst.CurrentValue);

            stats.ItemUsed(FactoryManager.ItemBasePool.GetItem("water_bottle"));
            // Water fills thirst up to its maximum and no further.
            Assert.Equal(stats.Thirst.MaxValue, stats.Thirst.CurrentValue);

            stats.ItemUsed(FactoryManager.ItemBasePool.GetItem("raw_meat"));
            // Raw meat costs health: 70 becomes 65. The small medkit then brings health up to its
            // maximum.
            Assert.Equal(65f, stats.Health.CurrentValue);
            stats.ItemUsed(FactoryManager.ItemBasePool.GetItem("medkit_small"));
            Assert.Equal(stats.Health.MaxValue, stats.Health.CurrentValue);
        }
    }

    // The same jobs in the level: the player of the start island that a new game reaches, its game screen and the level's
    // world items. Physics finds nothing, so what a raycast or a touch would reach is called as the engine would call it.
    public class InventoryLevelTests
    {
        private static PlayerViewController ToStartIsland()
        {
            var player = GameStart.ToStartIsland().LevelManager.Player;
            // An empty scene has no ground: the player stands still as while a panel is open.
            player.LockMovement(true);
            return player;
        }

        private static PlayerInventory InventoryOf(PlayerViewController player)
        {
            return player.GlobalPlayer.InventoryController.PlayerInventory;
        }

        private static WorldItem[] WorldItems(string item)
        {
            // Sorted by stack size, so dropped stacks compare in a fixed order.
            return UnityEngine.Object.FindObjectsOfType<WorldItem>().Where(w => w.ItemType == item).OrderBy(w => w.ItemHolder.Amount).ToArray();
        }

        // The level's item creator puts an item into the world next to the player.
        private static WorldItem PutNearPlayer(PlayerViewController player, string item, int amount)
        {
            var creator = GameManager.Instance.DataManager.MainGameLogic.LevelManager.ItemCreationManager.WorldItemObjectCreator;
            // Created at the player's own position, so the interaction controller finds it as the
            // nearest item.
            return creator.CreateWorldItem(FactoryManager.ItemHolderFactory.GetItem(item, amount), player.CachedTransform.position, Vector3.zero);
        }

        // A click on a quick slot of the game screen, as NGUI delivers it.
        private static void ClickQuickSlot(PlayerViewController player, int index)
        {
            var slot = player.PlayerUiController.GameScreenView.QuickSlotsPanel.QuickSlots[index].gameObject;
            // Invokes the NGUI click delegate the slot registered, as a tap on the slot would.
            UIEventListener.Get(slot).onClick(slot);
        }

        [Fact]
        public void AWorldItemNextToThePlayerIsPickedUpWithTheGetItemButton()
        {
            var player = ToStartIsland();
            var getItemButton = player.PlayerUiController.GameScreenView.ActionButtons.GetItemFromGroundButton;
            var wood = PutNearPlayer(player, "wood", 7);

            // Sixty frames let the interaction controller find the new item and show the button.
            Engine.RunFrames(60);
            Assert.Same(wood, player.WorldInteractionController.NearWorldItem);
            Assert.True(getItemButton.activeSelf);
            // The button does nothing while the player cannot move.
            UIEventListener.Get(getItemButton).onClick(getItemButton);
            Assert.Equal(0, InventoryOf(player).GetAmountResourceByName("wood"));

            player.LockMovement(false);
            UIEventListener.Get(getItemButton).onClick(getItemButton);
            Assert.Equal(7, InventoryOf(player).GetAmountResourceByName("wood"));
            // Pickup deactivates the world object and clears NearWorldItem at once, but the button
            // only hides on the next frame.
            Assert.False(wood.gameObject.activeSelf);
            Assert.Null(player.WorldInteractionController.NearWorldItem);
            Engine.RunFrame();
            Assert.False(getItemButton.activeSelf);
        }

        [Fact]
        public void AFullInventoryLeavesTheItemInTheWorldAndWhatDoesNotFitIsDroppedInStacks()
        {
            var player = ToStartIsland();
            var inventory = InventoryOf(player);
            // Adds single knives until one is refused, which fills every free slot.
            while (inventory.AddItem(FactoryManager.ItemHolderFactory.GetItem("knife", 1)))
            {
            }
            var stone = PutNearPlayer(player, "stone", 5);
            Engine.RunFrames(60);

            // Called directly, as the button's click would call it; with no room the stone stays
            // active in the world with all 5 and is still the nearest item.
            player.WorldInteractionController.GetItemFromGroundButtonClicked();
            Assert.Equal(0, inventory.GetAmountResourceByName("stone"));
            Assert.True(stone.gameObject.activeSelf);
            Assert.Equal(5, stone.ItemHolder.Amount);
            Assert.Same(stone, player.WorldInteractionController.NearWorldItem);

            // Loot that does not fit falls next to the player, a stack per full slot and one for the rest.
            inventory.AddItemPackOrDropToTheGround("wood", 250);
            // 250 wood at 100 a stack gives two full stacks and one of 50; WorldItems lists them
            // smallest first.
            Assert.Equal(new[] { 50, 100, 100 }, WorldItems("wood").Select(w => w.ItemHolder.Amount));
        }

        [Fact]
        public void AnItemDroppedFromTheInventoryLiesInFrontOfThePlayerAndIsPooledOnceTakenBack()
        {
            var player = ToStartIsland();
            var inventory = InventoryOf(player);
            // Quick slot 1 holds the 5 new-game water bottles.
            inventory.DropItemToTheGround(inventory.QuickSlots.GetItemHolderAtSlotIndex(1));
            var dropped = Assert.Single(WorldItems("water_bottle"));
            Assert.Equal(5, dropped.ItemHolder.Amount);
            // It is placed exactly at the carry point in front of the player.
            Assert.Equal(player.WorldInteractionController.CarryObjectPoint.transform.position, dropped.transform.position);

            // Nothing, or an empty holder, is not dropped.
            inventory.DropItemToTheGround(ItemHolder.ItemHolderNull);
            inventory.DropItemToTheGround(FactoryManager.ItemHolderFactory.GetItem("knife", 0));
            // Neither the null holder nor a holder of zero knives creates a world item.
            Assert.Empty(WorldItems("knife"));

            // Picked up, the world object goes to the level's pool and the next one of its item that is dropped reuses it.
            Engine.RunFrames(60);
            // After 60 frames the dropped bottle is the nearest item, and picking it up
            // deactivates it instead of destroying it.
            player.WorldInteractionController.GetItemFromGroundButtonClicked();
            Assert.False(dropped.gameObject.activeSelf);
            inventory.DropItemToTheGround(FactoryManager.ItemHolderFactory.GetItem("water_bottle", 3));
            // The same object comes back active with the new amount of 3, and it is the only water
            // bottle in the world.
            Assert.Same(dropped, Assert.Single(WorldItems("water_bottle")));
            Assert.Equal(3, dropped.ItemHolder.Amount);
        }

        [Fact]
        public void ClothingDroppedOnTheEquipmentPanelsSlotIsWornOnlyOnItsWearPointAndGivesItsResistance()
        {
            // Collects the errors logged inside the block, which must stay empty.
            using (var log = new ErrorLog())
            {
                var player = ToStartIsland();
                var screen = player.PlayerUiController.GameScreenView;
                var inventory = InventoryOf(player);
                // The vest goes into bag slot 1 and the helmet into bag slot 2, where the drops
                // below take them from.
                inventory.BagInventory.GetInventorySlotAtIndex(1).SetItem(FactoryManager.ItemHolderFactory.GetItem("cloth_vest", 1));
                inventory.BagInventory.GetInventorySlotAtIndex(2).SetItem(FactoryManager.ItemHolderFactory.GetItem("cloth_helmet", 1));
                var inventoryButton = screen.ModeButtons.InventoryButton;
                // Opens the inventory panel, whose bag slot views and child panel root the steps
                // below use.
                UIEventListener.Get(inventoryButton).onClick(inventoryButton);
                // The inventory opens with the inbox; its second right button opens the equipment in its place.
                var inventoryPanel = screen.PlayerInventoryInteractionPanel;
                var equipmentButton = inventoryPanel.PlayerInventoryRightButtonBlockWidget.transform.Find("Second").gameObject;
                UIEventListener.Get(equipmentButton).onClick(equipmentButton);
                var hatSlot = inventoryPanel.RootForChildPanels.GetComponentInChildren<EquipmentPanel>().HatSlotView;
                var bagSlots = inventoryPanel.BagInventorySlotsPanel.InventorySlotViewControllers;
                var stats = player.GlobalPlayer.PlayerStatsController.EquipmentStats;

                // NGUI sends OnDrop to the slot the dragged slot is released on.
                hatSlot.gameObject.SendMessage("OnDrop", bagSlots[1].gameObject);
                hatSlot.gameObject.SendMessage("OnDrop", screen.QuickSlotsPanel.QuickSlots[0].gameObject);
                Assert.True(inventory.EquipmentInventory.GetInventorySlotAtIndex(0).IsFree());
                Assert.Equal(0f, stats.DamageResistance);

                // The helmet is moved out of the bag into equipment slot 0 and adds 0.05
                // resistance.
                hatSlot.gameObject.SendMessage("OnDrop", bagSlots[2].gameObject);
                Assert.Equal("cloth_helmet", inventory.EquipmentInventory.GetItemHolderAtSlotIndex(0).Item.Names[0]);
                Assert.True(inventory.BagInventory.GetInventorySlotAtIndex(2).IsFree());
                Assert.Equal(0.05f, stats.DamageResistance);

                // Dropping the hat slot back onto the bag slot takes the helmet off again and
                // removes its resistance.
                bagSlots[2].gameObject.SendMessage("OnDrop", hatSlot.gameObject);
                Assert.True(inventory.EquipmentInventory.GetInventorySlotAtIndex(0).IsFree());
                Assert.Equal(0f, stats.DamageResistance);
                Assert.Empty(log.Errors);
            }
        }

        [Fact]
        public void AStackDroppedOnAFreeSlotOfTheBagIsSplitByTheAmountChosenInTheMoveToPanel()
        {
            using (var log = new ErrorLog())
            {
                var player = ToStartIsland();
                var screen = player.PlayerUiController.GameScreenView;
                var inventoryButton = screen.ModeButtons.InventoryButton;
                UIEventListener.Get(inventoryButton).onClick(inventoryButton);

                // NGUI drags the quick slot (5 bottles of water): OnDragStart to it (a dragged copy of the slot follows
                // the finger), OnDrop to the slot it is released on, OnDragEnd to it.
                var quickSlot = screen.QuickSlotsPanel.QuickSlots[1].gameObject;
                var bagSlot = screen.PlayerInventoryInteractionPanel.BagInventorySlotsPanel.InventorySlotViewControllers[1];
                // Starting the drag puts a draggable copy under the quick slot that shows the
                // stack's amount.
                quickSlot.SendMessage("OnDragStart");
                var dragged = quickSlot.GetComponentInChildren<InventoryDraggableItem>();
                Assert.Equal("5", dragged.ItemAmountLabel.text);
                quickSlot.SendMessage("OnDrag", new Vector2(0f, 120f));
                bagSlot.gameObject.SendMessage("OnDrop", quickSlot);
                // The copy is gone once the drag has ended and one frame has run.
                quickSlot.SendMessage("OnDragEnd");
                Engine.RunFrame();
                Assert.Null(quickSlot.GetComponentInChildren<InventoryDraggableItem>());
                // Dropping on a free bag slot opens the move panel instead of moving the stack at
                // once.
                var panel = Assert.IsType<MoveToInventoryPanel>(screen.OpenedPanelViews.Last());
                // Half of 5 is 2.5; the asserts below show 3 moved to the bag and 2 left in the
                // quick slot.
                panel.ScrollBar.value = 0.5f;
                UIEventListener.Get(panel.OkButton).onClick(panel.OkButton);

                var inventory = InventoryOf(player);
                Assert.Equal(2, inventory.QuickSlots.GetItemHolderAtSlotIndex(1).Amount);
                Assert.Equal("water_bottle", inventory.BagInventory.GetItemHolderAtSlotIndex(1).Item.Names[0]);
                Assert.Equal(3, inventory.BagInventory.GetItemHolderAtSlotIndex(1).Amount);
                Assert.Empty(log.Errors);
            }
        }

        [Fact]
        public void EachKindOfItemSelectedInAQuickSlotTakesOverTheHandsWithItsController()
        {
            var player = ToStartIsland();
            var equipment = player.PlayerEquipmentController;
            var slot = InventoryOf(player).QuickSlots.GetInventorySlotAtIndex(2);
            // Each item type is mapped to the controller that must take over the hands when it is
            // selected.
            var controllers = new Dictionary<string, Type>
            {
                { "knife", typeof(MeleeItemController) }, { "metal_hatchet", typeof(MeleeItemController) },
                { "colt", typeof(PistolItemController) }, { "ak47", typeof(RifleItemController) },
                { "shotgun", typeof(ShotgunRifleController) }, { "sniper_rifle", typeof(SniperRifleController) },
                { "rocket_launcher", typeof(RocketLauncherItemController) }, { "fishing_rod", typeof(RodItemController) },
                { "garden_bed", typeof(GroundplacedItemController) },
            };
            foreach (var pair in controllers)
            {
                var item = FactoryManager.ItemHolderFactory.GetItem(pair.Key, 1);
                // Quick slot 2 is reused for every item: each SetItem replaces the previous one
                // before the click.
                slot.SetItem(item);
                ClickQuickSlot(player, 2);
                Assert.IsType(pair.Value, equipment.GetCurrentItemController());
                // The controller holds the very holder from the slot, not a copy.
                Assert.Same(item, equipment.GetCurrentItemController().SelectedItem);
            }

            // A long tap on a world item takes it into the hands; the use button puts it down again.
            var stone = PutNearPlayer(player, "stone", 2);
            // A long tap makes the stone a child of the in-hand point and gives the hands the grab
            // controller.
            stone.ByLongTapUse();
            Assert.IsType<GrabWorldItemController>(equipment.GetCurrentItemController());
            Assert.Same(player.WorldInteractionController.InHandWorldObjectPoint.transform, stone.transform.parent);
            // The use button puts the stone down: it leaves the in-hand point and the hands become
            // empty.
            player.WorldInteractionController.UseButtonClicked();
            Assert.IsType<EmptyItemController>(equipment.GetCurrentItemController());
            Assert.NotSame(player.WorldInteractionController.InHandWorldObjectPoint.transform, stone.transform.parent);
        }

        [Fact]
        public void AnEmptyOrBrokenSlotLeavesTheHandsEmpty()
        {
            var player = ToStartIsland();
            var equipment = player.PlayerEquipmentController;
            var knife = InventoryOf(player).QuickSlots.GetItemHolderAtSlotIndex(0);

            ClickQuickSlot(player, 0);
            Assert.IsType<MeleeItemController>(equipment.GetCurrentItemController());
            // Slot 4 holds nothing in the new-game inventory, so the hands become empty.
            ClickQuickSlot(player, 4);
            Assert.IsType<EmptyItemController>(equipment.GetCurrentItemController());

            // With its condition at 0 the knife is no longer taken into the hands.
            knife.Condition = 0f;
            ClickQuickSlot(player, 0);
            Assert.IsType<EmptyItemController>(equipment.GetCurrentItemController());
        }

        [Fact]
        public void UsingAConsumableFromAQuickSlotFeedsThePlayerAndLowersItsAmountUntilTheSlotEmpties()
        {
            var player = ToStartIsland();
            var stats = player.GlobalPlayer.PlayerStatsController.LiveStats;
            var quickSlots = InventoryOf(player).QuickSlots;
            quickSlots.GetInventorySlotAtIndex(2).SetItem(FactoryManager.ItemHolderFactory.GetItem("canned_food_fish", 2));
            stats.Hunger.CurrentValue = 1000;

            // Clicking a consumable uses one at once, adding 600 hunger, and leaves the hands
            // empty instead of holding it.
            ClickQuickSlot(player, 2);
            Assert.Equal(1600f, stats.Hunger.CurrentValue);
            Assert.Equal(1, quickSlots.GetItemHolderAtSlotIndex(2).Amount);
            Assert.IsType<EmptyItemController>(player.PlayerEquipmentController.GetCurrentItemController());

            ClickQuickSlot(player, 2);
            // Using the last can frees the slot.
            Assert.True(quickSlots.GetInventorySlotAtIndex(2).IsFree());

            // Only what has a consume effect is used up, and nothing from an empty holder.
            var knife = quickSlots.GetItemHolderAtSlotIndex(0);
            var empty = FactoryManager.ItemHolderFactory.GetItem("water_bottle", 0);
            // A knife has no consume effect and an empty holder has nothing to use: both return
            // false and neither amount changes.
            Assert.False(player.PlayerEquipmentController.UseConsumableItem(knife));
            Assert.False(player.PlayerEquipmentController.UseConsumableItem(empty));
            Assert.Equal(1, knife.Amount);
            Assert.Equal(0, empty.Amount);
        }
    }
}
