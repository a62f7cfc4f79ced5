/*
 * Keeps a small item inventory on a life form that the player can open like a loot box. Initialize
 * creates the inventory, SetReward fills it from a map of item names to counts, and Use shows it
 * in the player's inventory interaction panel. Initialize must run before the other two, because
 * both read _inventory.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Interactive.Interfaces;
using Assets.Scripts.UI.GameUi.GameInventory;
using Assets.Scripts.UI.Tools;
using UnityEngine;

namespace Assets.Scripts.Controllers.Characters.LifeForm
{
    public class BasicLifeFormInventory : MonoBehaviour, IBaseInteractive
    {
        Inventory _inventory;

        public void Initialize()
        {
            _inventory = new Inventory(8);
        }

        /// <summary>
        /// Replaces the contents instead of adding to them. The inventory is cleared, then each key
        /// is looked up in the item pool and added with its count. Listeners are notified once,
        /// after every pack is in.
        /// </summary>
        public void SetReward(Dictionary<string, int> data)
        {
            InventoryController.Clear(_inventory);
            foreach (var itemInfo in data)
            {
                InventoryController.AddItemsPack(_inventory, FactoryManager.ItemBasePool.GetItem(itemInfo.Key), itemInfo.Value, false);
            }
            _inventory.NotifyChanged();
        }

        public bool Use(PlayerViewController pvc = null)
        {
            PlayerViewController player = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;
            PlayerInventoryInteractionPanel pip = player.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel;

            Dictionary<string, object> panelParams = new Dictionary<string, object>();
            panelParams.Add("custom_panel", "InventoryBoxPanel");
            panelParams.Add("inventory", _inventory);
            panelParams.Add("custom_view_data", ModelsManager.ModelsData.CustomPanelViews["animal_panel"]);
            panelParams.Add("panel_buttons_state", PlayerInventoryRightButtonBlockState.InventoryPanel);
            pip.ShowWithParams(panelParams);
            return true;
        }
    }
}
