/*
 * Gives an object its own item inventory and opens it in the player's inventory panel when used.
 * Initialize takes the storage layout from a storage template. For an item template marked as
 * having an inventory, it looks up the named storage type instead, and any other template leaves
 * the component without an inventory. SetModel replaces the template and inventory from a saved
 * component, builds the saved items into an inventory sized to the template's slot count, and then
 * lets the base class restore its own part.
 */
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Interactive.Electricity;
using Assets.Scripts.Models.Interactive.Interfaces;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.SaveModels.NewSaveSystem;
using Assets.Scripts.Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes;
using Assets.Scripts.UI.GameUi.GameInventory;
using System.Collections.Generic;

namespace Assets.Scripts.Controllers.World.Technics.TransportCustomization
{
    public class ItemsStorageController: GameObjectIndependentComponent, IBaseInteractive
    {
        /// <summary>
        /// Created in Initialize or SetModel. GetModel and Use both read it.
        /// </summary>
        protected Inventory _inventory;
        
        public ItemStorageTemplate StorageObjectTemplate;

        public override void Initialize(TemplateBase template)
        {
            var storageTemplate = template as ItemStorageTemplate;

            if (storageTemplate == null)
            {
                var itemTemplate = template as ItemBase;

                if (itemTemplate != null && itemTemplate.BaseProperties.HaveInventory)
                {
                    // The item's StorageTemplateName selects the storage type, which gives the
                    // slot count and view data, from the loaded models.
                    storageTemplate = ModelsManager.ModelsData.ItemStorageTypes[itemTemplate.BaseProperties.StorageTemplateName];
                }
                else
                {
                    return;
                }
            }

            if (storageTemplate != null)
            {
                StorageObjectTemplate = storageTemplate;

                // Each initialization starts a new inventory sized by the template's SlotsAmount.
                _inventory = new Inventory(StorageObjectTemplate.SlotsAmount);
            }
        }

        public override ComponentOfSaveModel GetModel()
        {
            var model = new ItemsStorageSaveModelComponent();
            model.StorageInventory = _inventory.GetInventoryBaseSaveModel();
            // Saving the template name lets SetModel look up the same storage type again on load.
            model.TemplateName = StorageObjectTemplate.TemplateName;

            return model;
        }

        public override void SetModel(BaseComponentsSaveModel saveModel)
        {
            var component = saveModel.GetComponentByType(ItemsStorageSaveModelComponent.StringName);
            if (component != null)
            {
                var model = component as ItemsStorageSaveModelComponent;
                StorageObjectTemplate = ModelsManager.ModelsData.ItemStorageTypes[model.TemplateName];
                // Saved items are rebuilt and passed through OptimizeInventory with the template's
                // current slot count, not a count stored in the save.
                _inventory = InventoryController.OptimizeInventory(model.StorageInventory.BuildInventoryBase(), StorageObjectTemplate.SlotsAmount);
            }

            // Runs whether or not a storage component was found.
            base.SetModel(saveModel);
        }

        public bool Use(PlayerViewController pvc = null)
        {
            // The pvc argument is ignored. The panel always belongs to the level's current player.
            var player = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;
            var panel = player.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel;

            var findParams = new Dictionary<string, object>();
            // Parameters passed by key to ShowWithParams: the custom panel name, the inventory to
            // show, the template's view data and the button block state.
            findParams.Add("custom_panel", "InventoryBoxPanel");
            findParams.Add("inventory", _inventory);
            findParams.Add("custom_view_data", ModelsManager.ModelsData.CustomPanelViews[StorageObjectTemplate.CustomViewData]);
            findParams.Add("panel_buttons_state", PlayerInventoryRightButtonBlockState.InventoryPanel);

            panel.ShowWithParams(findParams);

            return true;
        }
    }
}
