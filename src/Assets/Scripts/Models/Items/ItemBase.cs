/*
 * Item definition read from JSON. The constructor reads the name list and builds every property
 * group from the same JSON object, and the shared static ItemBaseNull stands for no item wherever
 * items are compared. A second, type-keyed property dictionary is filled by InitializeProperties
 * and read by GetItemProperty; it receives only ItemPropertiesBase, and only when the JSON holds
 * it.
 */
using System;
using System.Collections.Generic;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Models.Items
{
    public class ItemBase : TemplateBase
    {
        // Const

        public static ItemBaseNull ItemBaseNull = new ItemBaseNull();
        public static string TemplateType = "ItemBase";

        /// <summary>
        /// Keyed by the exact property class; GetItemProperty returns null for any type missing
        /// here, even when the matching named property such as BaseProperties is set.
        /// </summary>
        [SerializeField]
        private Dictionary<Type, ItemProperties> _properties = new Dictionary<Type, ItemProperties>();

        // Properties

        public List<string> Names { get; protected set; }

        // Item containers
        public ItemPropertiesBase BaseProperties { get; private set; }
        public ItemPropertiesCraft CraftProperties { get; private set; }
        public ItemPropertiesCondition ConditionProperties { get; private set; }
        public ItemPropertiesPrefabs PrefabsProperties { get; private set; }
        public ItemPropertiesItemTypes ItemType { get; private set; }
        public ItemPropertiesConsumable ConsumableProperties { get; private set; }
        public ItemPropertiesNote NoteItemProperties { get; private set; }
        public ItemPropertiesClothing ClothingProperties { get; private set; }
        public ItemPropertiesBlueprint BlueprintProperties { get; private set; }
        public ItemPropertiesElectric ElectricProperties { get; private set; }
        public ItemPropertiesResourceConversion ResourceConversion { get; private set; }
        public ItemPropertiesEquipment EquipmentProperties { get; private set; }
        public ItemPropertiesLootItems LootItemsProperties { get; private set; }
        public ItemPropertiesUpgrade UpgradeProperties { get; private set; }

        public ItemConstructionPropertiesContainer Construction { get; private set; }
        public ItemWeaponPropertiesContainer Weapon { get; private set; }

        // Methods  

        public ItemBase() 
        {

        }
        
        /// <summary>
        /// Every group is built even when the JSON has none of its fields, so these properties are
        /// non-null for items read from JSON; the parameterless constructor leaves them all null,
        /// as in ItemBaseNull.
        /// </summary>
        public ItemBase(JSONObject jsonObj) : this()
        {
            Names = MyJsonHelper.GetListStringField(jsonObj, "names");

            BaseProperties = new ItemPropertiesBase(jsonObj);
            CraftProperties = new ItemPropertiesCraft(jsonObj);
            ConditionProperties = new ItemPropertiesCondition(jsonObj);
            PrefabsProperties = new ItemPropertiesPrefabs(jsonObj);
            ItemType = new ItemPropertiesItemTypes(jsonObj);
            ConsumableProperties = new ItemPropertiesConsumable(jsonObj);
            NoteItemProperties = new ItemPropertiesNote(jsonObj);
            ClothingProperties = new ItemPropertiesClothing(jsonObj);
            BlueprintProperties = new ItemPropertiesBlueprint(jsonObj);
            ElectricProperties = new ItemPropertiesElectric(jsonObj);
            ResourceConversion = new ItemPropertiesResourceConversion(jsonObj);
            EquipmentProperties = new ItemPropertiesEquipment(jsonObj);
            LootItemsProperties = new ItemPropertiesLootItems(jsonObj);
            UpgradeProperties = new ItemPropertiesUpgrade(jsonObj);
            Construction = new ItemConstructionPropertiesContainer(jsonObj);
            Weapon = new ItemWeaponPropertiesContainer(jsonObj);

            InitializeProperties(jsonObj);
        }

        /// <summary>
        /// Builds a second ItemPropertiesBase, so the object stored here is a different instance
        /// from BaseProperties.
        /// </summary>
        private void InitializeProperties(JSONObject jsonObj)
        {
            if (ItemPropertiesBase.IsExistInJson(jsonObj))
            {
                ItemPropertiesBase baseProperties = new ItemPropertiesBase(jsonObj);
                _properties[typeof(ItemPropertiesBase)] = baseProperties;
            }
        }

        /// <summary>
        /// Lookup is by exact type, so asking for a base class of a stored type returns null.
        /// </summary>
        public T GetItemProperty<T>() where T:ItemProperties
        {
            System.Type type = typeof(T);
            if (_properties.ContainsKey(type))
            {
                return _properties[type] as T;
            }

            return null;
        }

        /// <summary>
        /// True when this item's names include the other item's first name, so an alias listed here
        /// matches. The test is one-way: A.Equals(B) can differ from B.Equals(A). Any comparison
        /// involving ItemBaseNull, even with itself, is false.
        /// </summary>
        public bool Equals(ItemBase other)
        {
            if (other == ItemBaseNull || this == ItemBaseNull)
            {
                return false;
            }

            return Names.Contains(other.Names[0]);
        }
    }
}
