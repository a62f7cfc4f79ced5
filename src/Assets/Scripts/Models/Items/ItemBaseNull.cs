/*
 * Sentinel item with an empty name list and every property group left null, used as
 * ItemBase.ItemBaseNull.
 */
using System.Collections.Generic;
using Tools.WorkWithFiles;

namespace Models.Items
{
    public class ItemBaseNull : ItemBase
    {
        public ItemBaseNull()
        {
            Names = new List<string>();
        }
        
        public ItemBaseNull(JSONObject jsonObj) : this()
        {
            
        }
    }
}
