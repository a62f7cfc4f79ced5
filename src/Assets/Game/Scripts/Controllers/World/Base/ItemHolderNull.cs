/*
 * The empty-slot holder. Every constructor ignores its arguments and sets Item to
 * ItemBase.ItemBaseNull, the amount is never set so it reads 0, and the saved model carries only
 * the name "ItemBaseNull".
 */
using Models.Items;
using Models.SaveModels;

namespace Controllers.World.Base
{
    public class ItemHolderNull : ItemHolder
    {
        public ItemHolderNull()
        {
            Item = ItemBase.ItemBaseNull;
        }
        
        public ItemHolderNull(ItemBase item, int amount, float condition = 1f) : this()
        {
            
        }
        
        public ItemHolderNull(ItemHolderSaveModel saveModel) : this()
        {
            
        }

        public override ItemHolderSaveModel GetModel()
        {
            ItemHolderSaveModel model = new ItemHolderSaveModel
            {
                ItemName = "ItemBaseNull"
            };
            return model;
        }
    }
}
