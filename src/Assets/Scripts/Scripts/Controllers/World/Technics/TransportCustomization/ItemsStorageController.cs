/*
 * Gives a world object an item storage that the player opens by interacting with it. Initialize
 * creates an Inventory sized from a storage template. The template is either passed directly or
 * looked up by name from an item that has an inventory. SetModel rebuilds the inventory from saved
 * data instead, and GetModel writes the inventory and template name back. Use hands the inventory
 * to the player's inventory interaction panel, and SetInventory replaces the local inventory with
 * one supplied from elsewhere.
 */
using System.Collections.Generic;
using Controllers.Characters.PlayerControllers;
using Controllers.InventoryData;
using Controllers.MainManagers;
using Models;
using Models.Interactive.Electricity;
using Models.Interactive.Interfaces;
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes;
using UI.GameUi.GameInventory;

namespace Controllers.World.Technics.TransportCustomization
{
    public class ItemsStorageController : GameObjectIndependentComponent, IBaseInteractive, IWorldHint
    {
        public ItemStorageTemplate StorageObjectTemplate;
        protected Inventory _inventory;

        public override void Initialize(TemplateBase template)
        {
            // A template that is neither a storage template nor an item with HaveInventory returns
            // early, leaving the template and inventory unset.
            if (!(template is ItemStorageTemplate storageTemplate))
            {
                if (template is Models.Items.ItemBase item && item.BaseProperties.HaveInventory)
                {
                    // Items store only the name of their storage template, which is resolved here
                    // through ModelsData.ItemStorageTypes.
                    storageTemplate = ModelsManager.ModelsData.ItemStorageTypes[item.BaseProperties.StorageTemplateName];
                }
                else
                {
                    return;
                }
            }

            if (storageTemplate != null)
            {
                StorageObjectTemplate = storageTemplate;
                _inventory = new Inventory(StorageObjectTemplate.SlotsAmount);
            }
        }
        
        public override ComponentOfSaveModel GetModel()
        {
            var model = new ItemsStorageSaveModelComponent();
            // Needs both _inventory and StorageObjectTemplate, which Initialize or SetModel sets.
            model.StorageInventory = _inventory.GetInventoryBaseSaveModel();
            model.TemplateName = StorageObjectTemplate.TemplateName;
            return model;
        }

        public override void SetModel(BaseComponentsSaveModel saveModel)
        {
            var data = saveModel.GetComponentByType(ItemsStorageSaveModelComponent.StringName);

            if (data != null)
            {
                var storage = data as ItemsStorageSaveModelComponent;
                StorageObjectTemplate = ModelsManager.ModelsData.ItemStorageTypes[storage.TemplateName];
                // The saved inventory is rebuilt and passed through OptimizeInventory with the
                // template's current SlotsAmount.
                _inventory =
                    InventoryController.OptimizeInventory(storage.StorageInventory.BuildInventoryBase(),
                        StorageObjectTemplate.SlotsAmount);
            }

            // Runs whether or not a storage component was found, so the base class restores its
            // own part of the model in both cases.
            base.SetModel(saveModel);
        }
        
        public bool Use(PlayerViewController pvc = null)
        {
            var playerController = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;
            PlayerInventoryInteractionPanel playerInventoryInteractionPanel =
                playerController.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel;
            
            // Parameters for ShowWithParams: the custom panel to show, the inventory to display,
            // the view data named by the template, and the button block state.
            Dictionary<string, object> customParams = new Dictionary<string, object>();
            customParams.Add("custom_panel", "InventoryBoxPanel");
            customParams.Add("inventory", _inventory);
            customParams.Add("custom_view_data", ModelsManager.ModelsData.CustomPanelViews[StorageObjectTemplate.CustomViewData]);
            customParams.Add("panel_buttons_state", PlayerInventoryRightButtonBlockState.InventoryPanel);
            playerInventoryInteractionPanel.ShowWithParams(customParams);
            return true;
        }

        public string GetHint()
        {
            return Localization.Get("ui-storage_hint_open");
        }

        public Inventory GetInventory()
        {
            return _inventory;
        }

        // A car's trunk on the scene shows the inventory of the car's model on the global map
        public void SetInventory(Inventory inventory)
        {
            _inventory = inventory;
        }
    }
}
