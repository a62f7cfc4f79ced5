/*
 * Sums the damage resistance of every equipped item and uses that total to scale incoming damage.
 * Initialize subscribes to the equipment inventory's OnChange event and computes the first total,
 * so the value follows equipment changes. OnDestory removes that subscription.
 */
using Controllers.InventoryData;
using Controllers.Map;
using Models.Items;

namespace Controllers.Characters.PlayerControllers
{
    public class PlayerEquipmentStatsController
    {
        private Inventory _equipmentInventory;

        public PlayerEquipmentStatsController()
        {
            DamageResistance = 0;
        }

        public float DamageResistance { get; private set; }

        public void Initialize(GlobalPlayerController globalPlayerController)
        {
            _equipmentInventory = globalPlayerController.InventoryController.PlayerInventory.EquipmentInventory;
            _equipmentInventory.OnChange += OnInventoryChanged;
            UpdateStats();
        }

        public float ResistDamage(float damage)
        {
            // Each point of resistance removes half of the damage; a total of 0.4 turns 100 damage
            // into 100 * (1 - 0.2) = 80, and a total of 1 halves it.
            return damage * (1f - 0.5f * DamageResistance);
        }

        public void OnDestory()
        {
            if (_equipmentInventory != null && _equipmentInventory.OnChange != null)
            {
                _equipmentInventory.OnChange -= OnInventoryChanged;
            }
        }

        private void OnInventoryChanged()
        {
            UpdateStats();
        }

        private void UpdateStats()
        {
            // The total is rebuilt from zero on each change, so a removed item stops counting.
            DamageResistance = 0;

            for (int i = 0; i < _equipmentInventory.MaxSlotsAmount; i++)
            {
                var itemHolder = _equipmentInventory.GetItemHolderAtSlotIndex(i);
                // A slot counts only if its holder is not the null sentinel, its item is not the
                // null item, and the item's equipment properties are initialized.
                if (itemHolder != World.Base.ItemHolder.ItemHolderNull
                    && itemHolder.Item != ItemBase.ItemBaseNull
                    && itemHolder.Item.EquipmentProperties.Initialized)
                {
                    DamageResistance += itemHolder.Item.EquipmentProperties.DamageResistance;
                }
            }
        }
    }
}
