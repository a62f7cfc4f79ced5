using Models.Base;
using Models.Enums;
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
