/*
 * Save data for a list of inventories, one entry each.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Models
{
    public class InventoryBaseListSaveModel
    {
        public List<InventoryBaseSaveModel> InventoryList = new List<InventoryBaseSaveModel>();
    }
}
