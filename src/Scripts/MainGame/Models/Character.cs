/*
 * Holds a character's survival stats and applies item use to them. Start is empty, so Init must
 * run before the stats mean anything; it sets every stat to 100 and sets the decrease speeds.
 * Consuming an item adds each effect to its stat through ChangeStat, which clamps to 0..100. It
 * then removes one unit and may add a packing item to the character's inventory. Unity's Update
 * passes the frame time to the virtual OnUpdate hook, which does nothing here.
 */
using Controllers;
using Controllers.InventoryData;
using Controllers.World.Base;
using Models.Items;
using System;
using UnityEngine;

namespace Models
{
    /* All character logics here */
    public class Character : MonoBehaviour
    {
        public float Health { get; set; }
        public float Hunger { get; set; }
        public float Thirst { get; set; }
        public float Energy { get; set; }
        public float Comfort { get; set; }
        public float Mood { get; set; }
        public float O2Level { get; set; }

        public Inventory Inventory;

        public GameObject ConstructionTemplate;
        public GameObject CurrentHandWeapon;
        public GameObject CurrentGroundPlacementObject;
        public string CurrentCraftItem;
        public DateTime StartCraftTime;
        public int currentCraftItemAmount;

        //Hunger decreasing speed during activity
        public float HungerLifeDecSpeed { get; protected set; }
        //Same as hunger
        public float ThirstLifeDecSpeed { get; protected set; }
        //Same as hunger
        public float O2LifeDecSpeed { get; protected set; }

        void Start() { }

        public virtual void Init(GameManager gameManager = null)
        {
            Health = 100;
            Hunger = 100;
            Thirst = 100;
            Energy = 100;
            Comfort = 100;
            Mood = 100;
            O2Level = 100;

            HungerLifeDecSpeed = 0.5f;
            ThirstLifeDecSpeed = 0.5f;
            O2LifeDecSpeed = 3f;
        }

        public virtual void UseItem(ItemHolder itemHolder)
        {
            UseConsumableItem(itemHolder);
        }

        public bool UseConsumableItem(ItemHolder itemHolder)
        {
            // All three checks must hold: the item is usable, at least one unit is left, and it is
            // a ConsumableItem. Otherwise no stat changes and the method returns false.
            if (itemHolder.Item.Usable && itemHolder.Amount > 0 && itemHolder.Item is ConsumableItem)
            {
                //ConsumableItem logic
                ConsumableItem consumable = itemHolder.Item as ConsumableItem;
                // Consumables change only these six stats; O2Level is never touched here.
                Health = ChangeStat(Health, consumable.HealthEffect);
                Hunger = ChangeStat(Hunger, consumable.HungerEffect);
                Thirst = ChangeStat(Thirst, consumable.ThirstEffect);
                Energy = ChangeStat(Energy, consumable.EnergyEffect);
                Comfort = ChangeStat(Comfort, consumable.ComfortEffect);
                Mood = ChangeStat(Mood, consumable.MoodEffect);

                //Removing
                itemHolder.ChangeAmount(-1);

                //Adding packing
                if (itemHolder.Item.IsFullPacking)
                {
                    // One unit of the item's packing item is added to this character's inventory
                    // only when the item is flagged as full packing.
                    Inventory.Add(FactoryManager.ItemHolderFactory.GetItem(itemHolder.Item.PackingItem, 1));
                }

                return true;
            }
            else
            {
                return false;
            }
        }

        public bool UseEquipmentItem(ItemHolder itemHolder)
        {
            if (itemHolder.Item is EquipmentItem)
            {
                // Equipment use only removes one unit; no stat changes here.
                itemHolder.ChangeAmount(-1);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Change stat in 0..100 range
        /// </summary>
        protected float ChangeStat(float statItem, float changeAmount)
        {
            // Example: a stat at 90 with an effect of +25 becomes 115 and is clamped to 100; a
            // stat at 10 with -25 becomes 0.
            statItem += changeAmount;
            if (statItem < 0) statItem = 0;
            if (statItem > 100) statItem = 100;

            return statItem;
        }

        private void Update()
        {
            OnUpdate(Time.deltaTime);
        }

        protected virtual void OnUpdate(float deltaTime)
        {

        }
    }
}
