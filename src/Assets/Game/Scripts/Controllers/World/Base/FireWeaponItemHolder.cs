/*
 * An item stack that also records the ammo loaded in a fire weapon. The count is read from the
 * save model when loading and added to the model the base class builds when saving, so ammo
 * survives a save round trip.
 */
using Models.Items;
using Models.SaveModels;

namespace Controllers.World.Base
{
    public class FireWeaponItemHolder : ItemHolder
    {
        public int AmmoAmount;
        
        public FireWeaponItemHolder(ItemBase item, int amount, int ammoAmount, float condition = 1f) : base(item, amount, condition)
        {
            AmmoAmount = ammoAmount;
        }
        
        public FireWeaponItemHolder(ItemHolderSaveModel saveModel) : base(saveModel)
        {
            AmmoAmount = saveModel.AmmoAmount;
        }
        
        public override ItemHolderSaveModel GetModel()
        {
            var model = base.GetModel();
            model.AmmoAmount = AmmoAmount;
            return model;
        }
    }
}
