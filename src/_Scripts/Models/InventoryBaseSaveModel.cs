/*
 * Save data for one inventory: its slot count and item entries.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Models
{
    public class InventoryBaseSaveModel
    {
        public int SlotAmount;
        public List<ItemHolderSaveModel> Items = new List<ItemHolderSaveModel>();
    }
}
