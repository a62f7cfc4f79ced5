/*
 * Keeps a vehicle trunk's Inventory in a plain object rather than a scene component. The inventory
 * is sized from a storage template, given directly or named by an item that has an inventory.
 * Initialize or SetModel must succeed before GetModel, which writes the inventory and template
 * name, and IsInitialized reports whether either did.
 */
using Controllers.InventoryData;
using Controllers.MainManagers;
using Models;
using Models.Interactive.Interfaces;
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes;
using UI.GameUi.GameInventory;

namespace Controllers.World.Technics.TransportCustomization
{
    public class TransportTrunkController
    {
        public bool IsInitialized { get; private set; }
        public ItemStorageTemplate StorageObjectTemplate;
        
        private Inventory _inventory;


        public void Initialize(TemplateBase template)
        {
            if (!(template is ItemStorageTemplate storageTemplate))
            {
                if (template is Models.Items.ItemBase item && item.BaseProperties.HaveInventory)
                {
                    storageTemplate = ModelsManager.ModelsData.ItemStorageTypes[item.BaseProperties.StorageTemplateName];
                }
                else
                {
                    // Any other template leaves the trunk uninitialized.
                    return;
                }
            }

            if (storageTemplate != null)
            {
                StorageObjectTemplate = storageTemplate;
                _inventory = new Inventory(StorageObjectTemplate.SlotsAmount);
                IsInitialized = true;
            }
        }
        
        public ComponentOfSaveModel GetModel()
        {
            var model = new ItemsStorageSaveModelComponent();
            model.StorageInventory = _inventory.GetInventoryBaseSaveModel();
            model.TemplateName = StorageObjectTemplate.TemplateName;
            return model;
        }
        
        public void SetModel(BaseComponentsSaveModel saveModel)
        {
            var data = saveModel.GetComponentByType(ItemsStorageSaveModelComponent.StringName);

            // Without a saved storage component nothing changes, so the trunk stays uninitialized
            // unless Initialize has run.
            if (data != null)
            {
                var storage = data as ItemsStorageSaveModelComponent;
                StorageObjectTemplate = ModelsManager.ModelsData.ItemStorageTypes[storage.TemplateName];
                // Rebuilt from the save and passed through OptimizeInventory with the template's
                // current SlotsAmount.
                _inventory =
                    InventoryController.OptimizeInventory(storage.StorageInventory.BuildInventoryBase(),
                        StorageObjectTemplate.SlotsAmount);
                IsInitialized = true;
            }
        }
        
        public Inventory GetInventory()
        {
            return _inventory;
        }
    }
}
