using System.Collections.Generic;
using Controllers;
using Controllers.InventoryData;
using Controllers.Map;
using Controllers.World.Base;
using Models;
using Models.Items;
using UI.GameUi.GameInventory;
using UnityEngine;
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
            GameStart.ToMainMenu();
            var player = new GlobalPlayerController(GameManager.Instance.DataManager.MainGameLogic.GlobalWorldController);
            player.InventoryController.InitializeDefault();
            player.PlayerStatsController.EquipmentStats.Initialize(player);
            return player;
        }

        private static ItemHolder Item(string name, int amount = 1)
        {
            return FactoryManager.ItemHolderFactory.GetItem(name, amount);
        }

        private static void Holds(Inventory inventory, int index, string item, int amount)
        {
            var holder = inventory.GetItemHolderAtSlotIndex(index);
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

            var box = new GameObject("Box").AddComponent<InventoryBox>();
            box.MaxSlots = 3;
            box.InitialItems = new Dictionary<string, int> { { "canned_food_fish", 8 }, { "wood", 60 } };
            box.SpawnInventory();
            var boxInventory = box.GetInventory();

            InventoryController.SwapOrStackSlots(bag.GetInventorySlotAtIndex(0), boxInventory.GetInventorySlotAtIndex(0));
            Holds(boxInventory, 0, "canned_food_fish", 10);
            Holds(bag, 0, "canned_food_fish", 2);

            InventoryController.SwapOrStackSlots(quick.GetInventorySlotAtIndex(1), bag.GetInventorySlotAtIndex(1));
            Holds(bag, 1, "water_bottle", 5);
            Assert.True(quick.GetInventorySlotAtIndex(1).IsFree());

            InventoryController.SwapOrStackSlots(quick.GetInventorySlotAtIndex(0), bag.GetInventorySlotAtIndex(0));
            Holds(quick, 0, "canned_food_fish", 2);
            Holds(bag, 0, "knife", 1);

            inventory.SetSlaveInventory(boxInventory);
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

            Assert.Equal(0, chest.AddItemsPack(wood, 150));
            Holds(chest, 0, "wood", 100);
            Holds(chest, 1, "wood", 50);
            Assert.True(chest.CanBeAddedItem(wood, 50));
            Assert.False(chest.CanBeAddedItem(wood, 51));
            Assert.False(chest.CanBeAddedItem("knife", 1));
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
            Assert.True(inventory.AddItem(Item("canned_food_fish", 6)));
            Assert.False(inventory.AddItem(Item("canned_food_fish")));
            Assert.False(inventory.AddItem(ItemHolder.ItemHolderNull));
        }

        [Fact]
        public void ClothingGoesOnlyIntoTheEquipmentSlotOfItsWearPointAndGivesItsResistance()
        {
            var player = NewPlayer();
            var equipment = player.InventoryController.PlayerInventory.EquipmentInventory;
            // The hat slot of the equipment panel, bound as EquipmentPanel binds it.
            var hatSlot = new GameObject("HatSlotView").AddComponent<EquipmentSlotViewController>();
            hatSlot.SetInventorySlot(equipment.GetInventorySlotAtIndex(0));
            hatSlot.WearPoint = WearPoint.Head;

            hatSlot.ItemHolder = Item("cloth_vest");
            hatSlot.ItemHolder = Item("knife");
            Assert.True(equipment.GetInventorySlotAtIndex(0).IsFree());
            Assert.Equal(0f, player.PlayerStatsController.EquipmentStats.DamageResistance);

            hatSlot.ItemHolder = Item("cloth_helmet");
            Holds(equipment, 0, "cloth_helmet", 1);
            Assert.Equal(0.05f, player.PlayerStatsController.EquipmentStats.DamageResistance);

            hatSlot.ItemHolder = null;
            Assert.True(equipment.GetInventorySlotAtIndex(0).IsFree());
            Assert.Equal(0f, player.PlayerStatsController.EquipmentStats.DamageResistance);
        }

        [Fact]
        public void FoodWaterAndMedicineChangeThePlayersStatsWithinTheirLimits()
        {
            var stats = NewPlayer().PlayerStatsController.LiveStats;
            stats.Hunger.CurrentValue = 1000;
            stats.Health.CurrentValue = 70;

            stats.ItemUsed(FactoryManager.ItemBasePool.GetItem("canned_food_fish"));
            Assert.Equal(1600f, stats.Hunger.CurrentValue);
            Assert.Equal(2950f, stats.Thirst.CurrentValue);

            stats.ItemUsed(FactoryManager.ItemBasePool.GetItem("water_bottle"));
            Assert.Equal(stats.Thirst.MaxValue, stats.Thirst.CurrentValue);

            stats.ItemUsed(FactoryManager.ItemBasePool.GetItem("raw_meat"));
            Assert.Equal(65f, stats.Health.CurrentValue);
            stats.ItemUsed(FactoryManager.ItemBasePool.GetItem("medkit_small"));
            Assert.Equal(stats.Health.MaxValue, stats.Health.CurrentValue);
        }
    }
}
