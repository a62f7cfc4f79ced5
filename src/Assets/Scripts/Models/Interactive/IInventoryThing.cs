using System.Collections.Generic;
using Controllers.InventoryData;

namespace Models.Interactive
{
    /// <summary>
    /// An object of the world that holds inventories (saved with the object)
    /// </summary>
    public interface IInventoryThing
    {
        List<Inventory> GetInventoryList();

        void SetInventoryList(List<Inventory> inventoryList);
    }
}
