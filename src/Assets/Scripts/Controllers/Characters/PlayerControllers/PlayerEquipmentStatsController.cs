/*
 * Adds up the damage resistance of the items in the player's equipment inventory and uses the
 * total to reduce incoming damage. Initialize fetches that inventory from the level's player,
 * subscribes to its change event and computes the sum once. After that, every inventory change
 * recomputes it. OnDestory removes the subscription.
 */
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.Items;

namespace Assets.Scripts.Controllers.Characters.PlayerControllers
{
    public class PlayerEquipmentStatsController
    {
        private Inventory _equipmentInventory;
        public float DamageResistance { get; private set; }

        public PlayerEquipmentStatsController()
        {
            DamageResistance = 0;
        }

        public void Initialize()
        {
            _equipmentInventory = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player.InventoryController.PlayerInventory.EquipmentInventory;
            _equipmentInventory.OnChange += OnInventoryChanged;
            UpdateStats();
        }

        public float ResistDamage(float damage)
        {
            // Each full point of resistance removes half the damage. For example, with
            // DamageResistance 0.4, 100 damage becomes 100 * (1 - 0.2) = 80.
            return damage * (1f - 0.5f * DamageResistance);
        }

        public void OnDestory()
        {
            if(_equipmentInventory?.OnChange != null)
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
            // The total is cleared before summing, so recomputing on each change never counts an
            // item twice. A slot counts only if it holds a real item whose equipment properties
            // are initialized.
            DamageResistance = 0;
            for (int i = 0; i < _equipmentInventory.MaxSlotsAmount; i++)
            {
                ItemHolder holder = _equipmentInventory.GetItemHolderAtSlotIndex(i);
                if (holder != ItemHolder.ItemHolderNull && holder.Item != ItemBase.ItemBaseNull && holder.Item.EquipmentProperties.Initialized)
                {
                    DamageResistance += holder.Item.EquipmentProperties.DamageResistance;
                }
            }
        }
    }
}
