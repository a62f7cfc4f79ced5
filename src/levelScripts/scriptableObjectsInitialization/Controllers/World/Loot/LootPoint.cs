/*
 * Interactive loot container saved as a component: the first Use rolls the template's loot nodes
 * into a private inventory and opens the inventory panel on it, marking the point looted with a
 * timestamp. The save model keeps only the looted flag and open time, not the items, and SetModel
 * clears the flag once Cooldown minutes have passed since opening. Initialize and SetModel both
 * rebuild the inventory afresh.
 */
using System;
using System.Collections.Generic;
using Controllers.Characters.PlayerControllers;
using Controllers.InventoryData;
using Controllers.MainManagers;
using Models;
using Models.Interactive.Electricity;
using Models.Interactive.Interfaces;
using Models.Items;
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.NewSaveSystem.StaticEnviroment;
using UI.GameUi.GameInventory;
using UnityEngine;

namespace Controllers.World.Loot
{
    public class LootPoint : GameObjectIndependentComponent, IBaseInteractive, IWorldHint
    {
        /// <summary>
        /// Minutes, since SetModel compares it with TotalMinutes elapsed since the last open.
        /// </summary>
        public int Cooldown = 120;

        private ItemBase _lootItem;
        private Inventory _lootInventory;
        private DateTime _lastOpenTime;
        private bool _looted;

        public override void Initialize(Models.TemplateBase template)
        {
            _lootItem = template as ItemBase;
            InitializeMainData();
        }

        public override ComponentOfSaveModel GetModel()
        {
            var model = new LootPointSaveModel();
            model.Looted = _looted;
            model.LastOpentTime = _lastOpenTime;
            return model;
        }

        public override void SetModel(BaseComponentsSaveModel saveModel)
        {
            // The template comes from the pool by the saved name, not from Initialize.
            _lootItem = FactoryManager.ItemBasePool.GetItem(saveModel.TemplateName);
            var lootModel = saveModel.GetComponentByType(LootPointSaveModel.StringName) as LootPointSaveModel;
            if (lootModel != null)
            {
                _looted = lootModel.Looted;
                _lastOpenTime = lootModel.LastOpentTime;
                if (_looted)
                {
                    double dif = DateTime.Now.Subtract(_lastOpenTime).TotalMinutes;
                    // Strictly greater: with Cooldown 120, a point opened 150 minutes ago is
                    // reset, one opened exactly 120 minutes ago is not.
                    if (dif > Cooldown)
                    {
                        _looted = false;
                    }
                }
            }
            else
            {
                // No loot component in the save means the point starts unlooted.
                _looted = false;
            }
            InitializeMainData();
        }



        /// <summary>
        /// Marks the point looted without rolling loot; repeated calls keep the first open time.
        /// </summary>
        public void LootBoxOpened()
        {
            if (_looted)
                return;
            _looted = true;
            _lastOpenTime = DateTime.Now;
        }

        #region Управление инвентарем

        public bool Use(PlayerViewController pvc = null)
        {
            // Loot is rolled only while unlooted; the panel below opens either way, and Use
            // returns true in every case.
            if (!_looted)
            {
                // Points without a template or without initialized loot properties are still
                // marked looted, leaving the inventory empty.
                if (_lootItem != ItemBase.ItemBaseNull && _lootItem.LootItemsProperties.Initialized)
                {
                    foreach (var lootNode in _lootItem.LootItemsProperties.Nodes)
                    {
                        Dictionary<ItemBase, int> loot = lootNode.Roll();
                        foreach (var res in loot)
                        {
                            // Each rolled item and count is added to this point's own inventory,
                            // not the player's.
                            InventoryController.AddItemsPack(_lootInventory, res.Key, res.Value, false);
                        }
                    }
                }
                _looted = true;
                _lastOpenTime = DateTime.Now;
            }

            PlayerInventoryInteractionPanel panel = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel;
            panel.ShowWithParams(new Dictionary<string, object>
            {
                {"custom_panel", "InventoryBoxPanel"},
                {"inventory", _lootInventory},
                {"custom_view_data", (ModelsManager.ModelsData.CustomPanelViews["inventory_panel"])},
                {
                    "panel_buttons_state",
                    PlayerInventoryRightButtonBlockState.InventoryPanel
                }
            });
            return true;
        }

        public string GetHint()
        {
            return Localization.Get("ui-storage_hint_open");
        }

        #endregion

        private void InitializeMainData()
        {
            //-------- Создаем инвентарь
            int inventoryMaxSlots = 10;
            // Falls back to 10 slots unless the template has initialized loot properties giving
            // MaxSlotAmount.
            if (_lootItem != ItemBase.ItemBaseNull)
            {
                if (_lootItem.LootItemsProperties.Initialized)
                {
                    inventoryMaxSlots = _lootItem.LootItemsProperties.MaxSlotAmount;
                }
            }

            // A fresh empty inventory on each call, so a loaded point starts with no items
            // whatever its saved flag.
            _lootInventory = new Inventory(inventoryMaxSlots);
        }

    }
}
