using System.Collections.Generic;
using Models;
using Models.Items;

namespace Controllers.MainManagers
{
    /// <summary>
    /// Sells the shop's items for game money: pays the price of the amount bought and puts the items (a package's
    /// content, or the item itself) into the player's inbox, which the global player keeps outside a level too; while
    /// there is no player (the main menu of a start), nothing is bought.
    /// </summary>
    public class ItemShopController
    {
        private readonly ShopManager _shopManager;

        public ItemShopController(ShopManager shopManager)
        {
            _shopManager = shopManager;
        }

        public bool TryToBuyItem(ItemBase item, int amount)
        {
            int price = item.BaseProperties.ShopPrice.Value * amount;
            var player = GameManager.Instance.DataManager.MainGameLogic.GlobalWorldController.PlayerController;
            if (player == null || !_shopManager.GameMoney.PayPrice(price))
            {
                return false;
            }

            var boughtItems = new Dictionary<ItemBase, int>();
            if (item.BaseProperties.ItemsInPackage != null && item.BaseProperties.ItemsInPackage.Count > 0)
            {
                foreach (KeyValuePair<string, int> packageItem in item.BaseProperties.ItemsInPackage)
                {
                    boughtItems[FactoryManager.ItemBasePool.GetItem(packageItem.Key)] = packageItem.Value * amount;
                }
            }
            else
            {
                boughtItems[item] = amount;
            }

            player.InboxController.AddToInventory(boughtItems);
            return true;
        }
    }
}
