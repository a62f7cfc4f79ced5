/*
 * Runs a garden bed that grows one planted seed into a harvest over real time. A seed in the
 * single source slot is consumed by StartAction, which spawns plant models and marks the shared
 * ItemProcessStatus as in progress. Update then adds frame time, scaling the models from the
 * plant's start size to its end size. When the full time is reached, or the player pays to skip,
 * FinalizeItem puts the harvest in destination slot 0 and one seed in slot 1. Initialize, or
 * SetModel with a saved conversion component, must run first, since InitMainData sets the flag
 * that Update waits for.
 */
using System;
using System.Collections.Generic;
using Controllers.Characters.PlayerControllers;
using Controllers.InventoryData;
using Controllers.MainManagers.ModelViewEvent;
using Controllers.MainManagers;
using Controllers.World.Base;
using Models;
using Models.Interactive;
using Models.Interactive.Electricity;
using Models.Interactive.Interfaces;
using Models.Items;
using Models.SaveModels;
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes;
using UnityEngine;

namespace Controllers.World.Farming
{
    public class GardenBedController : GameObjectIndependentComponent, IBaseInteractive, IStartable
    {
        /// <summary>
        /// Template of the plant now in the bed; null when the bed is empty, which
        /// OnDestinationInventoryChanged checks before reading it.
        /// </summary>
        public PlantModel CurrentPlant;
        
        /// <summary>
        /// Anchor for the one model spawned when the plant template is single; otherwise one model
        /// is spawned under each entry of PlantPlaces.
        /// </summary>
        public GameObject PlantPlaceCentral;
        public List<GameObject> PlantPlaces;

        /// <summary>
        /// Holds the seed to plant in slot 0; sized to one slot both on Initialize and on load.
        /// </summary>
        public Inventory SourceInventory;
        /// <summary>
        /// Receives the harvest in slot 0 and a returned seed in slot 1.
        /// </summary>
        public Inventory DestinationInventory;

        private GameManager _gameManager;
        
        /// <summary>
        /// Spawned plant models, all rescaled together as growth advances and destroyed by
        /// RemovePlantsModels.
        /// </summary>
        private readonly List<GameObject> _plantsGameObjects = new List<GameObject>();

        /// <summary>
        /// Shared progress state: in-progress flag, elapsed and full time in seconds, skip prices,
        /// the seed (ItemFuel) and the item being produced. GetModel saves this object.
        /// </summary>
        private ItemProcessStatus _processStatus;

        /// <summary>
        /// Keeps Update idle until InitMainData has run.
        /// </summary>
        private bool _initialized = false;

        private const int SOURCE_INV_SLOTS_AMOUNT = 1;
        private const int DEST_INV_SLOTS_AMOUNT = 2;
        
        public string BaseItemName { get; set; }
        public ModelViewEventLink ModelViewEventLink { get; private set; }
        
        /// <summary>
        /// Saves the progress state with both inventories appended, source first and destination
        /// second, the order SetInventoryList reads them in.
        /// </summary>
        public override ComponentOfSaveModel GetModel()
        {
            ConversionSaveModelComponent processSaveModel = _processStatus.GetSaveModel();
            processSaveModel.InventoryList = new InventoryBaseListSaveModel(GetInventoryList());
            
            return processSaveModel;
        }
        
        public override void SetModel(BaseComponentsSaveModel saveModel)
        {
            // Without a saved conversion component nothing is restored and InitMainData is not
            // called, so Update stays idle.
            ComponentOfSaveModel valueModel = saveModel.GetComponentByType(ConversionSaveModelComponent.StringName);
            if (valueModel != null)
            {
                ConversionSaveModelComponent conversionSaveModel = (ConversionSaveModelComponent) valueModel;
                
                _processStatus = new ItemProcessStatus(conversionSaveModel);

                // Inventories are replaced only when the save holds them; otherwise the existing
                // fields are kept.
                if (conversionSaveModel.InventoryList != null)
                {
                    List<Inventory> invList = new List<Inventory>();
                    foreach (var invSaveModel in conversionSaveModel.InventoryList.InventoryList)
                    {
                        invList.Add(invSaveModel.BuildInventoryBase());
                    }

                    SetInventoryList(invList);
                }
                
                // Runs after the inventories are restored, so the OnChange handler is attached to
                // the restored destination inventory rather than an old one.
                InitMainData();
                
                // Replays the real time passed since saving, in one-second steps, so a plant keeps
                // growing while the game was closed.
                AddWorkTimeDelta(DateTime.Parse(conversionSaveModel.SaveTime));
            }
        }

        public override void Initialize(TemplateBase item)
        {
            // Fresh bed: empty one-slot source, two-slot destination, and a status built with no
            // save data.
            SourceInventory = new Inventory(SOURCE_INV_SLOTS_AMOUNT);
            DestinationInventory = new Inventory(DEST_INV_SLOTS_AMOUNT);
            _processStatus = new ItemProcessStatus(null);
            
            InitMainData();
        }

        private void InitMainData()
        {
            _gameManager = GameManager.Instance;

            ModelViewEventLink = new ModelViewEventLink();
            
            // Skip price starts at zero and is recomputed from progress each frame; the full price
            // of 200 is what applies at zero elapsed time.
            _processStatus.SkipPrice = 0;
            _processStatus.FullSkipPrice = 200;
            
            // A saved seed means a plant was growing or ready, so its models are rebuilt without
            // restarting the timer (justPlanted false).
            if (_processStatus.ItemFuel != ItemBase.ItemBaseNull)
            {
                AddPlantByName(_processStatus.ItemFuel, false);
            }
            else
            {
                StopAction();
            }

            // Lets the grown plant disappear once its produce is taken out of the destination
            // inventory.
            DestinationInventory.OnChange += OnDestinationInventoryChanged;
            
            _initialized = true;
        }
        
        public List<Inventory> GetInventoryList()
        {
            List<Inventory> inventoryList = new List<Inventory>();

            inventoryList.Add(SourceInventory);
            inventoryList.Add(DestinationInventory);
            
            return inventoryList;
        }
        
        /// <summary>
        /// Expects at least two inventories, source first; each is passed through OptimizeInventory
        /// with the slot count this bed uses.
        /// </summary>
        public void SetInventoryList(List<Inventory> inventoryList)
        {
            if (inventoryList != null)
            {
                SourceInventory = InventoryController.OptimizeInventory(inventoryList[0], SOURCE_INV_SLOTS_AMOUNT);
                DestinationInventory = InventoryController.OptimizeInventory(inventoryList[1], DEST_INV_SLOTS_AMOUNT);
            }
        }

        private void Update()
        {
            if (!_initialized)
            {
                return;
            }
            
            // Growth advances only while the status is in progress; after FinalizeItem it stops.
            if (_processStatus.OnProgress)
            {
                UpdateWorkingTime(Time.deltaTime);
            }
        }

        private void OnDestroy()
        {
            if (DestinationInventory != null)
            {
                // Unsubscribes so the inventory no longer calls into a destroyed component.
                DestinationInventory.OnChange -= OnDestinationInventoryChanged;
            }
        }

        /// <summary>
        /// Ignored while a plant is growing. Otherwise it clears any previous models and stored
        /// seed, then tries to plant from the source slot; with no seed there the bed stays empty.
        /// </summary>
        public void StartAction()
        {
            if (_processStatus.OnProgress)
            {
                return;
            }
            
            RemovePlantsModels();
            
            PlantSeed();
        }
        
        public void StopAction()
        {
            //Don't need for GardenBed
        }
        
        /// <summary>
        /// Opens the player's inventory interaction panel as the garden bed panel, passes this bed
        /// as the startable object and binds the source and destination inventories. Always returns
        /// true.
        /// </summary>
        public bool Use(PlayerViewController pvc = null)
        {
            var levelManager = _gameManager.DataManager.MainGameLogic.LevelManager;
            var player = levelManager.Player;

            var playerUi = player.PlayerUiController;
            var playerInvPanel = playerUi.GameScreenView.PlayerInventoryInteractionPanel;
            
            var paramsDict = new Dictionary<string, object>();
            
            paramsDict.Add("custom_panel", "GardenBedPanel");
            paramsDict.Add("startable_object", this);
            paramsDict.Add("custom_view_data", Controllers.MainManagers.ModelsManager.ModelsData.CustomPanelViews["garden_bed_panel"]);

            var panel = playerInvPanel.ShowWithParams(paramsDict) as UI.GameUi.Farming.GardenBedPanel;
            
            panel.SetInventories(null, SourceInventory, DestinationInventory);

            return true;
        }

        /// <summary>
        /// Paid instant finish, allowed only while an item is being produced and the skip price is
        /// positive. Example: full price 200 with a quarter of the time elapsed gives SkipPrice
        /// 150. With at least 150 money the balance drops by 150, the models jump to end size and
        /// the harvest is produced.
        /// </summary>
        public void SkipIteration()
        {
            if (_processStatus.MainItemProcessing != null && _processStatus.SkipPrice > 0)
            {
                int moneyAmount = _gameManager.DataManager.ShopManager.GameMoney.GetMoneyAmount();

                if (moneyAmount >= _processStatus.SkipPrice)
                {
                    _gameManager.DataManager.ShopManager.GameMoney.WriteMoney(moneyAmount - _processStatus.SkipPrice, -_processStatus.SkipPrice);
            
                    foreach (var plant in _plantsGameObjects)
                    {
                        plant.transform.localScale = CurrentPlant.EndSize;    
                    }
                    
                    FinalizeItem();
                }
            }
        }

        public ItemProcessStatus GetWorkStatus()
        {
            return _processStatus;
        }

        public ModelViewEventLink GetModelViewEventLink()
        {
            return ModelViewEventLink;
        }

        /// <summary>
        /// Finds the plant template and prefab from the seed's BasePlant and spawns one model at
        /// the central anchor, or one per plant place, each at unit scale. It then sets the full
        /// growth time. Only when justPlanted is true does it reset elapsed time, store the seed
        /// and the item to produce, and start progress; on load those values come from the save.
        /// </summary>
        public void AddPlantByName(ItemBase seedItem, bool justPlanted = true)
        {
            PlantModel plantModel = ModelsManager.ModelsData.PlantTemplates[seedItem.CraftProperties.BasePlant];
            
            var plantPrefab = AssetResourcesManager.LoadPrefabFromReference(seedItem.CraftProperties.BasePlant);

            CurrentPlant = plantModel;
            
            _plantsGameObjects.Clear();
            
            if (plantModel.IsSingle)
            {
                GameObject plantGameObject = Instantiate(plantPrefab);
                plantGameObject.transform.parent = PlantPlaceCentral.transform;
                plantGameObject.transform.localPosition = Vector3.zero;
                plantGameObject.transform.localScale = Vector3.one;
                // Random yaw of 0 to 359 degrees, since the integer Random.Range excludes its
                // upper bound.
                plantGameObject.transform.rotation = Quaternion.Euler(0f, UnityEngine.Random.Range(0, 360), 0f);
                _plantsGameObjects.Add(plantGameObject);
            }
            else
            {
                foreach (var plantPlace in PlantPlaces)
                {
                    GameObject plantGameObject = Instantiate(plantPrefab);
                    plantGameObject.transform.parent = plantPlace.transform;
                    plantGameObject.transform.localPosition = Vector3.zero;
                    plantGameObject.transform.localScale = Vector3.one;
                    plantGameObject.transform.rotation = Quaternion.Euler(0f, UnityEngine.Random.Range(0, 360), 0f);
                    _plantsGameObjects.Add(plantGameObject);
                }
            }
            
            // Hours to seconds, matching the deltaTime units added each frame; 2 hours gives 7200
            // seconds.
            _processStatus.FullResourceConversionTime = plantModel.HoursToGrow * 3600f;
            
            if (justPlanted) //Just it was planted, not after activation
            {
                _processStatus.MainItemProcessing = FactoryManager.ItemBasePool.GetItem(CurrentPlant.FinalItemName);
                _processStatus.ItemFuel = seedItem;
                _processStatus.CurrentResourceConversionTime = 0;
                _processStatus.OnProgress = true;

                ModelViewEventLink.Publish("on_progress_changed", _processStatus.OnProgress);
            }
        }
        
        /// <summary>
        /// Adds elapsed seconds and may refresh the skip price. It then either scales the models by
        /// the progress fraction or finalizes once the fraction reaches 1. Example: full 7200 s and
        /// elapsed 1800 s give fraction 0.25, a scale a quarter of the way from StartSize to
        /// EndSize, and skip price ceil(200 × 0.75) = 150.
        /// </summary>
        private void UpdateWorkingTime(float deltaTime, bool updateSkipPrice = true)
        {
            if (_processStatus.MainItemProcessing != ItemBase.ItemBaseNull)
            {
                _processStatus.CurrentResourceConversionTime += deltaTime;

                // Offline catch-up passes false, so the skip price is not recomputed during that
                // loop.
                if (updateSkipPrice)
                {
                    _processStatus.SkipPrice = Mathf.CeilToInt(_processStatus.FullSkipPrice * 
                                                         ((_processStatus.FullResourceConversionTime - 
                                                          _processStatus.CurrentResourceConversionTime) /
                                                         _processStatus.FullResourceConversionTime));
                }

                var oneResourceConvertingPercent = (_processStatus.CurrentResourceConversionTime /
                                                     _processStatus.FullResourceConversionTime);
                if (oneResourceConvertingPercent < 1)
                {
                    var localScale = Vector3.Lerp(CurrentPlant.StartSize,
                        CurrentPlant.EndSize, oneResourceConvertingPercent);

                    foreach (var plant in _plantsGameObjects)
                    {
                        plant.transform.localScale = localScale;
                    }
                }
                else
                {
                    FinalizeItem();
                }
            }
        }
        
        /// <summary>
        /// Stops progress, notifies view listeners, and puts FinalItemAmount of the final item into
        /// destination slot 0 and one seed into slot 1.
        /// </summary>
        private void FinalizeItem()
        {
            _processStatus.OnProgress = false;
            
            ModelViewEventLink.Publish("on_progress_changed", _processStatus.OnProgress);

            InventoryController.SetAt(DestinationInventory, FactoryManager.ItemHolderFactory.GetItem(CurrentPlant.FinalItemName,
                    CurrentPlant.FinalItemAmount, 1),  0);
            
            InventoryController.SetAt(DestinationInventory, FactoryManager.ItemHolderFactory.GetItem(CurrentPlant.SeedItemName,
                    1, 1), 1);
            
            // With no item processing, later UpdateWorkingTime calls do nothing; the models stay
            // at full size until the harvest is collected.
            _processStatus.MainItemProcessing = ItemBase.ItemBaseNull;
        }

        /// <summary>
        /// Runs on any destination change and is ignored while growing or when no plant is set.
        /// Once none of the final item is left, the grown models and stored seed are cleared,
        /// leaving the bed ready for a new seed.
        /// </summary>
        private void OnDestinationInventoryChanged()
        {
            if (_processStatus.OnProgress || CurrentPlant == null)
            {
                return;
            }
            
            if (DestinationInventory.GetAmountResourceByName(CurrentPlant.FinalItemName) == 0)
            {
                RemovePlantsModels();
            }
        }

        /// <summary>
        /// Plants only if slot 0 holds a seeds-type item with a positive amount. One seed is
        /// removed from that slot after AddPlantByName has stored the item in the status.
        /// </summary>
        private void PlantSeed()
        {
            ItemHolder seedItemHolder = SourceInventory.GetItemHolderAtSlotIndex(0);
            
            if (seedItemHolder != ItemHolder.ItemHolderNull && 
                seedItemHolder.Item.ItemType.SpecialItem == SpecialItemType.Seeds && 
                seedItemHolder.Amount > 0)
            {
                ItemBase seedItem = seedItemHolder.Item;
                
                AddPlantByName(seedItem);

                SourceInventory.GetInventorySlotAtIndex(0).RemoveItems(1, true);
            }
        }

        /// <summary>
        /// Catches up offline growth one second per iteration. The loop ends when the saved
        /// interval is covered or the plant finishes, because finishing clears OnProgress. Example:
        /// 90.4 s since saving gives 91 iterations (i from 0 to 90); a save time in the future
        /// gives a negative interval and no iterations.
        /// </summary>
        private void AddWorkTimeDelta(DateTime saveTime)
        {
            if (!_processStatus.OnProgress)
            {
                return;
            }
            
            float workedTime = (float)DateTime.Now.Subtract(saveTime).TotalSeconds;
            for (int i = 0; _processStatus.OnProgress && i < workedTime; i++)
            {
                UpdateWorkingTime(1, false);
            }
        }
        
        /// <summary>
        /// Destroys every model and forgets both the plant and the seed, so a later load with no
        /// seed restores an empty bed.
        /// </summary>
        private void RemovePlantsModels()
        {
            foreach (var plant in _plantsGameObjects)
            {
                Destroy(plant);
            }
            
            _plantsGameObjects.Clear();
            
            _processStatus.ItemFuel = ItemBase.ItemBaseNull; //Clear seed, need to sync it with DestinationInventory
            CurrentPlant = null;
        }
    }
}
