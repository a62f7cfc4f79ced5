using System.Collections.Generic;
using Controllers.InventoryData;
using Controllers.World.Base;
using Models.Items;

namespace Controllers.Characters.PlayerControllers
{
    /// <summary>
    /// The player's inbox: items that the game gives the player (level rewards, purchases, returned buildings)
    /// wait here until the player takes them. It grows to hold whatever is added.
    /// </summary>
    public class PlayerInboxController
    {
        private readonly Inventory _inventory = new Inventory(0);

        public Inventory GetInventory()
        {
            return _inventory;
        }

        public void AddToInventory(ItemBase item, int amount)
        {
            _inventory.ExpandInventory(_inventory.MaxSlotsAmount + Inventory.GetEmptySlotsAmountToPlaceItems(item, amount));
            _inventory.AddItemsPack(item, amount);
        }

        public void AddToInventory(Dictionary<ItemBase, int> items)
        {
            foreach (var pair in items)
            {
                AddToInventory(pair.Key, pair.Value);
            }
        }

        public void AddItemHolder(ItemHolder itemHolder)
        {
            _inventory.ExpandInventory(_inventory.MaxSlotsAmount + 1);
            _inventory.Add(itemHolder);
        }
    }
}
