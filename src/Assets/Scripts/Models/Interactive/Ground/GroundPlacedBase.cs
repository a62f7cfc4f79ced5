/*
 * Represents an item placed on the ground as a world object, built from an item template or
 * rebuilt from a GroundItemSaveModel. Initialization and loading share the same setup: cache the
 * rigidbody, apply the rigidbody setting, and add a storage component when the template has an
 * inventory. Saving records the template name, hit points, position, rotation and any
 * IInventoryThing inventories. When the rigidbody setting is off, a dropped object keeps
 * simulating until it has settled, and FixedUpdate then freezes it as kinematic. On removal the
 * item is either unregistered from the ground placed items manager or turned back into inbox items
 * along with its contents.
 */
using System.Collections.Generic;
using Controllers;
using Controllers.Characters.PlayerControllers;
using Controllers.InventoryData;
using Controllers.World;
using Controllers.World.Base;
using Controllers.World.Technics.TransportCustomization;
using Models.Items;
using Models.SaveModels;
using Models.SaveModels.NewSaveSystem;
using UnityEngine;
using Controllers.MainManagers.EventBus.Messages;
using Controllers.MainManagers.EventBus;

namespace Models.Interactive {
    public class GroundPlacedBase : GameObjectMainComponent {
        #region Properties
        
        public ItemBase BaseItem { get; protected set; }
        
        public int GlobalId { get; set; }
        
        #endregion
        
        #region Fields
        
        /// <summary>
        /// When a save is loaded, hit points go through the IHitable component rather than these
        /// fields.
        /// </summary>
        protected float _currentHp;
        protected float _maxHp;
        
        ///////////////////////////////////////////////////////////
        // Other
        
        protected Rigidbody _cachedRigidbody;
        protected bool _useRigidbody = false;
        protected bool _isInitialized;
        /// <summary>
        /// Counter and running sum used by CheckIsRigidbodyStable across physics frames.
        /// </summary>
        private int _frameCounter = 0;
        private float _rigidbodyVelocity = 0;
        
        #endregion
        
        #region Main logic

        protected override void OnInitialize(TemplateBase template)
        {
            BaseItem = template as ItemBase;
            InitMainData();
            // The global rigidbody preference is applied after the rigidbody has been cached by
            // InitMainData.
            UpdateRigidbodyState(GameManager.Instance.DataManager.ResourcesManager.SettingsManager.CurrentPreset.UseGroundplacedRigidbody);

            AddStorageComponentIfNeeded();

            _isInitialized = true;
            // Only a fresh placement publishes this change. Loading from a save does not.
            EventBus.Instance.Publish(Topic.EnvironmentChanged, 
                new EnvironmentChangedMessage(CachedTransform.position));
        }

        #endregion
        
        #region Save&load methods

        protected override BaseComponentsSaveModel GetBaseSaveModel()
        {
            GroundItemSaveModel saveModel = new GroundItemSaveModel();
           
            saveModel.TemplateName = BaseItem.Names[0];
            
            IHitable hitable = GetComponent<IHitable>();
            // An object without IHitable saves 0 hit points, and loading treats 0 as nothing to
            // restore.
            saveModel.Hp = hitable == null ? 0f : hitable.GetCurrentHp();
            
            saveModel.Position = CachedTransform.position;
            saveModel.Rotation = CachedTransform.rotation.eulerAngles;

            // Stays null when there is no IInventoryThing. In that case loading skips inventory
            // restoration.
            saveModel.InventoryList = null;
            IInventoryThing inventoryThing = GetComponent<IInventoryThing>();
            if (inventoryThing != null)
            {
                saveModel.InventoryList = new InventoryBaseListSaveModel(inventoryThing.GetInventoryList());
            }

            return saveModel;
        }

        protected override void SetBaseSaveModel(BaseComponentsSaveModel saveModel)
        {
            GroundItemSaveModel groundItemSaveModel = saveModel as GroundItemSaveModel;
            
            BaseItem = FactoryManager.ItemBasePool.GetItem(groundItemSaveModel.TemplateName);
            InitMainData();
            UpdateRigidbodyState(GameManager.Instance.DataManager.ResourcesManager.SettingsManager.CurrentPreset.UseGroundplacedRigidbody);
            
            AddStorageComponentIfNeeded();

            // The saved transform replaces whatever position the object was spawned at.
            CachedTransform.position = groundItemSaveModel.Position;
            CachedTransform.rotation = Quaternion.Euler(groundItemSaveModel.Rotation);
            
            if (groundItemSaveModel.Hp > 0f)
            {
                IHitable hitable = GetComponent<IHitable>();
                if (hitable != null)
                {
                    hitable.SetCurrentHp(groundItemSaveModel.Hp);
                    // Max hit points always come from the template, not from the save.
                    hitable.SetMaxHp(BaseItem.ConditionProperties.MaxConditionPoints);
                }
            }
            
            IInventoryThing inventoryThing = GetComponent<IInventoryThing>();
            if (groundItemSaveModel.InventoryList != null && inventoryThing != null)
            {
                // The rebuilt list keeps the saved order, so an IInventoryThing gets its
                // inventories back in the order its GetInventoryList gave them.
                List<Inventory> inventoryList = new List<Inventory>();
                foreach (InventorySaveModel inventorySaveModel in groundItemSaveModel.InventoryList.InventoryList)
                {
                    inventoryList.Add(inventorySaveModel.BuildInventoryBase());
                }
                
                inventoryThing.SetInventoryList(inventoryList);
            }
            
            _isInitialized = true;
        }

        #endregion
        
        #region Event handlers

        protected override void OnManualDestroy()
        {
            // Both the constructions manager and its ground placed items manager may be missing,
            // and removal is skipped in that case.
            PlayerConstructionsManager playerConstructionsManager = GameManager.Instance.DataManager
                .MainGameLogic.LevelManager.PlayerConstructionsManager;
            
            if (playerConstructionsManager != null 
                && playerConstructionsManager.GroundPlacedItemsManager != null) {
                playerConstructionsManager.GroundPlacedItemsManager.RemoveGroundPlacedItem(this);
            }
        }
        
        #endregion
        
        #region Other methods

        /// <summary>
        /// Subclasses return true to keep the rigidbody from being switched by UpdateRigidbodyState
        /// or frozen by FixedUpdate.
        /// </summary>
        protected virtual bool IsRigidbodyLocked() {
            return false;
        }
        
        ///////////////////////////////
        
        public void AddAllItemsAndSelfToInboxAndDestroy () {
            PlayerInboxController inboxController = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player.GlobalPlayer.InboxController;
            // The placed item itself is returned to the inbox as one item with full condition.
            inboxController.AddItemHolder(FactoryManager.ItemHolderFactory.CreateItemHolder(BaseItem, 1, 1f));

            IInventoryThing inventoryThing = GetComponent<IInventoryThing>();
            if (inventoryThing != null) {
                List<Inventory> inventoryList = inventoryThing.GetInventoryList();
                foreach (Inventory inventory in inventoryList) {
                    for (int inventoryIndex = 0; inventoryIndex < inventory.MaxSlotsAmount; inventoryIndex++) {
                        ItemHolder itemHolder = inventory.GetItemHolderAtSlotIndex(inventoryIndex);
                        // Only real items are added. Both null-holder markers and empty slots are
                        // skipped.
                        if (itemHolder != ItemHolder.ItemHolderNull && itemHolder.Item != ItemBase.ItemBaseNull) {
                            inboxController.AddItemHolder(itemHolder);
                        }
                    }
                }
            }

            ItemsStorageController itemsStorageController = GetComponent<ItemsStorageController>();
            if (itemsStorageController != null) {
                Inventory inventory = itemsStorageController.GetInventory();
                for (int inventoryIndex = 0; inventoryIndex < inventory.MaxSlotsAmount; inventoryIndex++) {
                    ItemHolder itemHolder = inventory.GetItemHolderAtSlotIndex(inventoryIndex);
                    if (itemHolder != ItemHolder.ItemHolderNull && itemHolder.Item != ItemBase.ItemBaseNull) {
                        inboxController.AddItemHolder(itemHolder);
                    }
                }
            }
            
            // Destroy is called directly, so OnManualDestroy and the children's manual-destroy
            // handlers do not run on this path.
            Destroy(gameObject);
        }

        ///////////////////////////////
        
        private void FixedUpdate()
        {
            // Applies only when physics is turned off for placed items but the body is still
            // simulating, for example right after a drop.
            if (!_useRigidbody && _cachedRigidbody != null && !_cachedRigidbody.isKinematic)
            {
                if (!IsRigidbodyLocked() && CheckIsRigidbodyStable())
                {
                    // Once frozen, the body stays kinematic until UpdateRigidbodyState is called
                    // with true.
                    _cachedRigidbody.isKinematic = true;    
                }
            }
        }

        public virtual void UpdateRigidbodyState(bool useRigidbody)
        {
            _useRigidbody = useRigidbody;
            
            // Turning the setting on unfreezes the body at once. Turning it off only stores the
            // flag, and FixedUpdate freezes the body after it settles.
            if (_cachedRigidbody != null && _useRigidbody 
                                         && !IsRigidbodyLocked())
            {
                _cachedRigidbody.isKinematic = false;    
            }
        }
        
        private void InitMainData()
        {
            _cachedRigidbody = GetComponent<Rigidbody>();
        }

        private void AddStorageComponentIfNeeded()
        {
            // The template decides whether a storage component is added on both creation and load.
            if (BaseItem.BaseProperties.HaveInventory)
            {
                gameObject.AddComponent<ItemsStorageController>();
            }
        }
        
        ///////////////////////////////

        private bool CheckIsRigidbodyStable()
        {
            // Sums the squared speed over 10 physics frames, returning false each time. The 11th
            // call gives the verdict and starts a new window. Example: 10 frames at 0.05 add up to
            // 0.5, which is below 1, so the body counts as stable.
            if (_frameCounter == 0)
            {
                _rigidbodyVelocity = 0f;
            }

            if (_frameCounter < 10)
            {
                _frameCounter++;
                _rigidbodyVelocity += _cachedRigidbody.velocity.sqrMagnitude;
                return false;
            }

            _frameCounter = 0;
            return _rigidbodyVelocity < 1f;
        }

        #endregion
    }
}
