/*
 * Provides a ground-placed container with one Inventory. Using it opens that inventory in the
 * player's inventory interaction panel. Hits wear down its condition points until it drops its
 * contents and leaves the world pool, and a player can carry it. OnInitialize must run first: it
 * caches the game manager, takes the template, builds the inventory and sets both hit-point values
 * from the template's max condition points. Grab and Place share _oldParentTransform so the box
 * can return to its earlier parent.
 */
using Controllers;
using Controllers.World.Base;
using Models.Interactive;
using Models.Interactive.Interfaces;
using Models.Items;
using Models.MultiplayerWorld;
using System.Collections.Generic;
using Controllers.InventoryData;
using Controllers.Characters.PlayerControllers;
using UI.GameUi.GameInventory;
using Controllers.MainManagers;
using UnityEngine;

namespace Models
{
    public class InventoryBox : GroundPlacedBase, IHitable, IInventoryThing, IMoveable, IBaseInteractive
    {
        public bool IsFounded;
        public float OpeningLuckPointsReward;
        public string Name;
        public int MaxSlots;
        /// <summary>
        /// Maps an item id to a count, and each entry becomes one item holder added when the
        /// inventory is spawned. Null leaves the box empty.
        /// </summary>
        public Dictionary<string, int> InitialItems;
        public bool Undestroyable;
        public bool Unmoveable;
		
		/// <summary>
		/// Set by Grab and read back by Place.
		/// </summary>
		private Transform _oldParentTransform;

        protected GameManager _gameManager;
        protected Inventory _inventory;

        protected override void OnInitialize(TemplateBase template)
        {
            _gameManager = GameManager.Instance;
            BaseItem = template as ItemBase;
            // BaseItem has to be set before the hit-point line below reads its condition
            // properties. SpawnInventory keeps any inventory already assigned, for example one
            // given earlier through SetInventoryList.
            SpawnInventory();

            _currentHp = _maxHp = BaseItem.ConditionProperties.MaxConditionPoints;
            _isInitialized = true;
        }

        public virtual bool Use(PlayerViewController pvc = null)
        {
            var player = _gameManager.DataManager.MainGameLogic.LevelManager.Player;
            // The flag is only ever set here, never cleared.
            if (!IsFounded)
            {
                IsFounded = true;
            }

            PlayerInventoryInteractionPanel panel = player.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel;

            var newParams = new Dictionary<string, object>();
            newParams.Add("custom_panel", "InventoryBoxPanel");
            // The panel gets this box's own inventory instance, so whatever the player moves in
            // the panel changes the box's contents.
            newParams.Add("inventory", _inventory);
            newParams.Add("custom_view_data", ModelsManager.ModelsData.CustomPanelViews["inventory_panel"]);
            newParams.Add("panel_buttons_state", PlayerInventoryRightButtonBlockState.InventoryPanel);
            panel.ShowWithParams(newParams);

            return true;
        }

        public bool IsUsing()
        {
            return false;
        }

        /// <summary>
        /// Builds a new MaxSlots inventory only when none exists or when forced. Forcing discards
        /// the current inventory and its items and refills from InitialItems.
        /// </summary>
        public void SpawnInventory(bool forced = false)
        {
            if (_inventory == null || forced)
            {
                _inventory = new Inventory(MaxSlots);

                if (InitialItems != null)
                {
                    foreach (var item in InitialItems)
                    {
                        InventoryController.Add(_inventory, FactoryManager.ItemHolderFactory.GetItem(item.Key, item.Value));
                    }
                }
            }
        }

        public Inventory GetInventory()
        {
            return _inventory;
        }

        public void Hit(ItemBase item, float damageCoeff, Vector3? hitPos = null)
        {
            if (Undestroyable) return;

            // For example, a hit from an item with 10 damage points at coefficient 0.5 removes 5
            // hp, and zero or less destroys the box.
            _currentHp -= item.BaseProperties.DamagePoints*damageCoeff;
            if (_currentHp <= 0)
            {
                SelfDestroy();
            }
        }

        public MaterialType GetMaterialType()
        {
            return MaterialType.Wood;
        }

        public float GetCurrentHp()
        {
            return _currentHp;
        }

        public void SetCurrentHp(float hp)
        {
            _currentHp = hp;
        }

        public void SetMaxHp(float newHp)
        {
            _maxHp = newHp;
        }

        public float GetMaxHp()
        {
            return _maxHp;
        }

        public bool NeedShowDamage()
        {
            return true;
        }

        public TemplateBase GetTemplate()
        {
            return BaseItem;
        }

        private void SelfDestroy()
        {
            if (Undestroyable) return;

            var pos3d = gameObject.transform.position;
            // Drops every non-empty slot at the box's position before the box is taken out of the
            // world pool, so the items outlive the box.
            for (int i = 0; i < _inventory.MaxSlotsAmount; i++)
            {
                var unpackedItem = _inventory.GetItemHolderAtSlotIndex(i);
                if (unpackedItem != ItemHolder.ItemHolderNull)
                {
                    _gameManager.DataManager.MainGameLogic.LevelManager.ItemCreationManager.WorldItemObjectCreator.
                        DropOnGround(unpackedItem, pos3d);
                }
            }

            WorldObjectsPool.RemoveGroundPlacedItem(GlobalId);
        }

        public List<Inventory> GetInventoryList()
        {
            var list = new List<Inventory>();
            list.Add(_inventory);
            return list;
        }

        public void SetInventoryList(List<Inventory> inventoryList)
        {
            // Only the first list entry is used, and a null or empty list keeps the current
            // inventory.
            if (inventoryList != null && inventoryList.Count > 0)
            {
                _inventory = inventoryList[0];
            }
        }

        public bool Grab(PlayerViewController player)
        {
            if (Unmoveable) return false;
			
			_oldParentTransform  = this.transform.parent;
            // Moves the box to the player's carry point with zero local offset and rotation. A
            // kinematic rigidbody keeps physics from pulling it away while it is carried.
            transform.parent = player.WorldInteractionController.CarryObjectPoint.transform;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            GetComponent<Rigidbody>().isKinematic = true;

            return true;
        }

        public bool Place()
        {
            // An unmoveable box reports success without moving, whereas Grab returns false for it.
            if (Unmoveable) return true;
			
			transform.parent = _oldParentTransform;
            GetComponent<Rigidbody>().isKinematic = false;

            return true;
        }
    }
}
