/*
 * Empty base class; GetItemProperty in ItemBase accepts only types derived from it.
 */
using Models.Base;
using Tools.WorkWithFiles;

namespace Models.Items
{
    public class ItemProperties
    {
        public ItemProperties()
        {
        }
    }
}
