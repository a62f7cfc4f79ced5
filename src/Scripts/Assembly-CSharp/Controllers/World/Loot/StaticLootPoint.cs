/*
 * Holds a container's loot in the world: it takes an item template, rolls an inventory from that
 * template's loot nodes, saves and restores that inventory, and opens it in the player's inventory
 * panel when used. Initialize or SetModel must run first, because Use and GetModel only read the
 * inventory those calls build.
 */
using Models;
using Models.Interactive.Electricity;
using Models.Interactive.Interfaces;
using Models.SaveModels.NewSaveSystem;
using Controllers.Characters.PlayerControllers;
using Models.SaveModels.NewSaveSystem.StaticEnviroment;
using Controllers.InventoryData;
using UI.GameUi.GameInventory;
using Controllers.MainManagers.ModelsManager;

namespace Controllers.World.Loot
{
    public class StaticLootPoint : GameObjectIndependentComponent, IBaseInteractive, IWorldHint
    {
        private Models.Items.ItemBase _lootItem;
        private Inventory _lootInventory;
        public StaticLootPoint() { }
        public override void Initialize(TemplateBase template)
        {
            _lootItem = template as Models.Items.ItemBase;
            SpawnDefaultLoot();
        }
        public override ComponentOfSaveModel GetModel()
        {
            // With no inventory, for example when the template's loot properties were not
            // initialized, nothing is saved for this component.
            if (_lootInventory == null)
                return null;
            StaticLootPointSaveModel model = new StaticLootPointSaveModel();
            model.InventorySaveModel = _lootInventory.GetInventoryBaseSaveModel();
            return model;
        }

        public override void SetModel(BaseComponentsSaveModel saveModel)
        {
            // The template is looked up again by its saved name, so the fallback roll below has
            // loot properties to read.
            _lootItem = FactoryManager.ItemBasePool.GetItem(saveModel.TemplateName);
            StaticLootPointSaveModel model = saveModel.GetComponentByType(StaticLootPointSaveModel.StringName) as StaticLootPointSaveModel;
            if (model != null && model.InventorySaveModel != null)
            {
                _lootInventory = new Inventory(model.InventorySaveModel);
            }
            else
            {
                // A save without an inventory gets fresh loot, so its contents are rolled again
                // rather than restored.
                SpawnDefaultLoot();
            }
        }
        public bool Use(PlayerViewController pvc = null)
        {
            // The pvc argument is not read; the panel always opens for the level manager's current
            // player.
            PlayerViewController player = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;
            PlayerInventoryInteractionPanel panel = player.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel;
            // The panel receives this same inventory instance, so items taken in the panel show up
            // in the next GetModel.
            panel.ShowWithParams(new System.Collections.Generic.Dictionary<string, object>() {
                { "custom_panel",  "InventoryBoxPanel"},
                { "inventory", _lootInventory},
                { "custom_view_data", ModelsData.CustomPanelViews[ "inventory_panel" ] },
                { "panel_buttons_state", PlayerInventoryRightButtonBlockState.InventoryPanel}
            });
            return true;
        }
        public string GetHint()
        {
            return Localization.Get("ui-storage_hint_open");
        }
        private void SpawnDefaultLoot()
        {
            // If the properties are not initialized, the inventory is left as it was, which is
            // null on a fresh point.
            if (_lootItem.LootItemsProperties.Initialized)
            {
                _lootInventory = new Inventory(_lootItem.LootItemsProperties.MaxSlotAmount);
                foreach (Models.Items.LootNode node in _lootItem.LootItemsProperties.Nodes)
                {
                    // Each node rolls its own item-to-count map, and every entry is added as one
                    // pack.
                    System.Collections.Generic.Dictionary<Models.Items.ItemBase, int> items = node.Roll();
                    foreach (var item in items)
                    {
                        InventoryController.AddItemsPack(_lootInventory, item.Key, item.Value, false);
                    }
                }
            }
        }
    }
}
