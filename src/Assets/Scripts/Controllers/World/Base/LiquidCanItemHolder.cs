/*
 * Item holder for a liquid container that also carries a fluid amount. The amount is read from and
 * written back to the same ItemHolderSaveModel that holds the base holder's data.
 */
using Models.Items;
using Models.SaveModels;

namespace Controllers.World.Base
{
    public class LiquidCanItemHolder: ItemHolder
    {
        public float FluidAmount;
        public LiquidCanItemHolder(ItemBase item, float liquidAmount)
        {
            Item = item;
            FluidAmount = liquidAmount;
        }
        public LiquidCanItemHolder(ItemHolderSaveModel saveModel):base(saveModel)
        {
            FluidAmount = saveModel.FluidAmount;
        }

        public override ItemHolderSaveModel GetModel()
        {
            ItemHolderSaveModel retSaveModel =base.GetModel();
            retSaveModel.FluidAmount = FluidAmount;
            return retSaveModel;
        }
    }
}
