/*
 * Keeps one inventory for a placed container and handles its damage, destruction and carrying.
 * Init creates the inventory once and fills it from InitialItems; it runs from Start when SelfInit
 * is set, or is called from outside with a GameManager. SetInventoryList can supply a loaded
 * inventory instead. Hit lowers StrengthPoints by the striking item's DamagePoints, and at zero or
 * below SelfDestroy spawns a world item per filled slot at the box's position, then removes the
 * object. Grab and Place reparent the box to the player and back, switching its Rigidbody between
 * kinematic and simulated.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.FactoryManager;
using Assets.Scripts.Models.Interactive;
using UnityEngine;

namespace Assets.Scripts.Models
{
    public class InventoryBox : MonoBehaviour, IDestructibleThing, IInventoryThing, IMoveable
    {
        public PlayerViewController Player;
        public string Name;
        public int MaxSlots;
        public Dictionary<string, int> InitialItems;
        public bool SelfInit;
        public float StrengthPoints;
        public bool Undestroyable;

        private Transform _oldParentTransform;
        private GameManager _gameManager;
        private float _maxHp;
        private InventoryBase _inventory;
        private bool _initialized;

        private void Start()
        {
            // Without SelfInit, whoever spawns the box must call Init.
            if (SelfInit)
            {
                FindGameManager();
                Init(_gameManager);
            }

            // Taken from the inspector value at Start, before any Hit. Example: with 100 here, a
            // hit of 30 leaves GetHp at 70 and GetMaxHp at 100.
            _maxHp = StrengthPoints;
        }

        private void FindGameManager()
        {
            _gameManager = FindObjectOfType<GameManager>();
        }

        /// <summary>
        /// Основное инициализирование
        /// </summary>
        /// <param name="gameManager"></param>
        public void Init(GameManager gameManager)
        {
            // This guard makes Init run only once, so a later call with another GameManager keeps
            // the first one.
            if (_initialized)
                return;


            _gameManager = gameManager;
            if (string.IsNullOrEmpty(Name))
                Name = "Box";

            // If an inventory was already set through SetInventoryList it is kept, and
            // InitialItems are then not added.
            if (_inventory == null)
            {
                _inventory = new Inventory();
                _inventory.MaxSlotsAmount = MaxSlots;
                _inventory.Init();
                if (InitialItems != null)
                {
                    foreach (var initialItem in InitialItems)
                    {
                        // Each entry is a key and an amount. For example, {"Wood": 5} adds
                        // whatever ItemHolderFactory builds for "Wood" and 5.
                        _inventory.Add(ItemHolderFactory.GetItem(initialItem.Key, initialItem.Value));
                    }
                }
            }

            _initialized = true;
        }

        public InventoryBase GetInventory()
        {
            return _inventory;
        }

        /// <summary>
        /// Повреждение объекта
        /// </summary>
        /// <param name="item"></param>
        public void Hit(ItemHolder item)
        {
            // Undestroyable boxes ignore hits, so StrengthPoints never changes.
            if (Undestroyable)
                return;

            StrengthPoints -= item.Item.DamagePoints;

            if (StrengthPoints <= 0f)
            {
                SelfDestroy();
            }
        }

        /// <summary>
        /// Рассчитать исключительно остаток HP
        /// </summary>
        public float GetHp()
        {
            return StrengthPoints;
        }

        /// <summary>
        /// Узнать макимальное кол-во HP
        /// </summary>
        /// <returns></returns>
        public float GetMaxHp()
        {
            return _maxHp;
        }

        /// <summary>
        /// Самоуничтожение объекта
        /// </summary>
        private void SelfDestroy()
        {
            if (Undestroyable)
                return;

            // A box that was never initialised has no GameManager yet, so one is looked up before
            // spawning items.
            if (_gameManager == null)
            {
                FindGameManager();
            }

            // The position is read once, before Destroy, and every spawned item is placed there.
            var myPos = gameObject.transform.position;
            // Создаём ресурс за каждый слот
            foreach (var itemHolder in _inventory.Slots)
            {
                if (itemHolder != null && itemHolder.Item != null)
                {
                    var item = itemHolder.Item;
                    GameObject worldItemGameObject = null;
                    // An item with a Prefab name gets that prefab. If the name is empty or
                    // Instantiate returns null, DefaultPrefab is used and told which item it
                    // carries through ItemType.
                    if (!String.IsNullOrEmpty(itemHolder.Item.Prefab))
                    {
                        worldItemGameObject = _gameManager.ResourcesManager.Instantiate(item.Prefab);
                    }

                    if (worldItemGameObject == null)
                    {
                        worldItemGameObject = _gameManager.ResourcesManager.Instantiate(item.DefaultPrefab);
                        worldItemGameObject.GetComponent<WorldItem>().ItemType = item.Name;
                    }

                    // Each spawned object carries the whole stack amount of its slot.
                    worldItemGameObject.GetComponent<WorldItem>().Amount = itemHolder.Amount;
                    worldItemGameObject.GetComponent<WorldItem>().LocalizationName = item.LocalizedName;

                    worldItemGameObject.transform.position = myPos;
                }
            }

            Destroy(gameObject);
        }

        public List<InventoryBase> GetInventoryList()
        {
            List<InventoryBase> resultList = new List<InventoryBase>();
            // MaxSlotsAmount is rewritten from MaxSlots before the inventory is handed out, so the
            // slot count follows the component field.
            _inventory.MaxSlotsAmount = MaxSlots;
            resultList.Add(_inventory);

            return resultList;
        }

        public void SetInventoryList(List<InventoryBase> inventoryList)
        {
            if (inventoryList != null && inventoryList.Count > 0)
            {
                // Only index 0 is used, and any further entries are ignored.
                _inventory = inventoryList[0];
            }
        }

        public bool Grab(PlayerViewController player)
        {
            // The previous parent is stored for Place. A second Grab without Place would overwrite
            // it with the player's spawn point.
            _oldParentTransform = transform.parent;
            transform.parent = player.DropObjectSpawnPlace.transform;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            // Kinematic while carried, so physics does not move the box away from the spawn point.
            GetComponent<Rigidbody>().isKinematic = true;
            return true;
        }

        public bool Place()
        {
            // Restores the parent saved by Grab and hands the box back to physics.
            transform.parent = _oldParentTransform;
            GetComponent<Rigidbody>().isKinematic = false;
            return true;
        }
    }
}
