/*
 * On open, scans for legacy saved items and shows one list row for each item the item pool
 * recognizes. It then adds those items, with their counts, to the player's inbox in one call.
 * Unknown item keys are left out of both the list and the grant. The close button only closes the
 * dialog, because the transfer has already happened during OnInitialize.
 */
using System.Collections.Generic;
using Models;
using Models.Items;
using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.GameDialogs.ConvertLegacySaveDialog
{
    public class ConvertLegacySaveDialog : UiBaseDialogView
    {
        public Transform ListViewContainer;

        public GameObject CloseButton;

        private GameObject _listItemPrefab;
        
        protected override void OnInitialize()
        {
            base.OnInitialize();
            
            UIEventListener.Get(CloseButton).onClick += OnCloseButtonClicked;
            
            // Loaded once per dialog and cloned for each row below.
            _listItemPrefab = Controllers.AssetResourcesManager.LoadPrefabFromReference("ConvertLegacySaveListItem");

            var legacySaveItems = new Controllers.LegacySavedGameConverter().ScanAndReturnLegacySaveItems();

            var savedItems = new Dictionary<ItemBase, int>();
            
            foreach (var loadedLegacyItem in legacySaveItems)
            {
                var originItem = Models.FactoryManager.ItemBasePool.GetItem(loadedLegacyItem.Key);

                // Keys the pool does not know come back as ItemBaseNull and are dropped.
                if (originItem != ItemBase.ItemBaseNull)
                {
                    // Dictionary.Add throws ArgumentException if two legacy entries resolve to an
                    // equal ItemBase key.
                    savedItems.Add(originItem, loadedLegacyItem.Value);
                    
                    GameObject listItem = Instantiate(_listItemPrefab, ListViewContainer);

                    var convertItem = listItem.GetComponent<ConvertLegacySaveListItem>();

                    if (convertItem != null)
                    {
                        convertItem.Initialize(loadedLegacyItem.Key, loadedLegacyItem.Value);
                    }
                }
            }

            // Runs once per opening, after the loop, even when savedItems is empty.
            GameManager.DataManager.MainGameLogic.GlobalWorldController.PlayerController.InboxController.AddToInventory(savedItems);
        }
        
        private void OnCloseButtonClicked(GameObject go)
        {
            Close();
        }
    }
}
