/*
 * Converts items found in a legacy save into the current game. On initialization it scans the
 * legacy save for item names and counts and resolves each name through the item pool. It adds a
 * list row for each resolved item and collects them all into one dictionary, which goes to the
 * player's inbox in a single AddToInventory call. ConvertLegacySaveListItem renders each row's
 * icon and count.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Items;
using Assets.Scripts.UI.UiBaseControllers;

namespace Assets.Scripts.UI.GameUi.GameDialogs.ConvertLegacySaveDialog
{
    /** Dialog for converting items from a legacy save */
    public class ConvertLegacySaveDialog : UiBaseDialogView
    {
        public UnityEngine.Transform ListViewContainer;
        public UnityEngine.GameObject CloseButton;

        private UnityEngine.GameObject _listItemPrefab;
        
        protected override void OnInitialize()
        {
            UIEventListener.Get(CloseButton).onClick += OnCloseButtonClicked;
            _listItemPrefab = AssetResourcesManager.LoadPrefabFromReference("ConvertLegacySaveListItem");

            var legacyItems = GameManager.DataManager.Utilities.LegacySaveConversion.ScanAndReturnLegacySaveItems();
            var inventoryOffload = new Dictionary<ItemBase, int>();
            
            foreach (var itemCount in legacyItems)
            {
                var item = FactoryManager.ItemBasePool.GetItem(itemCount.Key);
                // Names that resolve to ItemBaseNull are skipped entirely: no row is shown and
                // nothing is offloaded for them.
                if (item != ItemBase.ItemBaseNull)
                {
                    inventoryOffload.Add(item, itemCount.Value);
                    
                    // Each row is spawned under ListViewContainer from the prefab loaded at the
                    // start of OnInitialize.
                    var listItem = UnityEngine.Object.Instantiate(_listItemPrefab, ListViewContainer);
                    var itemScript = listItem.GetComponent<ConvertLegacySaveListItem>();
                    if (itemScript != null)
                    {
                        itemScript.Initialize(itemCount.Key, itemCount.Value);
                    }
                }
            }
            
            // Offload items to inventory
            GameManager.DataManager.MainGameLogic.LevelManager.Player.InboxController.AddToInventory(inventoryOffload);
        }
        
        private void OnCloseButtonClicked(UnityEngine.GameObject go)
        {
            Close();
        }
    }

    public class ConvertLegacySaveListItem : UnityEngine.MonoBehaviour
    {
        public UISprite ItemIcon;
        public UILabel ItemsCountLabel;
        
        public void Initialize(string itemName, int count)
        {
            // The icon comes from the model data keyed by the same item name that the pool
            // resolved.
            var itemData = ModelsManager.ModelsData.AllItems[itemName];

            ItemIcon.spriteName = itemData.BaseProperties.Icon;
            // A count of 3 is shown as "x3".
            ItemsCountLabel.text = "x" + count;
        }
    }
}
