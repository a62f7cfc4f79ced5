/*
 * Turns an InventoryBox into a loot container. Init sets the game manager, finds the parent
 * LootPoint and rebuilds InitialItems from LootBoxType, then spawns the inventory and adds a fuel
 * cell for gas-station fuel boxes. Amounts are rolled per item as inclusive ranges, some with a
 * percent chance. Default boxes scale their reward tier with the player's in-game days, and Bunker
 * boxes offer some items only while the player holds few of them. Using the box also notifies the
 * parent LootPoint that it was opened.
 */
using System.Collections.Generic;
using Controllers;
using Controllers.Characters.PlayerControllers;
using Controllers.InventoryData;
using Controllers.World.Base;
using Controllers.World.Loot;
using Models.Items;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Models
{
    public class LootInventoryBox : InventoryBox
    {
        /// <summary>
        /// Selects the branch in SetReward. GasStationFuel has no branch there, so its InitialItems
        /// stay empty and SpawnGas adds the only item.
        /// </summary>
        public LootType LootBoxType;
        private LootPoint _lootPoint;
        private float _luckCoeff;
        private int _rewardType;

        /// <summary>
        /// Fills the box with its reward anew (its loot point spawns the loot); the box tells its loot point when it is opened.
        /// </summary>
        public void Init(GameManager gameManager)
        {
            // _gameManager must be set before SetReward, because the Default and Bunker branches
            // read player data through it. SetReward fills InitialItems before
            // SpawnInventory(true) runs.
            _gameManager = gameManager;
            _lootPoint = GetComponentInParent<LootPoint>();
            SetReward();
            SpawnInventory(true);
            SpawnGas();
        }

        public override bool Use(PlayerViewController pvc = null)
        {
            // The base result is discarded: this override returns true in every case, and it
            // notifies the loot point only when one was found in a parent.
            base.Use(pvc);
            if (_lootPoint != null)
                _lootPoint.LootBoxOpened();
            return true;
        }

        /// <summary>
        /// Clears both the template list and the live inventory, so a later spawn does not bring
        /// the old reward back.
        /// </summary>
        public void RemoveReward()
        {
            InitialItems.Clear();
            InventoryController.Clear(_inventory);
        }

        private void SpawnGas()
        {
            if (LootBoxType == LootType.GasStationFuel)
            {
                var fuel = FactoryManager.ItemHolderFactory.GetItem("fuel_cell");
                InventoryController.Add(_inventory, fuel);
            }
        }

        private void SetReward()
        {
            // A fresh dictionary on every call keeps a repeated Init from mixing old entries into
            // the new reward.
            MaxSlots = 8;
            InitialItems = new Dictionary<string, int>();

            if (LootBoxType == LootType.Default)
            {
                // Random.Range with ints excludes its max, so Range(1, 2) always yields 1.
                InitialItems["water_bottle"] = Random.Range(1, 2);
                InitialItems["canned_food_fish"] = Random.Range(1, 2);

                int playerDays = _gameManager.DataManager.MainGameLogic.LevelManager.Player.GlobalPlayer.PlayerStatsController.TotalInGameDays;
                // The cap of 6 bounds the tier roll below. Range(0, n) yields 0 to n-1, so day 3
                // gives tiers 0 to 2, day 6 or later gives 0 to 5, and Unity returns 0 for
                // Range(0, 0).
                if (playerDays > 6)
                    playerDays = 6;

                _rewardType = Random.Range(0, playerDays);

                // Exactly one tier matches _rewardType. AddItem overwrites by key, so each tier's
                // amounts are independent rolls.
                if (_rewardType == 0)
                    AddItem("stone_hatchet", 0, 1);

                if (_rewardType == 1)
                    AddItem("metal_hatchet", 0, 1);

                if (_rewardType == 2)
                {
                    AddItem("wood_plank", 0, 6);
                    AddItem("glass_fragment", 0, 11);
                }

                if (_rewardType == 3)
                {
                    AddItem("wood_plank", 5, 16);
                    AddItem("glass_fragment", 4, 18);
                }
                
                if (_rewardType == 4)
                {
                    AddItem("wood_plank", 5, 16);
                    AddItem("glass_fragment", 4, 18);
                    AddItem("gunpowder", 12, 16);
                }

                if (_rewardType == 5)
                {
                    AddItem("wood_plank", 5, 16);
                    AddItem("glass_fragment", 4, 18);
                    AddItem("metal_fragment", 12, 16);
                }
            }
            else if (LootBoxType == LootType.GasStation)
            {
                AddItem("water_bottle", 0, 2);
                AddItem("canned_food_fish", 0, 1);
                AddItem("metal_fragment", 0, 16);
                AddItem("wood_plank", 0, 6);
                AddItem("glass_fragment", 0, 8);
            }
            else if (LootBoxType == LootType.Bunker)
            {
                // The check is true when the player holds fewer than the needed count. So coffee
                // has a 45% chance only while the player has under 5 packs.
                if (CheckItemInPlayerInventory("coffee_pack", 5))
                    AddItem("coffee_pack", 0, 1, 45);   

                AddItem("water_bottle", 0, 3);
                AddItem("canned_food_fish", 0, 4);

                if (CheckItemInPlayerInventory("fuel_cell", 3))
                    AddItem("fuel_cell", 0, 1, 40);   
                
                AddItem("ammo_handmade", 3, 5, 40);

                if (CheckItemInPlayerInventory("knife", 1))
                    AddItem("knife", 0, 1, 40);   

                AddItem("cloth_vest", 0, 1, 20);   
                AddItem("cloth_helmet", 0, 1, 20);   
            }
            else if (LootBoxType == LootType.Rocket)
            {
                AddItem("coffee_pack", 0, 2);
                AddItem("water_bottle", 2, 3);
                AddItem("canned_food_fish", 4, 6);
                AddItem("rocket", 0, 2);
                AddItem("blueprint_bed_white_wood", 1, 1, 20);
                AddItem("blueprint_table_white_wood", 1, 1, 5);
                AddItem("ammo_m4", 20, 30, 30);
                AddItem("medkit_small", 1, 1, 45);
            }

            // Name is set for every LootBoxType, including ones without a branch above.
            Name = "Loot";
        }

        /// <summary>
        /// A chance of 100 skips the roll. Otherwise Range(1, 101) gives 1 to 100, and the item is
        /// kept when the roll is at or below chance, so 40 keeps it on 40 of 100 values. The amount
        /// is drawn from minAmount to maxAmount inclusive, and 0 is possible when minAmount is 0.
        /// </summary>
        private void AddItem(string itemId, int minAmount, int maxAmount, int chance = 100)
        {
            if (chance != 100 && UnityEngine.Random.Range(1, 101) > chance)
                return;//chance to add

            InitialItems[itemId] = UnityEngine.Random.Range(minAmount, maxAmount + 1);
        }

        private bool CheckItemInPlayerInventory(string itemName, int neededCount)
        {
            // Returns true when the player is short, meaning they hold fewer than neededCount of
            // the named resource.
            return _gameManager.DataManager.MainGameLogic.LevelManager.Player.GlobalPlayer.InventoryController.PlayerInventory.GetAmountResourceByName(itemName) < neededCount;
        }
    }
}
